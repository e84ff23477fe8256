using System;
using System.Configuration;
using System.Globalization;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Windows;
using PELRIMEX.Core.Entities;

/// <summary>
/// The module's native half that Module1 calls: its state, the licence and product queries, the ribbon
/// buttons, the unit factors and the native memory glue (all native memory is HGlobal memory).
/// </summary>
internal unsafe partial class Module1
{
    /// <summary>
    /// How the product is installed. The plumbing product installs the content library only as the MEP
    /// engine's client: its ribbon is the MEP tab and it has no finishes.
    /// </summary>
    internal enum ProductInstallationType
    {
        ProductInstallationType_Full,
        ProductInstallationType_ClientOnly
    }

    #region Fields
    /// <summary>
    /// The product type the native loader chose (1 architectural, 2 plumbing, 3 mechanical): the host's
    /// application setting ProductType, the mechanical product when it is not set.
    /// </summary>
    internal static int* currentProductType = AllocateProductType();

    /// <summary>
    /// Whether drawings are saved with proxy graphics: the stored preference, then what the preferences
    /// tab sets.
    /// </summary>
    internal static bool* sbSaveProxy = AllocateSaveProxy();

    internal static int trialMxCntr;
    internal static int electricalTabsCreated;
    internal static bool stageAInitialized;
    internal static bool stageBInitialized;
    internal static int ribbonUpdateNeeded;
    internal static bool stCreateTypicalPanelAdded;
    internal static int _iRibbonTabsCreated;

    /// <summary>
    /// The product type, as *currentProductType holds it.
    /// </summary>
    internal static int ceq
    {
        get { return *currentProductType; }
        set { *currentProductType = value; }
    }

    /// <summary>
    /// Meters in one unit of each ScaleUnitType, in its order (the drawing's INSUNITS codes); Undefined is
    /// taken as a foot, as GetScaleUnitInverseFactor takes it.
    /// </summary>
    private static readonly double[] _arrMetersPerUnit = { 0.3048, 0.0254, 0.3048, 1609.344, 0.001, 0.01, 1.0, 1000.0, 0.0254e-6,
        0.0254e-3, 0.9144, 1e-10, 1e-9, 1e-6, 0.1, 10.0, 100.0, 1e9, 149597870700.0, 9460730472580800.0, 3.0856775814913673e16 };
    #endregion

    private static int* AllocateProductType()
    {
        int* piProductType = (int*)Marshal.AllocHGlobal(sizeof(int));
        string sProductType = ConfigurationManager.AppSettings["ProductType"];
        *piProductType = string.IsNullOrEmpty(sProductType) ? MechanicalProductType : int.Parse(sProductType, CultureInfo.InvariantCulture);
        return piProductType;
    }

    private static bool* AllocateSaveProxy()
    {
        bool* pbSaveProxy = (bool*)Marshal.AllocHGlobal(sizeof(bool));
        *pbSaveProxy = PELRIMEX.Interface.Services.ServiceRegistry.GetSaveProxy();
        return pbSaveProxy;
    }

    #region Licence and product
    internal static bool isTrialVersion()
    {
        return DrateNoLicence.IsTrial;
    }

    /// <summary>
    /// A trial or a professional licence.
    /// </summary>
    internal static bool isLicenseEnabled()
    {
        return !DrateNoLicence.IsFree;
    }

    /// <summary>
    /// What the MEP report's free mode takes: true when the export is withheld, as it is without a licence.
    /// </summary>
    internal static bool isGoodVersion()
    {
        return DrateNoLicence.IsFree;
    }

    internal static bool isPlumbingVersion()
    {
        return *currentProductType == PlumbingProductType;
    }

    internal static bool isArchitecturalVersion()
    {
        return *currentProductType == ArchitecturalProductType;
    }

    internal static ProductInstallationType GetInstallationType()
    {
        return isPlumbingVersion() ? ProductInstallationType.ProductInstallationType_ClientOnly : ProductInstallationType.ProductInstallationType_Full;
    }

    /// <summary>
    /// The MEP engine runs in the plumbing product.
    /// </summary>
    internal static bool IsMepEnabled()
    {
        return isPlumbingVersion();
    }

    internal static bool IsPelreNorTabCreated()
    {
        return ComponentManager.Ribbon != null && ComponentManager.Ribbon.FindTab("_PELRENORIDC_") != null;
    }

    internal static bool IsPelreNorTabActive()
    {
        return IsPelreNorTabCreated() && ComponentManager.Ribbon.FindTab("_PELRENORIDC_").IsActive;
    }

    /// <summary>
    /// The product's seed, whose licence the start checks.
    /// </summary>
    internal static int enu()
    {
        return DrateNoLicence.MainProductSeed;
    }

    /// <summary>
    /// Whether the seed runs free: only the product's own seed is licensed here.
    /// </summary>
    internal static bool env(int iSeed)
    {
        return iSeed != DrateNoLicence.MainProductSeed || DrateNoLicence.IsFree;
    }

    /// <summary>
    /// Whether the seed runs as a trial.
    /// </summary>
    internal static bool ens(int iSeed)
    {
        return iSeed == DrateNoLicence.MainProductSeed && DrateNoLicence.IsTrial;
    }
    #endregion

    #region Ribbon
    /// <summary>
    /// A ribbon button that sends its macro to the command line; its images are the add-in's embedded PNGs, a
    /// large button shows the large one.
    /// </summary>
    internal static RibbonButton createButton(string sName, string sDescription, string sCommand, string sSmallImage, string sLargeImage, bool bLarge)
    {
        RibbonButton objButton = new RibbonButton();
        objButton.Text = sName;
        objButton.Description = sDescription;
        objButton.Image = new System.Drawing.Bitmap(typeof(Module1).Assembly.GetManifestResourceStream("DrateNo.Images." + sSmallImage));
        objButton.LargeImage = new System.Drawing.Bitmap(typeof(Module1).Assembly.GetManifestResourceStream("DrateNo.Images." + sLargeImage));
        objButton.Size = bLarge ? RibbonItemSize.Large : RibbonItemSize.Standard;
        objButton.CommandParameter = sCommand;
        objButton.CommandHandler = new RALMETECCommandHandler();
        return objButton;
    }
    #endregion

    #region Units
    /// <summary>
    /// Feet in one unit of the type: the factor GetScaleUnitInverseFactor inverts.
    /// </summary>
    internal static double GetLengthUnitFactor(ScaleUnitType enumType)
    {
        return _arrMetersPerUnit[(int)enumType] / 0.3048;
    }

    /// <summary>
    /// Units of the active drawing in one foot, so that GetLengthUnitScale takes a length in the product's
    /// units into the drawing's. A drawing or a product without units keeps the product's units.
    /// </summary>
    internal static double GetLengthUnitConversion(ScaleUnitType enumProductType)
    {
        ScaleUnitType enumDrawingType = (ScaleUnitType)(int)Application.DocumentManager.MdiActiveDocument.Database.Insunits;
        if (enumDrawingType == ScaleUnitType.Undefined || enumProductType == ScaleUnitType.Undefined)
        {
            enumDrawingType = enumProductType;
        }
        return 1.0 / GetLengthUnitFactor(enumDrawingType);
    }

    /// <summary>
    /// Units of the type in one radian, the drawing's angle unit, so that GetAngleUnitScale takes an angle
    /// in the product's units into radians. Degrees-minutes-seconds hold degrees.
    /// </summary>
    internal static double GetAngleUnitFactor(AngleUnitType enumType)
    {
        if (enumType == AngleUnitType.Radians)
        {
            return 1.0;
        }
        return 180.0 / Math.PI;
    }
    #endregion

    #region Native memory
    internal static void* allocateNative(int iSize)
    {
        return (void*)Marshal.AllocHGlobal(iSize);
    }

    internal static void free(void* pMemory)
    {
        Marshal.FreeHGlobal((IntPtr)pMemory);
    }

    internal static void delete(void* pObject)
    {
        Marshal.FreeHGlobal((IntPtr)pObject);
    }

    /// <summary>
    /// Releases what a handle holds: the memory its value points at.
    /// </summary>
    internal static void releaseHandle(ulong ulHandle)
    {
        Marshal.FreeHGlobal(new IntPtr((long)ulHandle));
    }

    /// <summary>
    /// The reactor's constructor: it starts detached, attached later by EnableEditorReactor.
    /// </summary>
    internal static OFCEditorReactor* initEditorReactor(OFCEditorReactor* poReactor, bool bAutoInitAndRelease)
    {
        poReactor->_pVTable = null;
        poReactor->_bAutoInitAndRelease = bAutoInitAndRelease;
        return poReactor;
    }

    /// <summary>
    /// Compares a handle's string with another, ordinally: below zero when it sorts first.
    /// </summary>
    internal static int nativeCompare(ATL.NativeHandle* pLeft, char* pszRight)
    {
        return string.CompareOrdinal(OFCStringManager.ToString(pLeft->_pszData), OFCStringManager.ToString(pszRight));
    }

    internal static char* nativeConstValue(ATL.NativeConstBase* pHandle)
    {
        return pHandle->_pszData;
    }

    /// <summary>
    /// Moves the iterator to the next node in key order; past the last node it holds null.
    /// </summary>
    internal static void incrementIterator(std.NativeIterable.const_iterator* pIterator)
    {
        std.NativeTreeMap._Node* pNode = pIterator->_Ptr;
        if (pNode->_Right != null)
        {
            pNode = pNode->_Right;
            while (pNode->_Left != null)
            {
                pNode = pNode->_Left;
            }
        }
        else
        {
            std.NativeTreeMap._Node* pParent = pNode->_Parent;
            while (pParent != null && pNode == pParent->_Right)
            {
                pNode = pParent;
                pParent = pParent->_Parent;
            }
            pNode = pParent;
        }
        pIterator->_Ptr = pNode;
    }

    /// <summary>
    /// The value the table holds under the key; a key it lacks gets a new, zeroed value.
    /// </summary>
    internal static typicalData* lookupValue(PropertyTable* pTable, ulong ulKey)
    {
        PropertyTable.CAssoc* pAssoc = pTable->_pHead;
        while (pAssoc != null && pAssoc->_ulKey != ulKey)
        {
            pAssoc = pAssoc->_pNext;
        }
        if (pAssoc == null)
        {
            pAssoc = (PropertyTable.CAssoc*)Marshal.AllocHGlobal(sizeof(PropertyTable.CAssoc));
            *pAssoc = new PropertyTable.CAssoc();
            pAssoc->_ulKey = ulKey;
            pAssoc->_pNext = pTable->_pHead;
            pTable->_pHead = pAssoc;
        }
        return &pAssoc->_objValue;
    }

    internal static void assignValue(typicalData* pTarget, typicalData* pSource)
    {
        *pTarget = *pSource;
    }
    #endregion
}
