using System;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Typicals.LibraryTypicals;
using PELRIMEX.Core.Factories;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils.IOLongPaths;
using PELRIMEX.Requirements;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    public class XmlDAOLibraryTypical : AXMLLocationAwareDAO, ILibraryTypicalDAO, IIDSLocationAwareDAO, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0035, R_RALMETEC2013_0038
    {
        private const string CONST_S_TYPICALS_PROJECT_FILENAME_FORMAT = "{0}.typ.pelrimex";
        private const string CONST_S_TYPICALS_PREVIEW_FILENAME_FORMAT = "{0}.typ.img";
        private const string CONST_S_PATH_LIBRARY_COMMON_TYPICALS = "Typicals";

        protected IProjectManager _objProjectManager;
        private ILibraryTypicalFactory _objLibraryTypicalFactory;
        
        private Dictionary<string, List<IEDITABLE_TYPICAL>> _mapAllTypicalsByPartNumber;
        private Dictionary<string, List<IEDITABLE_TYPICAL>> _mapTypicalsByMainPartNumber;
        private Dictionary<string, ILIBRARY_TYPICAL> _mapLibraryXTypicals;
        

        public XmlDAOLibraryTypical(ILOCATION objLocation, IProjectManager objProjectManager) : base(objLocation)
        {
            _objProjectManager = objProjectManager;
            _objLibraryTypicalFactory = ServiceManager.Current.EntitiesFactory.LibraryTypicalFactory;

            InitializeDictionaries();
        }


    
        private void InitializeDictionaries()
        {
            _mapAllTypicalsByPartNumber = new Dictionary<string, List<IEDITABLE_TYPICAL>>(StringComparer.InvariantCultureIgnoreCase);
            _mapTypicalsByMainPartNumber = new Dictionary<string, List<IEDITABLE_TYPICAL>>(StringComparer.InvariantCultureIgnoreCase);
            _mapLibraryXTypicals = new Dictionary<string, ILIBRARY_TYPICAL>(StringComparer.InvariantCultureIgnoreCase);
        }



        /// <summary>
        /// Creates the typicals folder when it is missing, so every path built from it points into
        /// an existing directory and the listing below finds an empty folder instead of failing.
        /// </summary>
        protected static string GetTypicalsBasePath(ILIBRARY objLibrary)
        {
            var sBaseLibraryCommonPath = ServiceManager.GetCurrentLocationLibraryCommonPath(objLibrary);
            var sPath = ZlpPathHelper.Combine(sBaseLibraryCommonPath, CONST_S_PATH_LIBRARY_COMMON_TYPICALS);
            if(!ZlpIOHelper.DirectoryExists(sPath))
                ZlpIOHelper.CreateDirectory(sPath);
            return sPath;
        } // GetTypicalsBasePath()

        protected static string FormatTypicalsFilePath(ILIBRARY objLibrary, string sNumber, string sFilenameFormat)
        {
            var sBasePath = GetTypicalsBasePath(objLibrary);
            return ZlpPathHelper.Combine(sBasePath, string.Format(sFilenameFormat, sNumber));
        } // FormatTypicalsFilePath()
        protected static string FormatTypicalsFilePath(IEDITABLE_TYPICAL objTypical, string sFilenameFormat)
        {
            var sBasePath = GetTypicalsBasePath(objTypical.Library);
            return ZlpPathHelper.Combine(sBasePath, string.Format(sFilenameFormat, objTypical.Number));
        } // FormatTypicalsFilePath()
        protected internal static string GetTypicalProjectFilePath(ILIBRARY objLibrary, string sNumber)
        {
            return FormatTypicalsFilePath(objLibrary, sNumber, CONST_S_TYPICALS_PROJECT_FILENAME_FORMAT);
        } // GetTypicalProjectFilePath()
        protected internal static string GetTypicalPreviewFilePath(ILIBRARY objLibrary, string sNumber)
        {
            return FormatTypicalsFilePath(objLibrary, sNumber, CONST_S_TYPICALS_PREVIEW_FILENAME_FORMAT);
        } // GetTypicalPreviewFilePath()


        

        private List<string> GetTypicalFilenames(ILIBRARY objLibrary)
        {
            var lstFilenames = new List<string>();
            var sPath = GetTypicalsBasePath(objLibrary);
            
            // nothing to do if the base path doesn't exist
            if(!ZlpIOHelper.DirectoryExists(sPath)) return lstFilenames;

            // The same format with "*" gives the search pattern "*.typ.pelrimex", so only project
            // files are listed and the ".typ.img" previews are skipped.
            var sFilenameFilter = string.Format(CONST_S_TYPICALS_PROJECT_FILENAME_FORMAT, "*");
            lstFilenames.AddRange(System.IO.Directory.GetFiles(sPath, sFilenameFilter));
            return lstFilenames;
        } // GetTypicalFilenames()

        private IEDITABLE_TYPICAL GetProjectTypical(ILIBRARY objLibrary, string sProjectFilePath, IProject objProject)
        {
            // Length of the file suffix alone, ".typ.pelrimex" formatted with nothing, so the last
            // iFormatLength characters of the file name are cut off to leave the typical number.
            // For "A12.typ.pelrimex" that is 13 characters removed, leaving "A12".
            var iFormatLength = string.Format(CONST_S_TYPICALS_PROJECT_FILENAME_FORMAT, string.Empty).Length;
            var sFileName = System.IO.Path.GetFileName(sProjectFilePath);
            var sTypicalIdentifier = sFileName.Remove(sFileName.Length - iFormatLength, iFormatLength);
            var objThumbnail = new LocalThumbnail(GetTypicalPreviewFilePath(objLibrary, sTypicalIdentifier));
            var objInfo = new LibraryTypicalInfo(objProject.Name, sTypicalIdentifier, objProject.Description, objProject, objThumbnail);
            var objTypical = _objLibraryTypicalFactory.CreateTypicalInstance(objInfo, objLibrary);
            return objTypical;
        } // GetProjectTypical()

        /// <summary>
        /// Formats the specified objects number and returns it
        /// </summary>
        /// <param name="objLibrary"></param>
        /// <param name="sValue"></param>
        /// <returns></returns>
        private string GetKey(ILIBRARY objLibrary, string sValue)
        {
            // Keys carry the library author number and library number, so the same part or project
            // number in two libraries never shares a cache entry. For author "7", library "L1" and
            // part "P-9" the key is "7_L1_P-9".
            return string.Format("{0}_{1}_{2}", objLibrary.Author.Number, objLibrary.Number, sValue);
        } // GetKey()

        /// <summary>
        /// Formats the specified objects number and returns it
        /// </summary>
        /// <param name="objLibrary"></param>
        /// <param name="objProduct"></param>
        /// <returns></returns>
        private string GetKey(ILIBRARY objLibrary, IPRODUCT objProduct)
        {
            return GetKey(objLibrary, objProduct.PartNumber);
        } // GetKey()

        /// <summary>
        /// Formats the specified objects number and returns it
        /// </summary>
        /// <param name="objLibrary"></param>
        /// <param name="objProject"></param>
        /// <returns></returns>
        private string GetKey(ILIBRARY objLibrary, IProject objProject)
        {
            return GetKey(objLibrary, objProject.Number);
        } // GetKey()


        /// <summary>
        /// Formats the specified objects number and returns it
        /// </summary>
        /// <param name="objLibrary"></param>
        /// <param name="objTypical"></param>
        /// <returns></returns>
        private string GetKey(ILIBRARY objLibrary, ILIBRARY_TYPICAL objTypical)
        {
            // Builds the key from the typical's number; if reading it throws, the error is logged
            // with the best identifier available and an empty string is returned, which callers
            // treat as "do not cache".
            string sNumber;
            try
            {
                sNumber = GetKey(objLibrary, objTypical.Number);
                return sNumber;
            }
            catch (Exception e)
            {   
                // ********************************************************
                // not managed REALLY TO NOT BREAK anything else.
                // ********************************************************
                var sNumber2 = string.Empty;
                // Without a project the identifier is the only name left for the log, and reading
                // it may itself throw, hence the inner fallback text.
                if (objTypical.Project == null)
                {
                    try
                    {
                        sNumber2 = objTypical.Identifier;
                    }
                    catch // not managed, just to avoid exceptions when requesting system identifier
                    {
                        sNumber2 = "(not identified)";
                    }
                }
                else
                    sNumber2 = objTypical.Project.Number;

                
                ServiceLoggerAncestor.TryLogMessage(string.Format("*** ERRO tentando carregar typical [{0}]. Veja detalhes abaixo", sNumber2));
                ServiceLoggerAncestor.TryLogError(e);
                return string.Empty;
            }
        } // GetKey()

        


        /// <summary>
        /// A project belongs to the library only if some classification in its tree lists a typical
        /// with the same number. Hits are remembered in _mapLibraryXTypicals, so after the first
        /// tree walk a known number is answered without loading classifications again.
        /// </summary>
        private bool IsValidForThisLibrary(IProject objProject, ILIBRARY objLibrary)
        {
            var sKey = GetKey(objLibrary, objProject);
            // Only successes are shortcut; a project that is not in the tree causes a full walk on
            // every call until it is found.
            if (_mapLibraryXTypicals.ContainsKey(sKey)) return true;

            var objLocationManager = ServiceManager.Current.GetManager(objLibrary.Location);
            var lstRootClassifications = new List<IPRODUCT_CLASSIFICATION>();
            objLocationManager.ProductServices.LoadClassifications(lstRootClassifications, objLibrary);
            foreach (var objClassification in lstRootClassifications)
            {
                var bFound = LocateTypical(objProject, objClassification, objLibrary);
                if (bFound) return true;
            }
            return false;
        } // IsValidForThisLibrary()

        /// <summary>
        /// Depth first walk of the classification tree. Every typical met on the way is added to
        /// _mapLibraryXTypicals, even in branches that do not match, so later checks for other
        /// projects can hit the map directly.
        /// </summary>
        private bool LocateTypical(IProject objProject, IPRODUCT_CLASSIFICATION objClassification, ILIBRARY objLibrary)
        {
            string sKey;
            if (objClassification.Typicals.Count > 0)
            {
                foreach (var objTypical in objClassification.Typicals)
                {
                    sKey = GetKey(objLibrary, objTypical);
                    // An empty key means the typical's number could not be read; it is left out
                    // instead of being stored under a key shared by every such failure.
                    if (!string.IsNullOrEmpty(sKey))
                        _mapLibraryXTypicals[sKey] = objTypical;
                }

                // trying to locate the typical accourding to his literature/catalog number
                sKey = GetKey(objLibrary, objProject);
                // Checked only after this node's typicals are added, so a match listed in this
                // same node is found before going down to the children.
                if (_mapLibraryXTypicals.ContainsKey(sKey))
                    return true;
            }

            foreach (var objChild in objClassification.Children)
            {
                var bFound = LocateTypical(objProject, objChild, objLibrary);
                if (bFound) return true;    
            }
            return false;
        }




        #region ILibraryTypicalDAO Members


        /// <summary>
        /// Returns null when the project file is missing, cannot be loaded, or is not listed in the
        /// library's classification tree.
        /// </summary>
        public IEDITABLE_TYPICAL GetTypical(ILIBRARY objLibrary, string sNumber)
        {
            var sProjectFilePath = GetTypicalProjectFilePath(objLibrary, sNumber);
            var bExists = ZlpIOHelper.FileExists(sProjectFilePath);
            
            // if the typical being asked doesn't exist, stop right here
            if (!bExists) return null;

            // seems to exists, lets load it
            var objProject = _objProjectManager.GetProject(sProjectFilePath);
            if(objProject == null) return null;

            // lets validate the typical and verify that it's going to be displayed in the library she belongs to
            if (!IsValidForThisLibrary(objProject, objLibrary)) return null;


            // The thumbnail only holds the preview path; the image file may be absent, which the
            // thumbnail reports through IsValid.
            var objThumbnail = new LocalThumbnail(GetTypicalPreviewFilePath(objLibrary, sNumber));
            var objInfo = new LibraryTypicalInfo(objProject.Name, sNumber, objProject.Description, objProject, objThumbnail);
            var objTypical = _objLibraryTypicalFactory.CreateTypicalInstance(objInfo, objLibrary);
            return objTypical;
        } // GetTypical()

        public void LoadAllTypicals(IList<IEDITABLE_TYPICAL> lstTypicals, ILIBRARY objLibrary)
        {
            var lstFilenames = GetTypicalFilenames(objLibrary);

            foreach (var sProjectFilePath in lstFilenames)
            {
                // read current typical from system file
                var objProject = _objProjectManager.GetProject(sProjectFilePath);

                // if for some reason it's not loaded, skip it
                if(objProject == null) continue;

                // if the typical doesn't fit the library neither, keep going to the next one
                if(!IsValidForThisLibrary(objProject, objLibrary)) continue;
                
                // in case everything is ok, let's finally add this typical instance to the library
                var objTypical = GetProjectTypical(objLibrary, sProjectFilePath, objProject);
                lstTypicals.Add(objTypical);
            }
        } // LoadAllTypicals()


        public void LoadTypicalsByName(IList<IEDITABLE_TYPICAL> lstTypicals, ILIBRARY objLibrary, string sSearchedName)
        {
            var lstFilenames = GetTypicalFilenames(objLibrary);

            foreach (var sProjectFilePath in lstFilenames)
            {
                // read current typical from system file
                var objProject = _objProjectManager.GetProject(sProjectFilePath);

                // if for some reason it's not loaded, skip it
                if (objProject == null) continue;

                // if this typical has the same name the user is looking for...
                if (!sSearchedName.Equals(objProject.Name, StringComparison.InvariantCultureIgnoreCase))
                    continue;

                // if the typical doesn't fit the library neither, keep going to the next one
                if (!IsValidForThisLibrary(objProject, objLibrary)) continue;

                // in case everything is ok, let's finally add this typical instance to the library
                var objTypical = GetProjectTypical(objLibrary, sProjectFilePath, objProject);
                lstTypicals.Add(objTypical);
            }
        } // LoadTypicalsByName()

        /// <summary>
        /// Results are cached per library and part number until Refresh. Only non-empty results are
        /// cached, so a product with no typicals rescans every file on each call.
        /// </summary>
        public void LoadTypicalsByMainProduct(IList<IEDITABLE_TYPICAL> lstTypicals, ILIBRARY objLibrary, IPRODUCT objProduct)
        {
            var sKey = GetKey(objLibrary, objProduct);
            
            if (_mapTypicalsByMainPartNumber.ContainsKey(sKey))
            {
                _mapTypicalsByMainPartNumber[sKey].ForEach(objItem => lstTypicals.Add(objItem));
                return;
            }

            var lstFilenames = GetTypicalFilenames(objLibrary);
            var lstTypicals2 = new List<IEDITABLE_TYPICAL>();

            foreach (var sProjectFilePath in lstFilenames)
            {
                // read current typical from system file
                var objProject = _objProjectManager.GetProject(sProjectFilePath);

                // if for some reason it's not loaded, skip it
                if (objProject == null) continue;

                // if the typical doesn't fit the library neither, keep going to the next one
                if (!IsValidForThisLibrary(objProject, objLibrary)) continue;

                try
                {
                    // A project with a null MainPartNumberLibrary, or a product without a library,
                    // throws inside this test; the catch skips that project instead of ending the
                    // whole scan.
                    if (objProject.MainPartNumber != null && objProject.MainPartNumber.Equals(objProduct.PartNumber, StringComparison.InvariantCultureIgnoreCase) &&
                        objProject.MainPartNumberLibrary.Equals(objProduct.Library.Number, StringComparison.InvariantCultureIgnoreCase))
                    {
                        var objTypical = GetProjectTypical(objLibrary, sProjectFilePath, objProject);
                        lstTypicals2.Add(objTypical);
                    }
                }
                catch (NullReferenceException)
                {
                }
            }

            // caches the result
            if (lstTypicals2.Count > 0)
            {
                // The cached list is a separate copy, so later changes the caller makes to its own
                // list do not alter the cache.
                _mapTypicalsByMainPartNumber[sKey] = new List<IEDITABLE_TYPICAL>();
                foreach (var objTypical in lstTypicals2)
                {
                    _mapTypicalsByMainPartNumber[sKey].Add(objTypical);
                    lstTypicals.Add(objTypical);
                }
            }            
        } // LoadTypicalsByMainProduct()

        /// <summary>
        /// Loads all typicals that may possibly use a given product instance.
        /// The classification system implemented in the library is taken into account when predicting whether a typical uses or not
        /// the given product.
        /// </summary>
        /// <param name="lstTypicals"></param>
        /// <param name="objLibrary"></param>
        /// <param name="objProduct"></param>
        public void LoadTypicalsByProduct(IList<IEDITABLE_TYPICAL> lstTypicals, ILIBRARY objLibrary, IPRODUCT objProduct)
        {
            var sKey = GetKey(objLibrary, objProduct);
            
            //
            // `sKey` will make this oprtation super fast the second time it ocurres, which will be the NORMAL cases.
            if (_mapAllTypicalsByPartNumber.ContainsKey(sKey))
            {
                _mapAllTypicalsByPartNumber[sKey].ForEach(objItem => lstTypicals.Add(objItem));
                return;
            }
            
            // if we reached this point, it's the FIRST time this product is being requested,
            // let's do all load from the disk and caching the result
            var lstFilenames = GetTypicalFilenames(objLibrary);
            var lstTypicals2 = new List<IEDITABLE_TYPICAL>();
            
            foreach (var sProjectFilePath in lstFilenames)
            {
                // read current typical from system file
                var objProject = _objProjectManager.GetProject(sProjectFilePath);
            
                // if for some reason it's not loaded, skip it
                if(objProject == null) continue;
            
                // if the typical doesn't fit the library neither, keep going to the next one
                if(!IsValidForThisLibrary(objProject, objLibrary)) continue;
            
                //
                // if the typical has the basic part number referenced, don't evenchecking the other pars
                // and force it to appear
                try
                {
                    // When the main part matches, the item list is not examined.
                    if (objProject.MainPartNumber != null && objProject.MainPartNumber.Equals(objProduct.PartNumber, StringComparison.InvariantCultureIgnoreCase) &&
                        objProject.MainPartNumberLibrary.Equals(objProduct.Library.Number, StringComparison.InvariantCultureIgnoreCase))
                    {
                        var objTypical = GetProjectTypical(objLibrary, sProjectFilePath, objProject);
                        lstTypicals2.Add(objTypical);
                    }
                    else // evaluate each of the other parts
                    {
                        foreach (var objItem in objProject.GetItems())
                        {
                            if (!objItem.ProductPartNumber.Equals(objProduct.PartNumber, StringComparison.InvariantCultureIgnoreCase)
                                || !objItem.LibraryNumber.Equals(objProduct.Library.Number, StringComparison.InvariantCultureIgnoreCase))
                                continue;

                            var objTypical = GetProjectTypical(objLibrary, sProjectFilePath, objProject);
                            lstTypicals2.Add(objTypical);
                            break;
                        }
                    }
                }
                catch (NullReferenceException)
                {
                    // this specifical typical has conditional parts or inconsistent parts inside
                    // manage it here
                    foreach (var objItem in objProject.GetItems())
                    {
                        if (objItem.ProductPartNumber != null && objItem.LibraryNumber != null && objProduct.Library != null &&
                            objItem.ProductPartNumber.Equals(objProduct.PartNumber, StringComparison.InvariantCultureIgnoreCase) && objItem.LibraryNumber.Equals(objProduct.Library.Number, StringComparison.InvariantCultureIgnoreCase))
                        {
                            var objTypical = GetProjectTypical(objLibrary, sProjectFilePath, objProject);
                            lstTypicals2.Add(objTypical);
                            break;
                        }
                    }
                }
            }
            if (lstTypicals2.Count > 0)
            {
                // Same copy into the cache as in LoadTypicalsByMainProduct; nothing is cached for
                // an empty result.
                _mapAllTypicalsByPartNumber[sKey] = new List<IEDITABLE_TYPICAL>();
                foreach (var objTypical in lstTypicals2)
                {
                    _mapAllTypicalsByPartNumber[sKey].Add(objTypical);
                    lstTypicals.Add(objTypical);
                }
            }
        } // LoadTypicalsByProduct()

        /// <summary>
        /// Loads all typicals which may possibly use products whose categories
        /// are present in the given list.
        /// The classification system implemented in the library is taken into account when predicting whether a typical uses or
        /// not a product whose category is present in the list.
        /// </summary>
        /// <param name="lstTypicals"></param>
        /// <param name="objLibrary"></param>
        /// <param name="lstCategories"></param>
        public void LoadTypicalsByCategories(IList<IEDITABLE_TYPICAL> lstTypicals, ILIBRARY objLibrary, IList<string> lstCategories)
        {
            // An empty category list returns at once without listing or loading any file.
            if (lstCategories.Count == 0) return;
            
            var lstTypical2 = new List<IEDITABLE_TYPICAL>();
            // Loads every valid typical in the library and filters in memory; this path has no
            // cache of its own.
            LoadAllTypicals(lstTypical2, objLibrary);

            Category objCategory;
            foreach (var objTypical in lstTypical2)
            {
                // The first listed category the project has decides the result for that typical;
                // the break calls stop it from being added twice or checked against later
                // categories.
                foreach (var sCategory in lstCategories)
                {
                    if (objTypical.Project.HasCategory(sCategory))
                    {
                        objCategory = Category.FromIdentifier(sCategory);
                        // A category not derived from WallBoxes adds the typical straight away.
                        if (!objCategory.IsDerivedFrom(typeof (Entities.Category.MEP.Electrical.WallBoxes)))
                        {
                            lstTypicals.Add(objTypical);
                            break;
                        }
                        else
                        {
                            // WallBoxes derives from WallPlaceHolder, so we can't allow the typical
                            //  to be load once of these electric categories is present
                            if (objTypical.Project.IsDerivedFrom(typeof(Entities.Category.MEP.Electrical.Panel))
                                || objTypical.Project.IsDerivedFrom(typeof(Entities.Category.MEP.Electrical.Outlets))
                                || objTypical.Project.IsDerivedFrom(typeof(Entities.Category.MEP.Electrical.Switches))
                                || objTypical.Project.IsDerivedFrom(typeof(Entities.Category.MEP.Electrical.Lightings))
                                || objTypical.Project.IsDerivedFrom(typeof(Entities.Category.MEP.Electrical.Breakers))
                                || objTypical.Project.IsDerivedFrom(typeof(Entities.Category.MEP.Electrical.Bulbs))
                                || objTypical.Project.IsDerivedFrom(typeof(Entities.Category.MEP.Electrical.Conduits))
                                || objTypical.Project.IsDerivedFrom(typeof(Entities.Category.MEP.Electrical.Reactors))
                                || objTypical.Project.IsDerivedFrom(typeof(Entities.Category.MEP.Electrical.WiresAndCables))
                                )
                            {
                                // Leaves the category loop without adding, so any later category
                                // in the list is not tried for this typical.
                                break;
                            }
                            else
                            {
                                lstTypicals.Add(objTypical);
                                break;
                            }
                        }
                    }
                }
            }
        } // LoadTypicalsByCategories()


        #region IRefreshable Members

        /// <summary>
        /// Replaces all three maps with new empty ones, dropping both product caches and the known
        /// library typicals, so the next lookups read from disk again.
        /// </summary>
        public void Refresh()
        {
            InitializeDictionaries();
        }

        #endregion


        #endregion


        #region Caching Members

        /// <summary>
        /// Both caching switches do nothing; the maps above stay in use either way and are cleared
        /// only by Refresh.
        /// </summary>
        public override void DisableCaching()
        {
        }

        public override void EnableCaching()
        {
        }
        #endregion

        /// <summary>
        /// Holds only the preview path and reads the file on each request, so a preview added or
        /// removed on disk shows up without reloading the typical.
        /// </summary>
        class LocalThumbnail : IThumbnail, R0002, R0003
        {
            private string _sFilePath;

            public LocalThumbnail(string sFilePath)
            {
                _sFilePath = sFilePath;
            }

            public System.IO.Stream GetNewImageStreamInstance()
            {
                // Returns null rather than throwing when the preview file does not exist; callers
                // must check for null. The caller owns the returned stream and must dispose it.
                if (IsValid())
                    return System.IO.File.OpenRead(_sFilePath);
                return null;
            }
            public bool IsValid()
            {
                return ZlpIOHelper.FileExists(_sFilePath);
            }

            public byte[] AsArray()
            {
                // Returns null when the file is missing, the same as the stream method.
                if (IsValid())
                    return System.IO.File.ReadAllBytes(_sFilePath);
                return null;
            }
        }
    } // XmlDAOLibraryTypical{}
} // PELRIMEX.Core.DAO.XmlDAO{}
