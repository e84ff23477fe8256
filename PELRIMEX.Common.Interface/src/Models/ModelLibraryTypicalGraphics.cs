/*
 * Tracks the graphic files attached to a library typical, grouped into five categories: DWG 2D,
 * DWG 3D, RFA, SKP 2D and SKP 3D. ModelTypicalGraphic holds one file's name, size, UTC write time
 * and type, and resolves its full path under the library's graphics folder.
 * ModelLibraryTypicalGraphics keeps one title-keyed map per category and wraps every stored
 * graphic in a ModelTypicalGraphic bound to its own typical. Graphics are added either by
 * filename, which reads size and date from disk at that moment, or by copying another graphic's
 * values. GetMainGraphic picks one graphic using a title from the registry service and a fixed
 * category priority.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using PELRIMEX.Core.Utils.IOLongPaths;
using PELRIMEX.Core.Entities;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Common.Interface.Models
{
    /// <summary>
    /// One graphic file of a typical. FileSize, FileDateUTC, Filename and Type are plain settable
    /// values filled by the constructors or the UpdateFileInfo overloads. Nothing re-reads the file
    /// later, so they reflect the disk only as of the last UpdateFileInfo call.
    /// </summary>
    internal class ModelTypicalGraphic : ITYPICAL_GRAPHIC
    {
        #region [ Attributes ]

        /// <summary>
        /// Owning typical. Library and GetFullFilename dereference it, so both throw
        /// NullReferenceException when it is null.
        /// </summary>
        private ILIBRARY_TYPICAL _objTypical = null;

        #endregion

        #region [ Constructors ]

        /// <summary>
        /// Leaves Filename and Type null, FileSize 0 and FileDateUTC at DateTime.MinValue until
        /// they are set.
        /// </summary>
        public ModelTypicalGraphic(ILIBRARY_TYPICAL objTypical)
        {
            _objTypical = objTypical;
        }
        
        /// <summary>
        /// Reads size and write time from disk now; Type stays null.
        /// </summary>
        public ModelTypicalGraphic(ILIBRARY_TYPICAL objTypical, string sFilename)
        {
            _objTypical = objTypical;
            this.UpdateFileInfo(sFilename);
        }

        /// <summary>
        /// The chained constructor runs first, so the file is read before Type is set.
        /// </summary>
        public ModelTypicalGraphic(ILIBRARY_TYPICAL objTypical, string sFilename, string sType) : this(objTypical, sFilename)
        {
            this.Type = sType;
        }

        /// <summary>
        /// Copies all four values from objGraphic but binds the copy to objTypical, not to
        /// objGraphic's own typical.
        /// </summary>
        public ModelTypicalGraphic(ILIBRARY_TYPICAL objTypical, ITYPICAL_GRAPHIC objGraphic)
        {
            _objTypical = objTypical;
            this.UpdateFileInfo(objGraphic);
        }

        #endregion

        #region [ Methods ]

        /// <summary>
        /// Returns an empty string, not null, when no filename is set. Otherwise it combines the
        /// graphics folder of the owning typical's library with Filename. Filename is used as
        /// stored, so a value set through the string overload of UpdateFileInfo keeps whatever path
        /// text it was given.
        /// </summary>
        public string GetFullFilename()
        {
            if (string.IsNullOrEmpty(this.Filename)) 
            {
                return string.Empty;
            }

            string sFrameworkPath = ServiceManager.GetCurrentLocationLibraryGraphicsPath(_objTypical.Library);
            return ZlpPathHelper.Combine(sFrameworkPath, this.Filename);
        }

        /// <summary>
        /// Stores sFilename exactly as passed, path included, unlike the FileInfo overload, which
        /// keeps only the name. The local write time from ZlpFileInfo is converted to UTC so that
        /// FileDateUTC means the same thing as in the FileInfo overload.
        /// </summary>
        public void UpdateFileInfo(string sFilename)
        {
            ZlpFileInfo objFileInfo = new ZlpFileInfo(sFilename);

            this.Filename = sFilename;
            if (objFileInfo.Exists)
            {
                this.UpdateFileInfo(objFileInfo.Length, objFileInfo.LastWriteTime.ToUniversalTime());
            }
            else
            {
                // A missing file is recorded as size 0 and DateTime.MinValue rather than failing.
                this.UpdateFileInfo(0L, DateTime.MinValue);
            }
        }

        /// <summary>
        /// Keeps only objInfo.Name and drops the directory, so GetFullFilename later resolves the
        /// name under the library graphics folder.
        /// </summary>
        public void UpdateFileInfo(System.IO.FileInfo objInfo)
        {
            this.Filename = objInfo.Name;
            if (objInfo.Exists)
            {
                this.UpdateFileInfo(objInfo.Length, objInfo.LastWriteTimeUtc);
            }
            else
            {
                this.UpdateFileInfo(0L, DateTime.MinValue);
            }
        }

        public void UpdateFileInfo(long iFilesize, DateTime dtLastWriteTime)
        {
            this.FileSize = iFilesize;
            this.FileDateUTC = dtLastWriteTime;
        }

        /// <summary>
        /// Copies values only; Typical stays the one given at construction.
        /// </summary>
        public void UpdateFileInfo(ITYPICAL_GRAPHIC objGraphic)
        {
            this.Filename = objGraphic.Filename;
            this.FileSize = objGraphic.FileSize;
            this.FileDateUTC = objGraphic.FileDateUTC;
            this.Type = objGraphic.Type;
        }

        #endregion

        #region [ Properties ]

        public ILIBRARY_TYPICAL Typical
        {
            get
            {
                return _objTypical;
            }
        }

        public ILIBRARY Library
        {
            get
            {
                return _objTypical.Library;
            }
        }

        public long FileSize { get; set; }
        public DateTime FileDateUTC { get; set; }
        public string Filename { get; set; }
        public string Type { get; set; }
        #endregion
    }

    /// <summary>
    /// Per-typical store of graphics, with one dictionary per category. Titles are unique within a
    /// category, but the same title can appear in several categories. Adding an existing title
    /// replaces its entry.
    /// </summary>
    internal class ModelLibraryTypicalGraphics : IEDITABLE_LIBRARY_TYPICAL_GRAPHICS
    {
        #region [ Attributes ]

        private ILIBRARY_TYPICAL __objTypical = null;
        /// <summary>
        /// All five maps are created in the constructor and never reassigned, so none of them is
        /// null after construction.
        /// </summary>
        private Dictionary<string, ModelTypicalGraphic> __mapDWG2DGraphics = null;
        private Dictionary<string, ModelTypicalGraphic> __mapDWG3DGraphics = null;
        private Dictionary<string, ModelTypicalGraphic> __mapRFAGraphics = null;
        private Dictionary<string, ModelTypicalGraphic> __mapSKP2DGraphics = null;
        private Dictionary<string, ModelTypicalGraphic> __mapSKP3DGraphics = null;

        #endregion

        #region [ Constructors ]

        public ModelLibraryTypicalGraphics(ILIBRARY_TYPICAL objTypical)
        {
            __objTypical = objTypical;
            this.InitializeAttributes();
        }

        #endregion

        #region [ Methods ]

        private void InitializeAttributes()
        {
            // Titles match ignoring case, so "ansi" and "ANSI" name the same entry in the Add,
            // Remove and Get methods.
            __mapDWG2DGraphics = new Dictionary<string, ModelTypicalGraphic>(StringComparer.InvariantCultureIgnoreCase);
            __mapDWG3DGraphics = new Dictionary<string, ModelTypicalGraphic>(StringComparer.InvariantCultureIgnoreCase);
            __mapRFAGraphics = new Dictionary<string, ModelTypicalGraphic>(StringComparer.InvariantCultureIgnoreCase);
            __mapSKP2DGraphics = new Dictionary<string, ModelTypicalGraphic>(StringComparer.InvariantCultureIgnoreCase);
            __mapSKP3DGraphics = new Dictionary<string, ModelTypicalGraphic>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The internal Add overloads copy an existing graphic's stored values without touching the
        /// disk, and GetModelTypicalGraphic rebinds the copy to this typical.
        /// </summary>
        internal void AddDWG2D(string sTitle, ITYPICAL_GRAPHIC objGraphic)
        {
            __mapDWG2DGraphics[sTitle] = this.GetModelTypicalGraphic(objGraphic);
        }

        internal void AddDWG3D(string sTitle, ITYPICAL_GRAPHIC objGraphic)
        {
            __mapDWG3DGraphics[sTitle] = this.GetModelTypicalGraphic(objGraphic);
        }

        internal void AddRFA(string sTitle, ITYPICAL_GRAPHIC objGraphic)
        {
            __mapRFAGraphics[sTitle] = this.GetModelTypicalGraphic(objGraphic);
        }

        internal void AddSKP2D(string sTitle, ITYPICAL_GRAPHIC objGraphic)
        {
            __mapSKP2DGraphics[sTitle] = this.GetModelTypicalGraphic(objGraphic);
        }

        internal void AddSKP3D(string sTitle, ITYPICAL_GRAPHIC objGraphic)
        {
            __mapSKP3DGraphics[sTitle] = this.GetModelTypicalGraphic(objGraphic);
        }

        private ModelTypicalGraphic GetModelTypicalGraphic(ITYPICAL_GRAPHIC objGraphic)
        {
            return new ModelTypicalGraphic(__objTypical, objGraphic);
        }

        /// <summary>
        /// The public Add overloads read file size and date from disk through ModelTypicalGraphic's
        /// filename constructor. They take the filename first and the title last, while the
        /// internal overloads take the title first.
        /// </summary>
        public void AddDWG2D(string sFilename, string sTitle)
        {
            __mapDWG2DGraphics[sTitle] = new ModelTypicalGraphic(__objTypical, sFilename);
        }

        public void AddDWG3D(string sFilename, string sTitle)
        {
            __mapDWG3DGraphics[sTitle] = new ModelTypicalGraphic(__objTypical, sFilename);
        }

        /// <summary>
        /// Only RFA entries take a type string; the other categories leave Type null.
        /// </summary>
        public void AddRFA(string sFilename, string sType, string sTitle)
        {
            __mapRFAGraphics[sTitle] = new ModelTypicalGraphic(__objTypical, sFilename, sType);
        }

        public void AddSKP2D(string sFilename, string sTitle)
        {
            __mapSKP2DGraphics[sTitle] = new ModelTypicalGraphic(__objTypical, sFilename);
        }

        public void AddSKP3D(string sFilename, string sTitle)
        {
            __mapSKP3DGraphics[sTitle] = new ModelTypicalGraphic(__objTypical, sFilename);
        }

        /// <summary>
        /// An absent title is ignored, so removing the same title twice does nothing the second
        /// time.
        /// </summary>
        public void RemoveDWG2D(string sTitle)
        {
            if (__mapDWG2DGraphics.ContainsKey(sTitle))
            {
                __mapDWG2DGraphics.Remove(sTitle);
            }
        }

        public void RemoveDWG3D(string sTitle)
        {
            if (__mapDWG3DGraphics.ContainsKey(sTitle))
            {
                __mapDWG3DGraphics.Remove(sTitle);
            }
        }

        public void RemoveRFA(string sTitle)
        {
            if (__mapRFAGraphics.ContainsKey(sTitle))
            {
                __mapRFAGraphics.Remove(sTitle);
            }
        }

        public void RemoveSKP2D(string sTitle)
        {
            if (__mapSKP2DGraphics.ContainsKey(sTitle))
            {
                __mapSKP2DGraphics.Remove(sTitle);
            }
        }

        public void RemoveSKP3D(string sTitle)
        {
            if (__mapSKP3DGraphics.ContainsKey(sTitle))
            {
                __mapSKP3DGraphics.Remove(sTitle);
            }
        }

        #region [ ILIBRARY_TYPICAL_GRAPHICS ]

        /// <summary>
        /// The Get methods return null for an unknown title. A null title throws
        /// ArgumentNullException from the dictionary lookup.
        /// </summary>
        public ITYPICAL_GRAPHIC GetDWG2D(string sTitle)
        {
            if (__mapDWG2DGraphics.ContainsKey(sTitle))
            {
                return __mapDWG2DGraphics[sTitle];
            }
            else
            {
                return null;
            }
        }

        public ITYPICAL_GRAPHIC GetDWG3D(string sTitle)
        {
            if (__mapDWG3DGraphics.ContainsKey(sTitle))
            {
                return __mapDWG3DGraphics[sTitle];
            }
            else
            {
                return null;
            }
        }

        public ITYPICAL_GRAPHIC GetRFA(string sTitle)
        {
            if (__mapRFAGraphics.ContainsKey(sTitle))
            {
                return __mapRFAGraphics[sTitle];
            }
            else
            {
                return null;
            }
        }

        public ITYPICAL_GRAPHIC GetSKP2D(string sTitle)
        {
            if (__mapSKP2DGraphics.ContainsKey(sTitle))
            {
                return __mapSKP2DGraphics[sTitle];
            }
            else
            {
                return null;
            }
        }

        public ITYPICAL_GRAPHIC GetSKP3D(string sTitle)
        {
            if (__mapSKP3DGraphics.ContainsKey(sTitle))
            {
                return __mapSKP3DGraphics[sTitle];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a lazy view over the live map, so entries added or removed later show up.
        /// Changing the map while the sequence is being enumerated throws
        /// InvalidOperationException.
        /// </summary>
        public IEnumerable<ITYPICAL_GRAPHIC> GetAllDWG2D()
        {
            return __mapDWG2DGraphics.Values.Cast<ITYPICAL_GRAPHIC>();
        }

        public IEnumerable<ITYPICAL_GRAPHIC> GetAllDWG3D()
        {
            return __mapDWG3DGraphics.Values.Cast<ITYPICAL_GRAPHIC>();
        }

        public IEnumerable<ITYPICAL_GRAPHIC> GetAllRFA()
        {
            return __mapRFAGraphics.Values.Cast<ITYPICAL_GRAPHIC>();
        }

        public IEnumerable<ITYPICAL_GRAPHIC> GetAllSKP2D()
        {
            return __mapSKP2DGraphics.Values.Cast<ITYPICAL_GRAPHIC>();
        }

        public IEnumerable<ITYPICAL_GRAPHIC> GetAllSKP3D()
        {
            return __mapSKP3DGraphics.Values.Cast<ITYPICAL_GRAPHIC>();
        }

        /// <summary>
        /// Also a live view of the map's keys, not a snapshot.
        /// </summary>
        public IEnumerable<string> GetDWG2DTitles()
        {
            return __mapDWG2DGraphics.Keys;
        }

        public IEnumerable<string> GetDWG3DTitles()
        {
            return __mapDWG3DGraphics.Keys;
        }

        public IEnumerable<string> GetRFATitles()
        {
            return __mapRFAGraphics.Keys;
        }

        public IEnumerable<string> GetSKP2DTitles()
        {
            return __mapSKP2DGraphics.Keys;
        }

        public IEnumerable<string> GetSKP3DTitles()
        {
            return __mapSKP3DGraphics.Keys;
        }

        /// <summary>
        /// Returns null when the title is unknown but an empty string when the graphic exists with
        /// no filename, so callers can tell the two cases apart.
        /// </summary>
        public string GetDWG2DFullFilename(string sTitle)
        {
            ITYPICAL_GRAPHIC objGraphic = GetDWG2D(sTitle);
            if (objGraphic == null) { return null; }
            return objGraphic.GetFullFilename();
        }

        public string GetDWG3DFullFilename(string sTitle)
        {
            ITYPICAL_GRAPHIC objGraphic = GetDWG3D(sTitle);
            if (objGraphic == null) { return null; }
            return objGraphic.GetFullFilename();
        }

        public string GetRFAFullFilename(string sTitle)
        {
            ITYPICAL_GRAPHIC objGraphic = GetRFA(sTitle);
            if (objGraphic == null) { return null; }
            return objGraphic.GetFullFilename();
        }

        public string GetSKP2DFullFilename(string sTitle)
        {
            ITYPICAL_GRAPHIC objGraphic = GetSKP2D(sTitle);
            if (objGraphic == null) { return null; }
            return objGraphic.GetFullFilename();
        }

        public string GetSKP3DFullFilename(string sTitle)
        {
            ITYPICAL_GRAPHIC objGraphic = GetSKP3D(sTitle);
            if (objGraphic == null) { return null; }
            return objGraphic.GetFullFilename();
        }

        #endregion

        /// <summary>
        /// Returns the main graphic of this typical. 
        /// The main graphic is defined by the user via registry key.
        /// </summary>
        public ITYPICAL_GRAPHIC GetMainGraphic()
        {
            // The registry value is only a preferred title; GetMainGraphic(string) may return a
            // different graphic or null.
            String sTitle = ServiceRegistryCommon.GetElectricalMainGraphic();

            return this.GetMainGraphic(sTitle);
        }

        /// <summary>
        /// Walks the categories in the order RFA, DWG 3D, SKP 3D, DWG 2D, SKP 2D and stops at the
        /// first one that has any entry. There it returns the preferred title if present, or else a
        /// fallback from that same category; later categories are checked only while all earlier
        /// ones are empty. Example: RFA holds "X" and DWG 2D holds "ANSI"; with title "ANSI" the
        /// result is RFA "X". Returns null when all five maps are empty.
        /// </summary>
        private ITYPICAL_GRAPHIC GetMainGraphic(String title)
        {
            IEnumerable<String> keySet = this.GetRFATitles();
            if (keySet.Contains(title))
            {
                return this.GetRFA(title);
            }
            else
            {
                if (keySet.Count() > 0)
                {
                    // "First" follows the dictionary's enumeration order.
                    return this.GetRFA(keySet.First());
                }
            }

            keySet = this.GetDWG3DTitles();
            if (keySet.Contains(title))
            {
                return this.GetDWG3D(title);
            }
            else
            {
                if (keySet.Count() > 0)
                {
                    return this.GetDWG3D(keySet.First());
                }
            }

            keySet = this.GetSKP3DTitles();
            if (keySet.Contains(title))
            {
                return this.GetSKP3D(title);
            }
            else
            {
                if (keySet.Count() > 0)
                {
                    return this.GetSKP3D(keySet.First());
                }
            }

            keySet = this.GetDWG2DTitles();
            if (keySet.Contains(title))
            {
                return this.GetDWG2D(title);
            }
            else
            {
                if (keySet.Count() > 0)
                {
                    // Only in DWG 2D does the fallback prefer the titles ABNT, then ANSI, then
                    // CUSTOM before taking the first key.
                    if (keySet.Contains("ABNT")) 
                    {
                        return GetDWG2D("ABNT");
                    }
                    if (keySet.Contains("ANSI"))
                    {
                        return GetDWG2D("ANSI");
                    }
                    if (keySet.Contains("CUSTOM"))
                    {
                        return GetDWG2D("CUSTOM");
                    }
                    return this.GetDWG2D(keySet.First());
                }
            }

            keySet = this.GetSKP2DTitles();
            if (keySet.Contains(title))
            {
                return this.GetSKP2D(title);
            }
            else
            {
                if (keySet.Count() > 0)
                {
                    return this.GetSKP2D(keySet.First());
                }
            }

            return null;
        }

        #endregion
    }
}
