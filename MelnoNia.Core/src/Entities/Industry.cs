/*
 * Defines an industry entity that can only be loaded, either by numeric ID or by code. The base
 * entity handles the rest of its life cycle. DoLoad picks the lookup command and passes it, with
 * this type's XML namespace and assembly, to GSDatabaseManager, which fills this object.
 * CheckForPost throws, so posting is not supported.
 */
using PririNor.Utilities;
using PelreNor.Basics.Entities;
using MelnoNia.Core.DAO;
using PririNor.Collections;

namespace MelnoNia.Core.Entities
{
    public class Industry : OFCNETBasicEntity
    {
        private string _sCode;

        public Industry()
            : base()
        {
        }

        #region Overrides

        protected override void InitializeObjects()
        {

        }

        protected override void Clear()
        {
            _sCode = string.Empty;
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
            PririNor.Database.GSIDatabaseCommand objCommand = null;
            // A positive ID takes priority. For an ID of 0 or below, the lookup uses Code, so Code
            // must be set before such a load.
            if (ID > 0)
            {
                objCommand = DAOController.DefaultManager.Database.GetCommand();
                objCommand.StartCommand(NETCommandList.GeIndustryByID());
                objCommand.AddParameter("iID", ID);
            }
            else
            {
                objCommand = DAOController.DefaultManager.Database.GetCommand();
                objCommand.StartCommand(NETCommandList.GeIndustryByCode());
                objCommand.AddParameter("sCD_INDUSTRY", Code);
            }
            GSDatabaseManager.Load(this, objCommand, GetXMLNamespace(), GetType().Assembly);
        }
        #endregion

        #region Properties

        public string Code
        {
            get { return _sCode; }
            set { _sCode = (string)ChangedProperty(_sCode, value); }
        }

        #endregion
    }
}
