/*
 * Builds and resets the ribbon tabs for the MEP hydraulic features and for the pelrenor product,
 * and forwards cleanup and product-insertion requests to other Module1 members. Tab creation runs
 * once, tracked by the shared _iRibbonTabsCreated flag, and only on client-only installations.
 * ResetRibbonTabs clears that flag so the next pass repeats the checks.
 */
using Autodesk.Windows;
using PELRIMEX.Core.Entities;

unsafe partial class Module1
{
    #region Ribbon
    /// <summary>
    /// The localized tab name is converted to a native UTF-16 pointer before being handed to
    /// SetNativeTabTitle.
    /// </summary>
    internal static void ShowMepTabName()
    {
        SetNativeTabTitle(OFCStringManager.ToNativeString(MgdResourceManager.GetString("uiMEPHydraulicTabName")), 220);
        ResetHydraulicTabIfNeeded();
    }

    internal static void EnsureRibbonTabs()
    {
        // The flag is set to 1 only after the ribbon is found, so a call made while
        // ComponentManager.Ribbon is still null does nothing and leaves a later call free to
        // retry.
        if (_iRibbonTabsCreated == 0 && GetInstallationType() == ProductInstallationType.ProductInstallationType_ClientOnly)
        {
            RibbonControl objRibbon = ComponentManager.Ribbon;
            if (objRibbon != null)
            {
                if (GetInstallationType() == ProductInstallationType.ProductInstallationType_ClientOnly || IsMepEnabled())
                {
                    RibbonTab objMepTab = new RibbonTab();
                    objMepTab.Title = MgdResourceManager.GetString("uiMEPHydraulicTabName");
                    // The Id strings identify these tabs apart from their displayed titles, which
                    // for the MEP tab are localized.
                    objMepTab.Id = "_IDCMEP_";
                    objRibbon.Tabs.Add(objMepTab);
                    AddMepPanels(objMepTab);
                    // The MEP tab is made active only when the pelrenor tab is not already the
                    // active tab.
                    if (GetInstallationType() == ProductInstallationType.ProductInstallationType_ClientOnly && !IsPelreNorTabActive())
                    {
                        objMepTab.IsActive = true;
                    }
                }
                // The pelrenor tab is added only if no pelrenor tab is found already created.
                if (!IsPelreNorTabCreated())
                {
                    RibbonTab objPelreNorTab = new RibbonTab();
                    objPelreNorTab.Title = "pelrenor";
                    objPelreNorTab.Id = "_PELRENORIDC_";
                    objRibbon.Tabs.Add(objPelreNorTab);
                    AddPelreNorPanels(objPelreNorTab);
                }
                _iRibbonTabsCreated = 1;
            }
        }
    }

    internal static void ResetRibbonTabs()
    {
        // Clearing the flag only reopens the creation checks; tabs already on the ribbon are not
        // removed here.
        _iRibbonTabsCreated = 0;
        EnsureRibbonTabs();
    }
    #endregion

    #region Cleanup
    internal static void RunDeferredCleanup()
    {
        DoDeferredCleanup();
    }
    #endregion

    #region Product insertion
    /// <summary>
    /// Both insertion entry points ignore the command, diameter and product arguments and only open
    /// the plumbing content palette for the given main entity type.
    /// </summary>
    internal static void InsertMainEntityProduct(IDSMEPCmdProductInsert* pCommand, SyraRelMEPSystem.MainEntityType mainEntityType, char* sDiameter, IPRODUCT pProduct)
    {
        ShowPlumbingContentPalette(mainEntityType, true);
    }

    internal static void InsertMainEntityProductAlt(IDSMEPCmdProductInsert* pCommand, SyraRelMEPSystem.MainEntityType mainEntityType, char* sDiameter, IPRODUCT pProduct)
    {
        ShowPlumbingContentPalette(mainEntityType, true);
    }
    #endregion
}
