/*
 * Defines a read-only, per-culture resource of an industry that holds a name, a culture and an
 * industry ID. DoLoad finds the row either by its own ID or by the pair of industry ID and
 * culture. It then lets GSDatabaseManager fill the properties, using this type's XML namespace and
 * assembly. Posting throws NotSupportedException.
 */
using PelreNor.Basics.Entities;
using MelnoNia.Core.DAO;
using PririNor.Database;
using PririNor.Utilities;
using PririNor.Collections;

namespace MelnoNia.Core.Entities
{
    public class IndustryResource : OFCNETBasicEntity
    {
        private string _sName;
        private string _sCulture;
        private int _iIndustryID;

        public IndustryResource()
            : base()
        {
        }

        #region Overrides

        protected override void InitializeObjects()
        {

        }

        /// <summary>
        /// The reset values are empty strings and 0. If a load with no positive ID runs without
        /// setting IndustryID and Culture first, these values are sent as the keys.
        /// </summary>
        protected override void Clear()
        {
            _sName = string.Empty;
            _sCulture = string.Empty;
            _iIndustryID = 0;
        }

        protected override void CheckForLoad(OFCSessionKey objKey)
        {

        }

        protected override void CheckForPost(OFCSessionKey objKey)
        {
            throw new System.NotSupportedException();
        }

        protected override void DoLoad(OFCSessionKey objKey)
        {
            GSIDatabaseCommand objCommand = null;
            // Example: ID 12 loads by ID alone and ignores IndustryID and Culture. ID 0 with
            // IndustryID 3 and a culture set loads by that pair.
            if (ID > 0)
            {
                objCommand = DAOController.DefaultManager.Database.GetCommand();
                objCommand.StartCommand(NETCommandList.GeIndustryResourceByID());
                objCommand.AddParameter("iID", ID);
            }
            else
            {
                objCommand = DAOController.DefaultManager.Database.GetCommand();
                objCommand.StartCommand(NETCommandList.GeIndustryResourceByKeys());
                objCommand.AddParameter("iID_INDUSTRY", IndustryID);
                objCommand.AddParameter("sCD_CULTURE", Culture);
            }
            GSDatabaseManager.Load(this, objCommand, GetXMLNamespace(), GetType().Assembly);
        }
        #endregion

        #region Properties

        public int IndustryID
        {
            get { return _iIndustryID; }
            // Each setter stores what ChangedProperty returns for the old and new values, not the
            // incoming value itself.
            set { _iIndustryID = (int)ChangedProperty(_iIndustryID, value); }
        }

        public string Culture
        {
            get { return _sCulture; }
            set { _sCulture = (string)ChangedProperty(_sCulture, value); }
        }

        public string Name
        {
            get { return _sName; }
            set { _sName = (string)ChangedProperty(_sName, value); }
        }
        #endregion
    }//class
}//namespace
