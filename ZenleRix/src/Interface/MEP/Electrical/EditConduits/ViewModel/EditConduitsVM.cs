/*
 * Wraps an OFCElectricalEditConduits model built from the conduit ID groups and minimum diameters
 * passed in. It lets the dialog tick or untick every diameter entry at once by setting IsSelect on
 * each entry.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using ZenleRix.MEP.Electrical;
using ZenleRix.MEP.Electrical.Model;

namespace ZenleRix.Interface.MEP.Electrical.EditConduits.ViewModel
{
    public class EditConduitsVM
    {
        #region Fields

        private OFCElectricalEditConduits _editConduits;

        #endregion
         
        #region Constructors

        public EditConduitsVM(IDictionary<String, ObjectIdCollection> dicConduitsByDiameter, IDictionary<String, double> dicMinDiameterConduit)
        {
            // Both dictionaries go to the model unchanged; the dialog later looks up IDs and
            // minimums through it.
            _editConduits = new OFCElectricalEditConduits(dicConduitsByDiameter, dicMinDiameterConduit);
        }
                 
        #endregion

        #region Properties

        /// <summary>
        /// The dialog reads its options and ID groups through this property, so replacing the model
        /// changes what the dialog's getters return.
        /// </summary>
        public OFCElectricalEditConduits EditConduits
        {
            get { return _editConduits; }
            set { _editConduits = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Load all conduits by diameter
        /// </summary>
        public void LoadAllConduitsByDiameter()
        {
            foreach (OFCElectricalEditConduitsSelectItem curInfo in this.EditConduits.ConduitsByDiameterInfo)
            {
                // IsSelect is changed on each existing entry in place; the list itself is not
                // rebuilt.
                curInfo.IsSelect = true;
            }
        }

        /// <summary>
        /// Clean all conduits by diameter
        /// </summary>
        public void CleanConduitsByDiameter()
        {
            foreach (OFCElectricalEditConduitsSelectItem curInfo in this.EditConduits.ConduitsByDiameterInfo)
            {
                curInfo.IsSelect = false;
            }
        }

        public void loadVisibs()
        {
        }
        #endregion
    }
}
