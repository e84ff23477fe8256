/*
 * Models a country record and the list of active countries on the shared entity base classes.
 * LoadByCulture finds a country's ID from a culture name through a database query and then runs
 * the base Load. Property setters pass through ChangedProperty, and CheckForPost rejects a blank
 * name before a save.
 */
using System;
using PelreNor.Exception;
using MelnoNia.Core.DAO;
using PririNor.Database;

using PelreNor.Basics.Entities;
using PririNor.Collections;
using PririNor.Utilities;
using MelnoNia.Core.Services;

namespace MelnoNia.Core.Entities {
    public class OFC_COUNTRY : OFCNETBasicEntity {
        private String _sName;
        private String _sDescription;
        private String _sCultureName;

        public OFC_COUNTRY() { }


        protected override void InitializeObjects() {

        }

        protected override void Clear() {
            _sName = "";
            _sDescription = "";
            // Cleared countries default to the en-US culture, not to an empty string.
            _sCultureName = "en-US";
        }

        public void LoadByCulture( string sCulture ) {
            GSIDatabaseCommand objCommand = DAOController.DefaultManager.Database.GetCommand();
            objCommand.StartCommand( NETCommandList.GetCountryByCulture() );
            objCommand.AddParameter( "sNM_CULTURE", sCulture );

            // GetIDFromCommand's result becomes this entity's ID before the parameterless Load
            // runs for it.
            ID = GetIDFromCommand( objCommand );

            Load();
        }

        /// <summary>
        /// Declared without override, so only calls through an OFC_COUNTRY reference reach it; the
        /// base copy is cast back and the three strings are added.
        /// </summary>
        public OFC_COUNTRY Copy() {
            OFC_COUNTRY objResult = (OFC_COUNTRY)base.Copy();

            objResult._sName = _sName;
            objResult._sDescription = _sDescription;
            objResult._sCultureName = _sCultureName;
            
            return objResult;
        }

        protected override void CheckForLoad( PelreNor.Basics.Entities.OFCSessionKey objKey ) {

        }

        protected override void CheckForPost( PelreNor.Basics.Entities.OFCSessionKey objKey ) {

            // Trim makes a name of only spaces count as blank; Clear's empty-string default keeps
            // _sName non-null here.
            if (_sName.Trim().Length == 0)
                throw new OFCInvalidNameException();

        }

        #region Properties

        public String Name {
            get { return _sName; }
            set { _sName = (string)ChangedProperty( _sName , value); }
        }

        public String Description {
            get { return _sDescription; }
            set { _sDescription = (string)ChangedProperty( _sDescription , value); }
        }

        public String CultureName {
            get { return _sCultureName; }
            set { _sCultureName = (string)ChangedProperty( _sCultureName , value); }
        }

        #endregion

    }

    /// <summary>
    /// Supplies only the active-country command; the base list does the loading.
    /// </summary>
    public class OFCCountryList : OFCNETBasicList {

        protected override GSIDatabaseCommand GetCommand() {
            GSIDatabaseCommand objCommand = MelnoNia.Core.DAO.DAOController.DefaultManager.Database.GetCommand();
            objCommand.StartCommand(NETCommandList.GetCountryActive());

            return objCommand;
        }

        public override Type GetElementType() {
            return typeof( OFC_COUNTRY );
        }

    }
}
