// Stand-in for the vendor's native MEP engine, which no file holds and which is not rebuilt: the
// engine's functions the add-in's module calls. Its palette tabs are a list of names; the conduit
// command prompts through the CAD program's editor; the functions whose role nothing shows do
// nothing, and its queries answer no.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Windows;

unsafe partial class Module1
{
    private static readonly List<string> _lstPaletteTabs = new List<string>();
    private static Point3d _ptConduitPick;

    #region Palette tabs
    internal static void createPaletteTab(char* sName)
    {
        if (!_lstPaletteTabs.Contains(OFCStringManager.ToString(sName)))
        {
            _lstPaletteTabs.Add(OFCStringManager.ToString(sName));
        }
    }

    internal static void removePaletteTab(char* sName)
    {
        _lstPaletteTabs.Remove(OFCStringManager.ToString(sName));
    }

    internal static bool paletteTabExists(char* sName, int iWidth, SyraRelAutoCADInterface.SyraRelDefaultDock enDock)
    {
        return _lstPaletteTabs.Contains(OFCStringManager.ToString(sName));
    }

    /// <summary>
    /// Puts the tab back in the palette.
    /// </summary>
    internal static void resetPaletteTab(char* sName)
    {
        createPaletteTab(sName);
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
    /// <summary>
    /// Asks for the conduit's first entity with the message and the keywords (global names
    /// separated by spaces); a pick fills the id and keeps its point for cxo.
    /// </summary>
    internal static SdPrompt.Status cxm(IDSMEPElectricalConduitCmd* pCommand, AcDbObjectId* pId, char* sMessage, char* sKeyWords)
    {
        PromptEntityOptions objOptions = new PromptEntityOptions(OFCStringManager.ToString(sMessage), OFCStringManager.ToString(sKeyWords));
        PromptEntityResult objResult = Application.DocumentManager.MdiActiveDocument.Editor.GetEntity(objOptions);
        switch (objResult.Status)
        {
            case PromptStatus.OK:
                *pId = new AcDbObjectId(objResult.ObjectId.OldIdPtr);
                _ptConduitPick = objResult.PickedPoint;
                return SdPrompt.Status.kOk;
            case PromptStatus.Keyword:
                return SdPrompt.Status.kKeyword;
            default:
                return SdPrompt.Status.kCancel;
        }
    }

    /// <summary>
    /// The point of the picked curve nearest the pick; false when the entity is no curve.
    /// </summary>
    internal static bool cxo(IDSMEPElectricalConduitCmd* pCommand, AcDbObjectId id, AcGePoint3d* pPoint)
    {
        using (Transaction objTransaction = Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
        {
            Curve objCurve = objTransaction.GetObject(new ObjectId(id.asOldId()), OpenMode.ForRead) as Curve;
            if (objCurve == null)
            {
                return false;
            }
            Point3d ptOnCurve = objCurve.GetClosestPointTo(_ptConduitPick, false);
            *pPoint = new AcGePoint3d { x = ptOnCurve.X, y = ptOnCurve.Y, z = ptOnCurve.Z };
            return true;
        }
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
