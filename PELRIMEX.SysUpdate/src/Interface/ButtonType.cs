namespace PELRIMEX.SysUpdate.Interface
{
    /// <summary>
    /// The navigation buttons of the activation wizard that a step enables or relabels.
    /// </summary>
    public enum ButtonType
    {
        NextButton,
        PreviousButton,
        CancelButton,
        FinishButton
    }
}
