/*
 * Presents a cylindrical septic tank geometry to the view as text formatted in the UI culture,
 * plus warning visibility, red or black brushes and tooltip text for each value it checks. The
 * geometry object is fetched once, on first use. If the calculation already holds a cylindrical
 * geometry, that object is reused; otherwise a new one is built from the calculation. Editable
 * values are parsed from text, written to the geometry, and followed by FireAllPropertiesChanged,
 * because one input can change several derived values and validity flags. Check combines the
 * geometry's validity flags into one result for the page.
 */
namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel
{
    #region NameSpaces

    using Calculation.SewageDisposal.Model;
    using Common.Interface.Models;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Media;

    #endregion

    /// <summary>
    /// NameSpace: PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel
    /// FileName: SewageDisposalGeometryCylindricalVM.cs
    /// </summary>
    public class SewageDisposalGeometryCylindricalVM : NotifyPropertyChangedBase
    {
        #region Fields

        /// <summary>
        /// Shared calculation. It is handed to the geometry through SetObjCalc or the geometry
        /// constructor, and read directly for the total volume in DepthTooltip.
        /// </summary>
        SewageDisposalCalc _objCalc;
        /// <summary>
        /// Cached geometry. It stays null until SepticTankCylindricalGeom is first read and is
        /// never reset afterwards.
        /// </summary>
        private SepticTankCylindricalGeometry _oSepticTankCylindricalGeometry;

        #endregion

        #region Constructors
        
        /// <summary>
        /// Create a new instance of this class.
        /// </summary>
        public SewageDisposalGeometryCylindricalVM(SewageDisposalCalc objCalc)
        {
            _objCalc = objCalc;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Every other property of this class reads through this getter, so the first property the
        /// view binds to decides which geometry object the view model keeps.
        /// </summary>
        public SepticTankCylindricalGeometry SepticTankCylindricalGeom
        {
            get
            {
                // After the cache is filled, later changes to _objCalc.GeometrySewage are not read
                // here again.
                if (_oSepticTankCylindricalGeometry == null)
                {
                    // A cylindrical geometry already stored in the calculation is reused, so its
                    // earlier values are kept.
                    if (_objCalc.GeometrySewage is SepticTankCylindricalGeometry && _objCalc.GeometrySewage != null)
                    {
                        _oSepticTankCylindricalGeometry = _objCalc.GeometrySewage as SepticTankCylindricalGeometry;
                        // Links the reused geometry back to this calculation.
                        _oSepticTankCylindricalGeometry.SetObjCalc(_objCalc);
                    }
                    else
                    {
                        // Reached when the calculation holds a prismatic geometry or none at all.
                        // The new object is not stored in GeometrySewage here; the geometry page
                        // does that when the type switches to cylindrical.
                        _oSepticTankCylindricalGeometry = new SepticTankCylindricalGeometry(_objCalc);
                    }
                }

                return _oSepticTankCylindricalGeometry;
            }
        }

        #region Diameter
        /// <summary>
        /// Get and sets the value of diameter.
        /// </summary>
        public string Diameter
        {
            get
            {
                // Formatted with the same culture the setter parses with, so a value shown in the
                // box parses back unchanged.
                return SepticTankCylindricalGeom.Diameter.ToString("F2", CultureInfo.CurrentUICulture);
            }
            set
            {
                double dVal = 0;
                // When parsing fails, for example on "abc", the geometry keeps its previous
                // diameter. The notification below still fires, so the box can re-read the stored
                // value.
                if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out dVal))
                {
                    SepticTankCylindricalGeom.Diameter = dVal;
                }
                // All properties are announced, not only Diameter, because area, heights and the
                // validity flags can all depend on the diameter.
                FireAllPropertiesChanged();
            }
        }
        #endregion
        #region Area
        /// <summary>
        /// Get the value of the area.
        /// </summary>
        public string Area
        {
            get
            {
                // The unit is appended to the text, so this string is for display only and is not
                // parsed back.
                return SepticTankCylindricalGeom.Area.ToString("F2", CultureInfo.CurrentUICulture) + "m²";
            }
        }
        #endregion
        #region Depth
        /// <summary>
        /// Get the value of the depth (useful height).
        /// </summary>
        public string Depth
        {
            get
            {
                // Depth shows the geometry's WorkingHeight, the useful height, not its total
                // height.
                return SepticTankCylindricalGeom.WorkingHeight.ToString("F2", CultureInfo.CurrentUICulture) + "m";
            }
        }
        /// <summary>
        /// Get the value visibility of the depth.
        /// </summary>
        public Visibility DepthVisib
        {
            get
            {
                // DepthVisib and DepthTextColor both come from DepthIsValid, so the warning icon
                // and the red text always appear together.
                if (!SepticTankCylindricalGeom.DepthIsValid)
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Get the tooltip of the Depth property.
        /// </summary>
        public string DepthTooltip
        {
            get
            {
                // UsefulTotalVolume is in litres. For example, 8000 L becomes 8 m³ and falls in
                // the second band, 1.5 m to 2.5 m. Exactly 6 m³ falls in the first band and
                // exactly 10 m³ in the second.
                double dydVol = _objCalc.UsefulTotalVolume * 0.001; // Transform from L to m³.
                if (dydVol <= 6)
                {
                    return "A altura útil deve estar entre 1,2m e 2,2m";
                }
                else if (dydVol > 6 && dydVol <= 10)
                {
                    return "A altura útil deve estar entre 1,5m e 2,5m";
                }
                else if (dydVol > 10)
                {
                    return "A altura útil deve estar entre 1,8m e 2,8m";
                }
                // Only reached when the volume is NaN, since every comparison above is then false.
                return "";
            }
        }
        /// <summary>
        /// Get the color of the depth.
        /// </summary>
        public Brush DepthTextColor
        {
            get
            {
                if (!SepticTankCylindricalGeom.DepthIsValid)
                {
                    return Brushes.Red;
                }
                return Brushes.Black;
            }
        }
        #endregion
        #region MeasureA
        public string MeasureA
        {
            get
            {
                return SepticTankCylindricalGeom.MeasureA.ToString("F2", CultureInfo.CurrentUICulture);
            }
            set
            {
                double dVal = 0;
                // Parsed the same way as Diameter. On a failed parse MeasureA keeps its previous
                // value.
                if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out dVal))
                {
                    SepticTankCylindricalGeom.MeasureA = dVal;
                }
                FireAllPropertiesChanged();
            }
        }
        /// <summary>
        /// The the visibility of the measure a.
        /// </summary>
        public Visibility MeasureAVisib
        {
            get
            {
                if (!SepticTankCylindricalGeom.MeasureAIsValid)
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Get the tooltip of the MeasureA property.
        /// </summary>
        public string MeasureATooltip
        {
            get
            {
                // The tooltip text is fixed and is shown whatever value is entered; only the
                // visibility and colour depend on the value.
                return "O valor da medida (a) tem que ser maior ou iqual a 0,05m";
            }
        }

        public Brush MeasureATextColor
        {
            get
            {
                if (!SepticTankCylindricalGeom.MeasureAIsValid)
                {
                    return Brushes.Red;
                }
                return Brushes.Black;
            }
        }
        #endregion
        #region MeasureB
        public string MeasureB
        {
            get
            {
                return SepticTankCylindricalGeom.MeasureB.ToString("F2", CultureInfo.CurrentUICulture);
            }
            set
            {
                double dVal = 0;
                // Same parse-then-notify pattern as MeasureA.
                if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out dVal))
                {
                    SepticTankCylindricalGeom.MeasureB = dVal;
                }
                FireAllPropertiesChanged();
            }
        }
        /// <summary>
        /// The the visibility of the measure b.
        /// </summary>
        public Visibility MeasureBVisib
        {
            get
            {
                if (!SepticTankCylindricalGeom.MeasureBIsValid)
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Get the tooltip of the MeasureB property.
        /// </summary>
        public string MeasureBTooltip
        {
            get
            {
                // Fixed text, like the MeasureA tooltip.
                return "O valor da medida (b) tem que ser maior ou iqual a 0,05m";
            }
        }

        public Brush MeasureBTextColor
        {
            get
            {
                if (!SepticTankCylindricalGeom.MeasureBIsValid)
                {
                    return Brushes.Red;
                }
                return Brushes.Black;
            }
        }
        #endregion
        #region IntakeTube
        /// <summary>
        /// Get and sets the value of intake tube.
        /// </summary>
        public string IntakeTube
        {
            get
            {
                return SepticTankCylindricalGeom.IntakeTube.ToString("F2", CultureInfo.CurrentUICulture);
            }
            set
            {
                double dVal = 0;
                // IntakeTube has no warning or colour property of its own in this class, but its
                // change can still affect other derived values, so all properties are announced.
                if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out dVal))
                {
                    SepticTankCylindricalGeom.IntakeTube = dVal;
                }
                FireAllPropertiesChanged();
            }
        }
        #endregion
        #region Height
        public string Height
        {
            get
            {
                // Height shows TotalHeight, which is different from the WorkingHeight shown by
                // Depth.
                return SepticTankCylindricalGeom.TotalHeight.ToString("F2", CultureInfo.CurrentUICulture) + "m";
            }
        }
        #endregion
        #region NumberOfOpening
        /// <summary>
        /// Get and sets the number of openings of each chamber of the septic tank.
        /// </summary>
        public int NumberOfOpening
        {
            get
            {
                return SepticTankCylindricalGeom.NumberOfOpening;
            }
            set
            {
                // The value arrives already as an int from the binding. It is not checked here;
                // NumberOfOpeningIsValid reports whether it is acceptable.
                SepticTankCylindricalGeom.NumberOfOpening = value;
                FireAllPropertiesChanged();
            }
        }

        /// <summary>
        /// The the visibility of the number of opening.
        /// </summary>
        public Visibility NumberOfOpeningVisib
        {
            get
            {
                if (!SepticTankCylindricalGeom.NumberOfOpeningIsValid)
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Get the tooltip of the NumberOfOpening property.
        /// </summary>
        public string NumberOfOpeningTooltip
        {
            get
            {
                // Fixed tooltip, shown together with NumberOfOpeningVisib when the geometry
                // reports the count as invalid.
                return "É preciso pelomenos uma abertura.";
            }
        }

        public Brush NumberOfOpeningTextColor
        {
            get
            {
                if (!SepticTankCylindricalGeom.NumberOfOpeningIsValid)
                {
                    return Brushes.Red;
                }
                return Brushes.Black;
            }
        }
        #endregion
        #region NumberOfChambers
        /// <summary>
        /// Get and sets the number of chambers of the septic tank.
        /// </summary>
        public int NumberOfChambers
        {
            get
            {
                // Read-only here. The chamber count is decided inside the geometry.
                return SepticTankCylindricalGeom.NumberOfChambers;
            }
        }
        /// <summary>
        /// Get a boolean value that indicates if the chambers are enable or not.
        /// </summary>
        public bool EnableChambers
        {
            get
            {
                // True only for two or more chambers. With a single chamber, the controls for
                // openings between chambers are disabled.
                return NumberOfChambers > 1;
            }
        }
        #endregion
        #region MinimalVerticalDistanceOfOpeningBetweenChambers
        /// <summary>
        /// Get the value of the minimal vertical distance of opening between chambers.
        /// </summary>
        public string MinimalVerticalDistanceOfOpeningBetweenChambers
        {
            get
            {
                // Derived by the geometry; it has no validity flag in this class.
                return SepticTankCylindricalGeom.MinimalVerticalDistanceOfOpeningBetweenChambers.ToString("F2", CultureInfo.CurrentUICulture) + "m";
            }
        }
        #endregion
        #region OpeningHeight
        /// <summary>
        /// Get the value of the opening height.
        /// </summary>
        public string OpeningHeight
        {
            get
            {
                // Derived value shown with its unit. Its validity comes from OpeningHeightIsValid.
                return SepticTankCylindricalGeom.OpeningHeight.ToString("F2", CultureInfo.CurrentUICulture) + "m";
            }
        }
        /// <summary>
        /// Get the value visibility of the opening height.
        /// </summary>
        public Visibility OpeningHeightVisib
        {
            get
            {
                if (!SepticTankCylindricalGeom.OpeningHeightIsValid)
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Get the tooltip of the OpeningHeight property.
        /// </summary>
        public string OpeningHeightTooltip
        {
            get
            {
                return "A altura da abertura tem que ser maior que 0,03m";
            }
        }

        public Brush OpeningHeightTextColor
        {
            get
            {
                if (!SepticTankCylindricalGeom.OpeningHeightIsValid)
                {
                    return Brushes.Red;
                }
                return Brushes.Black;
            }
        }
        #endregion
        #region OpeningWidth
        /// <summary>
        /// Get the value of the opening width.
        /// </summary>
        public string OpeningWidth
        {
            get
            {
                // Derived like OpeningHeight and checked by its own flag, OpeningWidthIsValid.
                return SepticTankCylindricalGeom.OpeningWidth.ToString("F2", CultureInfo.CurrentUICulture) + "m";
            }
        }
        /// <summary>
        /// Get the value visibility of the opening width.
        /// </summary>
        public Visibility OpeningWidthVisib
        {
            get
            {
                if (!SepticTankCylindricalGeom.OpeningWidthIsValid)
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Get the tooltip of the OpeningWidth property.
        /// </summary>
        public string OpeningWidthTooltip
        {
            get
            {
                return "A largura da abertura tem que ser maior que 0,03m";
            }
        }

        public Brush OpeningWidthTextColor
        {
            get
            {
                if (!SepticTankCylindricalGeom.OpeningWidthIsValid)
                {
                    return Brushes.Red;
                }
                return Brushes.Black;
            }
        }
        #endregion

        #endregion

        #region Methods
        public bool Check()
        {
            // Called by the geometry page's CheckMessage when the cylindrical type is selected.
            // Evaluation stops at the first false flag.
            return SepticTankCylindricalGeom.DepthIsValid && SepticTankCylindricalGeom.MeasureAIsValid && SepticTankCylindricalGeom.MeasureBIsValid && SepticTankCylindricalGeom.NumberOfOpeningIsValid && SepticTankCylindricalGeom.OpeningHeightIsValid && SepticTankCylindricalGeom.OpeningWidthIsValid;
        }
        #endregion
    }
}
