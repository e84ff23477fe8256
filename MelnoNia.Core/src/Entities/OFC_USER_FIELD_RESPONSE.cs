/*
 * Stores one user's answer to a custom field and the list of a user's answers, with access tied to
 * the session's owner. A response is found by owner and field IDs through commands named in
 * PelreNorUserFieldsConfig, then loaded by that ID. Loading a non-public field's answer, and any
 * save or delete, require the session to own the response. The list loads every answer for the
 * owner, falls back to public answers for anyone else, and then loads each answer's value.
 */
using System;
using PririNor.Database;
using PririNor.Utilities;
using PelreNor.Basics.Entities;
using PelreNor.Fields.API;
using MelnoNia.Core.DAO;
using MelnoNia.Core.Error;

namespace MelnoNia.Core.Entities {
    #region Response Entity

    public class OFC_USER_FIELD_RESPONSE : OFCAFieldResponse {

        private OFC_USER _objUserOwner;

        protected override void InitializeObjects() {
            // Fixes the field type to OFC_USER_FIELD, which the cast in OnAfterLoad depends on.
            _objField = new OFC_USER_FIELD();
            _objUserOwner = new OFC_USER();
        }

        protected override void Clear() {
            base.Clear();

            _objUserOwner.ClearFields();
        }

        /// <summary>
        /// The copy shares the same owner object rather than a copy of it.
        /// </summary>
        public override PririNor.Collections.GSAItem Copy() {
            OFC_USER_FIELD_RESPONSE objResult = (OFC_USER_FIELD_RESPONSE)base.Copy();

            objResult._objUserOwner = _objUserOwner;

            return objResult;
        }

        /// <summary>
        /// Clears first, looks up the response ID by owner and field, then loads by that ID;
        /// callers such as GetFieldResponse catch OFCItemDoesNotExistsException around it.
        /// </summary>
        internal void Load( OFCSessionKey objKey , int iFieldID , int iUserOwnerID ) {

            ClearFields();

            //.- To inform the DAO of what Entity is being manipulated
            PelreNorUserFieldsConfig objConfig = (PelreNorUserFieldsConfig)GetConfig();

            GSIDatabaseCommand objCommand = MelnoNia.Core.DAO.DAOController.DefaultManager.Database.GetCommand();
            objCommand.StartCommand( objConfig.CommandGetResponseByOwnerAndField );

            objCommand.AddParameter( objConfig.ParamUserOwnerID , iUserOwnerID );
            objCommand.AddParameter( objConfig.ParamFieldID , iFieldID );

            ID = GetIDFromCommand( objCommand );

            Load( objKey );
        }

        /// <summary>
        /// Called by the list after its load to fill in each response's value.
        /// </summary>
        internal void LoadValue( OFCSessionKey objKey ) {
            DoLoad( objKey );
        }

        /// <summary>
        /// Runs the owner-and-field lookup on a scratch response: a found row lends its ID so the
        /// save targets it; a missing row is accepted only while this response is new; an
        /// already-exists error reloads this response from the stored row.
        /// </summary>
        protected override void CheckResponseExistance( OFCSessionKey objKey ) {

            try {
                OFC_USER_FIELD_RESPONSE objResponse = new OFC_USER_FIELD_RESPONSE( );

                objResponse.Load( objKey , Field.ID , _objUserOwner.ID );

                ID = objResponse.ID;
            }
            catch( PelreNor.Exception.OFCItemDoesNotExistsException ex ) {
                if( !IsNew() )
                    throw ex;
            }
            catch( PelreNor.Exception.OFCItemAlreadyExistsException ) {
                // The pending value is kept because the reload overwrites it, then put back so the
                // save writes the new value.
                object objTempValue = Value;

                Load( objKey , Field.ID , _objUserOwner.ID );

                Value = objTempValue;
            }
        }

        protected override void CheckImplementationForLoad( OFCSessionKey objKey ) {

        }

        protected override void OnAfterLoad( OFCSessionKey objKey ) {
            base.OnAfterLoad( objKey );

            // The field is loaded before the cast so its Public flag is current.
            _objField.Load( objKey );

            OFC_USER_FIELD objRelatedField = (OFC_USER_FIELD)_objField;

            //.- Ahora bien, si el campo es personal debería de verificarse la propiedad del Usuario
            if( !objRelatedField.Public ) {
                MelnoNiaSecurityManager.CheckSessionOwner( objKey , _objUserOwner.ID );
            }
        }




        /// <summary>
        /// Applies whatever the field's visibility, unlike the read check.
        /// </summary>
        protected override void CheckImplementationForPost( OFCSessionKey objKey ) {
            //.- El único que puede cambiar una respuesta es su propietario
            MelnoNiaSecurityManager.CheckSessionOwner(objKey, _objUserOwner.ID);
        }

        protected override void CheckImplementationForDelete( OFCSessionKey objKey ) {
            //.- Sólo puede eliminar la respuesta el propietario de ella
            MelnoNiaSecurityManager.CheckSessionOwner(objKey, _objUserOwner.ID);
        }

        #region Propiedades

        public OFC_USER UserOwner {
            get { return _objUserOwner; }
            set { _objUserOwner = value; }
        }

        #endregion

        #region Implementacion de Brokers

        protected override GSIDatabase GetDatabase() {
            return DAOController.DefaultManager.Database;
        }

        protected override PelreNor.Basics.Entities.OFCXMLManager GetXMLManager()
        {
            return MelnoNia.Core.XmlEntities.XmlManager.Current;
        }

        #endregion
    
    }

    #endregion

    /// <summary>
    /// Owner is the user passed to the constructor; its ID drives every command.
    /// </summary>
    public class OFCUserFieldResponseList : OFCFieldBasicList {

        internal OFCUserFieldResponseList( OFC_USER objUserOwner )
            : base( objUserOwner ) {

        }

        /// <summary>
        /// The owner check runs first; when it throws OFCAccessDeniedException, the list is filled
        /// from the public-only command instead of the full one.
        /// </summary>
        protected override void DoLoad( OFCSessionKey objKey ) {

            try {
                MelnoNiaSecurityManager.CheckSessionOwner( objKey , Owner.ID );

                //.- Si es el propietario entonces cargo todo
                base.DoLoad( objKey );
            }
            catch( PelreNor.Exception.OFCAccessDeniedException ) {
                //.- Si no entonces sólo los públicos
                GSDatabaseManager.LoadList( 
                    this , 
                    GetNonOwnerCommand() , 
                    GetDatabase() , 
                    GetXMLManager().GetXMLNamespace(), 
                    GetType().Assembly 
                );
            }
        }

        protected override void OnAfterLoad( OFCSessionKey objKey ) {
            base.OnAfterLoad( objKey );

            // Each response's value is loaded after the list so the whole answer set is filled.
            foreach( OFC_USER_FIELD_RESPONSE Response in this ) {
                Response.LoadValue( objKey );
            }
        }

        #region Broker Implementations

        
        /// <summary>
        /// The owner's full answer set, used on the owner path.
        /// </summary>
        protected override GSIDatabaseCommand GetCommand() {
            PelreNorUserFieldsConfig objConfig = (PelreNorUserFieldsConfig)GetConfig();

            GSIDatabaseCommand objCommand = MelnoNia.Core.DAO.DAOController.DefaultManager.Database.GetCommand();

            objCommand.StartCommand( objConfig.CommandGetAllResponseByOwner );

            objCommand.AddParameter( objConfig.ParamUserOwnerID , Owner.ID );

            return objCommand;
        }

        /// <summary>
        /// Differs from GetCommand only in naming the public-answers command.
        /// </summary>
        private GSIDatabaseCommand GetNonOwnerCommand() {
            PelreNorUserFieldsConfig objConfig = (PelreNorUserFieldsConfig)GetConfig();

            GSIDatabaseCommand objCommand = MelnoNia.Core.DAO.DAOController.DefaultManager.Database.GetCommand();

            objCommand.StartCommand( objConfig.CommandGetPublicResponseByOwner );

            objCommand.AddParameter( objConfig.ParamUserOwnerID , Owner.ID );

            return objCommand;
        }

        protected override GSIDatabase GetDatabase() {
            return MelnoNia.Core.DAO.DAOController.DefaultManager.Database;
        }

        protected override PelreNor.Basics.Entities.OFCXMLManager GetXMLManager() {
            return MelnoNia.Core.XmlEntities.XmlManager.Current;
        }

        #endregion

        public override Type GetElementType() {
            return typeof( OFC_USER_FIELD_RESPONSE );
        }

    }
}
