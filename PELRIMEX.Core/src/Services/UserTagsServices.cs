/*
 * Adds, removes and reads free-form tags on library items for one location, and passes every read
 * and write to the user-tag DAO given at construction. Adding checks the tag's length and skips
 * tags that are already associated. Removing skips tags that are not associated. Reading the tags
 * shared by several items loads each item's tags and intersects them in order.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Errors;

namespace PELRIMEX.Core.Services
{
    public class UserTagsServices :
        R_RALMETEC2013_0002,
        R_RALMETEC2013_0003,
        R_RALMETEC2013_0004,
        R_RALMETEC2013_0005

    {
        private ILOCATION _objLocation;
        private IUserTagDAO _objUserTagDAO;

        internal UserTagsServices(ILOCATION objLocation, IUserTagDAO objUserTagDAO)
        {
            _objLocation = objLocation;
            _objUserTagDAO = objUserTagDAO;
        }

        /// <summary>
        /// Tags of up to 50 characters are accepted, including the empty string, and longer ones
        /// throw InvalidTagNameException. A null tag throws when Length is read. Checking
        /// IsAssociated first keeps the same tag from being associated twice.
        /// </summary>
        public void ApplyUserTag(ILIBRARY_ITEM objItem, string sTag)
        {
            bool bValid = IsValidTag(sTag);
            if (bValid)
            {
                bool bIsAssociated = _objUserTagDAO.IsAssociated(objItem, sTag);
                if (!bIsAssociated)
                {
                    _objUserTagDAO.Associate(objItem, sTag);
                }
            }
            else
            {
                throw new InvalidTagNameException();
            }
        }

        public void RemoveUserTag(ILIBRARY_ITEM objItem, string sTag)
        {
            bool bIsAssociated = _objUserTagDAO.IsAssociated(objItem, sTag);
            if (bIsAssociated)
            {
                _objUserTagDAO.Dissociate(objItem, sTag);
            }
        }

        private bool IsValidTag(string sTag)
        {
            return sTag.Length <= 50;
        }

        public void LoadUserTags(IList<string> lstTags, ILIBRARY_ITEM objItem)
        {
            _objUserTagDAO.LoadUserTags(lstTags, objItem);
        }

        /// <summary>
        /// Needs at least one item, because it reads lstItems[0] first. Tags are appended to
        /// lstTags rather than replacing its contents. For example, item tags {a,b,c}, {c,a,d} and
        /// {a,c} give a, c.
        /// </summary>
        public void LoadCommonUserTags(IList<string> lstTags, IList<ILIBRARY_ITEM> lstItems)
        {
            ILIBRARY_ITEM objFirstItem = lstItems[0];
            IList<string> intersectTags = new List<string>();
            _objUserTagDAO.LoadUserTags(intersectTags, objFirstItem);
            for (int i = 1; i < lstItems.Count; i++)
            {
                IList<string> itemTags = new List<string>();
                _objUserTagDAO.LoadUserTags(itemTags, lstItems[i]);

                intersectTags = GetCommonTags(intersectTags, itemTags);
            }

            //Add tag
            foreach (string sTag in intersectTags)
            {
                lstTags.Add(sTag);
            }
        }

        /// <summary>
        /// Keeps the order of lstTags1 and relies on List&lt;string&gt;.Contains, so matching is
        /// case-sensitive. Duplicates in the first list are kept if they appear in the second.
        /// </summary>
        private static IList<string> GetCommonTags(IList<string> lstTags1, IList<string> lstTags2)
        {
            IList<string> lstCommonTags = new List<string>();

            foreach (string sTag1 in lstTags1)
            {
                if (lstTags2.Contains(sTag1))
                {
                    lstCommonTags.Add(sTag1);
                }
            }
            return lstCommonTags;
        }
    }
}
