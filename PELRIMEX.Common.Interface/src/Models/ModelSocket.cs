/*
 * Editable socket model whose only state is an extended-properties manager, exposed through both
 * socket interfaces. SetProperty adds values by identifier. Both interface properties return the
 * same manager, so changes made through the editable view are visible through the read-only one.
 */
using System;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelSocket : AModelAncestor, IEDITABLE_SOCKET, ISOCKET
    {
        #region Constructors
        public ModelSocket()
        {
            _ExtendedProperties= new GENERIC_EXTENDED_PROPERTIES_MANAGER();
            // Clear runs right after construction so that a new socket starts with no extended
            // properties.
            _ExtendedProperties.Clear();
        }
        #endregion

        #region Public methods
        public void SetProperty(string sIdentifier, Object objValue)
        {
            _ExtendedProperties.CreateExtendedProperty(sIdentifier, objValue);
        }
        #endregion

        #region Private members
        IGENERIC_EXTENDED_PROPERTIES_MANAGER _ExtendedProperties;
        #endregion

        #region IEDITABLE_SOCKET Members

        IGENERIC_EXTENDED_PROPERTIES_MANAGER IEDITABLE_SOCKET.ExtendedProperties
        {
            get { return _ExtendedProperties; }
            // Replacing the manager here also changes what ISOCKET and SetProperty use, since all
            // of them share this one field.
            set { _ExtendedProperties = value; }
        }

        #endregion

        #region ISOCKET Members

        IGENERIC_EXTENDED_PROPERTIES_MANAGER ISOCKET.ExtendedProperties
        {
            get { return _ExtendedProperties; }
        }

        #endregion
    }
}
