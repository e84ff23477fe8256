/*
 * Defines two read-only tag types, one for authors and one for users. Each stores the name given
 * at construction and exposes it through IModelItemTag. They differ only in type, so a tag's kind
 * is carried by its class.
 */
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelAuthorTag : IModelItemTag
    {
        #region Instance Variables

        private string _sName;
        #endregion

        #region Instance Methods

        /// <summary>
        /// The name is stored as given, with no check for null or empty.
        /// </summary>
        public ModelAuthorTag(string sName)
        {
            _sName = sName;
        }
        #endregion

        #region IModelTag Members

        public string Name
        { get { return _sName; } }
        #endregion
    }

    public class ModelUserTag : IModelItemTag
    {
        #region Instance Variables

        private string _sName;
        #endregion

        #region Instance Methods

        /// <summary>
        /// The name is stored as given, with no check for null or empty.
        /// </summary>
        public ModelUserTag(string sName)
        {
            _sName = sName;
        }
        #endregion

        #region IModelTag Members

        public string Name
        { get { return _sName; } }
        #endregion
    }
}
