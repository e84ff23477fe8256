/*
 * Adapts a library typical to the metro item shape. Number, name, description, author and library
 * details are read live from the wrapped typical and its library, while product-only members
 * return fixed empty, zero or false values. The thumbnail loads lazily: reading it queues this
 * item with ModelThumbnailManager.Current when none is set, or when an electrical thumbnail's
 * symbol type differs from the registry's main graphic. A later assignment through the setter
 * raises PropertyChanged. Two items count as equal by a positive matching ID or by matching
 * author, library and number.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Common.Interface.Models.Metro
{
    public class TypicalMetroItem : IMetroItem, INotifyPropertyChanged
    {
        /// <summary>
        /// This class never sets the ID to anything other than 0, so the ID branch of Equals never
        /// matches for it.
        /// </summary>
        private int _iID;
        private ModelLibraryTypical _objTypical;
        private string _sAuthorThumbnailUrl;
        private ModelThumbnail _objThumbnail;

        public TypicalMetroItem(ModelLibraryTypical objTypical)
        {
            _objTypical = objTypical;

            InitializeAttributes();
        }

        private void InitializeAttributes()
        {
            _iID = 0;
            _sAuthorThumbnailUrl = null;
            _objThumbnail = null;
        }

        public ModelLibraryTypical Typical
        { get { return _objTypical; } }

        public virtual int ID
        { get { return _iID; } }

        public virtual string Number
        { get { return _objTypical.Number; } }

        public virtual string Name
        { get { return _objTypical.Name; } }

        public virtual string Description
        { get { return _objTypical.Description; } }

        /// <summary>
        /// The setter discards the value, so the item always reports false.
        /// </summary>
        public bool IsFavorite
        { get { return false; } set { ;} }

        public virtual string Classification
        { get { return string.Empty; } }

        /// <summary>
        /// Read through the typical's Library and its Author on every access, so both must be
        /// non-null when this is read.
        /// </summary>
        public virtual string Author
        { get { return _objTypical.Library.Author.Name; } }

        public virtual string AuthorNumber
        { get { return _objTypical.Library.Author.Number; } }

        public virtual string Library
        { get { return _objTypical.Library.Name; } }

        public virtual string LibraryNumber
        { get { return _objTypical.Library.Number; } }

        public virtual string AuthorThumbnailUrl
        { get { return _sAuthorThumbnailUrl; } }

        public virtual ModelThumbnail Thumbnail
        {
            get
            {
                // The first read still returns null. The queued request is what later fills the
                // thumbnail through the setter.
                if (_objThumbnail == null)
                    ModelThumbnailManager.Current.AddToCurrent(this);
                else if (_objThumbnail.IsElectrical)
                {
                    string sMainJoiningLineSymbol = ServiceRegistryCommon.GetElectricalMainGraphic();

                    // When the stored symbol type equals the main graphic name, the thumbnail is
                    // kept as it is; any other symbol type queues the item again.
                    if (_objThumbnail.SymbolType.CompareTo(sMainJoiningLineSymbol) != 0)
                        ModelThumbnailManager.Current.AddToCurrent(this);
                }

                return _objThumbnail;
            }
            set
            {
                // Assigning the value already held skips both the store and the change event.
                if (_objThumbnail == value)
                    return;

                _objThumbnail = value;

                // The property name comes from an expression on AProductMetroItem's Thumbnail
                // rather than from a string literal.
                RaisePropertyChanged(ReflectOn<AProductMetroItem>.GetProperty(x => x.Thumbnail).Name);
            }
        }

        /// <summary>
        /// Lets callers check for a loaded thumbnail without the getter's side effect of queueing
        /// the item.
        /// </summary>
        public bool IsThumbnailFilled()
        {
            return !(_objThumbnail == null);
        }

        public string Tags
        { get { return string.Empty; } }

        public int RelatedImagesCount
        { get { return 0; } }

        public SearchGraphicFilter GraphicType
        { get { return SearchGraphicFilter.Typical; } }

        public bool HasMainGraphic
        { get { return false; } }

        public bool IsProduct
        { get { return false; } }

        public virtual string ProductCategory
        { get { return string.Empty; } }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string sPropertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
        }

        #endregion

        /// <summary>
        /// Two items are equal when both IDs match and are above 0, or when author, library
        /// and part number match ignoring case.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is IMetroItem)
            {
                IMetroItem objItem = obj as IMetroItem;

                // Both IDs must be above 0. Because this class's ID is 0, matching here relies on
                // the number comparison below.
                if (objItem.ID > 0 && objItem.ID == this.ID)
                    return true;

                // Worked example: author "A1", library "L2", number "t-10" equals "a1", "l2",
                // "T-10". The other item's three numbers must be non-null.
                if (objItem.AuthorNumber.Equals(this.AuthorNumber, StringComparison.InvariantCultureIgnoreCase)
                    && objItem.LibraryNumber.Equals(this.LibraryNumber, StringComparison.InvariantCultureIgnoreCase)
                    && objItem.Number.Equals(this.Number, StringComparison.InvariantCultureIgnoreCase))
                    return true;

                return false;
            }

            // An object that is not a metro item falls back to reference equality.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Returns the typical's name, so a list shows the item by that name.
            return this.Name;
        }
    }
}
