/*
 * Base for view items that each stand for one product. Each item holds the product's identity (ID
 * plus author, library and part numbers), display text, graphic type and favorite flag, and
 * announces property changes through INotifyPropertyChanged. Setters are protected, so subclasses
 * fill the values (for example LocalMetroItem from a ModelProduct), while only IsFavorite and
 * Thumbnail can be set from outside. Setting IsFavorite pushes the change to
 * MetroDataManager.Current, and reading an empty Thumbnail asks ModelThumbnailManager.Current to
 * handle this item. Equality accepts a shared positive ID or matching numbers ignoring case, so a
 * local item and an online one for the same product compare equal.
 */
using System;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Common.Interface.DataSources;
using PELRIMEX.Common.Interface.Classes;
using System.ComponentModel;
using PELRIMEX.Common.Interface.Models;

namespace PELRIMEX.Common.Interface.Models.Metro
{
    public abstract class AProductMetroItem : IMetroItem, INotifyPropertyChanged
    {
        #region Fields

        private int _iID;
        private string _sNumber;
        private string _sName;
        private string _sDescription;
        private string _sClassification;
        private string _sTags;
        private string _sAuthor;
        private string _sAuthorNumber;
        private string _sLibrary;
        private string _sLibraryNumber;
        private int _iRelatedImagesCount;
        private string _sAuthorThumbnailUrl;
        private SearchGraphicFilter _enGraphicType;
        private bool _bHasMainGraphic;
        /// <summary>
        /// Protected so a subclass can set the starting flag directly, which skips the
        /// MetroDataManager call that the IsFavorite setter makes.
        /// </summary>
        protected bool _bIsFavorite;

        /// <summary>
        /// Null means no thumbnail has been assigned yet; the Thumbnail getter and
        /// IsThumbnailFilled both rely on that.
        /// </summary>
        private ModelThumbnail _objThumbnail = null;

        #endregion

        #region Constructor

        protected AProductMetroItem(SearchGraphicFilter objGraphicType)
        {
            this.GraphicType = objGraphicType;

            var enCurrentMainFilter = MetroDataManager.Current.MainFilterType;

            // True only when the graphic type contains every flag of the current main filter, e.g.
            // type 0b0110 with main filter 0b0010 gives 0b0010, equal to the filter, so true; type
            // 0b0100 gives 0, so false.
            this.HasMainGraphic = (objGraphicType & enCurrentMainFilter) == enCurrentMainFilter;
        }

        /// <summary>
        /// Lets a subclass change the graphic type after construction; it recomputes HasMainGraphic
        /// against the main filter current at that moment, the same way the constructor does.
        /// </summary>
        protected void SetGraphicType(SearchGraphicFilter objGraphicType)
        {
            this.GraphicType = objGraphicType;

            var enCurrentMainFilter = MetroDataManager.Current.MainFilterType;

            this.HasMainGraphic = (objGraphicType & enCurrentMainFilter) == enCurrentMainFilter;
        }
        #endregion

        /// <summary>
        /// The field is set before the manager is told, so code that reads IsFavorite during
        /// ToogleFavorite already sees the new value.
        /// </summary>
        private void SetFavorite(bool bIsFavorite)
        {
            _bIsFavorite = bIsFavorite;

            MetroDataManager.Current.ToogleFavorite(this, bIsFavorite);
        }

        #region Properties

        public virtual int ID
        {
            get
            {
                return _iID;
            }
            protected set
            {
                _iID = value;

                // Each of these setters raises PropertyChanged even when the value is unchanged;
                // the name is read from the property lambda rather than typed as a string.
                RaisePropertyChanged(ReflectOn<AProductMetroItem>.GetProperty(x => x.ID).Name);
            }
        }

        public virtual string Number
        {
            get
            {
                return _sNumber;
            }
            protected set
            {
                _sNumber = value;

                RaisePropertyChanged(ReflectOn<AProductMetroItem>.GetProperty(x => x.Number).Name);
            }
        }

        public virtual string Name
        {
            get
            {
                return _sName;
            }
            protected set
            {
                _sName = value;

                RaisePropertyChanged(ReflectOn<AProductMetroItem>.GetProperty(x => x.Name).Name);
            }
        }

        public virtual string Description
        {
            get
            {
                return _sDescription;
            }
            protected set
            {
                _sDescription = value;

                RaisePropertyChanged(ReflectOn<AProductMetroItem>.GetProperty(x => x.Description).Name);
            }
        }

        public bool IsFavorite
        {
            get
            {
                return _bIsFavorite;
            }
            set
            {
                // The manager call happens before PropertyChanged, so bound views are notified
                // after the favorite state has been handed over.
                SetFavorite(value);

                RaisePropertyChanged(ReflectOn<AProductMetroItem>.GetProperty(x => x.IsFavorite).Name);
            }
        }        

        public virtual string Classification
        {
            get
            {
                return _sClassification;
            }
            protected set
            {
                _sClassification = value;

                RaisePropertyChanged(ReflectOn<AProductMetroItem>.GetProperty(x => x.Classification).Name);
            }
        }

        public virtual string Tags
        {
            get
            {
                return _sTags;
            }
            protected set
            {
                _sTags = value;

                RaisePropertyChanged(ReflectOn<AProductMetroItem>.GetProperty(x => x.Tags).Name);
            }
        }

        public virtual string Author
        {
            get
            {
                return _sAuthor;
            }
            protected set
            {
                _sAuthor = value;

                RaisePropertyChanged(ReflectOn<AProductMetroItem>.GetProperty(x => x.Author).Name);
            }
        }

        public virtual string AuthorNumber
        {
            get
            {
                return _sAuthorNumber;
            }
            protected set
            {
                _sAuthorNumber = value;

                RaisePropertyChanged(ReflectOn<AProductMetroItem>.GetProperty(x => x.AuthorNumber).Name);
            }
        }

        public virtual string Library
        {
            get
            {
                return _sLibrary;
            }
            protected set
            {
                _sLibrary = value;

                RaisePropertyChanged(ReflectOn<AProductMetroItem>.GetProperty(x => x.Library).Name);
            }
        }

        public virtual string LibraryNumber
        {
            get
            {
                return _sLibraryNumber;
            }
            protected set
            {
                _sLibraryNumber = value;

                RaisePropertyChanged(ReflectOn<AProductMetroItem>.GetProperty(x => x.LibraryNumber).Name);
            }
        }

        public virtual int RelatedImagesCount
        {
            get
            {
                return _iRelatedImagesCount;
            }
            protected set
            {
                _iRelatedImagesCount = value;

                RaisePropertyChanged(ReflectOn<AProductMetroItem>.GetProperty(x => x.RelatedImagesCount).Name);
            }
        }

        public virtual string AuthorThumbnailUrl
        {
            get
            {
                return _sAuthorThumbnailUrl;
            }
            protected set
            {
                _sAuthorThumbnailUrl = value;

                RaisePropertyChanged(ReflectOn<AProductMetroItem>.GetProperty(x => x.AuthorThumbnailUrl).Name);
            }
        }

        public virtual SearchGraphicFilter GraphicType
        {
            get
            {
                return _enGraphicType;
            }
            protected set
            {
                _enGraphicType = value;

                RaisePropertyChanged(ReflectOn<AProductMetroItem>.GetProperty(x => x.GraphicType).Name);
            }
        }

        public virtual bool HasMainGraphic
        {
            get
            {
                return _bHasMainGraphic;
            }
            protected set
            {
                _bHasMainGraphic = value;

                RaisePropertyChanged(ReflectOn<AProductMetroItem>.GetProperty(x => x.HasMainGraphic).Name);
            }
        }

        public virtual ModelThumbnail Thumbnail
        {
            get
            {
                // While the field is empty, each read asks the thumbnail manager for this item,
                // then returns the field as it stands. It stays null unless something has assigned
                // Thumbnail by then; failures are only written to debug output.
                if(_objThumbnail == null)
                {
                    try
                    {
                        ModelThumbnailManager.Current.AddToCurrent(this);
                    }
                    catch (Exception x)
                    {
                        System.Diagnostics.Debug.WriteLine(x);
                    }
                }

                return _objThumbnail;
            }
            set
            {
                // Unlike the other setters, this one notifies only on a real change, so
                // reassigning the same thumbnail raises nothing.
                if (_objThumbnail != value)
                {
                    _objThumbnail = value;

                    RaisePropertyChanged(ReflectOn<AProductMetroItem>.GetProperty(x => x.Thumbnail).Name);
                }
            }
        }

        public bool IsThumbnailFilled()
        {
            return _objThumbnail != null;
        }

        /// <summary>
        /// Always true for any item derived from this class.
        /// </summary>
        public bool IsProduct
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Empty unless a subclass overrides it, as LocalMetroItem does with its category's
        /// ShowName.
        /// </summary>
        public virtual string ProductCategory { get { return string.Empty; } }
        #endregion

        #region Events

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Methods

        public void RaisePropertyChanged(string sPropertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
        }

        /// <summary>
        /// Two items with different positive IDs can still be equal when author, library and part
        /// numbers match. For example, a local item with ID 0 and an online item with ID 42, with
        /// numbers "ab" and "AB", compare equal by the second test.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(obj is IMetroItem)
            {
                IMetroItem objItem = obj as IMetroItem;

                //>0 to cover the case when ID == 0 for local items
                if (objItem.ID > 0 && objItem.ID == this.ID)
                {
                    return true;
                }
                else if(objItem.AuthorNumber.Equals(this.AuthorNumber, StringComparison.InvariantCultureIgnoreCase) &&
                    objItem.LibraryNumber.Equals(this.LibraryNumber, StringComparison.InvariantCultureIgnoreCase) &&
                    objItem.Number.Equals(this.Number, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }

                return false;
            }

            // Anything that is not an IMetroItem falls back to reference equality.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Name is what appears when the item is turned into text.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
        #endregion
    }
}
