// Stand-in for the vendor's native MEP engine, which no file holds and which is not rebuilt: the
// engine's functions the add-in's module calls. The functions whose role nothing shows do nothing,
// and its queries (palette tabs, the conduit command's prompts among them) answer no.
using System;
using Autodesk.Windows;

unsafe partial class Module1
{
    #region Palette tabs
    internal static void createPaletteTab(char* sName)
    {
    }

    internal static void removePaletteTab(char* sName)
    {
    }

    internal static bool paletteTabExists(char* sName, int iWidth, SyraRelAutoCADInterface.SyraRelDefaultDock enDock)
    {
        return false;
    }

    internal static void resetPaletteTab(char* sName)
    {
    }

    internal static void SetNativeTabTitle(char* sName, int iWidth)
    {
    }

    internal static void etw(char* sName)
    {
        createPaletteTab(sName);
    }

    internal static bool etr(char* sName, int iWidth, SyraRelAutoCADInterface.SyraRelDefaultDock enDock)
    {
        return paletteTabExists(sName, iWidth, enDock);
    }

    internal static void etv(char* sName)
    {
        resetPaletteTab(sName);
    }

    internal static void etq(char* sName, int iWidth)
    {
        SetNativeTabTitle(sName, iWidth);
    }

    internal static void initHydraulicTab()
    {
    }

    internal static void reloadHydraulicTab()
    {
    }

    internal static void insertTypicalIsOff()
    {
    }

    internal static void dah()
    {
    }

    internal static void daj()
    {
    }

    internal static void eas()
    {
    }
    #endregion

    #region Conduit command
    internal static SdPrompt.Status cxm(IDSMEPElectricalConduitCmd* pCommand, AcDbObjectId* pId, char* sMessage, char* sKeyWords)
    {
        return SdPrompt.Status.kCancel;
    }

    internal static bool cxo(IDSMEPElectricalConduitCmd* pCommand, AcDbObjectId id, AcGePoint3d* pPoint)
    {
        return false;
    }
    #endregion

    #region Ribbon and start
    internal static void createRALMETECPanel(RibbonTab objTab)
    {
    }

    internal static void AddMepPanels(RibbonTab objTab)
    {
    }

    internal static void AddPelreNorPanels(RibbonTab objTab)
    {
    }

    internal static void dao(RibbonTab objTab)
    {
    }

    internal static void eaz(RibbonTab objTab)
    {
    }

    internal static void createInsertTypical()
    {
    }

    internal static void createMepLayers()
    {
    }

    internal static void cgf(OFCEditorReactor* pReactor, bool bEnable)
    {
    }

    internal static void cnd(AcRxArxApp* pApp, void* pkt)
    {
    }

    internal static void daf()
    {
    }

    internal static void eam()
    {
    }

    internal static void ean()
    {
    }

    internal static void eau()
    {
    }

    internal static void eaw()
    {
    }

    internal static void DoDeferredCleanup()
    {
    }
    #endregion

    #region Modules and queries
    internal static void ArxEnableLegacyMeps(int iSeed)
    {
    }

    internal static void ArxDisableLegacyMeps(int iSeed)
    {
    }

    internal static void MepContentPaletteOpenTrial(bool bOpen)
    {
    }

    internal static bool emi()
    {
        return false;
    }

    internal static bool enf()
    {
        return false;
    }

    internal static bool eno()
    {
        return false;
    }

    internal static bool enp()
    {
        return false;
    }

    internal static bool dfo(SyraRelMEPElectricalSystem.ElectricalObjetCategory enCategories)
    {
        return false;
    }

    /// <summary>
    /// The stand-in cannot read the list: the report gets none of its entries.
    /// </summary>
    internal static void fillAisReport(std.NativeValidationList* pList)
    {
    }
    #endregion

    #region Commands
    internal static void dnz()
    {
    }

    internal static void dnu()
    {
    }

    internal static void dnw()
    {
    }

    internal static void drf()
    {
    }

    internal static void dop()
    {
    }

    internal static void dox()
    {
    }

    internal static void dsl()
    {
    }

    internal static void drk(bool bFlag)
    {
    }

    internal static void doy()
    {
    }

    internal static void dpj()
    {
    }

    internal static void dpl()
    {
    }

    internal static void civ()
    {
    }

    internal static void emj()
    {
    }
    #endregion
}
