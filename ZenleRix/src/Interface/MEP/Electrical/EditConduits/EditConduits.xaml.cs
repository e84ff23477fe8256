/*
 * Runs the modal dialog for editing conduits chosen by diameter. Its view model is built from
 * groups of conduit IDs keyed by string and from minimum diameters keyed by ID text, and the list
 * control shows one tickable item per diameter. On OK, the ticked items are expanded into AutoCAD
 * object IDs and sorted into collections for diameter change, rejected diameter change, unchanged
 * diameter, visibility change and general change, and then the dialog closes. The caller
 * afterwards reads those collections and the chosen diameter, symbology, visibility and wire
 * option through the public getters.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Autodesk.AutoCAD.DatabaseServices;
using PELRIMEX.Common.Interface;
using ZenleRix.Interface.MEP.Electrical.EditConduits.ViewModel;
using ZenleRix.Interface.Visib;
using ZenleRix.MEP.Electrical;
using ZenleRix.MEP.Electrical.Model;
using System.Collections.Generic;

namespace ZenleRix.Interface.MEP.Electrical.EditConduits
{
    public partial class EditConduits : Window
    {
        #region Fields

        private readonly EditConduitsVM _objEditConduitsViewModel;

        /// <summary>
        /// These are filled only by the OK handler; each pass clears its own collections first, so
        /// pressing OK again does not accumulate IDs.
        /// </summary>
        ObjectIdCollection _colIDsConduitsForChangeDiameter = null;
        ObjectIdCollection _colIDsConduitsDiameterNotModified = null;
        ObjectIdCollection _colIDsInvalidConduitsForChangeDiameter = null;
        ObjectIdCollection _colIDsConduitsForChangeVisibility = null;
        ObjectIdCollection _colIDsConduitsForChange = null;
        #endregion

        #region Construtors

        public EditConduits(IDictionary<String, ObjectIdCollection> dicConduitsByDiameter, IDictionary<String, double> dicMinDiameterConduit)
        {
            _objEditConduitsViewModel = new EditConduitsVM(dicConduitsByDiameter, dicMinDiameterConduit);
            this.DataContext = _objEditConduitsViewModel;

            this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            DialogAutoPositioner.AttachPositionerToWindow(this);


            // Created up front so the getters return empty collections rather than null when read
            // before OK or after a cancel.
            _colIDsConduitsForChangeDiameter = new ObjectIdCollection();
            _colIDsInvalidConduitsForChangeDiameter = new ObjectIdCollection();
            _colIDsConduitsDiameterNotModified = new ObjectIdCollection();
            _colIDsConduitsForChangeVisibility = new ObjectIdCollection();

            _colIDsConduitsForChange = new ObjectIdCollection();

            this.InitializeComponent();
        }
                 
        #endregion

        #region Methods

        public ObjectIdCollection GetIDsConduitsForChangeVisibility()
        {
            return _colIDsConduitsForChangeVisibility;
        }

        public ObjectId GetNewIDVisibility()
        {
            return _objEditConduitsViewModel.EditConduits.SelectedVisib.NODObjId;
        }

        public ObjectIdCollection GetIDsConduitsForChangeDiameter()
        {
            return _colIDsConduitsForChangeDiameter;
        }

        public ObjectIdCollection GetIDsInvalidConduitsForChangeDiameter()
        {
            return _colIDsInvalidConduitsForChangeDiameter;
        }

        public ObjectIdCollection GetIDsConduitsDiameterNotModified()
        {
            return _colIDsConduitsDiameterNotModified;
        }

        public ObjectIdCollection GetIDsConduitsForChange()
        {
            return _colIDsConduitsForChange;
        }

        public Boolean ClearWire()
        {
            return _objEditConduitsViewModel.EditConduits.ClearWire;
        }

        /// <summary>
        /// Commas become dots and the text is parsed with the invariant culture, so "25,4" and
        /// "25.4" both give 25.4 whatever the machine culture; text that is not a number throws
        /// FormatException.
        /// </summary>
        public double GetNewDiameter()
        {
            String strConvert = _objEditConduitsViewModel.EditConduits.SelectedNewDiameter.Replace(",", ".");
            return Convert.ToDouble(strConvert, CultureInfo.InvariantCulture);
        }

        public string GetNewNominalDiameter()
        {
            String strConvert = _objEditConduitsViewModel.EditConduits.SelectedNewDiameter.Replace(",", ".");
            double diameterValue = Convert.ToDouble(strConvert, CultureInfo.InvariantCulture);
            // Parses the value the same way as GetNewDiameter, then maps it to the service's
            // nominal text.
            return OFCElectricalService.GetNominalValueDiameterOfConduit(diameterValue);
        }

        public bool ApplyNewSymbology()
        {
            return _objEditConduitsViewModel.EditConduits.ApplyNewSymbology;
        }

        public String GetNewSymbology()
        {
            return _objEditConduitsViewModel.EditConduits.SelectedNewSymbology;
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Sorts the IDs of each ticked item by the new diameter. Nothing is collected unless
        /// ApplyNewDiameter is set and SelectedNewDiameter is a key of ConduitDiameters. If an
        /// item's nominal diameter equals the mapped target, all of its IDs go to the not-modified
        /// set. Otherwise each ID is checked against its minimum: with a new diameter of 25, a
        /// minimum of 32 is rejected, while a minimum of 20 or 25 is accepted. IDs with no minimum
        /// entry end up in no collection.
        /// </summary>
        private void ProcessesDiameter()
        {
            _colIDsConduitsForChangeDiameter.Clear();
            _colIDsInvalidConduitsForChangeDiameter.Clear();
            _colIDsConduitsDiameterNotModified.Clear();

            if (_objEditConduitsViewModel.EditConduits.ApplyNewDiameter)
            {
                String strConvert = _objEditConduitsViewModel.EditConduits.SelectedNewDiameter.Replace(",", ".");
                double dNewDiameter = Convert.ToDouble(strConvert, CultureInfo.InvariantCulture);

                // Each item is cast to OFCElectricalEditConduitsSelectItem, so the list control
                // must hold only that type.
                foreach (OFCElectricalEditConduitsSelectItem objCurSelect in lstConduitsView.Items)
                {
                    if (objCurSelect.IsSelect)
                    {
                        // Check if the selected diameter is in list of conduit diameters
                        // It might be that some diameters have conduits with split colors
                        if (_objEditConduitsViewModel.EditConduits.ConduitDiameters.ContainsKey(_objEditConduitsViewModel.EditConduits.SelectedNewDiameter))
                        {
                            // The target key maps to the text that each item's NominalDiameter is
                            // compared against.
                            String strCurDiameter = _objEditConduitsViewModel.EditConduits.ConduitDiameters[_objEditConduitsViewModel.EditConduits.SelectedNewDiameter];
                            ObjectIdCollection colCurIDs = _objEditConduitsViewModel.EditConduits.LoadCurrentIDsByDiameter(objCurSelect.NominalDiameter);

                            foreach (ObjectId objCurrentID in colCurIDs)
                            {
                                //make sure the diameter to change is diferent of the selected
                                if (objCurSelect.NominalDiameter.CompareTo(strCurDiameter) != 0)
                                {
                                    // Minimums are looked up by the text of OldIdPtr, so the
                                    // dictionary given to the constructor must use that same form
                                    // as its key.
                                    if (_objEditConduitsViewModel.EditConduits.MinDiameterConduit.ContainsKey(objCurrentID.OldIdPtr.ToString()))
                                    {
                                        double dCurrentMinDiameter = _objEditConduitsViewModel.EditConduits.MinDiameterConduit[objCurrentID.OldIdPtr.ToString()];

                                        if (dNewDiameter < dCurrentMinDiameter)
                                        {
                                            _colIDsInvalidConduitsForChangeDiameter.Add(objCurrentID);
                                        }
                                        else
                                        {
                                            _colIDsConduitsForChangeDiameter.Add(objCurrentID);
                                        }
                                    }
                                }
                                else
                                {
                                    _colIDsConduitsDiameterNotModified.Add(objCurrentID);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects every ID of each ticked item, but only when ApplyVisibility is set.
        /// </summary>
        private void ProcessesVisibility()
        {
            _colIDsConduitsForChangeVisibility.Clear();

            if (_objEditConduitsViewModel.EditConduits.ApplyVisibility)
            {
                foreach (OFCElectricalEditConduitsSelectItem objCurSelect in lstConduitsView.Items)
                {
                    if (objCurSelect.IsSelect)
                    {
                        ObjectIdCollection colCurIDs = _objEditConduitsViewModel.EditConduits.LoadCurrentIDsByDiameter(objCurSelect.NominalDiameter);

                        foreach (ObjectId objCurrentID in colCurIDs)
                        {
                            _colIDsConduitsForChangeVisibility.Add(objCurrentID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects every ID of each ticked item, whichever options are set.
        /// </summary>
        private void ProcessesSelection()
        {
            _colIDsConduitsForChange.Clear();

            foreach (OFCElectricalEditConduitsSelectItem objCurSelect in lstConduitsView.Items)
            {
                if (objCurSelect.IsSelect)
                {
                    ObjectIdCollection colCurIDs = _objEditConduitsViewModel.EditConduits.LoadCurrentIDsByDiameter(objCurSelect.NominalDiameter);

                    foreach (ObjectId objCurrentID in colCurIDs)
                    {
                        _colIDsConduitsForChange.Add(objCurrentID);
                    }
                }
            }
        }

        #endregion
         
        #region Event Handlers

        /// <summary>
        /// The three passes read the ticks and options before DialogResult closes the window, so
        /// the collections are complete when ShowDialog returns true.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
	    {
            this.ProcessesDiameter();
            this.ProcessesVisibility();
            this.ProcessesSelection();

            this.DialogResult = true;
	    }

        /// <summary>
        /// Ticks every diameter item; choosing the selection option clears all the ticks instead.
        /// </summary>
        private void RadioButton_Checked_All(object sender, RoutedEventArgs e)
        {
            _objEditConduitsViewModel.LoadAllConduitsByDiameter();
        }

        private void RadioButton_Checked_Selection(object sender, RoutedEventArgs e)
        {
            _objEditConduitsViewModel.CleanConduitsByDiameter();
        }

        private void btnEditVisility_Click(object sender, RoutedEventArgs e)
        {
            // Shown modally with this dialog as its owner, so loadVisibs runs only after the
            // visibility window has closed.
            VisibMainWindow selNW = new VisibMainWindow(false);
            selNW.Owner = Window.GetWindow(this);
            selNW.ShowDialog();

            _objEditConduitsViewModel.loadVisibs();
        }

        #endregion       

    }//end of class EditConduits
}//end of namespace ZenleRix.Interface.MEP.Electrical.EditConduits
