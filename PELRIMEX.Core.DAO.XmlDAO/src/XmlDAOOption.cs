/*
 * Stores the options, option groups, option rules and option limitations of each library as XML,
 * in four split XML databases kept per author and library, and rebuilds the objects from those
 * nodes. Most reads and writes go through a swappable data strategy. NoCacheStrategy always loads
 * from the databases. CachedDataStrategy, the default, keeps loaded options and groups in two
 * keyed caches and updates them on post and delete. Both strategies call back into the owning DAO
 * for the database manager and for the node mapping helpers, so the XML layout is defined in one
 * place. Writes only change the in-memory databases and mark them pending; DoCommit calls Commit
 * and DoAbort calls Abort on each pending database, and each then clears the pending list.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using System.Xml;

#endregion

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Implements IOptionDAO explicitly, so its members are reachable only through an IOptionDAO
    /// reference. That is why internal code casts this to IOptionDAO to hand GetOption,
    /// GetOptionRule and GetOptionGroup to hollow objects and limitations as callbacks.
    /// </summary>
    public class XmlDAOOption : AXMLLocationAwareDAO, IOptionDAO, IIDSLocationAwareDAO
    {
        #region Constructor / Destructor

        /// <summary>
        /// The texture handler is kept for later and handed to every hollow texture built while
        /// loading option main textures and texture layers.
        /// </summary>
        public XmlDAOOption(ILOCATION objLocation, GetTextureHandler evGetTexture)
            : base(objLocation)
        {
            _sRootPath = objLocation.Path;
            _evGetTexture = evGetTexture;

            // Caching is on from construction with the default sizes. DisableCaching,
            // EnableCaching and EnableCachingWithSize can replace this object later. The strategy
            // receives this instance so it can reach GetManager, SaveNode, RemoveNode and the Do*
            // mapping helpers.
            _objDataStrategy = new CachedDataStrategy(this);
        }

        #endregion

        #region Helper Functions

        #region XML RW Helper Functions

        protected RALMETECOptionXmlDBManager GetManager(ILIBRARY objLibrary)
        {
            // Keys the manager by the library's author number and its own number, so two libraries
            // with the same number under different authors get separate managers and separate
            // folders.
            return GetManager(objLibrary.Author.Number, objLibrary.Number);
        }

        protected RALMETECOptionXmlDBManager GetManager(string sAuthorNumber, string sLibraryNumber)
        {
            // The lock makes the check-then-insert on the shared dictionary atomic. Without it,
            // two threads asking for the same pair could each build a manager, and their in-memory
            // databases and pending changes would diverge.
            lock (_objManagerLocker)
            {
                // For author "A1" and library "L2" the key is "A1_L2". Because the dictionary
                // compares keys ignoring case, "a1_l2" finds the same manager.
                var sMapIdentifier = sAuthorNumber + "_" + sLibraryNumber;

                if (_mapManagerByLine.ContainsKey(sMapIdentifier))
                {
                    return _mapManagerByLine[sMapIdentifier];
                }

                // A manager is created once per pair and reused afterwards. Every later call for
                // that library therefore works on the same four in-memory databases and sees the
                // same uncommitted changes.
                var objNewManager = new RALMETECOptionXmlDBManager(ServiceManager.GetCurrentLocationLibraryCommonPath(_objLocation, sAuthorNumber, sLibraryNumber));
                _mapManagerByLine[sMapIdentifier] = objNewManager;

                return objNewManager;
            }
        }
        #endregion

        #region Pending Flush

        /// <summary>
        /// Registers a database that holds uncommitted changes. The Contains check keeps each
        /// database in the list once, so DoCommit and DoAbort call it a single time however many
        /// writes it received.
        /// </summary>
        private void AddToPending(IXmlDB objPendingFlushDB)
        {
            if (_lstPendingFlushDBs.Contains(objPendingFlushDB) == false)
            {
                _lstPendingFlushDBs.Add(objPendingFlushDB);
            }
        }

        /// <summary>
        /// All strategy writes go through SaveNode or a RemoveNode helper. This is the only way a
        /// changed database enters the pending list, so a write made directly on a database would
        /// be missed by DoCommit and DoAbort.
        /// </summary>
        private void SaveNode(IXmlDB objDB, XmlNode objNode)
        {
            objDB.SaveNode(objNode);
            AddToPending(objDB);
        }

        private void RemoveNode(IXmlDB objDB, string[] arrIdentifiers)
        {
            objDB.RemoveNode(arrIdentifiers);
            AddToPending(objDB);
        }

        private void RemoveNode(IXmlDB objDB, string sIdentifier)
        {
            objDB.RemoveNode(sIdentifier);
            AddToPending(objDB);
        }
        #endregion

        #region Regex Search Helper Functions
        /// <summary>
        /// Builds a pattern that matches text containing every space-separated term in the given
        /// order, with anything between them. For "Red  Oak" the input is lowercased and split with
        /// empty entries dropped into "red" and "oak", which gives ".*red.*oak.*". An empty or
        /// all-space input yields ".*". Regex.Escape makes characters such as '.' or '(' in a term
        /// match literally.
        /// </summary>
        private string GetSearchTermFormatted(string sSearch)
        {
            var arrSearchTerms = sSearch.ToLower().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            var objdRegExp = new StringBuilder(".*");
            foreach (var sTerm in arrSearchTerms)
            {
                objdRegExp.Append(Regex.Escape(sTerm) + ".*");
            }

            return objdRegExp.ToString();
        }
        #endregion

        #region Expose High level APIs to internal strategies

        /// <summary>
        /// These Post and Delete wrappers route writes through the current strategy. The caching
        /// strategy can then update or evict its entries together with the database change.
        /// </summary>
        protected void Post(IEDITABLE_OPTION objOption)
        {
            _objDataStrategy.PostOption(objOption);
        }

        protected void Post(IEDITABLE_OPTION_RULE objRule)
        {
            _objDataStrategy.PostOptionRule(objRule);
        }

        protected void Post(IEDITABLE_OPTION_GROUP objGroup)
        {
            _objDataStrategy.PostOptionGroup(objGroup);
        }

        protected void Post(IOPTION_LIMITATION objOptionLimitation)
        {
            _objDataStrategy.PostOptionLimitation(objOptionLimitation);
        }

        protected void DeleteOption(ILIBRARY objLibrary, string sOptionNumber)
        {
            _objDataStrategy.DeleteOption(objLibrary, sOptionNumber);
        }

        protected void DeleteOptionRule(ILIBRARY objLibrary, string sRuleNumber)
        {
            _objDataStrategy.DeleteOptionRule(objLibrary, sRuleNumber);
        }

        protected void DeleteOptionGroup(ILIBRARY objLibrary, string sGroupNumber)
        {
            _objDataStrategy.DeleteOptionGroup(objLibrary, sGroupNumber);
        }

        protected void DeleteOptionLimitation(ILIBRARY objLibrary, IOPTION_LIMITATION objLimitation)
        {
            _objDataStrategy.DeleteOptionLimitation(objLibrary, objLimitation);
        }

        /// <summary>
        /// Write All In-Memory changes to disk + update files number to reflect changes
        /// </summary>
        protected void DoCommit()
        {
            // Only databases written since the last commit or abort are committed; databases that
            // were only read are left alone.
            foreach (var objDB in _lstPendingFlushDBs)
            {
                objDB.Commit();
            }

            // Clearing starts a new change set; the next write registers its database again.
            _lstPendingFlushDBs.Clear();
        }

        /// <summary>
        /// Resets the four databases of the library's manager directly. It goes through neither the
        /// strategy nor the pending list, so cached options and groups and the pending
        /// registrations stay as they are.
        /// </summary>
        protected void DoReset(ILIBRARY objLibrary)
        {
            var objDBsManager = GetManager(objLibrary);
            objDBsManager.OptionsDB.Reset();
            objDBsManager.RulesDB.Reset();
            objDBsManager.GroupsDB.Reset();
            objDBsManager.OptionLimitationsDB.Reset();
        }

        /// <summary>
        /// Loose all In-Memory changes
        /// </summary>
        protected void DoAbort()
        {
            // Aborts each pending database. The strategy's caches are not touched, so an option or
            // group stored in the cache by PostOption or PostOptionGroup stays there after the
            // abort.
            foreach (var objDB in _lstPendingFlushDBs)
            {
                objDB.Abort();
            }

            _lstPendingFlushDBs.Clear();
        }
        #endregion

        #endregion

        #region RALMETECOption Members
        IEDITABLE_OPTION IOptionDAO.GetOption(ILIBRARY objLibrary, string sOptionNumber)
        {
            // Goes through the strategy. With caching on, repeated calls for the same library and
            // number can return the same instance.
            return _objDataStrategy.GetOption(objLibrary, sOptionNumber);
        }

        IEDITABLE_OPTION_RULE IOptionDAO.GetOptionRule(ILIBRARY objLibrary, string sNumber)
        {
            // Neither strategy caches rules, so each call loads a new rule from RulesDB.
            return _objDataStrategy.GetOptionRule(objLibrary, sNumber);
        }

        IEDITABLE_OPTION_GROUP IOptionDAO.GetOptionGroup(ILIBRARY objLibrary, string sGroupNumber)
        {
            return _objDataStrategy.GetOptionGroup(objLibrary, sGroupNumber);
        }

        /// <summary>
        /// Fills the caller's list in place: the list is cleared first, then one rule is built for
        /// each node that ExecuteOnAllNodes visits. Rules are read straight from RulesDB, not
        /// through the strategy.
        /// </summary>
        void IOptionDAO.LoadOptionRules(IList<IEDITABLE_OPTION_RULE> lstRules, ILIBRARY objLibrary)
        {
            lstRules.Clear();

            var objDBsManager = GetManager(objLibrary);
            objDBsManager.RulesDB.ExecuteOnAllNodes(delegate(XmlNode objNode, IList<XmlReader> lstParentReaders)
                {
                    var newRule = new XmlOptionRule(objLibrary);
                    DoLoadOptionRule(newRule, objNode);

                    lstRules.Add(newRule);
                });
        }

        void IOptionDAO.LoadOptionRules(IList<IEDITABLE_OPTION_RULE> lstRules, ILIBRARY objLibrary, int iPage, int iMaxResultsCount)
        {
            // Pages start at zero. For iPage 2 with 50 results per page, iMinimum is 100 and
            // iMaximum is 150. RulesDB.GetAllNodes decides how these bounds are applied.
            var iMinimum = iPage * iMaxResultsCount;
            var iMaximum = iMinimum + iMaxResultsCount;
            var iTotalCount = 0;
            var lstNodes = GetManager(objLibrary).RulesDB.GetAllNodes(iMinimum, iMaximum, ref iTotalCount);

            lstRules.Clear();
            foreach (var objNode in lstNodes)
            {
                var newRule = new XmlOptionRule(objLibrary);
                DoLoadOptionRule(newRule, objNode);

                lstRules.Add(newRule);
            }
        }

        void IOptionDAO.LoadOptionRules(IList<IEDITABLE_OPTION_RULE> lstRules, ILIBRARY objLibrary, string sDescription)
        {
            //Convert search to regex array
            var sRegExString = GetSearchTermFormatted(sDescription);
            lstRules.Clear();

            var objDBsManager = GetManager(objLibrary);
            // Only the description attribute is matched, using the ordered-terms pattern from
            // GetSearchTermFormatted.
            objDBsManager.RulesDB.ExecuteOnAllNodes(new[] { CONST_S_DESCRIPTION_COLUMN }, new[] { new Regex(sRegExString)}, delegate(XmlNode objNode, IList<XmlReader> lstParentReaders)
            {
                var newRule = new XmlOptionRule(objLibrary);
                DoLoadOptionRule(newRule, objNode);

                lstRules.Add(newRule);
            });
        }

        /// <summary>
        /// Filters by display number, description, both or neither. Each text that is given becomes
        /// its own ordered-terms pattern, paired with its attribute by position in the two arrays.
        /// </summary>
        void IOptionDAO.LoadOptionList(IList<IEDITABLE_OPTION> lstOptions, ILIBRARY objLibrary, string sDisplayNumber, string sDescription)
        {
            // When both filters are null, these two empty arrays are passed to GetAllNodes
            // unchanged.
            var arrAttributes = new string[0];
            var arrRegexes = new Regex[0];

            // When both filters are given, both attribute and pattern pairs go to the database
            // together, display number first.
            if (sDisplayNumber != null && sDescription != null)
            {
                var sDisplayNumberRegex = GetSearchTermFormatted(sDisplayNumber);
                var sDescriptionRegex = GetSearchTermFormatted(sDescription);

                arrAttributes = new[] { CONST_S_DISPLAY_NUMBER_COLUMN, CONST_S_DESCRIPTION_COLUMN };
                arrRegexes = new[] { new Regex(sDisplayNumberRegex), new Regex(sDescriptionRegex) };
            }
            else if (sDisplayNumber != null)
            {
                var sRegExString = GetSearchTermFormatted(sDisplayNumber);

                arrAttributes = new[] { CONST_S_DISPLAY_NUMBER_COLUMN };
                arrRegexes = new[] { new Regex(sRegExString) };
            }
            else if (sDescription != null)
            {
                var sRegExString = GetSearchTermFormatted(sDescription);

                arrAttributes = new[] { CONST_S_DESCRIPTION_COLUMN };
                arrRegexes = new[] { new Regex(sRegExString) };
            }

            // This overload reads OptionsDB directly and builds new XmlOption objects. It bypasses
            // the strategy's cache, unlike the overload without filters.
            var lstOptionNodes = GetManager(objLibrary).OptionsDB.GetAllNodes(arrAttributes, arrRegexes);

            lstOptions.Clear();
            foreach (var objNode in lstOptionNodes)
            {
                var objOption = new XmlOption(objLibrary);
                DoLoadOption(objOption, objNode);

                lstOptions.Add(objOption);
            }
        }

        /// <summary>
        /// Copies the strategy's result into the caller's list. With caching on, the list holds the
        /// cached instances rather than copies.
        /// </summary>
        void IOptionDAO.LoadOptionList(IList<IEDITABLE_OPTION> lstOptions, ILIBRARY objLibrary)
        {
            lstOptions.Clear();
            
            IList<IEDITABLE_OPTION> lstRetrievedOptions = _objDataStrategy.GetAllOptions(objLibrary);
            foreach (var objOption in lstRetrievedOptions)
            {
                lstOptions.Add(objOption);
            }
        }

        void IOptionDAO.LoadOptionGroupList(ICollection<IEDITABLE_OPTION_GROUP> lstGroups, IOPTION_RULE objRule)
        {
            // Builds hollow groups from the child nodes of the rule's stored node, not from
            // objRule's own group list. They are appended without clearing lstGroups, and a rule
            // number missing from RulesDB leaves the collection unchanged.
            var objRuleNode = GetManager(objRule.Library).RulesDB.GetNode(objRule.Number);
            if (objRuleNode != null)
            {
                DoLoadOptionRuleChildren(objRule, lstGroups, objRuleNode.ChildNodes);
            }
        }

        void IOptionDAO.LoadOptionGroupList(ICollection<IEDITABLE_OPTION_GROUP> lstGroups, ILIBRARY objLibrary)
        {
            // Reads every group node and loads each group fully, resolving its linked options
            // through the strategy. The group cache is not used on this path.
            var lstGroupNodes = GetManager(objLibrary).GroupsDB.GetAllNodes();

            lstGroups.Clear();
            foreach (var objGroupNode in lstGroupNodes)
            {
                lstGroups.Add(DoGetOptionGroup(objGroupNode, objLibrary));
            }
        }

        /// <summary>
        /// Like the full group list, but linked options become hollow options that carry only their
        /// number and a callback, so no option is loaded here.
        /// </summary>
        void IOptionDAO.LoadOptionGroupListHollowed(ICollection<IEDITABLE_OPTION_GROUP> lstGroups, ILIBRARY objLibrary)
        {
            var lstGroupNodes = GetManager(objLibrary).GroupsDB.GetAllNodes();
            lstGroups.Clear();
            foreach (var objGroupNode in lstGroupNodes)
            {
                lstGroups.Add(DoGetOptionGroupHollowed(objGroupNode, objLibrary));
            }
        }

        int IOptionDAO.GetAllGroupsCount(ILIBRARY objLibrary)
        {
            // Returns the count reported by GroupsDB without building any group objects.
            var iRowCount = GetManager(objLibrary).GroupsDB.GetFirstLevelChildrenCount();
            return iRowCount;
        }

        void IOptionDAO.LoadOptionLimitationList(IList<IOPTION_LIMITATION> lstLimitations, IOPTION_RULE objRule)
        {
            // The rule's node is only checked for existence. The limitations themselves are found
            // by searching OptionLimitationsDB for nodes whose rule attribute equals the rule
            // number, and they are appended without clearing lstLimitations.
            var objRuleNode = GetManager(objRule.Library).RulesDB.GetNode(objRule.Number);
            if (objRuleNode != null)
            {
                DoLoadOptionRuleLimitations(objRule, lstLimitations);
            }
        }

        int IOptionDAO.GetTotalChangesCount(ILIBRARY objLibrary)
        {
            RALMETECOptionXmlDBManager objDB = GetManager(objLibrary);
            // Sums the change counts of the options, groups and rules databases only.
            return objDB.OptionsDB.GetTotalChangesCount() + objDB.GroupsDB.GetTotalChangesCount() + objDB.RulesDB.GetTotalChangesCount();
        }

        #region Caching Capabilities
        /// <summary>
        /// Disable Caching, replace the data strategy by a no-cache one
        /// </summary>
        public override void DisableCaching()
        {
            // Before the swap, the old caching strategy tells both of its cache managers to stop
            // caching.
            var objCachingStrategy = _objDataStrategy as CachedDataStrategy;
            if (objCachingStrategy != null)
            {
                objCachingStrategy.DisableCaching();
            }

            // Any current strategy is replaced, including an earlier NoCacheStrategy, and the
            // cached entries leave with the old object.
            _objDataStrategy = new NoCacheStrategy(this);

            //Ask for GC Collect as it may save some memory
            GC.Collect();
            // WaitForPendingFinalizers blocks the calling thread until the finalizers queued by
            // the collection have run.
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Enable Caching, replace the data strategy by a caching one if needed
        /// </summary>
        public override void EnableCaching()
        {
            // An existing caching strategy is kept along with its contents. Only a NoCacheStrategy
            // is replaced, and then with the default cache sizes of 500 options and 100 groups.
            var objCachingStrategy = _objDataStrategy as CachedDataStrategy;
            if (objCachingStrategy == null)
            {
                _objDataStrategy = new CachedDataStrategy(this);
            }

            //Ask for GC Collect as it may save some memory
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Enable Caching and set manually the cache size
        /// </summary>
        /// <param name="iCacheSize">cache size to be set</param>
        public void EnableCachingWithSize(int iCacheSize)
        {
            // Always builds a new caching strategy, which drops any cached entries. The option
            // cache and the group cache both get iCacheSize as their size.
            _objDataStrategy = new CachedDataStrategy(this, iCacheSize);

            //Ask for GC Collect as it may save some memory
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        #endregion


        bool IOptionDAO.HasOptions(ILIBRARY objLibrary)
        {
            // Each Has* check returns whether the matching database reports itself as created.
            return GetManager(objLibrary).OptionsDB.IsDatabaseCreated();
        }

        bool IOptionDAO.HasOptionRules(ILIBRARY objLibrary)
        {
            return GetManager(objLibrary).RulesDB.IsDatabaseCreated();
        }

        bool IOptionDAO.HasOptionGroups(ILIBRARY objLibrary)
        {
            return GetManager(objLibrary).GroupsDB.IsDatabaseCreated();
        }

        bool IOptionDAO.HasOptionLimitations(ILIBRARY objLibrary)
        {
            return GetManager(objLibrary).OptionLimitationsDB.IsDatabaseCreated();
        }

        /// <summary>
        /// Since we also track changes on groups, options and rules, we have to check the 4 last modification dates of each to determine the last modification
        /// </summary>
        /// <returns>last modification date</returns>
        DateTime IOptionDAO.GetOptionsLastModificationDate(ILIBRARY objLibrary)
        {
            var objMainDatabase = GetManager(objLibrary);
            // Returns the latest of the four databases' modification dates, as computed by the
            // manager.
            return objMainDatabase.GetOptionsLastModificationDate();
        }
        #endregion

        #region Private Methods
        
        #region Data Format

        /// <summary>
        /// Fills an XmlOption from an option node. Number, display number and description are read
        /// as required attributes. Each colour attribute falls back to the option's current value
        /// when absent, so values set before loading survive.
        /// </summary>
        private void DoLoadOption(XmlOption objOption, XmlNode objNode)
        {
            objOption.Number = AXmlDB.GetStringAttribute(objNode, CONST_S_NUMBER_COLUMN);
            objOption.DisplayNumber = AXmlDB.GetStringAttribute(objNode, CONST_S_DISPLAY_NUMBER_COLUMN);
            objOption.Description = AXmlDB.GetStringAttribute(objNode, CONST_S_DESCRIPTION_COLUMN);

            //Optionnal colors
            objOption.Color = AXmlDB.GetOptionalIntegerAttribute(objNode, CONST_S_OPTION_COLOR_COLUMN, objOption.Color);
            objOption.ColorR = AXmlDB.GetOptionalIntegerAttribute(objNode, CONST_S_OPTION_COLOR_R_COLUMN, objOption.ColorR);
            objOption.ColorG = AXmlDB.GetOptionalIntegerAttribute(objNode, CONST_S_OPTION_COLOR_G_COLUMN, objOption.ColorG);
            objOption.ColorB = AXmlDB.GetOptionalIntegerAttribute(objNode, CONST_S_OPTION_COLOR_B_COLUMN, objOption.ColorB);

            //Optional main texture
            var sMainTextureNumber = AXmlDB.GetOptionalStringAttribute(objNode, CONST_S_OPTION_MAIN_TEXTURE_COLUMN, null);
            // The main texture becomes a hollow texture that holds only the author, the texture
            // number and the texture callback. A missing attribute leaves MainTexture as it was.
            if (sMainTextureNumber != null)
            {
                objOption.MainTexture = new XmlHollowTexture(objOption.Library.Author, sMainTextureNumber, _evGetTexture);
            }

            //Optional sub Group
            var sSubGroupNumber = AXmlDB.GetOptionalStringAttribute(objNode, CONST_S_OPTION_SUB_GROUP_COLUMN, null);
            // Unlike the main texture, an empty sub group number is treated the same as a missing
            // one.
            if (string.IsNullOrEmpty(sSubGroupNumber) == false)
            {
                // The hollow group receives IOptionDAO.GetOptionGroup as its callback, and that
                // callback goes through whichever strategy is current when it is invoked.
                objOption.SubGroup = new XmlHollowOptionGroup(objOption.Library, sSubGroupNumber, ((IOptionDAO)this).GetOptionGroup);
            }

            DoLoadOptionChildren(objOption, objNode.ChildNodes);
        }

        private void DoLoadOptionChildren(XmlOption objOption, XmlNodeList lstChildNodes)
        {
            foreach (XmlNode objChildNode in lstChildNodes)
            {
                // Only texture layer children are read, and tag names are compared ignoring case.
                // Any other child is skipped.
                if (objChildNode.Name.Equals(CONST_S_TEXTURE_LAYER_LINKED_TAG, StringComparison.InvariantCultureIgnoreCase))
                {
                    AXmlDB.GetStringAttribute(objChildNode, CONST_S_NUMBER_COLUMN);
                    var objNewLayer = new XmlTextureLayer(objOption.Library.Author);
                    DoLoadLayerAttributes(objNewLayer, objChildNode);

                    objOption.AddLayer(objNewLayer);
                }
            }
        }

        /// <summary>
        /// Writes the counterpart of DoLoadOption onto a node: the same attribute names, colours
        /// always written, main texture and sub group only when set, then one layer child per
        /// texture layer. These names must stay in step with DoLoadOption, or saved options will
        /// not read back.
        /// </summary>
        private void DoSetOptionAttributes(XmlNode objNode, IOPTION objOption)
        {
            //Mandatory attributes
            AXmlDB.AppendStringAttribute(objNode, CONST_S_NUMBER_COLUMN, objOption.Number);
            AXmlDB.AppendStringAttribute(objNode, CONST_S_DISPLAY_NUMBER_COLUMN, objOption.DisplayNumber);
            AXmlDB.AppendStringAttribute(objNode, CONST_S_DESCRIPTION_COLUMN, objOption.Description);

            //Optional attributes
            AXmlDB.AppendIntegerAttribute(objNode, CONST_S_OPTION_COLOR_COLUMN, objOption.Color);
            AXmlDB.AppendIntegerAttribute(objNode, CONST_S_OPTION_COLOR_R_COLUMN, objOption.ColorR);
            AXmlDB.AppendIntegerAttribute(objNode, CONST_S_OPTION_COLOR_G_COLUMN, objOption.ColorG);
            AXmlDB.AppendIntegerAttribute(objNode, CONST_S_OPTION_COLOR_B_COLUMN, objOption.ColorB);

            if (objOption.MainTexture != null)
            {
                AXmlDB.AppendStringAttribute(objNode, CONST_S_OPTION_MAIN_TEXTURE_COLUMN, objOption.MainTexture.Number);
            }

            if (objOption.SubGroup != null)
            {
                AXmlDB.AppendStringAttribute(objNode, CONST_S_OPTION_SUB_GROUP_COLUMN, objOption.SubGroup.Number);
            }

            DoSetOptionChildren(objNode, objOption);
        }

        private void DoSetOptionChildren(XmlNode objNode, IOPTION objOption)
        {
            //Save children nodes for the option
            foreach (var objlayer in objOption.TextureLayers)
            {
                // Layers are written in the order TextureLayers yields them, and
                // DoLoadOptionChildren adds them back in document order.
                var objChildNode = AXmlDB.CreateNewEmptyElement(CONST_S_TEXTURE_LAYER_LINKED_TAG);
                DoSetLayerAttributes(objChildNode, objlayer);

                objNode.AppendChild(objChildNode);
            }
        }


        /// <summary>
        /// Full group load: number and name first, then the linked options are resolved and the
        /// texture layers are built.
        /// </summary>
        private void DoLoadOptionGroup(XmlOptionGroup objGroup, XmlNode objNode)
        {
            objGroup.Number = AXmlDB.GetStringAttribute(objNode, CONST_S_NUMBER_COLUMN);
            objGroup.Name = AXmlDB.GetStringAttribute(objNode, CONST_S_NAME_COLUMN);
            DoLoadOptionGroupChildren(objGroup, objNode.ChildNodes);
        }

        /// <summary>
        /// Same attributes as the full load, but children are loaded as hollow option links.
        /// </summary>
        private void DoLoadOptionGroupHollowed(XmlOptionGroup objGroup, XmlNode objNode)
        {
            objGroup.Name = AXmlDB.GetStringAttribute(objNode, CONST_S_NAME_COLUMN);
            objGroup.Number = AXmlDB.GetStringAttribute(objNode, CONST_S_NUMBER_COLUMN);

            DoLoadHollowOptionGroupChildren(objGroup, objNode.ChildNodes);
        }

        protected IEDITABLE_OPTION_GROUP DoGetOptionGroup(XmlNode objNode, ILIBRARY objLibrary)
        {
            // The number is read first because XmlOptionGroup takes it in its constructor.
            // DoLoadOptionGroup then sets it again from the same attribute.
            var sNumber = AXmlDB.GetStringAttribute(objNode, CONST_S_NUMBER_COLUMN);
            var objGroup = new XmlOptionGroup(objLibrary, sNumber);
            DoLoadOptionGroup(objGroup, objNode);

            return objGroup;
        }

        protected IEDITABLE_OPTION_GROUP DoGetOptionGroupHollowed(XmlNode objNode, ILIBRARY objLibrary)
        {
            var sNumber = AXmlDB.GetStringAttribute(objNode, CONST_S_NUMBER_COLUMN);

            var newGroup = new XmlOptionGroup(objLibrary, sNumber);
            DoLoadOptionGroupHollowed(newGroup, objNode);

            return newGroup;
        }

        protected IEDITABLE_OPTION_RULE DoGetOptionRule(XmlNode objNode, ILIBRARY objLibrary)
        {
            // Builds a fully loaded rule whose groups are hollow references, as
            // DoLoadOptionRuleChildren creates them.
            var sNumber = AXmlDB.GetStringAttribute(objNode, CONST_S_NUMBER_COLUMN);
            var objRule = new XmlOptionRule(objLibrary, sNumber);
            DoLoadOptionRule(objRule, objNode);

            return objRule;
        }

        protected IEDITABLE_OPTION DoGetOption(XmlNode objNode, ILIBRARY objLibrary)
        {
            // Used by both strategies' GetAllOptions to build one option from a node already in
            // hand, without another database lookup.
            string sNumber = AXmlDB.GetStringAttribute(objNode, CONST_S_NUMBER_COLUMN);
            var objOption = new XmlOption(objLibrary, sNumber);
            DoLoadOption(objOption, objNode);

            return objOption;
        }

        private void DoLoadOptionGroupChildren(XmlOptionGroup objGroup, XmlNodeList lstChildNodes)
        {
            foreach (XmlNode objChildNode in lstChildNodes)
            {
                if (objChildNode.Name.Equals(CONST_S_GROUP_LINKED_OPTION_TAG, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Each linked option is resolved through the strategy, which hits the option
                    // cache when caching is on. A number no longer found in OptionsDB gives null
                    // here, and that option is left out of the group.
                    var objOption = _objDataStrategy.GetOption(objGroup.Library, objChildNode.Attributes.GetNamedItem(CONST_S_GROUP_OPTION_NUMBER_COLUMN).Value);
                    if (objOption != null)
                    {
                        objGroup.AddOption(objOption);
                    }
                }
                else if (objChildNode.Name.Equals(CONST_S_TEXTURE_LAYER_LINKED_TAG, StringComparison.InvariantCultureIgnoreCase))
                {
                    var objNewLayer = new XmlTextureLayer(objGroup.Library.Author);
                    DoLoadLayerAttributes(objNewLayer, objChildNode);

                    objGroup.AddLayer(objNewLayer);
                }
            }
        }

        private void DoLoadHollowOptionGroupChildren(XmlOptionGroup objGroup, XmlNodeList lstChildNodes)
        {
            foreach (XmlNode objChildNode in lstChildNodes)
            {
                if (objChildNode.Name.Equals(CONST_S_GROUP_LINKED_OPTION_TAG, StringComparison.InvariantCultureIgnoreCase))
                {
                    // No lookup happens here. The hollow option keeps the number and the DAO's
                    // GetOption callback, so links to options that were removed from OptionsDB are
                    // still added.
                    var objOption = new XmlHollowOption(objGroup.Library, AXmlDB.GetStringAttribute(objChildNode, CONST_S_GROUP_OPTION_NUMBER_COLUMN), ((IOptionDAO)this).GetOption);
                    objGroup.AddOption(objOption);
                }
                else if (objChildNode.Name.Equals(CONST_S_TEXTURE_LAYER_LINKED_TAG, StringComparison.InvariantCultureIgnoreCase))
                {
                    var objNewLayer = new XmlTextureLayer(objGroup.Library.Author);
                    DoLoadLayerAttributes(objNewLayer, objChildNode);

                    objGroup.AddLayer(objNewLayer);
                }
            }
        }

        /// <summary>
        /// Writes number and name, then the children; DoLoadOptionGroup reads the same attributes
        /// back.
        /// </summary>
        private void DoSetOptionGroupAttributes(XmlNode objNode, IOPTION_GROUP objGroup)
        {
            AXmlDB.AppendStringAttribute(objNode, CONST_S_NUMBER_COLUMN, objGroup.Number);
            AXmlDB.AppendStringAttribute(objNode, CONST_S_NAME_COLUMN, objGroup.Name);

            DoSetOptionGroupChildren(objNode, objGroup);
        }

        private void DoSetOptionGroupChildren(XmlNode objNode, IOPTION_GROUP objGroup)
        {
            // Linked options are written before texture layers. The loaders dispatch on the tag
            // name, so this order only sets the order within each list.
            foreach (var objOption in objGroup.Options)
            {
                var objChildNode = AXmlDB.CreateNewEmptyElement(CONST_S_GROUP_LINKED_OPTION_TAG);
                AXmlDB.AppendStringAttribute(objChildNode, CONST_S_GROUP_OPTION_NUMBER_COLUMN, objOption.Number);

                objNode.AppendChild(objChildNode);
            }

            foreach (var objLayer in objGroup.TextureLayers)
            {
                var objChildNode = AXmlDB.CreateNewEmptyElement(CONST_S_TEXTURE_LAYER_LINKED_TAG);
                DoSetLayerAttributes(objChildNode, objLayer);

                objNode.AppendChild(objChildNode);
            }
        }

        /// <summary>
        /// Rule loading is split into attributes and children. LoadOptionGroupList for a rule uses
        /// a children overload that fills a plain collection instead of the rule.
        /// </summary>
        private void DoLoadOptionRule(XmlOptionRule objRule, XmlNode objNode)
        {
            DoLoadOptionRuleAttributes(objRule, objNode);
            DoLoadOptionRuleChildren(objRule, objNode.ChildNodes);
        }

        private void DoLoadOptionRuleAttributes(XmlOptionRule objRule, XmlNode objNode)
        {
            objRule.Number = AXmlDB.GetStringAttribute(objNode, CONST_S_NUMBER_COLUMN);
            objRule.Description = AXmlDB.GetStringAttribute(objNode, CONST_S_DESCRIPTION_COLUMN);
        }

        private void DoLoadOptionRuleChildren(XmlOptionRule objRule, XmlNodeList lstChildNodes)
        {
            foreach (XmlNode objChildNode in lstChildNodes)
            {
                // Every child node is read as a group link through its gnb attribute, with no tag
                // check. This matches DoSetOptionRuleChildren, which writes only link children.
                // Groups are added hollow, so loading a rule never loads its groups.
                IEDITABLE_OPTION_GROUP objGroup = new XmlHollowOptionGroup(objRule.Library,
                    AXmlDB.GetStringAttribute(objChildNode, CONST_S_RULE_GROUP_NUMBER_COLUMN), ((IOptionDAO)this).GetOptionGroup);
                if (objGroup != null)
                {
                    objRule.AddGroup(objGroup);
                }
            }
        }

        private void DoLoadOptionRuleChildren(IOPTION_RULE objRule, ICollection<IEDITABLE_OPTION_GROUP> lstGroups, XmlNodeList lstChildNodes)
        {
            foreach (XmlNode objChildNode in lstChildNodes)
            {
                IEDITABLE_OPTION_GROUP objGroup = new XmlHollowOptionGroup(objRule.Library,
                    AXmlDB.GetStringAttribute(objChildNode, CONST_S_RULE_GROUP_NUMBER_COLUMN), ((IOptionDAO)this).GetOptionGroup);
                if (objGroup != null)
                {
                    lstGroups.Add(objGroup);
                }
            }
        }

        /// <summary>
        /// A limitation ties together a rule, a limiter option and an allowed option, the latter
        /// two each with a position order. The rule is loaded through IOptionDAO.GetOptionRule and
        /// both options through the strategy, so a number that no longer exists yields a null
        /// reference. Both position orders are read as required integers.
        /// </summary>
        private void DoLoadOptionLimitation(XmlOptionLimitation objOptionLimitation, XmlNode objNode)
        {
            objOptionLimitation.OptionLimiterRule = ((IOptionDAO)this).GetOptionRule(objOptionLimitation.Library,
                AXmlDB.GetStringAttribute(objNode, CONST_S_OPTION_LIMITER_RULE_NUMBER_COLUMN));
            objOptionLimitation.OptionLimiterRulePositionOrder =
                AXmlDB.GetIntegerAttribute(objNode, CONST_S_OPTION_LIMITER_RULE_POSITION_ORDER_COLUMN);
            objOptionLimitation.OptionLimiter = _objDataStrategy.GetOption(objOptionLimitation.Library,
                AXmlDB.GetStringAttribute(objNode, CONST_S_OPTION_LIMITER_NUMBER_COLUMN));
            objOptionLimitation.AllowedOptionRulePositionOrder =
                AXmlDB.GetIntegerAttribute(objNode, CONST_S_ALLOWED_OPTION_RULE_POSITION_ORDER_COLUMN);
            objOptionLimitation.AllowedOption = _objDataStrategy.GetOption(objOptionLimitation.Library,
                AXmlDB.GetStringAttribute(objNode, CONST_S_ALLOWED_OPTION_NUMBER_COLUMN));
        }

        private void DoLoadOptionRuleLimitations(IOPTION_RULE objRule, IList<IOPTION_LIMITATION> lstLimitations)
        {
            // Builds an exact, case-insensitive match on the rule number. Rule "R.1" gives
            // "^r\.1$": the escaping keeps '.' literal, and the anchors stop "R.10" from matching.
            var sRegex = string.Format("^{0}$", Regex.Escape(objRule.Number.ToLower()));

            var lstOptionLimitationsNodes = GetManager(objRule.Library).OptionLimitationsDB.GetAllNodes(
                new[] { CONST_S_OPTION_LIMITER_RULE_NUMBER_COLUMN }, new[] { new Regex(sRegex, RegexOptions.IgnoreCase) });

            foreach (var objLimitationNode in lstOptionLimitationsNodes)
            {
                var objNewLimitation = new XmlOptionLimitation(objRule.Library);
                DoLoadOptionLimitation(objNewLimitation, objLimitationNode);

                lstLimitations.Add(objNewLimitation);
            }
        }

        /// <summary>
        /// Limitations have no number of their own; the values of these five attributes together
        /// identify one. The list is shared with the manager's limitations database and used by
        /// DeleteOptionLimitation to compute the removal key.
        /// </summary>
        private static readonly string[] CONST_S_LIMITATIONS_IDENTIFIER_ATTRIBUTES = new[]
                                                                                          {
                                                                                              CONST_S_OPTION_LIMITER_RULE_NUMBER_COLUMN,
                                                                                              CONST_S_OPTION_LIMITER_RULE_POSITION_ORDER_COLUMN,
                                                                                              CONST_S_OPTION_LIMITER_NUMBER_COLUMN,
                                                                                              CONST_S_ALLOWED_OPTION_RULE_POSITION_ORDER_COLUMN,
                                                                                              CONST_S_ALLOWED_OPTION_NUMBER_COLUMN
                                                                                          };

        private void DoSetOptionLimitationAttributes(XmlNode objNode,
                                                     IOPTION_LIMITATION objOptionLimitation)
        {
            // The limiter rule, the limiter option and the allowed option must all be non-null,
            // because each Number is read directly.
            AXmlDB.AppendStringAttribute(objNode, CONST_S_OPTION_LIMITER_RULE_NUMBER_COLUMN, objOptionLimitation.OptionLimiterRule.Number);
            AXmlDB.AppendIntegerAttribute(objNode, CONST_S_OPTION_LIMITER_RULE_POSITION_ORDER_COLUMN, objOptionLimitation.OptionLimiterRulePositionOrder);
            AXmlDB.AppendStringAttribute(objNode, CONST_S_OPTION_LIMITER_NUMBER_COLUMN, objOptionLimitation.OptionLimiter.Number);
            AXmlDB.AppendIntegerAttribute(objNode, CONST_S_ALLOWED_OPTION_RULE_POSITION_ORDER_COLUMN, objOptionLimitation.AllowedOptionRulePositionOrder);
            AXmlDB.AppendStringAttribute(objNode, CONST_S_ALLOWED_OPTION_NUMBER_COLUMN, objOptionLimitation.AllowedOption.Number);
        }

        private string DoGetTextureImageNumber(XmlNode objNode)
        {
            // Texture image nodes store only the image number, in the nb attribute;
            // DoSetTextureImageAttributes writes it.
            return AXmlDB.GetStringAttribute(objNode, CONST_S_NUMBER_COLUMN);
        }

        private void DoSetTextureImageAttributes(XmlNode objNode, string sImageNumber)
        {
            AXmlDB.AppendStringAttribute(objNode, CONST_S_NUMBER_COLUMN, sImageNumber);
        }

        private void DoSetOptionRuleAttributes(XmlNode objNode, IOPTION_RULE objRule)
        {
            // Writes number and description, then one link child per group. Only group numbers are
            // stored, not the groups themselves.
            AXmlDB.AppendStringAttribute(objNode, CONST_S_NUMBER_COLUMN, objRule.Number);
            AXmlDB.AppendStringAttribute(objNode, CONST_S_DESCRIPTION_COLUMN, objRule.Description);

            DoSetOptionRuleChildren(objNode, objRule);
        }

        private void DoSetOptionRuleChildren(XmlNode objNode, IOPTION_RULE objRule)
        {
            foreach (var objGroup in objRule.Groups)
            {
                var objChildNode = AXmlDB.CreateNewEmptyElement(CONST_S_RULE_LINKED_GROUP_TAG);
                AXmlDB.AppendStringAttribute(objChildNode, CONST_S_RULE_GROUP_NUMBER_COLUMN, objGroup.Number);

                objNode.AppendChild(objChildNode);
            }
        }

        private void DoSetLayerAttributes(XmlNode objNode, ITEXTURE_LAYER objLayer)
        {
            AXmlDB.SetStringAttribute(objNode, CONST_S_NUMBER_COLUMN, objLayer.LayerNumber);
            AXmlDB.SetDoubleAttribute(objNode, CONST_S_ROTATION_COLUMN, objLayer.Rotation);

            if (objLayer.Texture != null)
            {
                AXmlDB.SetStringAttribute(objNode, CONST_S_TEXTURE_NUMBER_COLUMN, objLayer.Texture.Number);
            }
            else
            {
                // When the layer has no texture, any existing texture attribute is removed, so the
                // node never keeps a texture number the layer no longer has.
                if (objNode.Attributes[CONST_S_TEXTURE_NUMBER_COLUMN] != null)
                {
                    objNode.Attributes.RemoveNamedItem(CONST_S_TEXTURE_NUMBER_COLUMN);
                }
            }
        }

        private void DoLoadLayerAttributes(XmlTextureLayer objLayer, XmlNode objNode)
        {
            objLayer.LayerNumber = AXmlDB.GetStringAttribute(objNode, CONST_S_NUMBER_COLUMN);
            // Rotation defaults to 0 when absent. A missing texture attribute leaves Texture
            // unset, which matches DoSetLayerAttributes omitting the attribute for a null texture.
            objLayer.Rotation = AXmlDB.GetOptionalDoubleAttribute(objNode, CONST_S_ROTATION_COLUMN, 0);

            var sTextureNumber = AXmlDB.GetOptionalStringAttribute(objNode, CONST_S_TEXTURE_NUMBER_COLUMN, null);
            if (sTextureNumber != null)
            {
                objLayer.Texture = new XmlHollowTexture(objLayer.Author, sTextureNumber, _evGetTexture);
            }
        }

        #endregion

        #endregion

        #region Layout and Strategies

        #region File Management
        /// <summary>
        /// Owns the four split XML databases for one author and library folder. GetManager keeps
        /// one instance per pair, so all DAO calls for that library share these databases and their
        /// uncommitted changes.
        /// </summary>
        protected class RALMETECOptionXmlDBManager
        {
            /// <summary>
            /// Each item kind has its own file name pattern and its own subfolder, so options,
            /// groups, rules and limitations never share a file.
            /// </summary>
            private const string CONST_S_OPTIONS_FILENAME_FORMAT = "OPT_{0}.xml";
            private const string CONST_S_GROUPS_FILENAME_FORMAT = "OPTG_{0}.xml";
            private const string CONST_S_RULES_FILENAME_FORMAT = "OPTR_{0}.xml";
            private const string CONST_S_LIMITATIONS_FILENAME_FORMAT = "OPTL_{0}.xml";

            private const int CONST_I_DEFAULT_PREFIX_LENGTH = 2;

            private const string CONST_S_OPTIONS_FOLDER = "options";
            private const string CONST_S_GROUPS_FOLDER = "groups";
            private const string CONST_S_RULES_FOLDER = "rules";
            private const string CONST_S_LIMITATIONS_FOLDER = "limitations";

            /// <summary>
            /// Reuses the outer list, so limitation identity is defined in one place and shared
            /// with DeleteOptionLimitation.
            /// </summary>
            private static readonly string[] CONST_S_LIMITATIONS_IDENTIFIER_ATTRIBUTES = XmlDAOOption.CONST_S_LIMITATIONS_IDENTIFIER_ATTRIBUTES;

            /// <summary>
            /// Options, groups and rules are each identified by their nb attribute alone.
            /// </summary>
            private const string CONST_S_OPTIONS_IDENTIFIER_ATTRIBUTE = CONST_S_NUMBER_COLUMN;
            private const string CONST_S_GROUPS_IDENTIFIER_ATTRIBUTE = CONST_S_NUMBER_COLUMN;
            private const string CONST_S_RULES_IDENTIFIER_ATTRIBUTE = CONST_S_NUMBER_COLUMN;

            private SplittedSingleDepthXmlDB _objOptionsDB;
            private SplittedSingleDepthXmlDB _objGroupsDB;
            private SplittedSingleDepthXmlDB _objRulesDB;
            private SplittedSingleDepthXmlDB _objOptionLimitationsDB;

            /// <summary>
            /// Each database lives in its own subfolder of the library folder, for example the
            /// options subfolder for options. The folder name is passed again as the fourth
            /// argument, and every database gets the same prefix length of 2.
            /// </summary>
            internal RALMETECOptionXmlDBManager(string sRootLineFolder)
            {
                //Initiate options database
                _objOptionsDB = new SplittedSingleDepthXmlDB(Path.Combine(sRootLineFolder, CONST_S_OPTIONS_FOLDER), CONST_S_OPTIONS_FILENAME_FORMAT, CONST_I_DEFAULT_PREFIX_LENGTH,
                    CONST_S_OPTIONS_FOLDER, CONST_S_OPTIONS_ITEM_TAG, CONST_S_OPTIONS_IDENTIFIER_ATTRIBUTE);

                //Initiate groups database
                _objGroupsDB = new SplittedSingleDepthXmlDB(Path.Combine(sRootLineFolder, CONST_S_GROUPS_FOLDER), CONST_S_GROUPS_FILENAME_FORMAT, CONST_I_DEFAULT_PREFIX_LENGTH,
                    CONST_S_GROUPS_FOLDER, CONST_S_GROUPS_ITEM_TAG, CONST_S_GROUPS_IDENTIFIER_ATTRIBUTE);

                //Initiate rules database
                _objRulesDB = new SplittedSingleDepthXmlDB(Path.Combine(sRootLineFolder, CONST_S_RULES_FOLDER), CONST_S_RULES_FILENAME_FORMAT, CONST_I_DEFAULT_PREFIX_LENGTH,
                    CONST_S_RULES_FOLDER, CONST_S_RULES_ITEM_TAG, CONST_S_RULES_IDENTIFIER_ATTRIBUTE);

                //Initiate option limitations database
                _objOptionLimitationsDB = new SplittedSingleDepthXmlDB(Path.Combine(sRootLineFolder, CONST_S_LIMITATIONS_FOLDER), CONST_S_LIMITATIONS_FILENAME_FORMAT,
                    CONST_I_DEFAULT_PREFIX_LENGTH, CONST_S_LIMITATIONS_FOLDER, CONST_S_LIMITATIONS_ITEM_TAG, CONST_S_LIMITATIONS_IDENTIFIER_ATTRIBUTES);
            }

            /// <summary>
            /// Takes the latest of the four last modification dates. If options changed at 10:00,
            /// groups at 11:00, rules at 09:00 and limitations at 10:30, the result is 11:00.
            /// </summary>
            public DateTime GetOptionsLastModificationDate()
            {
                var lastOptionsDBModificationDate = OptionsDB.GetDatabaseLastModificationDate();
                var lastGroupsDBModificationDate = GroupsDB.GetDatabaseLastModificationDate();
                var lastRulesModificationDate = RulesDB.GetDatabaseLastModificationDate();
                var lastLimitationsDbModificationDate = OptionLimitationsDB.GetDatabaseLastModificationDate();

                var lastAvailableModificationDate = lastOptionsDBModificationDate;
                if (lastGroupsDBModificationDate > lastAvailableModificationDate) lastAvailableModificationDate = lastGroupsDBModificationDate;
                if (lastRulesModificationDate > lastAvailableModificationDate) lastAvailableModificationDate = lastRulesModificationDate;
                if (lastLimitationsDbModificationDate > lastAvailableModificationDate) lastAvailableModificationDate = lastLimitationsDbModificationDate;

                return lastAvailableModificationDate;
            }

            public SplittedSingleDepthXmlDB OptionsDB
            {
                get { return _objOptionsDB; }
            }

            public SplittedSingleDepthXmlDB GroupsDB
            {
                get { return _objGroupsDB; }
            }

            public SplittedSingleDepthXmlDB OptionLimitationsDB
            {
                get { return _objOptionLimitationsDB; }
            }

            public SplittedSingleDepthXmlDB RulesDB
            {
                get { return _objRulesDB; }
            }
        }
        #endregion

        #region Regular, No Caching Strategy

        /// <summary>
        /// Main interface separating a regular, no-caching strategy from a caching one
        /// </summary>
        private interface IDataHandleStrategy
        {
            /// <summary>
            /// Reads and writes that the caching strategy intercepts pass through these members.
            /// The DAO holds exactly one implementation at a time in _objDataStrategy.
            /// </summary>
            IEDITABLE_OPTION GetOption(ILIBRARY objLibrary, string sOptionNumber);
            IList<IEDITABLE_OPTION> GetAllOptions(ILIBRARY objLibrary);
            IEDITABLE_OPTION_RULE GetOptionRule(ILIBRARY objLibrary, string sNumber);
            IEDITABLE_OPTION_GROUP GetOptionGroup(ILIBRARY objLibrary, string sGroupNumber);
            IList<IEDITABLE_OPTION_GROUP> GetAllOptionGroups(ILIBRARY objLibrary);
            void PostOption(IEDITABLE_OPTION objOption);
            void PostOptionRule(IEDITABLE_OPTION_RULE objRule);
            void PostOptionGroup(IEDITABLE_OPTION_GROUP objOptionGroup);
            void PostOptionLimitation(IOPTION_LIMITATION objOptionLimitation);
            void DeleteOption(ILIBRARY objLibrary, string sOptionNumber);
            void DeleteOptionRule(ILIBRARY objLibrary, string sRuleNumber);
            void DeleteOptionGroup(ILIBRARY objLibrary, string sGroupNumber);
            void DeleteOptionLimitation(ILIBRARY objLibrary, IOPTION_LIMITATION objLimitation);
        }

        /// <summary>
        /// The pure data retrieval strategy - no caching - as it can lead to many memory problems
        /// Legacy Functions as caching is more efficient and can be very cheap using best optimisation possible
        /// </summary>
        private class NoCacheStrategy : IDataHandleStrategy
        {
            #region Private Variables
            /// <summary>
            /// Back reference used for GetManager, SaveNode, RemoveNode and the Do* mapping
            /// helpers.
            /// </summary>
            protected XmlDAOOption _objOwnerDAO;
            /// <summary>
            /// Not read by NoCacheStrategy itself. CachedDataStrategy's sized constructor uses it
            /// for both of its caches.
            /// </summary>
            protected int _iCacheSize = 500;

            private readonly object _objRuleLocker = new object();
            private readonly object _objGroupLocker = new object();
            private readonly object _objOptionLocker = new object();

            #endregion

            #region Constructor
            public NoCacheStrategy(XmlDAOOption objOwnerDAO)
            {
                _objOwnerDAO = objOwnerDAO;
            }

            public NoCacheStrategy(XmlDAOOption objOwnerDAO, int iCacheSize)
            {
                _objOwnerDAO = objOwnerDAO;
                _iCacheSize = iCacheSize;
            }
            #endregion

            #region High Level APIs
            /// <summary>
            /// Returns null when the number has no node; otherwise it builds a new XmlOption on
            /// every call.
            /// </summary>
            public virtual IEDITABLE_OPTION GetOption(ILIBRARY objLibrary, string sOptionNumber)
            {
                var objNode = _objOwnerDAO.GetManager(objLibrary).OptionsDB.GetNode(sOptionNumber);
                if (objNode == null) return null;

                var objOption = new XmlOption(objLibrary, sOptionNumber);
                _objOwnerDAO.DoLoadOption(objOption, objNode);

                return objOption;
            }

            public virtual IList<IEDITABLE_OPTION> GetAllOptions(ILIBRARY objLibrary)
            {
                // Builds a new list of newly loaded options on every call.
                var lstOptionNodes = _objOwnerDAO.GetManager(objLibrary).OptionsDB.GetAllNodes();

                IList<IEDITABLE_OPTION> lstOptions = new List<IEDITABLE_OPTION>();
                foreach (XmlNode objNode in lstOptionNodes)
                {
                    lstOptions.Add(_objOwnerDAO.DoGetOption(objNode, objLibrary));
                }

                return lstOptions;
            }

            public virtual IEDITABLE_OPTION_RULE GetOptionRule(ILIBRARY objLibrary, string sNumber)
            {
                // Rule lookups through this strategy instance run one at a time under
                // _objRuleLocker.
                lock (_objRuleLocker)
                {
                    var node = _objOwnerDAO.GetManager(objLibrary).RulesDB.GetNode(sNumber);
                    if (node == null) return null;

                    var objRule = new XmlOptionRule(objLibrary, sNumber);
                    _objOwnerDAO.DoLoadOptionRule(objRule, node);

                    return objRule;
                }
            }

            public virtual IEDITABLE_OPTION_GROUP GetOptionGroup(ILIBRARY objLibrary, string sGroupNumber)
            {
                //Retrieve associated node
                var objNode = _objOwnerDAO.GetManager(objLibrary).GroupsDB.GetNode(sGroupNumber);
                //If nothing return null as it may be a deleted group
                if (objNode == null) return null;

                //Create our concrete implementation of the group so our dao can perform load and save operations
                var objGroup = (XmlOptionGroup)_objOwnerDAO.DoGetOptionGroup(objNode, objLibrary);
                return objGroup;
            }

            public virtual IList<IEDITABLE_OPTION_GROUP> GetAllOptionGroups(ILIBRARY objLibrary)
            {
                var lstGroupNodes = _objOwnerDAO.GetManager(objLibrary).GroupsDB.GetAllNodes();

                IList<IEDITABLE_OPTION_GROUP> lstGroup = new List<IEDITABLE_OPTION_GROUP>();
                foreach (XmlNode objNode in lstGroupNodes)
                {
                    lstGroup.Add(_objOwnerDAO.DoGetOptionGroup(objNode, objLibrary));
                }

                return lstGroup;
            }

            public virtual void PostOption(IEDITABLE_OPTION objOption)
            {
                // Serialises the option into a new element and saves it in the library's
                // OptionsDB. SaveNode also marks that database pending, and nothing is committed
                // until DoCommit.
                var objNewXmlFidNode = AXmlDB.CreateNewEmptyElement(CONST_S_OPTIONS_ITEM_TAG);
                _objOwnerDAO.DoSetOptionAttributes(objNewXmlFidNode, objOption);

                _objOwnerDAO.SaveNode(_objOwnerDAO.GetManager(objOption.Library).OptionsDB, objNewXmlFidNode);
            }

            public virtual void PostOptionRule(IEDITABLE_OPTION_RULE objRule)
            {
                // Rules follow the same path as options, into RulesDB; neither strategy caches
                // them.
                var objNewXmlFidNode = AXmlDB.CreateNewEmptyElement(CONST_S_RULES_ITEM_TAG);
                _objOwnerDAO.DoSetOptionRuleAttributes(objNewXmlFidNode, objRule);

                _objOwnerDAO.SaveNode(_objOwnerDAO.GetManager(objRule.Library).RulesDB, objNewXmlFidNode);
            }

            public virtual void PostOptionGroup(IEDITABLE_OPTION_GROUP objGroup)
            {
                var objNewXmlFidNode = AXmlDB.CreateNewEmptyElement(CONST_S_GROUPS_ITEM_TAG);
                _objOwnerDAO.DoSetOptionGroupAttributes(objNewXmlFidNode, objGroup);

                _objOwnerDAO.SaveNode(_objOwnerDAO.GetManager(objGroup.Library).GroupsDB, objNewXmlFidNode);
            }

            public virtual void PostOptionLimitation(IOPTION_LIMITATION objLimitation)
            {
                // The limitation's five identifying attributes are written here and later read
                // back by DeleteOptionLimitation's key computation.
                var objNewXmlFidNode = AXmlDB.CreateNewEmptyElement(CONST_S_LIMITATIONS_ITEM_TAG);
                _objOwnerDAO.DoSetOptionLimitationAttributes(objNewXmlFidNode, objLimitation);

                _objOwnerDAO.SaveNode(_objOwnerDAO.GetManager(objLimitation.Library).OptionLimitationsDB, objNewXmlFidNode);
            }

            public virtual void DeleteOption(ILIBRARY objLibrary, string sOptionNumber)
            {
                // Removes by number from OptionsDB and marks the database pending.
                _objOwnerDAO.RemoveNode(_objOwnerDAO.GetManager(objLibrary).OptionsDB, sOptionNumber);
            }

            public virtual void DeleteOptionRule(ILIBRARY objLibrary, string sRuleNumber)
            {
                _objOwnerDAO.RemoveNode(_objOwnerDAO.GetManager(objLibrary).RulesDB, sRuleNumber);
            }

            public virtual void DeleteOptionGroup(ILIBRARY objLibrary, string sGroupNumber)
            {
                _objOwnerDAO.RemoveNode(_objOwnerDAO.GetManager(objLibrary).GroupsDB, sGroupNumber);
            }

            public virtual void DeleteOptionLimitation(ILIBRARY objLibrary, IOPTION_LIMITATION objLimitation)
            {
                // The limitation is written into a throwaway element only to compute its
                // identifier from the same five attributes that PostOptionLimitation writes. The
                // removal key then comes from the same values the saved node carries.
                var objTempXMLNode = AXmlDB.CreateNewEmptyElement(CONST_S_LIMITATIONS_ITEM_TAG);
                _objOwnerDAO.DoSetOptionLimitationAttributes(objTempXMLNode, objLimitation);

                _objOwnerDAO.RemoveNode(_objOwnerDAO.GetManager(objLibrary).OptionLimitationsDB,
                    AXmlDB.GetIdentifier(objTempXMLNode, CONST_S_LIMITATIONS_IDENTIFIER_ATTRIBUTES));
            }
            #endregion
        }
        #endregion

        #region Caching Strategy
        /// <summary>
        /// Adds two keyed caches to NoCacheStrategy, one for options and one for groups. Rules and
        /// limitations always go to the databases through the base class.
        /// </summary>
        private class CachedDataStrategy : NoCacheStrategy
        {
            /// <summary>
            /// Default sizes used by the one-argument constructor; the sized constructor replaces
            /// both caches with caches of iCacheSize.
            /// </summary>
            private const int CACHE_SIZE_OPTIONS = 500;
            private const int CACHE_SIZE_OPTION_GROUPS = 100;
            private const char CACHE_LIBRARY_NUMBER_SEPARATOR = '|';

            #region Constructor
            /// <summary>
            /// Constructor with implicit parameter
            /// </summary>
            /// <param name="objOwnerDAO">owning DAO</param>
            public CachedDataStrategy(XmlDAOOption objOwnerDAO)
                : base(objOwnerDAO)
            {
            }

            /// <summary>
            /// Constructor with predefined parameter for cache size
            /// </summary>
            /// <param name="objOwnerDAO">owning DAO</param>
            /// <param name="iCacheSize">argument for cache size</param>
            public CachedDataStrategy(XmlDAOOption objOwnerDAO, int iCacheSize)
                : base(objOwnerDAO, iCacheSize)
            {
                // These assignments replace the caches already built by the field initialisers,
                // which run before the constructor body.
                _objOptionCacheManager = new CacheManager<string, IEDITABLE_OPTION>(_iCacheSize);
                _objGroupCacheManager = new CacheManager<string, IEDITABLE_OPTION_GROUP>(_iCacheSize);
            }
            #endregion



            #region Override All General Functions
            public override IEDITABLE_OPTION GetOption(ILIBRARY objLibrary, string sOptionNumber)
            {
                // On a cache miss the option is loaded through the base class and stored. The base
                // returns null for a missing node, and that null is passed to Update as is.
                var sCacheIdentifier = GetCacheIdentifier(objLibrary, sOptionNumber);
                var objRetrievedOption = _objOptionCacheManager.GetItem(sCacheIdentifier);

                if (objRetrievedOption == null)
                {
                    objRetrievedOption = base.GetOption(objLibrary, sOptionNumber);
                    _objOptionCacheManager.Update(sCacheIdentifier, objRetrievedOption);
                }

                return objRetrievedOption;
            }

            public override IList<IEDITABLE_OPTION> GetAllOptions(ILIBRARY objLibrary)
            {
                // Still reads every node from OptionsDB, but reuses the cached option for each
                // number it finds instead of rebuilding it, and caches the options it does build.
                // The returned list is new on each call.
                var lstOptionNodes = _objOwnerDAO.GetManager(objLibrary).OptionsDB.GetAllNodes();

                IList<IEDITABLE_OPTION> lstOptions = new List<IEDITABLE_OPTION>();
                foreach (XmlNode objNode in lstOptionNodes)
                {
                    // The key uses the node's nb attribute, the same value DoGetOption reads as
                    // the option number, so it matches the key GetOption builds.
                    var sCacheIdentifier = GetCacheIdentifier(objLibrary, objNode.Attributes.GetNamedItem(CONST_S_NUMBER_COLUMN).Value);
                    var objRetrievedOption = _objOptionCacheManager.GetItem(sCacheIdentifier);
                    if (objRetrievedOption == null)
                    {
                        objRetrievedOption = _objOwnerDAO.DoGetOption(objNode, objLibrary);
                        _objOptionCacheManager.Update(sCacheIdentifier, objRetrievedOption);
                    }

                    lstOptions.Add(objRetrievedOption);
                }

                return lstOptions;
            }

            public override IEDITABLE_OPTION_GROUP GetOptionGroup(ILIBRARY objLibrary, string sGroupNumber)
            {
                var sCacheIdentifier = GetCacheIdentifier(objLibrary, sGroupNumber);
                // Same miss-then-load pattern as GetOption. A cached group holds the option
                // objects resolved when it was loaded.
                var objRetrievedObject = _objGroupCacheManager.GetItem(sCacheIdentifier);

                if (objRetrievedObject == null)
                {
                    objRetrievedObject = base.GetOptionGroup(objLibrary, sGroupNumber);
                    _objGroupCacheManager.Update(sCacheIdentifier, objRetrievedObject);
                }

                return objRetrievedObject;
            }

            public override IList<IEDITABLE_OPTION_GROUP> GetAllOptionGroups(ILIBRARY objLibrary)
            {
                // Unlike LoadOptionGroupList on the DAO, this path consults the group cache for
                // each group number.
                var lstGroupNodes = _objOwnerDAO.GetManager(objLibrary).GroupsDB.GetAllNodes();

                IList<IEDITABLE_OPTION_GROUP> lstGroups = new List<IEDITABLE_OPTION_GROUP>();
                foreach (XmlNode objNode in lstGroupNodes)
                {
                    var sCacheIdentifier = GetCacheIdentifier(objLibrary, objNode.Attributes.GetNamedItem(CONST_S_NUMBER_COLUMN).Value);
                    var objRetrievedOption = _objGroupCacheManager.GetItem(sCacheIdentifier);
                    if (objRetrievedOption == null)
                    {
                        objRetrievedOption = _objOwnerDAO.DoGetOptionGroup(objNode, objLibrary);
                        _objGroupCacheManager.Update(sCacheIdentifier, objRetrievedOption);
                    }


                    lstGroups.Add(objRetrievedOption);
                }

                return lstGroups;
            }

            public override void PostOption(IEDITABLE_OPTION objOption)
            {
                // The database is updated first, then the posted instance is stored under its key.
                // Later GetOption calls for this number return the object the caller posted rather
                // than a reload.
                base.PostOption(objOption);

                _objOptionCacheManager.Update(GetCacheIdentifier(objOption.Library, objOption.Number), objOption);
            }

            public override void PostOptionGroup(IEDITABLE_OPTION_GROUP objGroup)
            {
                base.PostOptionGroup(objGroup);

                _objGroupCacheManager.Update(GetCacheIdentifier(objGroup.Library, objGroup.Number), objGroup);
            }

            public override void DeleteOption(ILIBRARY objLibrary, string sOptionNumber)
            {
                // Evicts after removing the node, so the next GetOption reloads from OptionsDB and
                // finds nothing.
                base.DeleteOption(objLibrary, sOptionNumber);

                _objOptionCacheManager.Remove(GetCacheIdentifier(objLibrary, sOptionNumber));
            }

            public override void DeleteOptionGroup(ILIBRARY objLibrary, string sGroupNumber)
            {
                // Same eviction after removal for groups, keyed by author, library and group
                // number.
                base.DeleteOptionGroup(objLibrary, sGroupNumber);

                _objGroupCacheManager.Remove(GetCacheIdentifier(objLibrary, sGroupNumber));
            }
            #endregion

            /// <summary>
            /// Keys come from GetCacheIdentifier, so items with the same number in different
            /// libraries or authors do not collide.
            /// </summary>
            private CacheManager<string, IEDITABLE_OPTION> _objOptionCacheManager = new CacheManager<string, IEDITABLE_OPTION>(CACHE_SIZE_OPTIONS);
            private CacheManager<string, IEDITABLE_OPTION_GROUP> _objGroupCacheManager = new CacheManager<string, IEDITABLE_OPTION_GROUP>(CACHE_SIZE_OPTION_GROUPS);

            private static string GetCacheIdentifier(ILIBRARY objLibrary, string sNumber)
            {
                // For example, author "A1", library "L2" and number "A7" give "A1|L2|A7". The
                // author is part of the key.
                return objLibrary.Author.Number + CACHE_LIBRARY_NUMBER_SEPARATOR + objLibrary.Number + CACHE_LIBRARY_NUMBER_SEPARATOR + sNumber;
            }

            public void DisableCaching()
            {
                // Called by the DAO's DisableCaching just before this strategy is replaced.
                _objOptionCacheManager.DisableCaching();
                _objGroupCacheManager.DisableCaching();
            }

            public void EnableCaching()
            {
                // The DAO's EnableCaching does not call this; it keeps or creates the whole
                // strategy instead.
                _objOptionCacheManager.EnableCaching();
                _objGroupCacheManager.EnableCaching();
            }
        }
        #endregion

        #endregion

        #region Variables

        /// <summary>
        /// Swapped at runtime by the caching methods. Every strategy-based read and write uses
        /// whichever instance is stored here at the time of the call.
        /// </summary>
        private IDataHandleStrategy _objDataStrategy;

        #region Xml Column Names

        /// <summary>
        /// Short names stored in the XML files. Changing any value makes the load methods miss data
        /// in files written with the old value.
        /// </summary>
        protected const string CONST_S_OPTIONS_ROOT_TAG = "options";
        protected const string CONST_S_GROUPS_ROOT_TAG = "groups";
        protected const string CONST_S_RULES_ROOT_TAG = "rules";
        protected const string CONST_S_LIMITATIONS_ROOT_TAG = "limitations";

        protected const string CONST_S_LIMITATIONS_ITEM_TAG = "lim";
        protected const string CONST_S_RULES_ITEM_TAG = "rule";
        protected const string CONST_S_GROUPS_ITEM_TAG = "grp";
        protected const string CONST_S_OPTIONS_ITEM_TAG = "opt";

        /// <summary>
        /// Tags of child elements: group-to-option links, rule-to-group links and texture layers.
        /// </summary>
        protected const string CONST_S_GROUP_LINKED_OPTION_TAG = "lnko";
        protected const string CONST_S_RULE_LINKED_GROUP_TAG = "lnkg";
        protected const string CONST_S_LIMITATIONS_LINKED_GROUP_TAG = "lnkg";
        protected const string CONST_S_TEXTURE_LAYER_LINKED_TAG = "tlay";

        /// <summary>
        /// nb identifies options, groups and rules, and it also holds layer and texture image
        /// numbers.
        /// </summary>
        protected const string CONST_S_NUMBER_COLUMN = "nb";
        protected const string CONST_S_ROTATION_COLUMN = "rotation";
        protected const string CONST_S_DISPLAY_NUMBER_COLUMN = "dsp";
        protected const string CONST_S_DESCRIPTION_COLUMN = "desc";
        protected const string CONST_S_NAME_COLUMN = "nm";
        protected const string CONST_S_TEXTURE_MAP_COLUMN = "map";
        protected const string CONST_S_TEXTURE_NUMBER_COLUMN = "texture";
        /// <summary>
        /// Limitation attributes; together they form a limitation's identity, listed in
        /// CONST_S_LIMITATIONS_IDENTIFIER_ATTRIBUTES.
        /// </summary>
        protected const string CONST_S_OPTION_LIMITER_RULE_NUMBER_COLUMN = "rule";
        protected const string CONST_S_OPTION_LIMITER_RULE_POSITION_ORDER_COLUMN = "limiterOrder";
        protected const string CONST_S_OPTION_LIMITER_NUMBER_COLUMN = "limiterNumber";
        protected const string CONST_S_ALLOWED_OPTION_RULE_POSITION_ORDER_COLUMN = "allowedOrder";
        protected const string CONST_S_ALLOWED_OPTION_NUMBER_COLUMN = "allowedNumber";
        protected const string CONST_S_OPTION_MAIN_TEXTURE_COLUMN = "maintex";
        protected const string CONST_S_OPTION_COLOR_COLUMN = "clr";
        protected const string CONST_S_OPTION_COLOR_R_COLUMN = "clrR";
        protected const string CONST_S_OPTION_COLOR_G_COLUMN = "clrG";
        protected const string CONST_S_OPTION_COLOR_B_COLUMN = "clrB";
        protected const string CONST_S_OPTION_SUB_GROUP_COLUMN = "sg";

        /// <summary>
        /// Number attributes on link children: onb on option links inside groups, gnb on group
        /// links inside rules.
        /// </summary>
        protected const string CONST_S_GROUP_OPTION_NUMBER_COLUMN = "onb";
        protected const string CONST_S_RULE_GROUP_NUMBER_COLUMN = "gnb";
        protected const string CONST_S_LIMITATIONS_GROUP_NUMBER_COLUMN = "gnb";
        #endregion

        /// <summary>
        /// Guards _mapManagerByLine inside GetManager.
        /// </summary>
        private readonly object _objManagerLocker = new object();
        #endregion

        private string _sRootPath;
        
        /// <summary>
        /// Passed to each hollow texture created while loading options and layers.
        /// </summary>
        private GetTextureHandler _evGetTexture;

        /// <summary>
        /// Map containing the options managers for current library
        /// </summary>
        private Dictionary<string, RALMETECOptionXmlDBManager> _mapManagerByLine = new Dictionary<string, RALMETECOptionXmlDBManager>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// All pending databases for which a commit or an abort is needed
        /// </summary>
        private List<IXmlDB> _lstPendingFlushDBs = new List<IXmlDB>();
    }
}
