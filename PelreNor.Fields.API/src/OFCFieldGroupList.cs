/*
 * Lists every field group through the configured CommandGetAllGroups command, which takes no
 * parameters, and types its elements as OFC_FIELD_GROUP. Posting the list is always refused with
 * OFCAccessDeniedException.
 */
using System;

using PelreNor.Fields.API;
using PelreNor.Basics.Entities;
using PelreNor.Exception;

using PririNor.Database;
using PririNor.Collections;

namespace PelreNor.Fields.API
{
    /// <summary>
    /// Summary description for OFCFieldGroupList.
    /// </summary>
    public class OFCFieldGroupList : OFCFieldBasicList
    {
        /// <summary>
        /// Passes no owner, since the list of all groups belongs to no entity.
        /// </summary>
        public OFCFieldGroupList()
            : base(null)
        {

        }

        protected override void CheckForPost(OFCSessionKey objKey)
        {
            throw new OFCAccessDeniedException();
        }

        protected override GSIDatabaseCommand GetCommand()
        {
            GSIDatabaseCommand objCommand = GetDatabase().GetCommand();
            objCommand.StartCommand(GetConfig().CommandGetAllGroups);
            return objCommand;
        }
        public override Type GetElementType()
        {
            return typeof(OFC_FIELD_GROUP);
        }
    }
}
