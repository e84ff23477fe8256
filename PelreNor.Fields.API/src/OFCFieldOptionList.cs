/*
 * Lists the options of one field by running CommandGetOptionsByField with the owner's ID under the
 * ParamFieldID name. The elements are OFC_FIELD_OPTION, and posting always throws
 * OFCAccessDeniedException.
 */
using System;

using PelreNor.Fields.API;
using PelreNor.Basics.Entities;
using PelreNor.Exception;

using PririNor.Database;

namespace PelreNor.Fields.API
{
    /// <summary>
    /// Summary description for OFCFieldOptionList.
    /// </summary>
    public class OFCFieldOptionList : OFCFieldBasicList
    {
        public OFCFieldOptionList(OFC_FIELD objField)
            : base(objField)
        {

        }

        protected override void CheckForPost(OFCSessionKey objKey)
        {
            throw new OFCAccessDeniedException();
        }

        protected override GSIDatabaseCommand GetCommand()
        {
            GSIDatabaseCommand objCommand = GetDatabase().GetCommand();
            objCommand.StartCommand(GetConfig().CommandGetOptionsByField);
            // The owner's ID limits the result to the options of a single field.
            objCommand.AddParameter(GetConfig().ParamFieldID, _objOwner.ID);
            return objCommand;
        }
        public override Type GetElementType()
        {
            return typeof(OFC_FIELD_OPTION);
        }
    }
}
