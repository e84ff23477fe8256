/*
 * Presents the prismatic septic-tank geometry of a SewageDisposalCalc to a WPF form as display
 * text, red or black text brushes, error markers and tooltips. Every member reads through
 * SepticTankPrismaticGeom, which on first access either reuses the geometry already on the
 * calculation or creates a new one, and then keeps it. Editable values are parsed from text in the
 * current UI culture, written to the model, and followed by one broad change notification. Values
 * such as Length, Height, RelationCL and the opening sizes are only displayed here. Each checked
 * item has a marker, tooltip and brush driven by the model's IsValid flag, and Check combines the
 * nine flags.
 */
using PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.MEP;

namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel
{
    /// <summary>
    /// Holds no validation logic of its own: every rule comes from an IsValid flag on the geometry
    /// model, and this class only maps those flags to WPF Visibility and Brush values for binding.
    /// </summary>
    public class SewageDisposalGeometryPrismaticVM : NotifyPropertyChangedBase
    {
        /// <summary>
        /// The calculation this view model edits; it supplies the existing geometry, the useful
        /// volume for the depth tooltip and the tank type that enables the chamber count.
        /// </summary>
        SewageDisposalCalc _objCalc;
        /// <summary>
        /// Cache filled on the first read of SepticTankPrismaticGeom; it stays null until then.
        /// </summary>
        SepticTankPrismaticGeometry _oSepticTankPrismaticGeometry;

        /// <summary>
        /// Only stores the calculation, so the geometry is not resolved until a binding or Check
        /// first reads SepticTankPrismaticGeom.
        /// </summary>
        public SewageDisposalGeometryPrismaticVM(SewageDisposalCalc objCalc)
        {
            _objCalc = objCalc;
        }

        /// <summary>
        /// Every other member goes through this getter, so whichever geometry it resolves first is
        /// used for the life of this view model.
        /// </summary>
        public SepticTankPrismaticGeometry SepticTankPrismaticGeom
        {
            get
            {
                // Resolution happens once; later changes to _objCalc.GeometrySewage are not picked
                // up because the cached instance is returned from then on.
                if (_oSepticTankPrismaticGeometry == null)
                {
                    // A geometry of another shape, or none, falls to the else branch and a fresh
                    // prismatic geometry is built from the calculation instead.
                    if (_objCalc.GeometrySewage is SepticTankPrismaticGeometry && _objCalc.GeometrySewage != null)
                    {
                        _oSepticTankPrismaticGeometry = _objCalc.GeometrySewage as SepticTankPrismaticGeometry;
                        // The reused geometry is linked to this calculation before use, so its
                        // calculations run against the same object this view model reads.
                        _oSepticTankPrismaticGeometry.SetObjCalc(_objCalc);
                    }
                    else
                        _oSepticTankPrismaticGeometry = new SepticTankPrismaticGeometry(_objCalc);
                }

                // Never returns null: one of the two branches above always assigns the cache.
                return _oSepticTankPrismaticGeometry;
            }
        }

        #region Dimensions

        #region Depth

        /// <summary>
        /// Bound as text so the user can type freely; the model value is WorkingHeight, displayed
        /// under the name Depth.
        /// </summary>
        public string Depth
        {
            // Shows two decimals in the UI culture, so a WorkingHeight of 1.5 appears as "1,50"
            // where the comma is the decimal separator.
            get { return SepticTankPrismaticGeom.WorkingHeight.ToString("F2", CultureInfo.CurrentUICulture); }
            set
            {
                double outVal = 0;
                // TryParse uses the current UI culture, the same one used for display, so the
                // decimal separator must match it. Text
                // that does not parse leaves the stored value unchanged, and the change
                // notification still fires so the box shows the last good value again.
                if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out outVal))
                {
                    SepticTankPrismaticGeom.WorkingHeight = outVal;
                }
                FireAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Hidden rather than Collapsed keeps the marker's layout space when the value is valid, so
        /// the form does not shift as errors come and go.
        /// </summary>
        public Visibility DepthVisib
        {
            get
            {
                if (!SepticTankPrismaticGeom.DepthIsValid)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// The message depends on the calculation's useful volume, not on the depth itself, so it
        /// names the range for the current tank size.
        /// </summary>
        public string DepthTooltip
        {
            get
            {
                // Scaled by 0.001 before comparing with the band limits; for example a
                // UsefulTotalVolume of 8000 gives 8.0 and selects the second message.
                double dUsefulVol = _objCalc.UsefulTotalVolume * 0.001;
                // The bands are closed on the upper edge: exactly 6.0 gives the first message and
                // exactly 10.0 the second.
                if (dUsefulVol <= 6)
                    return "O valor da profundidade tem que estar entre 1,2m e 2,2m";
                else if (dUsefulVol > 6 && dUsefulVol <= 10)
                    return "O valor da profundidade tem que estar entre 1,5m e 2,5m";
                if (dUsefulVol > 10)
                    return "O valor da profundidade tem que estar entre 1,8m e 2,8m";

                // The three comparisons cover every number, so only a NaN volume reaches the empty
                // string.
                return "";
            }
        }

        /// <summary>
        /// Red paired with the Visible marker and black with the Hidden one, both from the same
        /// DepthIsValid flag, so colour and marker always agree.
        /// </summary>
        public Brush DepthTextColor
        {
            get
            {

                if (!SepticTankPrismaticGeom.DepthIsValid)
                {
                    return Brushes.Red;
                }
                else
                {
                    return Brushes.Black;
                }
            }
        }


        #endregion

        #region Width

        /// <summary>
        /// Works like Depth: text in the UI culture, parse failures ignored, and the notification
        /// raised either way.
        /// </summary>
        public string Width
        {
            get { return SepticTankPrismaticGeom.Width.ToString("F2", CultureInfo.CurrentUICulture); }
            set
            {
                double outVal = 0;
                if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out outVal))
                {
                    SepticTankPrismaticGeom.Width = outVal;
                }
                FireAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Same marker rule as Depth, driven by WidthIsValid.
        /// </summary>
        public Visibility WidthVisib
        {
            get
            {
                if (!SepticTankPrismaticGeom.WidthIsValid)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Fixed text, unlike the depth tooltip, because the width rule here does not vary with
        /// volume.
        /// </summary>
        public string WidthTooltip
        {
            get { return "A largura tem que ser maior ou iqual a 0,80m"; }
        }

        public Brush WidthTextColor
        {
            get
            {

                if (!SepticTankPrismaticGeom.WidthIsValid)
                {
                    return Brushes.Red;
                }
                else
                {
                    return Brushes.Black;
                }
            }
        }

        #endregion

        #region Length

        /// <summary>
        /// Read-only with the unit appended; the user cannot set it here and it is read from the
        /// model on each access.
        /// </summary>
        public string Length
        {
            get { return SepticTankPrismaticGeom.Length.ToString("F2", CultureInfo.CurrentUICulture) + "m"; }
        }

        #endregion

        #region RelationCL

        /// <summary>
        /// Passed through as the model's own string with no formatting or unit, unlike the numeric
        /// displays.
        /// </summary>
        public string RelationCL
        {
            get { return SepticTankPrismaticGeom.RelationCL; }
        }

        /// <summary>
        /// Whether the ratio is acceptable is decided by the model's RelationCLIsValid flag; this
        /// property only maps that flag to a visibility.
        /// </summary>
        public Visibility RelationCLVisib
        {
            get
            {
                if (!SepticTankPrismaticGeom.RelationCLIsValid)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Hidden;
                }
            }
        }

        public string RelationCLTooltip
        {
            get { return "A Relação C/L tem que estar entre 2 e 4"; }
        }

        public Brush RelationCLTextColor
        {
            get
            {

                if (!SepticTankPrismaticGeom.RelationCLIsValid)
                {
                    return Brushes.Red;
                }
                else
                {
                    return Brushes.Black;
                }
            }
        }

        #endregion

        #region MeasureA

        /// <summary>
        /// Parsed and stored like Width; a failed parse keeps the previous MeasureA value.
        /// </summary>
        public string MeasureA
        {
            get { return SepticTankPrismaticGeom.MeasureA.ToString("F2", CultureInfo.CurrentUICulture); }
            set
            {
                double outVal = 0;
                if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out outVal))
                {
                    SepticTankPrismaticGeom.MeasureA = outVal;
                }
                FireAllPropertiesChanged();
            }
        }

        public Visibility MeasureAVisib
        {
            get
            {
                if (!SepticTankPrismaticGeom.MeasureAIsValid)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Hidden;
                }
            }
        }

        public string MeasureATooltip
        {
            get { return "O valor da medida (a) tem que ser maior ou iqual a 0,05m"; }
        }

        public Brush MeasureATextColor
        {
            get
            {

                if (!SepticTankPrismaticGeom.MeasureAIsValid)
                {
                    return Brushes.Red;
                }
                else
                {
                    return Brushes.Black;
                }
            }
        }

        #endregion

        #region MeasureB

        /// <summary>
        /// Same parse-store-notify pattern as MeasureA, writing MeasureB.
        /// </summary>
        public string MeasureB
        {
            get { return SepticTankPrismaticGeom.MeasureB.ToString("F2", CultureInfo.CurrentUICulture); }
            set
            {
                double outVal = 0;
                if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out outVal))
                {
                    SepticTankPrismaticGeom.MeasureB = outVal;
                }
                FireAllPropertiesChanged();
            }
        }

        public Visibility MeasureBVisib
        {
            get
            {
                if (!SepticTankPrismaticGeom.MeasureBIsValid)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Hidden;
                }
            }
        }

        public string MeasureBTooltip
        {
            get { return "O valor da medida (b) tem que ser maior ou iqual a 0,05m"; }
        }

        public Brush MeasureBTextColor
        {
            get
            {

                if (!SepticTankPrismaticGeom.MeasureBIsValid)
                {
                    return Brushes.Red;
                }
                else
                {
                    return Brushes.Black;
                }
            }
        }

        #endregion

        #region Intake tube

        /// <summary>
        /// Editable like the other measures but has no marker, tooltip or brush, and it is not part
        /// of Check.
        /// </summary>
        public string IntakeTube
        {
            get { return SepticTankPrismaticGeom.IntakeTube.ToString("F2", CultureInfo.CurrentUICulture); }
            set
            {
                double outVal = 0;
                if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out outVal))
                {
                    SepticTankPrismaticGeom.IntakeTube = outVal;
                }
                FireAllPropertiesChanged();
            }
        }

        #endregion

        #region Height

        /// <summary>
        /// Shows the model's TotalHeight read-only with "m" appended; it has no setter here.
        /// </summary>
        public string Height
        {
            get { return SepticTankPrismaticGeom.TotalHeight.ToString("F2", CultureInfo.CurrentUICulture) + "m"; }
        }

        #endregion


        #endregion

        #region Others parameters

        #region NumberOfChambers

        /// <summary>
        /// Takes an int directly, so no text parsing happens here; the value is stored as given and
        /// judged only by NumberOfChambersIsValid.
        /// </summary>
        public int NumberOfChambers
        {
            get { return SepticTankPrismaticGeom.NumberOfChambers; }
            set
            {
                // The broad notification follows so that markers, brushes and the displayed model
                // values are read again after the change.
                SepticTankPrismaticGeom.NumberOfChambers = value;
                FireAllPropertiesChanged();
            }
        }

        /// <summary>
        /// True only when the calculation's tank type is SERIES_OF_CHAMBERS; for any other type the
        /// field stays disabled.
        /// </summary>
        public bool NumberOfChambersIsEnabled
        {
            get
            {
                if (_objCalc.SepticTankType != SepticTankType.SERIES_OF_CHAMBERS)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Does not consider NumberOfChambersIsEnabled, so a disabled field can still show the
        /// marker if the model reports it invalid.
        /// </summary>
        public Visibility NumberOfChambersVisib
        {
            get
            {
                if (!SepticTankPrismaticGeom.NumberOfChambersIsValid)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Hidden;
                }
            }
        }

        public string NumberOfChambersTooltip
        {
            get { return "O número de câmaras tem que ser maior ou iqual a 2"; }
        }

        public Brush NumberOfChambersTextColor
        {
            get
            {

                if (!SepticTankPrismaticGeom.NumberOfChambersIsValid)
                {
                    return Brushes.Red;
                }
                else
                {
                    return Brushes.Black;
                }
            }
        }


        #endregion

        #region NumberOfOpening

        /// <summary>
        /// Stored as given like NumberOfChambers, with validity judged by the model.
        /// </summary>
        public int NumberOfOpening
        {
            get { return SepticTankPrismaticGeom.NumberOfOpening; }
            set
            {
                SepticTankPrismaticGeom.NumberOfOpening = value;
                FireAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Driven by NumberOfOpeningIsValid; the marker is visible only while that flag is false.
        /// </summary>
        public Visibility NumberOfOpeningVisib
        {
            get
            {
                if (!SepticTankPrismaticGeom.NumberOfOpeningIsValid)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Hidden;
                }
            }
        }

        public string NumberOfOpeningTooltip
        {
            get { return "É preciso pelomenos uma abertura"; }
        }

        public Brush NumberOfOpeningTextColor
        {
            get
            {

                if (!SepticTankPrismaticGeom.NumberOfOpeningIsValid)
                {
                    return Brushes.Red;
                }
                else
                {
                    return Brushes.Black;
                }
            }
        }

        /// <summary>
        /// Displayed only; it sits with the opening count but has no validity flag or marker of its
        /// own.
        /// </summary>
        public string MinimalVerticalDistanceOfOpeningBetweenChambers
        {
            get
            {
                return SepticTankPrismaticGeom.MinimalVerticalDistanceOfOpeningBetweenChambers.ToString("F2", CultureInfo.CurrentUICulture) + "m";
            }
        }

        #endregion

        #region OpeningHeight

        /// <summary>
        /// Read-only display of the model's opening height with "m" appended; only its validity has
        /// a marker.
        /// </summary>
        public string OpeningHeight
        {
            get { return SepticTankPrismaticGeom.OpeningHeight.ToString("F2", CultureInfo.CurrentUICulture) + "m"; }
        }

        public Visibility OpeningHeightVisib
        {
            get
            {
                if (!SepticTankPrismaticGeom.OpeningHeightIsValid)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Hidden;
                }
            }
        }

        public string OpeningHeightTooltip
        {
            get { return "A altura da abertura tem que ser maior que 0,03m"; }
        }

        public Brush OpeningHeightTextColor
        {
            get
            {

                if (!SepticTankPrismaticGeom.OpeningHeightIsValid)
                {
                    return Brushes.Red;
                }
                else
                {
                    return Brushes.Black;
                }
            }
        }


        #endregion

        #region OpeningWidth

        /// <summary>
        /// Read-only like OpeningHeight, with its own validity marker and brush below.
        /// </summary>
        public string OpeningWidth
        {
            get { return SepticTankPrismaticGeom.OpeningWidth.ToString("F2", CultureInfo.CurrentUICulture) + "m"; }
        }

        public Visibility OpeningWidthVisib
        {
            get
            {
                if (!SepticTankPrismaticGeom.OpeningWidthIsValid)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Hidden;
                }
            }
        }

        public string OpeningWidthTooltip
        {
            get { return "A largura da abertura tem que ser maior que 0,03m"; }
        }

        public Brush OpeningWidthTextColor
        {
            get
            {

                if (!SepticTankPrismaticGeom.OpeningWidthIsValid)
                {
                    return Brushes.Red;
                }
                else
                {
                    return Brushes.Black;
                }
            }
        }


        #endregion


        #endregion

        /// <summary>
        /// Returns true only when all nine flags behind the form's markers are true, so it agrees
        /// with what the user sees; it raises no notifications itself.
        /// </summary>
        public bool Check()
        {
            // The && chain stops at the first false flag, so later flags are not read once one
            // fails.
            return (SepticTankPrismaticGeom.DepthIsValid && SepticTankPrismaticGeom.WidthIsValid && SepticTankPrismaticGeom.RelationCLIsValid && SepticTankPrismaticGeom.MeasureAIsValid && SepticTankPrismaticGeom.MeasureBIsValid && SepticTankPrismaticGeom.NumberOfChambersIsValid && SepticTankPrismaticGeom.NumberOfOpeningIsValid && SepticTankPrismaticGeom.OpeningHeightIsValid && SepticTankPrismaticGeom.OpeningWidthIsValid);
        }
    }
}
