/*
 * A wizard page view model that binds the gutter, horizontal conductor and vertical conductor
 * settings straight into the OFCRainwaterOutput it shares with the other wizard pages. Setters
 * write into the output model and then raise PropertyChanged for the read-only values that depend
 * on them, so the view reads those values again from the model. Numeric values are rounded to two
 * decimals with banker's rounding. CheckMessage runs before the main window leaves this page: it
 * compares the gutter and horizontal conductor throughputs against the area throughput and shows
 * one error box that lists every failed check.
 */
using PELRIMEX.Common.Interface.General.Command;
using PELRIMEX.MEP.Interface.Calculation.Rainwater.Model;
using System;
using System.Windows;

namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater.ViewModel
{
    public class RainwaterWizardGutterDefinitionPageVM : RainwaterWizardPageBaseVM
    {
        #region CONSTRUCTOR

        public RainwaterWizardGutterDefinitionPageVM(RainwaterRunMode eMode, OFCRainwaterOutput oRainwaterOutput)
			: base(eMode, oRainwaterOutput)
		{

        }
        #endregion // CONSTRUCTOR

        #region VIEWMODEL INPUT PROPERTIES

        #region SECTION 1 : COUNTERDRAINAGE GUTTERS

        /// <summary>
        /// This and IsSemicircularType back a pair of radio buttons. A false value is ignored,
        /// because unchecking one button comes with checking the other, and GutterTypeChange
        /// refreshes both flags.
        /// </summary>
        public Boolean IsRectangularType
        {
            get { return (RainwaterOutput.Gutter.Type == OFCGutterType.RECTANGULAR); }
            set 
			{
                if (value == true)
                {
                    RainwaterOutput.Gutter.Type = OFCGutterType.RECTANGULAR;
                    GutterTypeChange();
                }
            }
        }

        public Boolean IsSemicircularType
        {
            get { return (RainwaterOutput.Gutter.Type == OFCGutterType.SEMICIRCULAR); }
            set 
			{
                if (value == true)
                {
                    RainwaterOutput.Gutter.Type = OFCGutterType.SEMICIRCULAR;
                    GutterTypeChange();
                }
            }
        }
        public Double Height
        {
            get 
			{
                // MidpointRounding.ToEven sends exact halves to the even digit, so 0.125 shows as
                // 0.12 and 0.375 as 0.38.
                return Math.Round(RainwaterOutput.Gutter.Height, 2, MidpointRounding.ToEven); 
			}
            set
            {
                RainwaterOutput.Gutter.Height = Math.Round(value, 2, MidpointRounding.ToEven);
                // The throughput and vertical diameter are read from the model, so they are
                // announced after each size change to make the view read them again.
                OnPropertyChanged("GutterThroughput");
                OnPropertyChanged("VerticalConductorDiameter");
            }
        }
        public Double Width
        {
            get 
			{
                return Math.Round(RainwaterOutput.Gutter.Width, 2, MidpointRounding.ToEven); 
			}
            set
            {
                RainwaterOutput.Gutter.Width = Math.Round(value, 2, MidpointRounding.ToEven);
                OnPropertyChanged("GutterThroughput");
                OnPropertyChanged("VerticalConductorDiameter");
            }
        }
        public OFCSemicircularGutterDiameter Diameter
        {
            get 
			{
                return RainwaterOutput.Gutter.Diameter; 
			}
            set
            {
                RainwaterOutput.Gutter.Diameter = value;
                OnPropertyChanged("GutterThroughput");
                OnPropertyChanged("VerticalConductorDiameter");
            }
        }
        public OFCGutterSlope Slope
        {
            get 
			{
                return RainwaterOutput.Gutter.Slope; 
			}
            set
            {
                RainwaterOutput.Gutter.Slope = value;
                OnPropertyChanged("GutterThroughput");
                OnPropertyChanged("VerticalConductorDiameter");
            }
        }
        /// <summary>
        /// This is the output's overall throughput, and it is the value both checks in CheckMessage
        /// compare against. It has no setter on this page.
        /// </summary>
        public Double AreaThroughput
        {
            get 
			{
                return Math.Round(RainwaterOutput.Throughput, 2, MidpointRounding.ToEven); 
			}
        }
        public Double GutterThroughput
        {
            get 
			{
                return Math.Round(RainwaterOutput.Gutter.Throughput, 2, MidpointRounding.ToEven); 
			}
        }
        #endregion // SECTION 1 : COUNTERDRAINAGE GUTTERS

        #region SECTION 2 : HORIZONTAL CONDUCTOR

        public OFCConductorHorizontalSlope HorizontalSlope
        {
            get { return RainwaterOutput.Conductor.HorizontalSlope; }
            set
            {
                RainwaterOutput.Conductor.HorizontalSlope = value;
                OnPropertyChanged("HorizontalConductorThroughput");
            }
        }
        public OFCConductorHorizontalDiameter HorizontalDiameter
        {
            get { return RainwaterOutput.Conductor.HorizontalDiameter; }
            set 
			{
                RainwaterOutput.Conductor.HorizontalDiameter = value;
                OnPropertyChanged("HorizontalConductorThroughput");
            }
        }
        public Double HorizontalConductorThroughput
        {
            get 
			{
                return Math.Round(RainwaterOutput.Conductor.HorizontalThroughput, 2, MidpointRounding.ToEven); 
			}
        }

        #endregion // SECTION 2 : HORIZONTAL CONDUCTOR

        #region SECTION 3 : VERTICAL CONDUCTOR
        public OFCConductorVerticalEdgeModel VerticalEdgeModel
        {
            get { return RainwaterOutput.Conductor.VerticalEdgeModel; }
            set 
			{
                RainwaterOutput.Conductor.VerticalEdgeModel = value;
                OnPropertyChanged("VerticalConductorDiameter");
            }
        }
        public Double VerticalConductorLenght
        {
            get 
			{
                return Math.Round(RainwaterOutput.Conductor.VerticalLength, 2, MidpointRounding.ToEven); 
			}
            set
            {
                // A negative length is dropped without a message. An accepted value is stored
                // unrounded, and only the getter rounds it.
                if (value >= 0)
                    RainwaterOutput.Conductor.VerticalLength = value;
                // The notification is raised even when the value was rejected.
                OnPropertyChanged("VerticalConductorDiameter");
            }
        }
        public Double VerticalConductorDiameter
        {
            get 
			{ 
				return Math.Round(RainwaterOutput.Conductor.VerticalDiameter, 2, MidpointRounding.ToEven); 
			}
        }
        #endregion // SECTION 3 : VERTICAL CONDUCTOR
        #endregion // VIEWMODEL INPUT PROPERTIES

        #region PRIVATE HELPERS

        /// <summary>
        /// One radio setter changes the type seen by both flags, so both are refreshed along with
        /// the diameter that depends on the type.
        /// </summary>
        private void GutterTypeChange()
        {
            OnPropertyChanged("IsRectangularType");
            OnPropertyChanged("IsSemicircularType");
            OnPropertyChanged("VerticalConductorDiameter");
        }
        #endregion // PRIVATE HELPERS

        #region RainwaterWizardPageBaseVM OVERRIDES

        public override string DisplayName
        {
            get { return Properties.Resources.txtRWGutterDefinition; }
        }

        #endregion // RainwaterWizardPageBaseVM OVERRIDES

        #region CHECK MESSAGE
        /// <summary>
        /// Both comparisons use the rounded property values. For example, a gutter throughput of
        /// 2.5 against an area throughput of 3 fails the first check.
        /// </summary>
        internal override bool CheckMessage()
        {
            Boolean isValid = true;
            // The message starts with the header and a line break; each failed check adds a "\n-
            // item" line.
            String msg = PELRIMEX.MEP.Interface.Properties.Resources.txtRWErrorMsg + "\n";
            if (GutterThroughput < AreaThroughput)
            {
                msg = msg + "\n- " + PELRIMEX.MEP.Interface.Properties.Resources.txtRWGuterArea;
                isValid = false;
            }
            if (HorizontalConductorThroughput < AreaThroughput)
            {
                // A semicolon separates the second item only when the first check already failed.
                // Failing both checks gives "header\n\n- gutter;\n- conductor."
                if (!isValid)
                {
                    msg += ";";
                }
                msg = msg + "\n- " + PELRIMEX.MEP.Interface.Properties.Resources.txtRWConductorArea;
                isValid = false;
            }
            // The period is appended in every case, but the text is shown only when a check
            // failed.
            msg += ".";
            if (!isValid)
            {
                // The box is modal, and the false return that follows keeps the main window on
                // this page.
                MessageBox.Show(msg, PELRIMEX.MEP.Interface.Properties.Resources.msgTitleError, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return isValid;
        }
        #endregion // CHECK MESSAGE
    }
}
