/*
 * A wizard page view model for the roof surface with its runoff coefficient, and for the gutter
 * spacing and corner shape, all stored in the shared OFCRainwaterOutput. The constructor loads a
 * map of runoff coefficients keyed by surface type. Choosing a surface puts that map entry on the
 * output and refreshes the coefficient bounds, the coefficient value and the throughput. The
 * paired boolean properties act as radio groups that set the gutter distance and corner type.
 * CheckMessage always passes, so this page never blocks Next.
 */
using PELRIMEX.MEP.Interface.Calculation.Rainwater.Model;
using PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater.ViewModel
{
    public class RainwaterWizardThroughputPageVM : RainwaterWizardPageBaseVM
    {
        #region FIELDS
        /// <summary>
        /// Each page instance loads this map once in its constructor, and the SurfaceType setter
        /// uses it to look up surface types.
        /// </summary>
        private Dictionary<OFCSurfaceType, OFCRunoffCoefficient> _dicRunoffCoefficients;
        #endregion // FIELDS

        #region CONSTRUCTOR

        public RainwaterWizardThroughputPageVM(RainwaterRunMode eMode, OFCRainwaterOutput oRainwaterOutput) 
			: base(eMode, oRainwaterOutput)
		{
			_dicRunoffCoefficients = OFCRainwaterDataParser.ParseRunoffCoefficients();
        }
        #endregion // CONSTRUCTOR

        #region VIEWMODEL INPUT PROPERTIES

        #region SECTION 1 : ROOF CHARACTERISTICS

        public OFCSurfaceType SurfaceType
        {
            get 
			{
				// When no coefficient has been chosen yet, the first non-null entry in the map's
				// enumeration order becomes the default, and its type is returned.
				if (RainwaterOutput.RunoffCoefficient == null)
				{
					RainwaterOutput.RunoffCoefficient = _dicRunoffCoefficients.Values.ToList().Find(x => x != null);
				}
				return RainwaterOutput.RunoffCoefficient.Type; 
			}
            set
            {
                // A surface type missing from the map is ignored, and no notifications are raised.
                if (_dicRunoffCoefficients.ContainsKey(value))
                {
                    RainwaterOutput.RunoffCoefficient = _dicRunoffCoefficients[value];
                    OnPropertyChanged("RunoffCoefficient");
                    OnPropertyChanged("RunoffCoefficientMin");
                    OnPropertyChanged("RunoffCoefficientMax");
                    OnPropertyChanged("RunoffCoefficientValue");
                    OnPropertyChanged("Throughput");
                }
            }
        }
		private OFCRunoffCoefficient RunoffCoefficient
		{
			get
			{
				if (RainwaterOutput.RunoffCoefficient == null)
				{
					// Reading SurfaceType already fills a missing coefficient, so this lookup
					// stores the same default entry again.
					RainwaterOutput.RunoffCoefficient = _dicRunoffCoefficients[this.SurfaceType];
				}
				return RainwaterOutput.RunoffCoefficient;
			}
			set { RainwaterOutput.RunoffCoefficient = value; }
		}
        public Double RunoffCoefficientMin
        {
            get 
			{
                // The bounds are rounded half to even for display, so 0.125 becomes 0.12 and 0.375
                // becomes 0.38.
                return Math.Round(RunoffCoefficient.MinValue, 2, MidpointRounding.ToEven); 
			}
        }
        public Double RunoffCoefficientMax
        {
            get 
			{
                return Math.Round(RunoffCoefficient.MaxValue, 2, MidpointRounding.ToEven); 
			}
        }
        public Double RunoffCoefficientValue
        {
            get 
			{
                // This reads the output directly, so it relies on a coefficient having been set
                // already, either through SurfaceType or RunoffCoefficient.
                return Math.Round(RainwaterOutput.RunoffCoefficient.Value, 2, MidpointRounding.ToEven); 
			}
            set
            {
                // The value is stored rounded, so the model and the view hold the same two-decimal
                // number.
                RainwaterOutput.RunoffCoefficient.Value = Math.Round(value, 2, MidpointRounding.ToEven);
                OnPropertyChanged("Throughput");
            }
        }

        #endregion // SECTION 1 : ROOF CHARACTERISTICS

        #region SECTION 2 : GUTTER CHARACTERISTICS

        /// <summary>
        /// This and the two properties after it form one radio group. Only the true value from the
        /// newly checked button is acted on.
        /// </summary>
        public Boolean IsGutterDistLessThan2M
        {
            get { return (RainwaterOutput.Gutter.Distance == OFCGutterDistance.LESS_THAN_2M); }
            set 
			{
                if (value == true)
                {
                    RainwaterOutput.Gutter.Distance = OFCGutterDistance.LESS_THAN_2M;
                    GutterDistanceChange();
                }
            }
        }

        public Boolean IsGutterDistBetween2And4M
        {
            get { return (RainwaterOutput.Gutter.Distance == OFCGutterDistance.BETWEEN_2_AND_4M); }
            set
            {
                if (value == true)
                {
                    RainwaterOutput.Gutter.Distance = OFCGutterDistance.BETWEEN_2_AND_4M;
                    GutterDistanceChange();
                }
            }
        }

        public Boolean IsGutterDistMoreThan4M
        {
            get { return (RainwaterOutput.Gutter.Distance == OFCGutterDistance.MORE_THAN_4M); }
            set
            {
                if (value == true)
                {
                    RainwaterOutput.Gutter.Distance = OFCGutterDistance.MORE_THAN_4M;
                    GutterDistanceChange();
                }
            }
        }

        /// <summary>
        /// This and IsGutterDistCornerRounded form a two-button group, handled in the same way as
        /// the distance group.
        /// </summary>
        public Boolean IsGutterDistCornerAngled
        {
            get { return (RainwaterOutput.Gutter.CurveType == OFCGutterCurveType.ANGLED_CORNER); }
            set 
			{
                if (value == true)
                {
                    RainwaterOutput.Gutter.CurveType = OFCGutterCurveType.ANGLED_CORNER;
                    GutterCornerChange();
                }
            }
        }

        public Boolean IsGutterDistCornerRounded
        {
            get { return (RainwaterOutput.Gutter.CurveType == OFCGutterCurveType.ROUNDED_CORNER); }
            set
            {
                if (value == true)
                {
                    RainwaterOutput.Gutter.CurveType = OFCGutterCurveType.ROUNDED_CORNER;
                    GutterCornerChange();
                }
            }
        }

        public Double Throughput
        {
            get 
			{
                return Math.Round(RainwaterOutput.Throughput, 2, MidpointRounding.ToEven); 
			}
        }
        #endregion // SECTION 2 : GUTTER CHARACTERISTICS
        #endregion // VIEWMODEL INPUT PROPERTIES

        #region PRIVATE HELPERS

        /// <summary>
        /// Every distance flag is refreshed because a single setter changes the answer of all
        /// three.
        /// </summary>
        private void GutterDistanceChange()
        {
            OnPropertyChanged("IsGutterDistLessThan2M");
            OnPropertyChanged("IsGutterDistBetween2And4M");
            OnPropertyChanged("IsGutterDistMoreThan4M");
            OnPropertyChanged("Throughput");
        }
        private void GutterCornerChange()
        {
            OnPropertyChanged("IsGutterDistCornerAngled");
            OnPropertyChanged("IsGutterDistCornerRounded");
            OnPropertyChanged("Throughput");
        }
        #endregion // PRIVATE HELPERS

        #region RainwaterWizardPageBaseVM OVERRIDES

        public override string DisplayName
        {
            get { return Properties.Resources.txtRWThroughputDisplayName; }
        }

        #endregion // RainwaterWizardPageBaseVM OVERRIDES

        #region CHECK MESSAGE
        /// <summary>
        /// This page has no validation, so MoveToNextPage always moves past it.
        /// </summary>
        internal override bool CheckMessage()
        {
            return true;
        }
        #endregion // CHECK MESSAGE
    }
}
