/*
 * Reuses online logging unchanged under its own type; adds no members.
 */
namespace PELRIMEX.Common.Interface.DataSources
{
    public class ElectricalDataLogStrategy : OnlineDataLogStrategy
    {
    }
}
