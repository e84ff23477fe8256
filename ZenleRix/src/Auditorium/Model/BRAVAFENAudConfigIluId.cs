/*
 * Holds editable identification settings (prefix, initial value and suffix for hall and for seat,
 * plus enum choices for side, alternation, numbering and distribution), and builds preview strings
 * from them. The string setters raise PropertyChanged for both the edited property and its
 * preview, so a bound view refreshes the example text, while the enum properties raise no
 * notification. A second class keeps a chair list and one chosen index, reporting that chair's
 * width and how the central-configuration widths of other chairs in the list differ from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Autodesk.AutoCAD.Geometry;

namespace ZenleRix.Auditorium.Model
{
    /// <summary>
    /// Nome majusculo para ser adicionado aos atributos dos Blocos
    /// </summary>
    public class BRAVAFENAudConfigIluId : INotifyPropertyChanged
    {
        private string _sHalIdPre;
        private string _sHalIdInitVal;
        private string _sHalIdSu;

        private string _sSeatIdPre;
        private string _sSeatIdInitVal;
        private string _sSeatIdSu;

        private CfgIluIdSide _enCfgSide;
        private CfgIluIdAlternate _enCfgAlternateLeft;
        private CfgIluIdAlternate _enCfgAlternateRight;
        private CfgIluIdUseNumb _enCfgUseNumb;
        private CfgIluIdDistrib _enCfgDistrib;

        #region Ctor' and Property
        /// <summary>
        /// Defaults give a hall preview of "Ex.: A" and a seat preview of "Ex.: 1", with side, both
        /// alternations and numbering set to All and distribution Left_To_Right.
        /// </summary>
        public BRAVAFENAudConfigIluId()
        {
            _sHalIdPre = "";
            _sHalIdInitVal = "A";
            _sHalIdSu = "";

            _sSeatIdPre = "";
            _sSeatIdInitVal = "1";
            _sSeatIdSu = "";


            _enCfgSide = CfgIluIdSide.All;
            _enCfgAlternateLeft = CfgIluIdAlternate.All;
            _enCfgAlternateRight = CfgIluIdAlternate.All;
            _enCfgUseNumb = CfgIluIdUseNumb.All;
            _enCfgDistrib = CfgIluIdDistrib.Left_To_Right;
        }

        /// <summary>
        /// Notifying IdentityExHalId as well is what updates the preview, since that property has
        /// no field and is only recomputed when a binding rereads it.
        /// </summary>
        public string HalIdPre { get { return _sHalIdPre; } set { _sHalIdPre = value; FirePropertyChanged("HalIdPre"); FirePropertyChanged("IdentityExHalId"); } }
        /// <summary>
        /// The value is upper-cased before storing, so "b" becomes "B"; a null value throws here
        /// before any notification.
        /// </summary>
        public string HalIdInitVal { get { return _sHalIdInitVal; } set { _sHalIdInitVal = value.ToUpper(); FirePropertyChanged("HalIdInitVal"); FirePropertyChanged("IdentityExHalId"); } }
        public string HalIdSu { get { return _sHalIdSu; } set { _sHalIdSu = value; FirePropertyChanged("HalIdSu"); FirePropertyChanged("IdentityExHalId"); } }

        public string SeatIdPre { get { return _sSeatIdPre; } set { _sSeatIdPre = value; FirePropertyChanged("SeatIdPre"); FirePropertyChanged("IdentityExSeatId"); } }
        public string SeatIdInitVal { get { return _sSeatIdInitVal; } set { _sSeatIdInitVal = value.ToUpper(); FirePropertyChanged("SeatIdInitVal"); FirePropertyChanged("IdentityExSeatId"); } }
        public string SeatIdSu { get { return _sSeatIdSu; } set { _sSeatIdSu = value; FirePropertyChanged("SeatIdSu"); FirePropertyChanged("IdentityExSeatId"); } }



        public CfgIluIdSide CfgSide { get { return _enCfgSide; } set { _enCfgSide = value; } }
        public CfgIluIdAlternate CfgAlternateLeft { get { return _enCfgAlternateLeft; } set { _enCfgAlternateLeft = value; } }
        public CfgIluIdAlternate CfgAlternateRight { get { return _enCfgAlternateRight; } set { _enCfgAlternateRight = value; } }
        public CfgIluIdUseNumb CfgUseNumb { get { return _enCfgUseNumb; } set { _enCfgUseNumb = value; } }
        public CfgIluIdDistrib CfgDistrib { get { return _enCfgDistrib; } set { _enCfgDistrib = value; } }

        /// <summary>
        /// Concatenates with no separator: prefix "S", initial "A", suffix "-" yields "Ex.: SA-".
        /// </summary>
        public string IdentityExHalId { get { return "Ex.: " + HalIdPre + HalIdInitVal + HalIdSu; } }
        public string IdentityExSeatId { get { return "Ex.: " + SeatIdPre + SeatIdInitVal + SeatIdSu; } }
        #endregion


        #region INotifyPropertyChanged
        // Register event handler to INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        // PropertyChangedEventHandler
        protected void FirePropertyChanged(string sPropertyName)
        {
            // The event is null while nothing is subscribed, so raising it unchecked would throw.
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }
        #endregion INotifyPropertyChanged
    }



    /// <summary>
    /// Determina a diferença entre duas cadeiras
    /// </summary>
    public class BRAVAFENAudChairDistr
    {
        private int _iIndexChair;
        private List<OFCAudChair> _lstDif;

        /// <summary>
        /// The list is stored by reference, so later changes to the caller's list are seen by every
        /// member here.
        /// </summary>
        public BRAVAFENAudChairDistr(int iIndexChair, List<OFCAudChair> lstDif)
        {
            _iIndexChair = iIndexChair;
            _lstDif = lstDif;
        }


        /// <summary>
        /// Retorno a diferença entre propria cadeira e a desejada através de seu indice
        /// </summary>
        public double DiferenceTo(int iIndex)
        {
            // An index at or past the end returns -1 instead of throwing; a negative index is not
            // caught and fails in the indexer.
            if (_lstDif.Count() <= iIndex)
            {
                return -1;
            }

            // Target width minus own width in the Central configuration: 55 against 50 gives 5, so
            // a positive result means the other chair is wider.
            return (_lstDif[iIndex].GetWidthConfig(ConfigPosition.Central) - _lstDif[_iIndexChair].GetWidthConfig(ConfigPosition.Central));
        }

        public int IndexChair { get { return _iIndexChair; } set { _iIndexChair = value; } }
        /// <summary>
        /// Reads ChairWidth, not the Central configuration width that DiferenceTo compares.
        /// </summary>
        public double Widht { get { return _lstDif[_iIndexChair].ChairWidth; } }
        public OFCAudChair objChair { get { return _lstDif[_iIndexChair]; } }
    }
}
