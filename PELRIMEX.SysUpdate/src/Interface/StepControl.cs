namespace PELRIMEX.SysUpdate.Interface
{
    /// <summary>
    /// The step the activation wizard opens at.
    /// </summary>
    internal enum StepControl
    {
        StepOption,
        StepActivation,
        StepChangeSerialNumber
    }
}
