/*
 * Presents a product classification model as a tree node; the two constructors differ only in the
 * parent node given to the base, and child nodes are created when the base calls LoadChildren.
 * Data reads, including the graphics lists, pass straight through to the wrapped model and its
 * caches. Selecting a node records its location, author, library and classification numbers
 * through the registry service.
 */
namespace PELRIMEX.Common.Interface.Models
{
    using PELRIMEX.Common.Interface.Classes;
    using PELRIMEX.Common.Interface.Services;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    public class ViewModelProductClassification : TreeViewItemViewModel
    {
        private ModelProductClassification _objProductClassification;

        private ViewModelLibrary _objParentLibrary;

        /// <summary>
        /// Root constructor passes no parent node; whether the node can expand comes from
        /// HasChildren, which reads the entity's child count without building child models.
        /// </summary>
        public ViewModelProductClassification(ViewModelLibrary objParentLibrary, ModelProductClassification objProductClassification)
            : base(null, objProductClassification.HasChildren)
        {
            _objProductClassification = objProductClassification;
            _objParentLibrary = objParentLibrary;
        }

        public ViewModelProductClassification(ViewModelLibrary objParentLibrary, ViewModelProductClassification objParent, ModelProductClassification objProductClassification)
            : base(objParent, objProductClassification.HasChildren)
        {
            _objProductClassification = objProductClassification;
            _objParentLibrary = objParentLibrary;
        }

        /// <summary>
        /// Clears every cache in the wrapped model, including its child models, so the next
        /// LoadChildren wraps new child models rather than the reused ones.
        /// </summary>
        public override void DoClear()
        {
            _objProductClassification.Clear();
        }

        protected override void LoadChildren()
        {
            // Clearing first keeps repeated loads from adding duplicate nodes. Child nodes are new
            // each time, but the child models come from the model's cached collection, so their
            // loaded lists survive unless DoClear ran.
            base.Children.Clear();
            _objProductClassification.ProductClassifications.ToList().ForEach(objProductClassification =>
            {
                // Every child keeps the same parent library as this node and takes this node as
                // its parent.
                base.Children.Add(new ViewModelProductClassification(_objParentLibrary, this, objProductClassification));
            });
        }

        protected override void SelectedChanged(bool bNewValue)
        {
            // Only selection is recorded; deselecting changes nothing.
            if (!bNewValue) return;
            // Location, author and library numbers are all read through the model's library,
            // followed by this node's own classification number.
            ServiceRegistryCommon.SetLastSelectedLocation(_objProductClassification.Library.Location.Number);
            ServiceRegistryCommon.SetLastSelectedAuthor(_objProductClassification.Library.Author.Number);
            ServiceRegistryCommon.SetLastSelectedLibrary(_objProductClassification.Library.Number);
            ServiceRegistryCommon.SetLastSelectedProductClassification(this.Number);
        }

        /// <summary>
        /// Passes the flags through, so the combined list is cached per model, not per node, and
        /// nodes sharing a model share it.
        /// </summary>
        public List<AModelProductGraphic> GetProductAllGraphics(DisplayGraphicType enumDisplayGraphicTypes)
        {
            return _objProductClassification.GetProductAllGraphics(enumDisplayGraphicTypes);
        }

        public ViewModelLibrary ParentLibrary
        {
            get { return _objParentLibrary; }
        }

        public string Number
        {
            get { return _objProductClassification.Number; }
        }

        public string Name
        {
            get { return _objProductClassification.Name; }
        }

        /// <summary>
        /// These properties return the model's cached list instances, so changes to a returned list
        /// change the model's cache.
        /// </summary>
        public List<ModelProduct> Products
        {
            get { return _objProductClassification.Products; }
        }

        public List<AModelProductGraphic> ProductEmptyGraphics
        {
            get { return _objProductClassification.ProductEmptyGraphics; }
        }

        public List<AModelProductGraphic> ProductRFAGraphics
        {
            get { return _objProductClassification.ProductRFAGraphics; }
        }

        public List<AModelProductGraphic> ProductRVTGraphics
        {
            get { return _objProductClassification.ProductRVTGraphics; }
        }

        public List<AModelProductGraphic> ProductRevitGraphics
        {
            get { return _objProductClassification.ProductRevitGraphics; }
        }

        public List<AModelProductGraphic> ProductDWG2DGraphics
        {
            get { return _objProductClassification.ProductDWG2DGraphics; }
        }

        public List<AModelProductGraphic> ProductDWG3DGraphics
        {
            get { return _objProductClassification.ProductDWG3DGraphics; }
        }

        public List<AModelProductGraphic> ProductDWG2D3DGraphics
        {
            get { return _objProductClassification.ProductDWG2D3DGraphics; }
        }

        public List<AModelProductGraphic> ProductTypicalGraphics
        {
            get { return _objProductClassification.ProductTypicalGraphics; }
        }
    }
}
