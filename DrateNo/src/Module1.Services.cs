/*
 * Static helpers for the AutoCAD add-in that bridge native code and managed services. They convert
 * scale and angle units, build product properties and look up catalog data, and open trial,
 * upgrade and product web pages. They also build ribbon tabs and palettes and release native
 * buffers, nodes and handles. Several methods share native state through pointers such as
 * currentProductType and sbSaveProxy, and the ribbon code relies on the ribbonUpdateNeeded flag so
 * that tabs are built only once until ResetRibbon clears it.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Windows;

using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface;
using PELRIMEX.Interface.Localization;
using PELRIMEX.Interface.UI;
using PELRIMEX.MEP.Interface;
using PELRIMEX.MEP.Interface.Service;
using PELRIMEX.IO.File.Data;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model;

using ZenleRix.Interface.Visib;
using ZenleRix.MEP.Hydraulic.Calculation;
using ZenleRix.ScheduleBOM.Model;
using static AcNative;

internal partial class Module1
{
	/// <summary>
	/// Product type codes compared against the value that currentProductType points to; they decide
	/// which ribbon tabs and web pages apply.
	/// </summary>
	private const int ArchitecturalProductType = 1;
	private const int PlumbingProductType = 2;
	private const int MechanicalProductType = 3;

	internal static void InitDefaultVisibility()
	{
		OFCVisibCADServices.CreateDefaultVisib();
	}

	internal static double GetScaleUnitInverseFactor(PELRIMEX.Core.Entities.ScaleUnitType pelrimexScaleType)
	{
		// Holds how many feet one unit of the given type spans; the method returns its reciprocal,
		// which is units per foot.
		double dScaleFactor;

		switch(pelrimexScaleType)
		{
		// Inches: 1/12 foot per inch, so the result is 12 inches per foot.
		case PELRIMEX.Core.Entities.ScaleUnitType.Inches:
			dScaleFactor = 1.0 / 12.0;
			break;
		case PELRIMEX.Core.Entities.ScaleUnitType.Feet:
			dScaleFactor = 1.0;
			break;
		case PELRIMEX.Core.Entities.ScaleUnitType.Miles:
			dScaleFactor = 5280.0;
			break;
		case PELRIMEX.Core.Entities.ScaleUnitType.Millimeters:
			dScaleFactor = 1.0 / 304.8;
			break;
		case PELRIMEX.Core.Entities.ScaleUnitType.Centimeters:
			dScaleFactor = 1.0 / 30.48;
			break;
		// Meters: about 3.2808 feet per meter, so the result is 0.3048 meters per foot.
		case PELRIMEX.Core.Entities.ScaleUnitType.Meters:
			dScaleFactor = 1.0 / 0.3048;
			break;
		case PELRIMEX.Core.Entities.ScaleUnitType.Kilometers:
			dScaleFactor = 1.0 / 0.0003048;
			break;
		// Yards: 3 feet per yard, so the result is 1/3 yard per foot.
		case PELRIMEX.Core.Entities.ScaleUnitType.Yards:
			dScaleFactor = 3;
			break;
		// Any other unit falls back to feet, giving a result of 1.0.
		default:
			dScaleFactor = 1.0;
			break;
		}

		return 1.0 / dScaleFactor;
	}

	internal static double GetLengthUnitScale(PELRIMEX.Core.Entities.ScaleUnitType pelrimexLenType)
	{
		// The result is the product of the unit's factor and its conversion, both taken from
		// helpers that receive the same unit type.
		return GetLengthUnitFactor(pelrimexLenType) * GetLengthUnitConversion(pelrimexLenType);
	}

	internal static double GetAngleUnitScale(PELRIMEX.Core.Entities.AngleUnitType pelrimexAngType)
	{
		return 1.0 / GetAngleUnitFactor(pelrimexAngType);
	}

	internal static void RunProductInsert()
	{
		using(PELRIMEXProductInserter pelrimexProductInserter = new PELRIMEXProductInserter())
		{
			pelrimexProductInserter.InsertProduct();
		}
	}

	/// <summary>
	/// Collects every project product whose part number equals oSelectedPN, comparing with
	/// string.Equals, which is case-sensitive. A product whose handle equals the project's main
	/// part handle goes to the front, and all others are appended in project order.
	/// </summary>
	internal static List<PELRIMEXProduct> GetProductsByPartNumber(ATypicalMainInfo objTypical, string oSelectedPN, PELRIMEXProduct oMainProduct)
	{
		var products = new List<PELRIMEXProduct>();

		for(var i = 0; i < objTypical.Project.GetProducts().Length; ++i)
			if(oSelectedPN.Equals(objTypical.Project.GetProducts()[i].ProductPartNumber))
                if(objTypical.Project.MainPartNumberHandle.Equals(objTypical.Project.GetProducts()[i].Handle))
                    products.Insert(0, objTypical.Project.GetProducts()[i]);
                else
                    products.Add(objTypical.Project.GetProducts()[i]);
		
        return products;
	}

	internal static void ApplyModuleStateChange(PELRIMEXApplicationModule objModule)
	{
		// Active modules switch the legacy MEP commands off for the module's seed and inactive
		// ones switch them back on. The restart notice below is shown in both cases.
		if(objModule.Active)
		{
			ArxDisableLegacyMeps(objModule.Seed);
		}
		else
		{
			ArxEnableLegacyMeps(objModule.Seed);
		}

		MessageBox.Show(MgdResourceManager.GetString("msgRestart"), objModule.Name, MessageBoxButton.OK, MessageBoxImage.Information);
	}

	internal static void ClearModuleLock(PELRIMEXApplicationModule objModule)
	{
		MepContentPaletteOpenTrial(false);
	}

	internal static void OpenModuleSite(PELRIMEXApplicationModule objModule)
	{
		OpenModuleUpgradePage(objModule);
	}

	internal static bool CheckTrialExpired()
	{
		if(!isTrialVersion())
		{
			return false;
		}

		// Resets the trial counter before the user is asked anything, so it is cleared whatever
		// button is pressed.
		trialMxCntr = 0;

		var message = MgdResourceManager.GetString("msgAllModulesAreExpired");
		var title = MgdResourceManager.GetString("msgTrialEndedTitle");
		var buttonPressed = MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question);
		
        // No returns false without opening a page. Yes opens the product site and returns true.
        if(MessageBoxResult.No == buttonPressed)
			return false;
		
        OpenProductWebsite();
		return true;
	}

	internal static void OpenProductWebsite()
	{
		// The plumbing check runs first, so a build that reports both plumbing and architectural
		// opens the plumbing page.
		if(isPlumbingVersion())
		{
			System.Diagnostics.Process.Start("http://www.vendor.example/mepcad");
		}
		else if(isArchitecturalVersion())
		{
			System.Diagnostics.Process.Start("http://www.vendor.example/vendorcad");
		}
		else
		{
			System.Diagnostics.Process.Start("http://www.vendor.example/");
		}
	}

	internal static unsafe void OpenModuleUpgradePage(PELRIMEXApplicationModule objModule)
	{
        // The product type is read through a native pointer at call time. Mechanical and any
        // unlisted type take the default branch, which picks its page by trial status.
        switch(*currentProductType)
		{        
        default:
            if(!isTrialVersion())
            {
                System.Diagnostics.Process.Start("http://www.vendor.example/VendorRALMETEC/overview.aspx");
            }
            else
            {
                System.Diagnostics.Process.Start("http://www.vendor.example/vendorcad");
            }
            break;
		case PlumbingProductType:
			// Electrical modules are detected by name, both with and without the accent. Contains
			// is case-sensitive, so capitalised names go to the hydraulic pages.
			if (objModule.Name.Contains("eletrica") || objModule.Name.Contains("elétrica"))
			{
				if (!isTrialVersion())
				{
					System.Diagnostics.Process.Start("http://www.vendor.example/mepeletrica-autocad");
				}
				else
				{
					System.Diagnostics.Process.Start("http://www.vendor.example/mepeletrica-cadoem");
				}
			}
			else
			{
				if (!isTrialVersion())
				{
					System.Diagnostics.Process.Start("http://www.vendor.example/mephidraulica-autocad");
				}
				else
				{
					System.Diagnostics.Process.Start("http://www.vendor.example/mephidraulica-cadoem");
				}
			}
			break;
		case ArchitecturalProductType:
			System.Diagnostics.Process.Start("http://www.vendor.example/aec-autocad");
			break;
		}
	}

	internal static unsafe void ShowContentPalette(
		bool bActivateAndOpen)
	{
		// Focus returns to the drawing view before the palette starts, and the AutoCAD main window
		// handle is passed as the palette's owner.
		Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
		
        var hwnd = new IntPtr(adsw_acadMainWnd());
		WindowController.RunContentPaletteAsync(hwnd);

		if(bActivateAndOpen)
			WindowController.ActivateAndOpenPalette();
	}

	internal static unsafe void AddDimensionProperty(
		PELRIMEXProduct objProduct,
		double dDim,
		char* sName)
	{
		var oPP = new PELRIMEXProductProperty(OFCStringManager.ToString(sName));
		// Invariant formatting keeps a '.' decimal separator whatever the user's locale, so 2.5 is
		// stored as "2.5", not "2,5".
		oPP.Value = dDim.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

		objProduct.AddProperty(oPP);
	}

	internal static unsafe void AddStringProperty(
		PELRIMEXProduct objProduct, 
		char* sValue,
		char* sName)
	{
		var oPP = new PELRIMEXProductProperty(OFCStringManager.ToString(sName));
		// The native value is read up to its terminating null character.
		oPP.Value = new string(sValue);

		objProduct.AddProperty(oPP);
	}

	internal static unsafe void AddIntProperty(
		PELRIMEXProduct objProduct, 
		int iValue,
		char* sName)
	{
		var oPP = new PELRIMEXProductProperty(OFCStringManager.ToString(sName));
		oPP.Value = iValue.ToString();

		objProduct.AddProperty(oPP);
	}

	internal static unsafe void SetSaveProxyFlag(bool bSaveProxy)
	{
		*sbSaveProxy = bSaveProxy;
	}
	
    /// <summary>
    /// Finds the author by GUID and then the library inside that author. The output is an empty
    /// string when either is missing.
    /// </summary>
    internal static void GetCatalogCode(string sAuthorGUID, string sLibGUID, out string catIdentifier)
	{
		var catId = string.Empty;

		IList<ModelAuthor> auths = ServiceCache.MainLocation.Authors;
		ModelLibrary lib = null;
		var auth = FindAuthor(sAuthorGUID, auths);
		if(auth != null)
		{
			lib = FindLibrary(sLibGUID, auth.Libraries);
		}

		if(lib != null)
		{
			catId = lib.CatalogCode;
		}

		catIdentifier = catId;
	}

	internal static void GetManufacturerCode(string sAuthorGUID, out string manufIdentifier)
	{
		var manufId = string.Empty;

		IList<ModelAuthor> auths = ServiceCache.MainLocation.Authors;
		var auth = FindAuthor(sAuthorGUID, auths);
		if(auth != null)
		{
			manufId = auth.ManufacturerCode;
		}

		manufIdentifier = manufId;
	}

	internal static void GetTypicalDescription(string sTypicalID, string sAuthorGUID, string sLibraryGUID, out string typDescription)
	{
		var typableDesc = string.Empty;

        // An empty or null typical ID skips both lookups and yields an empty description.
        if(string.IsNullOrEmpty(sTypicalID))
        {
			typDescription = typableDesc;
        }
        else
        {
		    // The library typical is tried first; the local typical is consulted only when the
		    // library lookup returns null.
		    PELRIMEX.Core.Entities.ITypical typable = ServiceTypical.GetLibraryTypical(sTypicalID, sLibraryGUID, sAuthorGUID);
		    if(typable != null)
			    typableDesc = typable.Description;
		    else
		    {
			    typable = ServiceTypical.GetLocalTypical(sTypicalID);
			    if(typable != null)
				    typableDesc = typable.Description;
		    }

		    typDescription = typableDesc;
        }			
	}

	/// <summary>
	/// Returns the first library whose Number matches sLibGUID, ignoring case through ToUpper on
	/// both sides. Null entries are skipped, and the result is null when either argument is null,
	/// the list is empty or nothing matches.
	/// </summary>
	internal static ModelLibrary FindLibrary(string sLibGUID, IList<ModelLibrary> libs)
	{
		ModelLibrary theLibrary = null;
		ModelLibrary tmpLib;
		var found = false;

		if(sLibGUID != null && libs != null)
		{
			var libIterator = libs.GetEnumerator();
			if(libIterator != null)
			{
				if(libIterator.MoveNext())
				{
					while(!found)
					{
						tmpLib = libIterator.Current;
						if(tmpLib != null)
						{
							if(tmpLib.Number.ToUpper().Equals(sLibGUID.ToUpper()))
							{
								theLibrary = tmpLib;
								found = true;
							}
						}

						// Stops when the enumerator runs out. The while condition stops the loop
						// after the first match, so later duplicates are never considered.
						if(!libIterator.MoveNext())
						{
							break;
						}
					}
				}
			}

			return theLibrary;
		}

		return theLibrary;
	}

	/// <summary>
	/// Same search as FindLibrary, applied to authors: first case-insensitive Number match, null
	/// entries skipped, null on null input or no match.
	/// </summary>
	internal static ModelAuthor FindAuthor(string sAuthorGUID, IList<ModelAuthor> auths)
	{
		ModelAuthor theAuthor = null;
		ModelAuthor tmpAuth;
		var found = false;

		if(sAuthorGUID != null && auths != null)
		{
			var authorIterator = auths.GetEnumerator();
			if(authorIterator != null)
			{
				if(authorIterator.MoveNext())
				{
					while(!found)
					{
						tmpAuth = authorIterator.Current;
						if(tmpAuth != null)
						{
							if(tmpAuth.Number.ToUpper().Equals(sAuthorGUID.ToUpper()))
							{
								theAuthor = tmpAuth;
								found = true;
							}
						}

						if(!authorIterator.MoveNext())
						{
							break;
						}
					}
				}
			}

			return theAuthor;
		}

		return theAuthor;
	}

	internal static unsafe void FreeNativeBuffer(
		std.NativeBuffer* e)
	{
		free((ATL.NativeHandle*)e);
	}

	internal static unsafe void FreeNativeMap(
		std.NativeMapBase* e)
	{
		free((ATL.NativeHandle*)e);
	}

	/// <summary>
	/// Translates a bit mask over the filter-view enum into the sum of the filter-enum members with
	/// the same names. If iState overlaps two view members whose filter counterparts are 2 and 8,
	/// the result is 10. Enum.Parse throws if a matched view name has no filter member.
	/// </summary>
	internal static unsafe int GetProductFilterMask(
		int iState,
		bool* bFoundNone)
	{
		var sum = 0;
		var states = Enum.GetValues(typeof(BRAVAFENScheduleProductFilterView));
		for(var i = 0; i < states.Length; ++i)
		{
			var state = states.GetValue(i);
			if(((int)state & iState) != 0)
			{
				var type = (BRAVAFENScheduleProductFilter)Enum.Parse(typeof(BRAVAFENScheduleProductFilter), state.ToString());
				sum += (int)type;

				// bFoundNone is only written when the None member matches, and it is never
				// cleared, so the caller must set its starting value.
				if((int)state == (int)BRAVAFENScheduleProductFilterView.None)
				{
					*bFoundNone = true;
				}
			}
		}

		return sum;
	}

	internal static void CheckLicenseEnabled(out bool ret)
	{
		ret = isLicenseEnabled();
	}

	/// <summary>
	/// BackgroundWorker DoWork handler. The argument must be a warehouse document array; null slots
	/// are skipped and each remaining document gets an 800 by 800 render request.
	/// </summary>
	internal static void RenderTypicalThumbnails(object objSender, DoWorkEventArgs args)
	{
		var docs = (PELRIMEX.Warehouse.Core.Document[])args.Argument;
		for(var i = 0; i < docs.Length; ++i)
		{
			if(docs[i] != null)
			{
				ServiceWeb.RequestTypicalRenderFromWarehouse(docs[i].DocumentID, 800, 800);
			}
		}
	}

	internal static void OnThumbnailsCompleted(object objSender, RunWorkerCompletedEventArgs args)
	{
		// Completion handler: restores the arrow cursor, then detaches both handlers so that
		// reusing the worker does not run them twice.
		System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Arrow;

		// Exceptions during detaching, such as a sender that is not a BackgroundWorker, are
		// swallowed so completion never throws.
		try
		{
			var bgWorker = (BackgroundWorker)objSender;
			bgWorker.DoWork -= RenderTypicalThumbnails;
			bgWorker.RunWorkerCompleted -= OnThumbnailsCompleted;
		}
		catch(Exception)
		{
		}
	}

	/// <summary>
	/// Prompts for a point in the active drawing. Only an OK result replaces ptBasePoint with a new
	/// X, Y, Z array; cancelling or having no active document leaves the caller's array unchanged.
	/// </summary>
	internal static void PickBasePoint(
		ref double[] ptBasePoint)
	{
		var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager;
		if(doc != null)
		{
			var curDoc = doc.MdiActiveDocument;
			if(curDoc != null)
			{
				var ed = curDoc.Editor;
				if(ed != null)
				{
					var ppr = ed.GetPoint(MgdResourceManager.GetString("msgSelectBasePoint"));
					if(ppr.Status == PromptStatus.OK)
					{
						var point = new double[3];
						point.SetValue(((Point3d)ppr.Value).X, 0);
						point.SetValue(((Point3d)ppr.Value).Y, 1);
						point.SetValue(((Point3d)ppr.Value).Z, 2);
						ptBasePoint = point;
					}
				}
			}
		}
	}

	internal static unsafe void DeleteNativeObject(std.NativeObject* e)
	{
		// The first pointer-sized field of the object is read and the object it points to is
		// deleted.
		delete(*(void**)e);
	}

	internal static unsafe bool IsNativeLessThan(
		std.NativeLessComparer* e,
		ATL.NativeHandle* _Left,
		ATL.NativeHandle* _Right)
	{
        // Strict less-than ordering for the native tree: true only when the comparison of left
        // against right is negative.
        return nativeCompare(_Left, nativeConstValue((ATL.NativeConstBase*)_Right)) < 0;
    }

	internal static unsafe std.NativeTreeMap._Node** CastNodePointer(std.NativeTreeMap._Node* _Pnode)
	{
		return (std.NativeTreeMap._Node**)_Pnode;
	}

	internal static unsafe ATL.NativeHandle* CastToAtlPointer(std.NativeMapBase* _Val)
	{
		return (ATL.NativeHandle*)_Val;
	}

	internal static unsafe void DeleteNativeNode(std.NativeNodeAllocator* e, std.NativeTreeMap._Node* _Ptr, ulong count)
	{
       // Deletes the single node; the count argument is not used.
       delete(_Ptr);
    }

	internal static unsafe std.NativeIterable.const_iterator* PreIncrementIterator(std.NativeIterable.const_iterator* e)
	{
       // Advances the iterator in place and returns the same pointer, like a prefix ++.
       incrementIterator(e);
       return e;
    }

	internal static unsafe void ReleaseNativeHandle(NativeHandle* e)
	{
       // The first 8 bytes hold the handle value; zero means no handle, so release is skipped.
       ulong ulParam = *(ulong*)e;
       if (0 != ulParam)
           releaseHandle(ulParam);
    }

	internal static unsafe void FreeNativeAssocA(SymbolTable.CAssoc* e)
	{
	    free((ATL.NativeHandle*)e);
    }

	internal static unsafe void SetNativeValue(
		PropertyTable* e,
		ulong key,
		typicalData* newValue)
	{
		// Looks up the slot for key in the table, then assigns newValue into it.
		assignValue(lookupValue(e, key), newValue);
    }

	internal static unsafe void FreeNativeAssocB(
		LayerSet.CAssoc* e)
	{
		free((ATL.NativeHandle*)e);
	}

	internal static unsafe Acad.ErrorStatus OpenDbObject(
		AcDbDictionary** pObj,
		AcDbObjectId id,
		AcDb.OpenMode mode,
		bool openErased)
	{
		// Opens the object through the generic AutoCAD open call, passing the dictionary class
		// descriptor so the object is opened as a dictionary.
		return acdbOpenAcDbObject((AcDbObject**)pObj, id, mode, getDictionaryDesc(), openErased);
	}

	internal static unsafe void CreateRibbonTabs()
	{
		// A ribbonUpdateNeeded value of 0 means the tabs have not been built. Once they are, it is
		// set to 1 and later calls do nothing until ResetRibbon clears it.
		if(ribbonUpdateNeeded == 0)
		{
			var productType = *currentProductType;
			// Only architectural and mechanical products get these tabs.
			if(productType == ArchitecturalProductType || productType == MechanicalProductType)
			{
				var ribbonControl = ComponentManager.Ribbon;
				// With no ribbon yet the flag stays 0, so a later call can try again.
				if(ribbonControl != null)
				{
					var ribbonTab = new RibbonTab();
					ribbonTab.Id = "_PELRENORIDC_";
					if(*currentProductType == MechanicalProductType)
						ribbonTab.Title = "pelrenor";
					else
						ribbonTab.Title = "pelrenor AEC"; 
					ribbonControl.Tabs.Add(ribbonTab);

					// The culture override is restored in finally, so it is undone even when
					// building a panel throws.
					var cultureOverride = new OFCCultureOverride();
					try
					{
						createRALMETECPanel(ribbonTab);

						// In mechanical products the main tab is made active, except in trial
						// builds.
						if(*currentProductType == MechanicalProductType && !isTrialVersion())
						{
							ribbonTab.IsActive = true;
						}

						if(*currentProductType == MechanicalProductType)
						{
							var ribbonTabParam = new RibbonTab();
							ribbonTabParam.Id = "_PELRENORPARAMETRIC_";
							ribbonTabParam.Title = "pelrenor Parametric";
							ribbonControl.Tabs.Add(ribbonTabParam);

							CreateParametricRibbonPanels(ribbonTabParam);
						}

						// The AEC tab depends on the version check, not on the product type read
						// above.
						if(isArchitecturalVersion())
						{
							var ribbonTabAEC = new RibbonTab();
							ribbonTabAEC.Id = "_PELRENORAEC_";
							ribbonTabAEC.Title = "pelrenor AEC";
							ribbonControl.Tabs.Add(ribbonTabAEC);

							CreateAecRibbonPanels(ribbonTabAEC);
						}
					}
					finally
					{
						cultureOverride.Restore();
					}

					// Set only after the tabs and panels are built; if building throws, the flag
					// stays 0.
					ribbonUpdateNeeded = 1;
				}
			}
		}
	}

	internal static void ResetRibbon()
	{
		ribbonUpdateNeeded = 0;
		CreateRibbonTabs();
	}

	/// <summary>
	/// Adds four panels, each with create and edit buttons and the storage panel with a third. The
	/// trailing space in each command macro submits the command as Enter would.
	/// </summary>
	internal static void CreateParametricRibbonPanels(RibbonTab objTab)
	{
		{
			var source = new RibbonPanelSource();
			source.Title = MgdResourceManager.GetString("uiRALMETECPanels");

			var panel = new RibbonPanel();
			panel.Source = source;
			objTab.Panels.Add(panel);

			/* Create */
			{
				var menuName = MgdResourceManager.GetString("uiRALMETECCreatePanelRibName");
				var menuDesc = MgdResourceManager.GetString("uiRALMETECCreatePanelDesc");
				var menuCmd = "PANEL ";
				var menuXmlSmall = "CreatePanel.png";
				var menuXmlLarge = "CreatePanelLarge.png";

				var button = createButton(menuName, menuDesc, menuCmd, menuXmlSmall, menuXmlLarge, true);
				source.Items.Add(button);
			}

			/* Edit */
			{
				var menuName = MgdResourceManager.GetString("uiRALMETECEditPanelRibName");
				var menuDesc = MgdResourceManager.GetString("uiRALMETECEditPanelDesc");
				var menuCmd = "EPANEL ";
				var menuXmlSmall = "EditPanel.png";
				var menuXmlLarge = "EditPanelLarge.png";

				var button = createButton(menuName, menuDesc, menuCmd, menuXmlSmall, menuXmlLarge, true);
				source.Items.Add(button);
			}
		}

		{
			var source = new RibbonPanelSource();
			source.Title = MgdResourceManager.GetString("uiRALMETECAuditorium");

			var panel = new RibbonPanel();
			panel.Source = source;
			objTab.Panels.Add(panel);

			// In this panel the create button goes straight into the source, while the edit button
			// goes into a row panel that ends with a row break and is added after it.
			var rowPanel = new RibbonRowPanel();

			/* Create */
			{
				var menuName = MgdResourceManager.GetString("uiRALMETECCreateAudRibName");
				var menuDesc = MgdResourceManager.GetString("uiRALMETECCreateAudDesc");
				var menuCmd = "AUD ";
				var menuXmlSmall = "CreateAuditorium.png";
				var menuXmlLarge = "CreateAuditoriumLarge.png";

				var button = createButton(menuName, menuDesc, menuCmd, menuXmlSmall, menuXmlLarge, true);
				source.Items.Add(button);
			}

			/* Edit */
			{
				var menuName = MgdResourceManager.GetString("uiRALMETECEditAudRibName");
				var menuDesc = MgdResourceManager.GetString("uiRALMETECEditAudDesc");
				var menuCmd = "EAUD ";
				var menuXmlSmall = "EditAuditorium.png";
				var menuXmlLarge = "EditAuditoriumLarge.png";

				var button = createButton(menuName, menuDesc, menuCmd, menuXmlSmall, menuXmlLarge, true);
				rowPanel.Items.Add(button);
			}

			//Force a new row
			rowPanel.Items.Add(new RibbonRowBreak());

			source.Items.Add(rowPanel);
		}

		{
			var source = new RibbonPanelSource();
			source.Title = MgdResourceManager.GetString("uiRALMETECRaisedFloor");

			var panel = new RibbonPanel();
			panel.Source = source;
			objTab.Panels.Add(panel);

			/* Create */
			{
				var menuName = MgdResourceManager.GetString("uiRALMETECCreateRaisedFloorRibName");
				var menuDesc = MgdResourceManager.GetString("uiRALMETECCreateRaisedFloorDesc");
				var menuCmd = "FLOOR ";
				var menuXmlSmall = "CreateRaisedFloor.png";
				var menuXmlLarge = "CreateRaisedFloorLarge.png";

				var button = createButton(menuName, menuDesc, menuCmd, menuXmlSmall, menuXmlLarge, true);
				source.Items.Add(button);
			}

			/* Edit */
			{
				var menuName = MgdResourceManager.GetString("uiRALMETECEditRaisedFloorRibName");
				var menuDesc = MgdResourceManager.GetString("uiRALMETECEditRaisedFloorDesc");
				var menuCmd = "EFLOOR ";
				var menuXmlSmall = "EditRaisedFloor.png";
				var menuXmlLarge = "EditRaisedFloorLarge.png";

				var button = createButton(menuName, menuDesc, menuCmd, menuXmlSmall, menuXmlLarge, true);
				source.Items.Add(button);
			}
		}

		{
			var source = new RibbonPanelSource();
			source.Title = MgdResourceManager.GetString("uiRALMETECMovableStorage");

			var panel = new RibbonPanel();
			panel.Source = source;
			objTab.Panels.Add(panel);


			/* Create */
			{
				var menuName = MgdResourceManager.GetString("uiRALMETECCreateMovStorageRibName");
				var menuDesc = MgdResourceManager.GetString("uiRALMETECCreateMovStorageDesc");
				var menuCmd = "STORAGE ";
				var menuXmlSmall = "CreateMovableStorage.png";
				var menuXmlLarge = "CreateMovableStorageLarge.png";

				var button = createButton(menuName, menuDesc, menuCmd, menuXmlSmall, menuXmlLarge, true);
				source.Items.Add(button);
			}

			/* Edit */
			{
				var menuName = MgdResourceManager.GetString("uiRALMETECEditMovStorageRibName");
				var menuDesc = MgdResourceManager.GetString("uiRALMETECEditMovStorageDesc");
				var menuCmd = "ESTORAGE ";
				var menuXmlSmall = "EditMovableStorage.png";
				var menuXmlLarge = "EditMovableStorageLarge.png";

				var button = createButton(menuName, menuDesc, menuCmd, menuXmlSmall, menuXmlLarge, true);
				source.Items.Add(button);
			}

			/* Add catalog Products */
			{
				var menuName = MgdResourceManager.GetString("uiRALMETECProdMovStorageRibName");
				var menuDesc = MgdResourceManager.GetString("uiRALMETECProdMovStorageDesc");
				var menuCmd = "PSTORAGE ";
				var menuXmlSmall = "AddProductsMovableStorage.png";
				var menuXmlLarge = "AddProductsMovableStorageLarge.png";

				var button = createButton(menuName, menuDesc, menuCmd, menuXmlSmall, menuXmlLarge, true);
				source.Items.Add(button);
			}
		}
	}

	/// <summary>
	/// Adds the project tools panel with site and floor space ratio buttons, only when the
	/// architectural version check passes.
	/// </summary>
	internal static void CreateAecRibbonPanels(RibbonTab objTab)
	{
		if(isArchitecturalVersion())
		{
			{
				var source = new RibbonPanelSource();
				source.Title = MgdResourceManager.GetString("uiRALMETECProjectTools");

				var panel = new RibbonPanel();
				panel.Source = source;
				objTab.Panels.Add(panel);

				/* Site Manager */
				{
					var menuName = MgdResourceManager.GetString("uiAECSiteRibName");
					var menuDesc = MgdResourceManager.GetString("uiAECSiteDesc");
					var menuCmd = "SITE ";
					var menuXmlSmall = "PELRIMEXSiteManager.png";
					var menuXmlLarge = "PELRIMEXSiteManagerLarge.png";

					var button = createButton(menuName, menuDesc, menuCmd, menuXmlSmall, menuXmlLarge, true);
					source.Items.Add(button);
				}

				/* Floor Space Ratio */
				{
					var menuName = MgdResourceManager.GetString("uiAECFSRRibName");
					var menuDesc = MgdResourceManager.GetString("uiAECFSRDesc");
					var menuCmd = "FSR ";
					var menuXmlSmall = "IDSFSRCheck.png";
					var menuXmlLarge = "IDSFSRCheckLarge.png";

					var button = createButton(menuName, menuDesc, menuCmd, menuXmlSmall, menuXmlLarge, true);
					source.Items.Add(button);
				}
			}
		}
	}

	internal static unsafe AcRxObject* CreateEditorReactor()
	{
		// Allocates 24 native bytes for the reactor and constructs it in place. A null allocation
		// yields a null result.
		var poReactor = (OFCEditorReactor*)allocateNative(24);
		var constructed = false;
		OFCEditorReactor* poResult;

		try
		{
			if(poReactor != null)
			{
				poResult = initEditorReactor(poReactor, true);
			}
			else
			{
				poResult = null;
			}

			// Reached only when construction does not throw. Otherwise finally deletes the raw
			// allocation so it is not leaked.
			constructed = true;
		}
		finally
		{
			if(!constructed)
			{
				delete(poReactor);
			}
		}

		return (AcRxObject*)poResult;
	}

	internal static void StartupServices()
	{
		createInsertTypical();
		// The flag is set only after createInsertTypical returns without throwing.
		stCreateTypicalPanelAdded = true;
	}

	internal static unsafe void ShowMepReportWindow(
		std.NativeValidationList* arrValidationResult,
		bool bExportData,
        ReportType type
        )
	{
		// The report service is initialised on first use, when no report view exists yet.
		if(ReportService.CurrentReportView == null)
		{
            ReportService.Initialize();
        }
		
        fillAisReport(arrValidationResult);
        // The window's result flag defaults to true and is checked against isGoodVersion only when
        // data export is requested.
        var result = true;
        if(bExportData)
        {
            result = isGoodVersion();
        }
        
        MEPDialogController.RunMEPReportWindow(new IntPtr(adsw_acadMainWnd()), result, type);
    }

	internal static void TryPositionReport(
		OFCColdWaterTankCalc objCalculation,
		out bool ret)
	{
		// A null calculation yields false without calling the service.
		if(objCalculation == null)
		{
			ret = false;
		}
		else
		{
			ret = CalculationCADService.PositionReport(objCalculation);
		}
	}

	internal static void ResolveDocumentName(ref string sDocName)
	{
		CalculationCADService.GetDocumentName(ref sDocName);
	}

	internal static unsafe void ShowHydraulicPumpWindow()
	{
		MEPDialogController.RunMEPHydraulicPumpWindow(new IntPtr(adsw_acadMainWnd()));
	}

	internal static unsafe void ShowSewageDisposalWindow()
	{
		MEPDialogController.RunMEPSewageDisposalWindow(new IntPtr(adsw_acadMainWnd()));
	}

	internal static unsafe void ShowPlumbingContentPalette(
		SyraRelMEPSystem.MainEntityType nCat,
		bool restoreStrategy)
	{
		// Each flag set in nCat adds its whole category set, so Pipe and Fitting together load
		// pipe and fitting categories but not equipment.
		var categories = new List<PELRIMEX.Core.Entities.Category>();
		if((nCat & SyraRelMEPSystem.MainEntityType.Pipe) != 0)
			PELRIMEX.Core.Entities.Category.FillAllCategories(categories, typeof(PELRIMEX.Core.Entities.Category.MEP.Plumbing.Pipes));
		if((nCat & SyraRelMEPSystem.MainEntityType.Fitting) != 0)
			PELRIMEX.Core.Entities.Category.FillAllCategories(categories, typeof(PELRIMEX.Core.Entities.Category.MEP.Plumbing.Fittings));
		if((nCat & SyraRelMEPSystem.MainEntityType.Equipment) != 0)
			PELRIMEX.Core.Entities.Category.FillAllCategories(categories, typeof(PELRIMEX.Core.Entities.Category.MEP.Plumbing.Equipments));

		Action<AModelProductGraphic> OnClickAction;
		// Closing the palette creates the MEP layers, and clicking a product goes to
		// OnClickAction_Click.
		var OnClosingAction = new Action(OnPlumbingPaletteAction);

		OnClickAction = new Action<AModelProductGraphic>(OnClickAction_Click);

		// The palette opens with the library and nominal diameter currently selected in the shared
		// style instance.
		WindowController.RunPlumbingContentPalette(new IntPtr(adsw_acadMainWnd()), OnClosingAction, OnClickAction, categories, StyleSingleton.Instance.SelectedLibrary.Library, StyleSingleton.Instance.SelectedNominalDiameter, restoreStrategy);
	}

	internal static void OnPlumbingPaletteAction()
	{
		createMepLayers();
	}

	internal static unsafe void CreateHydraulicTab()
	{
		// The hydraulic tab is identified by its localized name, so creating, removing and
		// resetting it must all use the same resource string.
		createPaletteTab(OFCStringManager.ToNativeString(MgdResourceManager.GetString("uiMEPHydraulicTabName")));
		initHydraulicTab();
	}

	internal static unsafe void RemoveHydraulicTab()
	{
		removePaletteTab(OFCStringManager.ToNativeString(MgdResourceManager.GetString("uiMEPHydraulicTabName")));
	}

	internal static unsafe void ResetHydraulicTabIfNeeded()
	{
		// Acts only when the tab check with width 220 and left docking fails, and then only for
		// plumbing products. It turns insert-typical off, resets the tab and reloads its content,
		// in that order.
		if(!paletteTabExists(OFCStringManager.ToNativeString(MgdResourceManager.GetString("uiMEPHydraulicTabName")), 220, SyraRelAutoCADInterface.SyraRelDefaultDock.ESyraRelDctLeft))
		{
			if(*currentProductType == PlumbingProductType)
			{
				insertTypicalIsOff();
				resetPaletteTab(OFCStringManager.ToNativeString(MgdResourceManager.GetString("uiMEPHydraulicTabName")));
				reloadHydraulicTab();
			}
		}
	}
}
