/*
 * Defines an internal enum of four outcome states, visible only within this assembly.
 */
namespace PELRIMEX.Common.Interface.Dialogs
{
    internal enum WzdStatus
    {
        Sucseded,
        Filed,
        Incomplet,
        Canceled
    }
}
