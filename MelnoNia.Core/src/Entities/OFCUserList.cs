/*
 * Runs a user search: Load stores the search string, then the base list load builds its query
 * through GetCommand, which passes that string as the search parameter.
 */
using System;
using PelreNor.Basics.Entities;
using MelnoNia.Core.DAO;

namespace MelnoNia.Core.Entities {
    public class OFCUserList : OFCNETBasicList {

        String _sSearchString;

        protected override PririNor.Database.GSIDatabaseCommand GetCommand() {
            PririNor.Database.GSIDatabaseCommand objCommand = MelnoNia.Core.DAO.DAOController.DefaultManager.Database.GetCommand();

            objCommand.StartCommand( NETCommandList.GetUsersSearch() );

            objCommand.AddParameter(NETParameterList.SearchString(),_sSearchString);

            return objCommand;

        }

        /// <summary>
        /// Sets the field before base.Load so that GetCommand sees the string from this call.
        /// </summary>
        public void Load( string sSearchString ) {
            _sSearchString = sSearchString;

            base.Load(); 
        }

        public override Type GetElementType() {
            return typeof(OFC_USER);
        }

    }
}
