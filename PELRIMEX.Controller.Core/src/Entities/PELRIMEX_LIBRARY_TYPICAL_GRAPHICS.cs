/*
 * Keeps the graphics of one library typical in five separate case-insensitive maps: 2D DWG, 3D
 * DWG, RFA, 2D SKP and 3D SKP, each keyed by title. The Add methods wrap a file name in a
 * PELRIMEX_TYPICAL_GRAPHIC bound to the same typical. The Get, title and full-filename methods
 * read back from the matching map. GetMainGraphic picks a single graphic by walking the kinds in a
 * fixed order of preference. The constructor creates all maps through InitializeAttributes, so
 * every other method can rely on them being non-null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Utils.IOLongPaths;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_LIBRARY_TYPICAL_GRAPHICS : IEDITABLE_LIBRARY_TYPICAL_GRAPHICS
    {
        #region Private Attributes

        private ILIBRARY_TYPICAL _objTypical;
        /// <summary>
        /// Each map is keyed by title, not by file name, so one title holds at most one graphic per
        /// kind, while two titles may point to the same file.
        /// </summary>
        private Dictionary<string, PELRIMEX_TYPICAL_GRAPHIC> _mapDWG2DGraphics;
        private Dictionary<string, PELRIMEX_TYPICAL_GRAPHIC> _mapDWG3DGraphics;
        private Dictionary<string, PELRIMEX_TYPICAL_GRAPHIC> _mapRFAGraphics;
        private Dictionary<string, PELRIMEX_TYPICAL_GRAPHIC> _mapSKP2DGraphics;
        private Dictionary<string, PELRIMEX_TYPICAL_GRAPHIC> _mapSKP3DGraphics;

        #endregion

        #region Constructors

        public PELRIMEX_LIBRARY_TYPICAL_GRAPHICS(ILIBRARY_TYPICAL objTypical)
        {
            _objTypical = objTypical;
            InitializeAttributes();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Case-insensitive comparer: a title added as "Front" is also found, replaced or removed
        /// as "FRONT".
        /// </summary>
        private void InitializeAttributes()
        {
            _mapDWG2DGraphics = new Dictionary<string, PELRIMEX_TYPICAL_GRAPHIC>(StringComparer.InvariantCultureIgnoreCase);
            _mapDWG3DGraphics = new Dictionary<string, PELRIMEX_TYPICAL_GRAPHIC>(StringComparer.InvariantCultureIgnoreCase);
            _mapRFAGraphics = new Dictionary<string, PELRIMEX_TYPICAL_GRAPHIC>(StringComparer.InvariantCultureIgnoreCase);
            _mapSKP2DGraphics = new Dictionary<string, PELRIMEX_TYPICAL_GRAPHIC>(StringComparer.InvariantCultureIgnoreCase);
            _mapSKP3DGraphics = new Dictionary<string, PELRIMEX_TYPICAL_GRAPHIC>(StringComparer.InvariantCultureIgnoreCase);
        }

        #endregion

        #region IEDITABLE_LIBRARY_TYPICAL_GRAPHICS

        /// <summary>
        /// Adding under an existing title replaces the earlier graphic. The graphic's constructor
        /// reads the file's size and write time when it runs, so those values describe the file as
        /// it was at this call.
        /// </summary>
        public void AddDWG2D(string sFilename, string sTitle)
        {
            _mapDWG2DGraphics[sTitle] = new PELRIMEX_TYPICAL_GRAPHIC(_objTypical, sFilename);
        }

        public void AddDWG3D(string sFilename, string sTitle)
        {
            _mapDWG3DGraphics[sTitle] = new PELRIMEX_TYPICAL_GRAPHIC(_objTypical, sFilename);
        }

        /// <summary>
        /// Only RFA graphics carry a type string, which the graphic stores in its Type property.
        /// </summary>
        public void AddRFA(string sFilename, string sType, string sTitle)
        {
            _mapRFAGraphics[sTitle] = new PELRIMEX_TYPICAL_GRAPHIC(_objTypical, sFilename, sType);
        }

        public void AddSKP2D(string sFilename, string sTitle)
        {
            _mapSKP2DGraphics[sTitle] = new PELRIMEX_TYPICAL_GRAPHIC(_objTypical, sFilename);
        }

        public void AddSKP3D(string sFilename, string sTitle)
        {
            _mapSKP3DGraphics[sTitle] = new PELRIMEX_TYPICAL_GRAPHIC(_objTypical, sFilename);
        }

        /// <summary>
        /// Removing an unknown title does nothing; the other Remove methods behave the same way.
        /// </summary>
        public void RemoveDWG2D(string sTitle)
        {
            if (_mapDWG2DGraphics.ContainsKey(sTitle))
                _mapDWG2DGraphics.Remove(sTitle);
        }

        public void RemoveDWG3D(string sTitle)
        {
            if (_mapDWG3DGraphics.ContainsKey(sTitle))
                _mapDWG3DGraphics.Remove(sTitle);
        }

        public void RemoveRFA(string sTitle)
        {
            if (_mapRFAGraphics.ContainsKey(sTitle))
                _mapRFAGraphics.Remove(sTitle);
        }

        public void RemoveSKP2D(string sTitle)
        {
            if (_mapSKP2DGraphics.ContainsKey(sTitle))
                _mapSKP2DGraphics.Remove(sTitle);
        }

        public void RemoveSKP3D(string sTitle)
        {
            if (_mapSKP3DGraphics.ContainsKey(sTitle))
                _mapSKP3DGraphics.Remove(sTitle);
        }
        #endregion

        #region ILIBRARY_TYPICAL_GRAPHICS

        /// <summary>
        /// Gives null rather than throwing when the title is absent, as do the other four Get
        /// methods.
        /// </summary>
        public ITYPICAL_GRAPHIC GetDWG2D(string sTitle)
        {
            if (_mapDWG2DGraphics.ContainsKey(sTitle))
                return _mapDWG2DGraphics[sTitle];
            return null;
        }

        public ITYPICAL_GRAPHIC GetDWG3D(string sTitle)
        {
            if (_mapDWG3DGraphics.ContainsKey(sTitle))
                return _mapDWG3DGraphics[sTitle];
            return null;
        }

        public ITYPICAL_GRAPHIC GetRFA(string sTitle)
        {
            if (_mapRFAGraphics.ContainsKey(sTitle))
                return _mapRFAGraphics[sTitle];
            return null;
        }

        public ITYPICAL_GRAPHIC GetSKP2D(string sTitle)
        {
            if (_mapSKP2DGraphics.ContainsKey(sTitle))
                return _mapSKP2DGraphics[sTitle];
            return null;
        }

        public ITYPICAL_GRAPHIC GetSKP3D(string sTitle)
        {
            if (_mapSKP3DGraphics.ContainsKey(sTitle))
                return _mapSKP3DGraphics[sTitle];
            return null;
        }

        /// <summary>
        /// Returns a lazy cast over the map's live Values collection, so later adds and removes
        /// show up in it, and changing the map while enumerating the result throws
        /// InvalidOperationException.
        /// </summary>
        public IEnumerable<ITYPICAL_GRAPHIC> GetAllDWG2D()
        {
            return _mapDWG2DGraphics.Values.Cast<ITYPICAL_GRAPHIC>();
        }

        public IEnumerable<ITYPICAL_GRAPHIC> GetAllDWG3D()
        {
            return _mapDWG3DGraphics.Values.Cast<ITYPICAL_GRAPHIC>();
        }

        public IEnumerable<ITYPICAL_GRAPHIC> GetAllRFA()
        {
            return _mapRFAGraphics.Values.Cast<ITYPICAL_GRAPHIC>();
        }

        public IEnumerable<ITYPICAL_GRAPHIC> GetAllSKP2D()
        {
            return _mapSKP2DGraphics.Values.Cast<ITYPICAL_GRAPHIC>();
        }

        public IEnumerable<ITYPICAL_GRAPHIC> GetAllSKP3D()
        {
            return _mapSKP3DGraphics.Values.Cast<ITYPICAL_GRAPHIC>();
        }

        /// <summary>
        /// Returns the map's live key collection, not a copy.
        /// </summary>
        public IEnumerable<string> GetDWG2DTitles()
        {
            return _mapDWG2DGraphics.Keys;
        }

        public IEnumerable<string> GetDWG3DTitles()
        {
            return _mapDWG3DGraphics.Keys;
        }

        public IEnumerable<string> GetRFATitles()
        {
            return _mapRFAGraphics.Keys;
        }

        public IEnumerable<string> GetSKP2DTitles()
        {
            return _mapSKP2DGraphics.Keys;
        }

        public IEnumerable<string> GetSKP3DTitles()
        {
            return _mapSKP3DGraphics.Keys;
        }

        /// <summary>
        /// Null for an unknown title; otherwise the graphic's path under the library graphics
        /// folder, or an empty string when the graphic has no file name.
        /// </summary>
        public string GetDWG2DFullFilename(string sTitle)
        {
            ITYPICAL_GRAPHIC objGraphic = GetDWG2D(sTitle);
            return objGraphic == null ? null : objGraphic.GetFullFilename();
        }

        public string GetDWG3DFullFilename(string sTitle)
        {
            ITYPICAL_GRAPHIC objGraphic = GetDWG3D(sTitle);
            return objGraphic == null ? null : objGraphic.GetFullFilename();
        }

        public string GetRFAFullFilename(string sTitle)
        {
            ITYPICAL_GRAPHIC objGraphic = GetRFA(sTitle);
            return objGraphic == null ? null : objGraphic.GetFullFilename();
        }

        public string GetSKP2DFullFilename(string sTitle)
        {
            ITYPICAL_GRAPHIC objGraphic = GetSKP2D(sTitle);
            return objGraphic == null ? null : objGraphic.GetFullFilename();
        }

        public string GetSKP3DFullFilename(string sTitle)
        {
            ITYPICAL_GRAPHIC objGraphic = GetSKP3D(sTitle);
            return objGraphic == null ? null : objGraphic.GetFullFilename();
        }

        /// <summary>
        /// Preference order is RFA, then 3D DWG, then 3D SKP, then 2D DWG, then 2D SKP, and the
        /// first title of the first non-empty kind wins. For example, with no RFA graphics and one
        /// 3D DWG titled "Iso", "Iso" is returned even when 2D graphics exist. "First" follows
        /// Dictionary enumeration order, which is not guaranteed to be insertion or alphabetical
        /// order. Gives null when all five maps are empty.
        /// </summary>
        public ITYPICAL_GRAPHIC GetMainGraphic()
        {
            IEnumerable<string> objList = GetRFATitles();
            if (objList.Count() > 0)
                return GetRFA(objList.First());
            objList = GetDWG3DTitles();
            if (objList.Count() > 0)
                return GetDWG3D(objList.First());
            objList = GetSKP3DTitles();
            if (objList.Count() > 0)
                return GetSKP3D(objList.First());
            objList = GetDWG2DTitles();
            if (objList.Count() > 0)
                return GetDWG2D(objList.First());
            objList = GetSKP2DTitles();
            if (objList.Count() > 0)
                return GetSKP2D(objList.First());
            return null;
        }
        #endregion
    }
}
