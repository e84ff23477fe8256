/*
 * Declares an internal callback taking classifications, a library and a parent classification,
 * returning nothing.
 */
using System.Collections.Generic;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    internal delegate void LoadChildrenHandler(IList<IEDITABLE_PRODUCT_CLASSIFICATION> lstClassifications,
                                             ILIBRARY objLibrary, IEDITABLE_PRODUCT_CLASSIFICATION objParent);
}
