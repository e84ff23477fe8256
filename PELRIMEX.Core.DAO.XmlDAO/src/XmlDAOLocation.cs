/*
 * Stores location records as flat XML elements keyed by their number attribute, and serves them
 * through the location DAO interface. Every read calls GetAllNodes on the backing database and
 * maps each matching node into a fresh private item object through DoLoadLocation. Writes go
 * through DoSaveLocation and removals through RemoveLocation, and both end with a Commit on the
 * same database object. Lookups by number, name and path return the first match in node order, or
 * null when nothing matches.
 */
namespace PELRIMEX.Core.DAO.XmlDAO {

    using PELRIMEX.Core.Entities;
    using PELRIMEX.Core.Requirements;
    using System.Collections.Generic;
    using System.Xml;

    public class XmlDAOLocation : ILocationDAO {
        const string CONST_S_ROOT_LOCATION_TAG        = "locations";
        const string CONST_S_ITEM_LOCATION_TAG        = "location";
        const string CONST_S_ATT_LOCATION_NUMBER      = "number";
        const string CONST_S_ATT_LOCATION_NAME        = "name";
        const string CONST_S_ATT_LOCATION_PATH        = "path";
        const string CONST_S_ATT_LOCATION_ACCESS      = "access";
        const string CONST_S_ATT_LOCATION_ACTIVE      = "active";
        const string CONST_S_LOCATION_ACCCESS_READ_VALUE         = "r";
        const string CONST_S_LOCATION_ACCCESS_READWRITE_VALUE    = "rw";

        /// <summary>
        /// Single backing store for all reads and writes; it is built once in the constructor with
        /// the root tag, item tag and key attribute.
        /// </summary>
        private SingleDepthXmlDB _objDB;

        // *****************************************************************

        public XmlDAOLocation (string sSourcePath) {
            // The number attribute is passed as the key, so GetNode, SaveNode and RemoveNode all
            // find records by that attribute.
            _objDB = new SingleDepthXmlDB (sSourcePath
                                           , CONST_S_ROOT_LOCATION_TAG
                                           , CONST_S_ITEM_LOCATION_TAG
                                           , CONST_S_ATT_LOCATION_NUMBER);
        }

        // *****************************************************************

        private void DoLoadLocation (XmlNode objSourceNode, LocationXmlItem objLocation) {
            objLocation.Number   = AXmlDB.GetStringAttribute (objSourceNode, CONST_S_ATT_LOCATION_NUMBER);
            objLocation.Name     = AXmlDB.GetStringAttribute (objSourceNode, CONST_S_ATT_LOCATION_NAME);
            objLocation.Path     = AXmlDB.GetStringAttribute (objSourceNode, CONST_S_ATT_LOCATION_PATH);

            // The value is lowercased before comparing, so "RW" and "rw" both map to ReadWrite.
            // Any other value leaves Access at its default on the fresh item.
            string sAccess = AXmlDB.GetStringAttribute (objSourceNode, CONST_S_ATT_LOCATION_ACCESS).ToLower ();
            if (sAccess.Equals (CONST_S_LOCATION_ACCCESS_READ_VALUE))
                objLocation.Access = LocationAccess.Read;
            else if (sAccess.Equals (CONST_S_LOCATION_ACCCESS_READWRITE_VALUE))
                objLocation.Access = LocationAccess.ReadWrite;

            // If the active attribute is absent, the location counts as active.
            objLocation.IsActive = AXmlDB.GetOptionalBooleanAttribute (objSourceNode, CONST_S_ATT_LOCATION_ACTIVE, true);
        }

        // *****************************************************************

        private ILOCATION DoSaveLocation (string sNumber,
                                          string sName,
                                          string sPath,
                                          LocationAccess objAccess,
                                          bool bIsActive) {
            // Updates the existing node when the number is already stored, and otherwise builds a
            // new element. The number attribute is written only on creation and is never changed
            // later.
            XmlNode objTargetNode = _objDB.GetNode (sNumber);

            if (objTargetNode == null) {
                objTargetNode = AXmlDB.CreateNewEmptyElement (CONST_S_ITEM_LOCATION_TAG);
                AXmlDB.AppendStringAttribute (objTargetNode, CONST_S_ATT_LOCATION_NUMBER, sNumber);
            }

            AXmlDB.SetStringAttribute (objTargetNode, CONST_S_ATT_LOCATION_NAME, sName);
            AXmlDB.SetStringAttribute (objTargetNode, CONST_S_ATT_LOCATION_PATH, sPath);

            // For an access value other than Read or ReadWrite, the existing access attribute is
            // left as it was.
            if (objAccess == LocationAccess.Read)
                AXmlDB.SetStringAttribute (objTargetNode, CONST_S_ATT_LOCATION_ACCESS, CONST_S_LOCATION_ACCCESS_READ_VALUE);
            else if (objAccess == LocationAccess.ReadWrite)
                AXmlDB.SetStringAttribute (objTargetNode, CONST_S_ATT_LOCATION_ACCESS, CONST_S_LOCATION_ACCCESS_READWRITE_VALUE);

            // bool.ToString writes "True" or "False".
            AXmlDB.SetStringAttribute (objTargetNode, CONST_S_ATT_LOCATION_ACTIVE, bIsActive.ToString());

            // The node is saved and then committed, so each save is written out on its own call.
            _objDB.SaveNode (objTargetNode);
            _objDB.Commit ();

            // The returned item is built from the arguments, not read back from the node. If the
            // call left an old access attribute in place, the returned Access can differ from what
            // a later load reads.
            return new LocationXmlItem {
                Number     = sNumber,
                Name       = sName,
                Path       = sPath,
                Access     = objAccess,
                IsActive   = bIsActive
            };
        }

        // *****************************************************************

        public void LoadLocations (ICollection<ILOCATION> lstLocations) {
            // Appends one item per stored node to the caller's collection without clearing it
            // first, so calling twice on the same collection adds duplicates.
            List<XmlNode> lstNodes = _objDB.GetAllNodes ();
            LocationXmlItem objLocation;
            foreach (XmlNode objNode in lstNodes) {
                objLocation = new LocationXmlItem ();
                DoLoadLocation (objNode, objLocation);
                lstLocations.Add (objLocation);
            }
        }

        /// <summary>
        /// Returns the first read-write location in node order, whether or not it is active.
        /// Returns null when none is read-write.
        /// </summary>
        public ILOCATION GetMainLocation () {
            List<XmlNode> lstNodes = _objDB.GetAllNodes ();
            LocationXmlItem objLocation;

            foreach (XmlNode objNode in lstNodes) {
                objLocation = new LocationXmlItem ();
                DoLoadLocation (objNode, objLocation);

                // The access check runs on the loaded item, so "RW" in any case qualifies.
                if (objLocation.Access == LocationAccess.ReadWrite)
                    return objLocation;
            }

            return null;
        }

        public ILOCATION SaveLocation (string sNumber,
                                       string sName,
                                       string sPath,
                                       LocationAccess objAccess,
                                       bool bIsActive) {
            // Creates the location or replaces the fields of an existing one with this number, and
            // persists the change right away.
            return DoSaveLocation (sNumber, sName, sPath, objAccess, bIsActive);
        }

        public ILOCATION GetLocationByNumber (string sNumber) {
            List<XmlNode> lstNodes = _objDB.GetAllNodes ();
            LocationXmlItem objLocation;

            foreach (XmlNode objNode in lstNodes) {
                // The match ignores case under the invariant culture, so "a1" finds a node
                // numbered "A1". Only the first match is returned.
                if (AXmlDB.GetStringAttribute (objNode, CONST_S_ATT_LOCATION_NUMBER).Equals (sNumber, System.StringComparison.InvariantCultureIgnoreCase)) {
                    objLocation = new LocationXmlItem ();
                    DoLoadLocation (objNode, objLocation);
                    return objLocation;
                }
            }

            return null;
        }

        public ILOCATION GetLocationByName (string sName) {
            List<XmlNode> lstNodes = _objDB.GetAllNodes ();
            LocationXmlItem objLocation;

            foreach (XmlNode objNode in lstNodes) {
                // Names are not the storage key, so several nodes can share a name. Only the first
                // in node order is returned.
                if (AXmlDB.GetStringAttribute (objNode, CONST_S_ATT_LOCATION_NAME).Equals (sName, System.StringComparison.InvariantCultureIgnoreCase)) {
                    objLocation = new LocationXmlItem ();
                    DoLoadLocation (objNode, objLocation);
                    return objLocation;
                }
            }

            return null;
        }

        public ILOCATION GetLocationByPath (string sPath) {
            List<XmlNode> lstNodes = _objDB.GetAllNodes ();
            LocationXmlItem objLocation;

            foreach (XmlNode objNode in lstNodes) {
                // Paths are compared as plain strings ignoring case, with no normalisation, so
                // "C:\data" and "C:\data\" do not match.
                if (AXmlDB.GetStringAttribute (objNode, CONST_S_ATT_LOCATION_PATH).Equals (sPath, System.StringComparison.InvariantCultureIgnoreCase)) {
                    objLocation = new LocationXmlItem ();
                    DoLoadLocation (objNode, objLocation);
                    return objLocation;
                }
            }

            return null;
        }

        public void RemoveLocation (string sNumber) {
            // The commit follows the removal at once so that the removal is written out.
            _objDB.RemoveNode (sNumber);
            _objDB.Commit ();
        }

        // *****************************************************************

        public void DisableCaching () {
        }

        public void EnableCaching () {
        }

        // *****************************************************************

        private class LocationXmlItem : ILOCATION,
                                           R_RALMETEC2013_0017, R_RALMETEC2013_0018, R_RALMETEC2013_0019{
            /// <summary>
            /// Plain field-backed holder filled either by DoLoadLocation or by the initializer in
            /// DoSaveLocation.
            /// </summary>
            private string _sNumber;
            private string _sName;
            private string _sPath;
            private bool _bIsActive;
            private LocationAccess _objAccess;

            public LocationXmlItem () {

            }

            public string Number { get { return _sNumber; } set { _sNumber = value; } }
            public string Name { get { return _sName; } set { _sName = value; } }
            public string Path { get { return _sPath; } set { _sPath = value; } }
            public LocationAccess Access { get { return _objAccess; } set { _objAccess = value; } }
            /// <summary>
            /// Always reports true, whatever the path or active flag holds.
            /// </summary>
            public bool IsAvailable { get { return true; } }
            public bool IsActive { get { return _bIsActive; } set { _bIsActive = value; } }
        }
    }
}
