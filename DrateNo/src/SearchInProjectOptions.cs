/*
 * Sets which buttons the item finder shows: the finishes button is collapsed on client-only
 * installations and visible otherwise, while the replace button is always visible.
 */
using System.Windows;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Interface.UI;

class SearchInProjectOptions : DefaultItemFinderController
{
    #region Methods - Overridable
    unsafe public override Visibility ButtonFinishesVibility()
    {
        if (Module1.GetInstallationType() == Module1.ProductInstallationType.ProductInstallationType_ClientOnly)
        {
            return Visibility.Collapsed;
        }
        else
        {
            return Visibility.Visible;
        }
    }

    public override Visibility ButtonReplaceVibility()
    {
        return Visibility.Visible;
    }
    #endregion
}
