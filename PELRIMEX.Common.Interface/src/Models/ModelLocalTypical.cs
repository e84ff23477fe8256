/*
 * Adapts a local typical for data binding. Construction, and every later call to
 * FireAllPropertiesChanged, loads the typical's product list, grouped product list and preview
 * image from its project. The exposed properties are snapshots until that method runs again. Group
 * changes are handed to the local typical services rather than stored here, and IsChecked is plain
 * view state. All notifications go through FirePropertyChanged, which does nothing when no handler
 * is attached.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;

using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.IO.File.Data;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelLocalTypical : ALocalTypical, INotifyPropertyChanged
    {
        #region CONSTANTS

        /// <summary>
        /// TypicalType returns this same string for every instance.
        /// </summary>
        private const string CONST_S_MODEL_TYPICAL_TYPE = "Local Typical";

        #endregion

        #region MEMBERS

        private ObservableCollection<PELRIMEXProduct> _lstProducts;
        private ObservableCollection<PELRIMEXProductGrouped> _lstProductsGroup;
        private BitmapImage _objPreviewImage;
        private bool _bIsChecked;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// InitializeAttributes runs after the base constructor, so it can already read Project and
        /// Thumbnail.
        /// </summary>
        public ModelLocalTypical(ALocalTypicalGroup objGroup, string sNumber, string sName, string sDescription, IThumbnail objThumbnail, IProject objProject)
            : base(objGroup, sNumber, sName, sDescription, objThumbnail, objProject)
        {
            InitializeAttributes();
        }

        /// <summary>
        /// Builds a typical with no group and no thumbnail, taking name and description from the
        /// project, so no preview image is loaded.
        /// </summary>
        public ModelLocalTypical(string sNumber, IProject objProject)
            : base(null, sNumber, objProject.Name, objProject.Description, null, objProject)
        {
            InitializeAttributes();
        }        

        private void InitializeAttributes()
        {
            // The service's project lookup is used first; Project cast to PELRIMEXProject is used
            // only when the service returns null.
            PELRIMEXProject objPELRIMEXProject = ServiceTypical.GetProject(this);
            if(null == objPELRIMEXProject)
            {
                objPELRIMEXProject = Project as PELRIMEXProject;
            }

            // New collections are created on each call, so after a reload bindings must be
            // notified about Items and ItemsGroup to pick up the replaced instances.
            _lstProducts = new ObservableCollection<PELRIMEXProduct>(objPELRIMEXProject.GetProducts().ToList<PELRIMEXProduct>());
            _lstProductsGroup = new ObservableCollection<PELRIMEXProductGrouped>(objPELRIMEXProject.GetProductsGrouped().ToList<PELRIMEXProductGrouped>());
            // With no thumbnail the preview field is left as it was, so a reload keeps any image
            // loaded earlier.
            if (null != Thumbnail)
            {
                _objPreviewImage = ServiceTypical.GetThumbnail(Thumbnail);
            }
        }

        #endregion

        #region METHODS

        public PELRIMEXProject GetPELRIMEXProject()
        {
            // Asks the service each time and, unlike InitializeAttributes, has no fallback to
            // Project, so it returns whatever the service returns, null included.
            return ServiceTypical.GetProject(this);
        }
        
        public void FireAllPropertiesChanged()
        {            
            // Reloads before notifying, so handlers that read Items, ItemsGroup or PreviewImage
            // see the fresh values.
            InitializeAttributes();
            // Reflection covers every public property of the runtime type, inherited ones
            // included, so added properties are notified without editing this loop.
            foreach (System.Reflection.PropertyInfo objPI in GetType().GetProperties())
            {
                FirePropertyChanged(objPI.Name);
            }
        }     

        #endregion

        #region ATRIBUTES

        public ObservableCollection<PELRIMEXProduct> Items
        {
            get
            {
                return _lstProducts;
            }
        }

        public ObservableCollection<PELRIMEXProductGrouped> ItemsGroup
        {
            get
            {
                return _lstProductsGroup;
            }
        }

        public BitmapImage PreviewImage
        {
            get
            {
                return _objPreviewImage;
            }
        }

        /// <summary>
        /// Hides the base Group with new, so only assignments made through a ModelLocalTypical
        /// reference go through the service and raise the event.
        /// </summary>
        public new ALocalTypicalGroup Group
        {
            get
            {       
                return base.Group;
            }
            set
            {
                // With no current group, any non-null group is applied.
                if (null == value || (null != Group && Group.Number.Equals(value.Number, StringComparison.InvariantCultureIgnoreCase)))
                {
                    return;
                }

                // The setter never writes base.Group itself; the getter shows the new group only
                // if the service has updated it.
                ServiceManager.Current.LocalTypicalServices.ChangeGroupFromTypical(this, value);

                FirePropertyChanged("Group");
            }
        }

        public bool IsChecked
        {
            get
            {
                return _bIsChecked;
            }
            set
            {
                // Repeated assignments of the same value return early and raise no event.
                if (_bIsChecked == value)
                {
                    return;
                }

                _bIsChecked = value;
                FirePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Joins product ids with ", " and trims the trailing separator, e.g. "A1, B2, "
        /// becomes "A1, B2"; with no products it is empty.
        /// </summary>
        public string ItemsId
        {
            get
            {
                string sIds = string.Empty;
                foreach (PELRIMEXProduct objItem in Items)
                {
                    sIds += objItem.Id + ", ";
                }
                if (sIds.Length > 2)
                {
                    sIds = sIds.Substring(0, sIds.Length - 2);
                }
                return sIds;
            }
        }

        public string TypicalType
        {
            get
            {
                return CONST_S_MODEL_TYPICAL_TYPE;
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;        
        
        /// <summary>
        /// Property names are passed as strings, so renaming a property means updating the strings
        /// at each call site.
        /// </summary>
        protected void FirePropertyChanged(string sPropertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }

        #endregion
    }
}
