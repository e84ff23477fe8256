using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using PELRIMEX.Common.Interface.General.Command;
using PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model;
using PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model.Data;

namespace PELRIMEX.MEP.Interface.UInterfaces.HydraulicPump.ViewModel {
    /// <summary>
    ///     ViewModel de la ventana HeadLoss
    /// </summary>
    public class HydraulicPumpHeadLossWindowVM : INotifyPropertyChanged {
        #region Atributos
        private ICommand _cmdRequestClose;
        private ICommand _cmdRequestOK;
        private ICommand _cmdAdd;
        private ICommand _cmdDelete;

        private List<RichEnum<OFCFittingType>> _lstFittings;
        private OFCHeadLoss _oHeadLoss;
        
        private OFCFittingType _eFittingType;
        private int _iQuantity;
        private OFCFitting _oSelectedFitting; 
        #endregion

        #region Constructor
        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="oHeadLoss">Tramo seleccionado</param>
        public HydraulicPumpHeadLossWindowVM(OFCHeadLoss oHeadLoss) {
            // The head loss passed in is edited in place: adding or deleting fittings and setting
            // the length change this object directly, and closing with Cancel does not undo those
            // changes.
            _oHeadLoss = oHeadLoss;
            // The type and quantity chosen for the next fitting start at gradual expansion and 1
            // until the user picks other values.
            _lstFittings = OFCHydraulicPumpParser<OFCFittingType>.ParseFittings();
            _eFittingType = OFCFittingType.GRADUAL_EXPANSION;
            _iQuantity = 1;
            _oSelectedFitting = null;
        } 
        #endregion


        #region Propiedades

        /// <summary>
        ///     Tipos de accesorios
        /// </summary>
        public List<RichEnum<OFCFittingType>> Fittings {
            get { return _lstFittings; }
            set { _lstFittings = value; }
        }

        /// <summary>
        ///     Linea
        /// </summary>
        public OFCHeadLoss HeadLoss {
            get { return _oHeadLoss; }
            set { _oHeadLoss = value; }
        }

        /// <summary>
        ///     Colección de accesorios de la línea
        /// </summary>
        public ObservableCollection<OFCFitting> HeadLossFittings {
            // Each read builds a new collection from the fittings list, so the view must be told
            // through HeadLossFittings whenever a fitting is added or removed; changes made to the
            // returned collection do not reach the head loss.
            get { return new ObservableCollection<OFCFitting>(_oHeadLoss.Fittings.ToList()); }
            set {
                _oHeadLoss.Fittings = new List<OFCFitting>(value);
                FirePropertyChanged("HeadLossFittings");
            }
        }


        /// <summary>
        ///     Tipo de accesorio
        /// </summary>
        public OFCFittingType FittingType {
            get { return _eFittingType; }
            set {
                // The value is only stored if its name matches an entry in Fittings; a type with
                // no matching entry makes Find return null and the .Type access throws.
                _eFittingType =
                    _lstFittings.Find(x => x.Name == RichEnum<OFCFittingType>.GetName(value))
                        .Type;
            }
        }

        /// <summary>
        ///     longitud de la línea
        /// </summary>
        public double HeadLossLength {
            // Shown rounded to 2 decimals with banker's rounding, e.g. 2.345 becomes 2.34, while
            // the stored length keeps full precision.
            get { return Math.Round(HeadLoss.Length, 2, MidpointRounding.ToEven); }
            set {
                HeadLoss.Length = value;
                // The length feeds all three head-loss values, so each of them is notified again.
                FirePropertyChanged("DeltaLine");
                FirePropertyChanged("DeltaTwoLine");
                FirePropertyChanged("Delta");
            }
        }

        /// <summary>
        ///     Cantidad en PropertyWindow
        /// </summary>
        public int Quantity {
            get { return _iQuantity; }
            set {
                _iQuantity = value;
                // Quantity only affects the next fitting to be added; the deltas are refreshed
                // anyway so bound values stay consistent.
                DeltaChanged();
            }
        }

        /// <summary>
        ///     Valor de delta
        /// </summary>
        public double Delta {
            // Rounded to 4 decimals with banker's rounding, e.g. 0.12345 becomes 0.1234.
            get { return Math.Round(HeadLoss.Delta, 4, MidpointRounding.ToEven); }
        }

        /// <summary>
        ///     Letra de delta
        /// </summary>
        public string DeltaSymbol {
            get { return ("∆h" + HeadLoss.DeltaLetter); }
        }

        /// <summary>
        ///     Valor de delta que aparece en la línea
        /// </summary>
        public double DeltaLine {
            get { return Math.Round(HeadLoss.DeltaLine, 4, MidpointRounding.ToEven); }
        }

        /// <summary>
        ///     Letra de delta que aparece en la línea
        /// </summary>
        public string DeltaSymbolLine {
            get { return ("∆h\'" + HeadLoss.DeltaLetter); }
        }

        /// <summary>
        ///     Valor de delta que aparece en la segunda línea
        /// </summary>
        public double DeltaTwoLine {
            get { return Math.Round(HeadLoss.DeltaTwoLine, 4, MidpointRounding.ToEven); }
        }

        /// <summary>
        ///     Letra de delta de la segunda línea
        /// </summary>
        public string DeltaSymbolTwoLine {
            get { return ("∆h\'\'" + HeadLoss.DeltaLetter); }
        }

        public OFCFitting SelectedFitting {
            get { return _oSelectedFitting; }
            set { _oSelectedFitting = value; }
        }
        #endregion

        #region Métodos
        /// <summary>
        ///     Propiedades que dependen del tipo, la cantidad o la longitud
        /// </summary>
        private void DeltaChanged() {
            OnPropertyChanged("Delta");
            OnPropertyChanged("DeltaLine");
            OnPropertyChanged("DeltaTwoLine");
        }
        #endregion
        #region Acciones

        /// <summary>
        ///     Cierra la ventana
        /// </summary>
        public event EventHandler RequestClose;

        public ICommand Close {
            get { return _cmdRequestClose ?? (_cmdRequestClose = new RelayCommand(Cancel)); }
        }

        /// <summary>
        ///     Cierra la ventana
        /// </summary>
        private void Cancel() {
            OnRequestClose();
        }

        /// <summary>
        ///     Cierra la ventana
        /// </summary>
        private void OnRequestClose() {
            var handler = RequestClose;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///     Cierra la ventana
        /// </summary>
        public event EventHandler RequestOK;

        public ICommand OK {
            get { return _cmdRequestOK ?? (_cmdRequestOK = new RelayCommand(Ok)); }
        }

        /// <summary>
        ///     Cierra la ventana
        /// </summary>
        private void Ok() {
            OnRequestOK();
        }

        /// <summary>
        ///     Salto para aceptar la ventana
        /// </summary>
        private void OnRequestOK() {
            var handler = RequestOK;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///     Comando para añadir
        /// </summary>
        public ICommand Add {
            get { return _cmdAdd ?? (_cmdAdd = new RelayCommand(DoAdd, CanAdd)); }
        }

        /// <summary>
        ///     PropertyWindow para añadir
        /// </summary>
        private void DoAdd() {
            RichEnum<OFCFittingType> oFittingSelected = null;
            oFittingSelected =
                _lstFittings.Find(x => x.Name == RichEnum<OFCFittingType>.GetName(FittingType));

            if (oFittingSelected != null) {
                var oNewFitting = new OFCFitting(oFittingSelected, Quantity);


                // IndexOf uses OFCFitting equality, so an existing entry counts as a match
                // according to however that type defines equality.
                int iPos = HeadLoss.Fittings.IndexOf(oNewFitting);
                if (iPos != -1) {
                    // A matching fitting is merged rather than duplicated: adding 2 to an existing
                    // 3 leaves a single entry with quantity 5.
                    oNewFitting.Quantity += HeadLoss.Fittings[iPos].Quantity;
                    HeadLoss.Fittings[iPos] = oNewFitting;
                }
                else {
                    HeadLoss.Fittings.Add(oNewFitting);
                }
            }
            // Notification is sent even when no fitting type matched and nothing was added.
            FirePropertyChanged("HeadLossFittings");
            FirePropertyChanged("DeltaLine");
            FirePropertyChanged("DeltaTwoLine");
            FirePropertyChanged("Delta");
        }

        /// <summary>
        ///     Comprueba si se puede añadir
        /// </summary>
        /// <returns>Cierto si se puede añadir</returns>
        private bool CanAdd() {
            return true;
        }

        /// <summary>
        ///     Comando para borrar
        /// </summary>
        public ICommand Delete {
            get { return _cmdDelete ?? (_cmdDelete = new RelayCommand(DoDelete, CanDelete)); }
        }

        /// <summary>
        ///     PropertyWindow para borrar
        /// </summary>
        private void DoDelete() {
            // CanDelete keeps this command disabled while SelectedFitting is null.
            HeadLoss.Fittings.Remove(SelectedFitting);
            FirePropertyChanged("HeadLossFittings");
            FirePropertyChanged("DeltaLine");
            FirePropertyChanged("DeltaTwoLine");
            FirePropertyChanged("Delta");
        }

        /// <summary>
        ///     Comprueba si se puede borrar
        /// </summary>
        /// <returns>Cierto si se puede borrar</returns>
        private bool CanDelete() {
            return SelectedFitting != null;
        } 
        #endregion
        #region NotifyProperties

        /// <summary>
        ///     Evento de PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Lanza evento de PropertyChanged
        /// </summary>
        /// <param name="propertyName">Nombre de la propiedad que cambió</param>
        protected virtual void OnPropertyChanged(string propertyName) {
            var handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        ///     Lanza evento de PropertyChanged para una propiedad en concreto
        /// </summary>
        /// <param name="propertyName">Nombre de la propiedad</param>
        public void FirePropertyChanged(string propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        } 
        #endregion
    }
}
