/*
 * Decides whether a trial may be activated from the days already used and the days allowed,
 * showing a localized message when it may not.
 */
using System;
using System.Text;
using System.Windows;
using PELRIMEX.Common.Interface.Services;

class TrialManager
{
    static bool _bTrialActivated = false;

    static private bool CanActivateTrial(Window objOwner, int iUsedDays, int iNumberOfDays)
    {
        // With 30 allowed days, 30 used gives true and 31 used shows the message with 31 in place
        // of {0}; an allowance of 0 or less always fails.
        if((iNumberOfDays > 0) && (iUsedDays <= iNumberOfDays))
        {
            return true;
        }
        else
        {
            MessageBox.Show(objOwner, String.Format(MgdResourceManager.GetString("msgTrialEnded"), iUsedDays),
                            MgdResourceManager.GetString("msgTrialEndedTitle"), MessageBoxButton.OK,
                            MessageBoxImage.Information);
            return false;
        }
    }
}
