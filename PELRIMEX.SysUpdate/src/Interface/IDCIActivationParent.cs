using System.Windows.Forms;

namespace PELRIMEX.SysUpdate.Interface
{
    /// <summary>
    /// The wizard that hosts the activation steps: its navigation buttons and whether the LITE
    /// recommendation may be shown.
    /// </summary>
    internal interface IDCIActivationParent
    {
        Button GetNextButton();

        Button GetPreviousButton();

        Button GetCancelButton();

        Button GetDoneButton();

        bool CanShowLITEText();
    }
}
