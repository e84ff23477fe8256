namespace PELRIMEX.SysUpdate.Interface
{
    /// <summary>
    /// Regular shows the activation wizard; Silent finishes it as soon as it is shown.
    /// </summary>
    public enum ActivationWizardType
    {
        Regular,
        Silent
    }
}
