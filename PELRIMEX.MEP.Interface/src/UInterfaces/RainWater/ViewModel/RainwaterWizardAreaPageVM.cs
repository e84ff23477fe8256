/*
 * Backs the rainwater wizard page where the user picks a surface shape, enters its dimensions and
 * names the output. A dictionary of surface objects is built lazily and supplies the choices. The
 * chosen object is stored on the RainwaterOutput inherited from the base class, so anything else
 * reading that output sees the same instance. Each dimension property belongs to one shape: it
 * compares the current surface's Name with a resource string, casts the surface to that shape's
 * type, and reads or writes one field, rounding reads to two decimals. CheckMessage then reports a
 * non-positive area or an empty name in a message box and returns whether the page is valid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PELRIMEX.MEP.Interface.Calculation.Rainwater.Model;
using PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.OutputSurface;
using PELRIMEX.MEP.Interface.Properties;
namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater.ViewModel
{
    /// <summary>
    /// Rainwater wizard area page VM
    /// </summary>
    public class RainwaterWizardAreaPageVM : RainwaterWizardPageBaseVM
    {
        #region Fields
        /// <summary>
        /// The _lst surfaces names
        /// </summary>
        private List<string> _lstSurfacesNames;
        /// <summary>
        /// The _dic output surface
        /// </summary>
        private Dictionary<string, OFCOutputSurface> _dicOutputSurface;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            // Name is not stored in this view model. Reads and writes go straight to the shared
            // output object, so the value CheckMessage tests is whatever that object holds.
            get { return RainwaterOutput.Name; }
            // No change notice is raised here, so other bindings to Name only see a new value when
            // they re-read it.
            set { RainwaterOutput.Name = value; }
        }

        /// <summary>
        /// Gets the dic output surface.
        /// </summary>
        /// <value>The dic output surface.</value>
        private Dictionary<string, OFCOutputSurface> DicOutputSurface
        {
            // The dictionary is created on first access and kept for the life of this view model.
            // Every property below therefore works on the same surface instances.
            get
            {
                // Because the dictionary is never rebuilt, dimensions typed for one shape are
                // still in that shape's object if the user switches away and back.
                if (_dicOutputSurface == null)
                {
                    // The factory returns a map from a key string to a surface object. The
                    // CurrentSurfaceName setter looks entries up by that key.
                    _dicOutputSurface = OFCOutputSurfaceFactory.CreateOutputSurface();
                }
                // Later calls return the cached dictionary without calling the factory again.
                return _dicOutputSurface;
            }
        }

        /// <summary>
        /// Gets the surfaces names.
        /// </summary>
        /// <value>The surfaces names.</value>
        public ReadOnlyCollection<string> SurfacesNames
        {
            get
            {
                // The name list is computed once, on the first read, and reused after that.
                if (_lstSurfacesNames == null)
                {
                    // Each entry is the surface object's Name, not its dictionary key. The entries
                    // follow the dictionary's enumeration order, which is the order the view lists
                    // the shapes.
                    _lstSurfacesNames = DicOutputSurface.Where(s => s.Key!=null).Select(s => s.Value.Name).ToList();
                }
                // Each read returns a new read-only wrapper over the same cached list, so callers
                // can read the names but cannot add or remove them.
                return new ReadOnlyCollection<string>(_lstSurfacesNames);
            }
        }

        /// <summary>
        /// Gets or sets the name of the current surface.
        /// </summary>
        /// <value>The name of the current surface.</value>
        public string CurrentSurfaceName
        {
            get
            {
                // When no surface has been chosen yet, this getter writes a default into the
                // shared output. Reading the property therefore has a side effect.
                if (RainwaterOutput.Surface == null)
                {
                    // The default is the first entry, in enumeration order, whose value is not
                    // null. Null values are skipped.
                    foreach (KeyValuePair<string, OFCOutputSurface> pair in DicOutputSurface)
                    {
                        if (pair.Value != null)
                        {
                            // Assigning here makes this surface the one the Area property and
                            // every dimension property work on.
                            RainwaterOutput.Surface = pair.Value;
                            // Stops at the first match, so later entries are never considered for
                            // the default.
                            break;
                        }
                    }
                }
                // Returns the surface's Name rather than its dictionary key. A name picked from
                // SurfacesNames only changes the selection when it equals that surface's key,
                // because the setter looks names up by key.
                return RainwaterOutput.Surface.Name;
            }
            set
            {
                // A name that is not a key in the dictionary is ignored, and the current surface
                // stays selected.
                if (DicOutputSurface.ContainsKey(value))
                {
                    // The selected object is the dictionary's own instance, not a new one, so
                    // dimensions entered for this shape earlier in the session are kept.
                    RainwaterOutput.Surface = DicOutputSurface[value];
                }
                // Both notices fire even when the name was not found. Bound controls then re-read
                // the unchanged surface and show its name and area again.
                OnPropertyChanged("CurrentSurfaceName");
                // Area is announced because it now comes from a different surface object. The
                // dimension properties are not announced here.
                OnPropertyChanged("Area");
            }
        }

        /// <summary>
        /// Gets the Area of the surface.
        /// </summary>
        /// <value>The Area of the surface.</value>
        public double Area
        {
            get
            {
                // Returns the area held by the surface object, rounded to two decimals with ties
                // going to the even digit. For example, 0.125 becomes 0.12 and 0.375 becomes 0.38.
                // CheckMessage tests this rounded value, so a stored area of 0.004 counts as zero.
                return Math.Round(RainwaterOutput.Surface.Area,2,MidpointRounding.ToEven);
            }
        }

        /// <summary>
        /// Gets or sets the adjacent_a.
        /// </summary>
        /// <value>The adjacent_a.</value>
        public double Adjacent_a
        {
            get
            {
                // The resource name ties this property to the two vertical adjacent perpendicular
                // flat surfaces shape. For any other current surface the getter returns 0,
                // whatever is stored in the adjacent shape's object.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoVerticalAdjacentPerpendicularFlatSurfaces))
                    return 0;
                double returnValue = 0;
                // If the surface has this name but is some other type, the cast throws. The catch
                // turns that, and any other exception from the read, into 0.
                try
                {
                    var subOutput = (VerticalAdjacentPerpendicularFlatSurfaces)RainwaterOutput.Surface;
                    // The shown value is rounded to two decimals, but the setter stores the input
                    // unrounded. The object can hold more precision than the field displays, for
                    // example 1.2345 is stored and 1.23 is shown.
                    returnValue = Math.Round(subOutput.a, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    // Failures are swallowed rather than reported, so the view shows 0 instead of
                    // an error.
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // A write is accepted only when this shape is current and the value is zero or
                // more. A negative value, or a write while another shape is selected, is dropped
                // silently and raises no notice.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoVerticalAdjacentPerpendicularFlatSurfaces)&& value>=0)
                {
                    var subOutput = (VerticalAdjacentPerpendicularFlatSurfaces)RainwaterOutput.Surface;
                    // This changes the same object that the dictionary and the shared output hold,
                    // so later reads of Area and of the output see the new length.
                    subOutput.a = value;
                    // Only Area is announced. The edited property itself is not re-raised, so a
                    // rejected negative entry is not replaced in the view by the stored value from
                    // here.
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the adjacent_b.
        /// </summary>
        /// <value>The adjacent_b.</value>
        public double Adjacent_b
        {
            get
            {

                // Adjacent_a to Adjacent_d all use this same guard, so the four properties read
                // and write fields a, b, c and d of one VerticalAdjacentPerpendicularFlatSurfaces
                // instance.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoVerticalAdjacentPerpendicularFlatSurfaces))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (VerticalAdjacentPerpendicularFlatSurfaces)RainwaterOutput.Surface;
                    // Rounded for display only, with ties going to the even digit, as in
                    // Adjacent_a.
                    returnValue = Math.Round(subOutput.b, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // Zero passes the test, so a length can be set to 0. CheckMessage then rejects the
                // page if the resulting area rounds to 0 or less.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoVerticalAdjacentPerpendicularFlatSurfaces) && value >= 0)
                {
                    var subOutput = (VerticalAdjacentPerpendicularFlatSurfaces)RainwaterOutput.Surface;
                    subOutput.b = value;
                    // The view refreshes the displayed area from the surface object after every
                    // accepted change to b.
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the adjacent_c.
        /// </summary>
        /// <value>The adjacent_c.</value>
        public double Adjacent_c
        {
            get
            {

                // This guard is the same as for a and b. If another shape is current, the getter
                // returns 0 without touching the cast.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoVerticalAdjacentPerpendicularFlatSurfaces))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (VerticalAdjacentPerpendicularFlatSurfaces)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.c, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // A write to c while a different shape is selected leaves c untouched and raises
                // nothing.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoVerticalAdjacentPerpendicularFlatSurfaces) && value >= 0)
                {
                    var subOutput = (VerticalAdjacentPerpendicularFlatSurfaces)RainwaterOutput.Surface;
                    subOutput.c = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the adjacent_d.
        /// </summary>
        /// <value>The adjacent_d.</value>
        public double Adjacent_d
        {
            get
            {
                // The last of the four adjacent-shape fields. It follows the same name test, cast
                // and fallback to 0.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoVerticalAdjacentPerpendicularFlatSurfaces))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (VerticalAdjacentPerpendicularFlatSurfaces)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.d, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // Accepts 0 and above. For example, -2 is discarded and the stored d keeps its
                // previous value.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoVerticalAdjacentPerpendicularFlatSurfaces) && value >= 0)
                {
                    var subOutput = (VerticalAdjacentPerpendicularFlatSurfaces)RainwaterOutput.Surface;
                    subOutput.d = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the slanting_triangular_a.
        /// </summary>
        /// <value>The slanting_triangular_a.</value>
        public double SlantingTriangular_a
        {
            get
            {
                // The SlantingTriangular properties a, b and h are active only while the current
                // surface's Name equals the slanting triangular resource text.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingTriangularSurface))
                    return 0;
                double returnValue = 0;
                try
                {
                    // A surface named as triangular but of another type makes this cast throw, and
                    // the getter then returns 0.
                    var subOutput = (SlantingTriangularSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.a, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // The same acceptance rule as the other dimension setters applies: the matching
                // shape must be current and the value must be zero or more.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingTriangularSurface) && value >= 0)
                {
                    var subOutput = (SlantingTriangularSurface)RainwaterOutput.Surface;
                    subOutput.a = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the slanting_triangular_b.
        /// </summary>
        /// <value>The slanting_triangular_b.</value>
        public double SlantingTriangular_b
        {
            get
            {
                // The guard uses the triangular shape's resource name, matching
                // SlantingTriangular_a, so a, b and h always come from one surface object.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingTriangularSurface))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (SlantingTriangularSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.b, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // The accepted b value is written to the shared surface, and Area is announced so
                // its displayed value is re-read.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingTriangularSurface) && value >= 0)
                {
                    var subOutput = (SlantingTriangularSurface)RainwaterOutput.Surface;
                    subOutput.b = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the slanting_triangular_h.
        /// </summary>
        /// <value>The slanting_triangular_h.</value>
        public double SlantingTriangular_h
        {
            get
            {

                // For every shape except the slanting triangular one, the h field of this shape
                // shows 0.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingTriangularSurface))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (SlantingTriangularSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.h, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // Stores h unrounded. Only the getter rounds, for example 3.456 is kept and shown
                // as 3.46.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingTriangularSurface) && value >= 0)
                {
                    var subOutput = (SlantingTriangularSurface)RainwaterOutput.Surface;
                    subOutput.h = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the slanting_trapezoid_a.
        /// </summary>
        /// <value>The slanting_trapezoid_a.</value>
        public double SlantingTrapezoid_a
        {
            get
            {

                // The four SlantingTrapezoid properties (a, b1, b2, h) are active only while the
                // slanting trapezoid surface is current.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingTrapezoidSurface))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (SlantingTrapezoidSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.a, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // Writes to a are accepted only for the trapezoid shape and for values zero or
                // more.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingTrapezoidSurface) && value >= 0)
                {
                    var subOutput = (SlantingTrapezoidSurface)RainwaterOutput.Surface;
                    subOutput.a = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the slanting_trapezoid_b1.
        /// </summary>
        /// <value>The slanting_trapezoid_b1.</value>
        public double SlantingTrapezoid_b1
        {
            get
            {

                // b1 follows the same name test, cast and rounding as the other trapezoid fields.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingTrapezoidSurface))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (SlantingTrapezoidSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.b1, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // A negative b1 is dropped with no notice, so the view keeps the typed text while
                // the object keeps its old value.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingTrapezoidSurface) && value >= 0)
                {
                    var subOutput = (SlantingTrapezoidSurface)RainwaterOutput.Surface;
                    subOutput.b1 = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the slanting_trapezoid_b2.
        /// </summary>
        /// <value>The slanting_trapezoid_b2.</value>
        public double SlantingTrapezoid_b2
        {
            get
            {

                // b2 reads 0 whenever a different shape is selected, even if the trapezoid object
                // still holds an earlier value.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingTrapezoidSurface))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (SlantingTrapezoidSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.b2, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // Accepted b2 values change the shared trapezoid object, and Area is announced for
                // the view.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingTrapezoidSurface) && value >= 0)
                {
                    var subOutput = (SlantingTrapezoidSurface)RainwaterOutput.Surface;
                    subOutput.b2 = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the slanting_trapezoid_h.
        /// </summary>
        /// <value>The slanting_trapezoid_h.</value>
        public double SlantingTrapezoid_h
        {
            get
            {
                // The trapezoid h is independent of the triangular and slanting h fields, because
                // each reads its own surface type.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingTrapezoidSurface))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (SlantingTrapezoidSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.h, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // Writes reach the SlantingTrapezoidSurface instance from the dictionary, so the
                // value survives switching shapes and coming back.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingTrapezoidSurface) && value >= 0)
                {
                    var subOutput = (SlantingTrapezoidSurface)RainwaterOutput.Surface;
                    subOutput.h = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the opposed_double_a.
        /// </summary>
        /// <value>The opposed_double_a.</value>
        public double OpposedDouble_a
        {
            get
            {

                // The four OpposedDouble properties use the resource name for two opposed vertical
                // flat surfaces (double) and the OpposedVerticalFlatDoubleSurface type.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoOpposedVerticalFlatSurfacesDouble))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (OpposedVerticalFlatDoubleSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.a, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // Writes to a are accepted only while the double opposed shape is current and the
                // value is non-negative.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoOpposedVerticalFlatSurfacesDouble) && value >= 0)
                {
                    var subOutput = (OpposedVerticalFlatDoubleSurface)RainwaterOutput.Surface;
                    subOutput.a = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the opposed_double_b.
        /// </summary>
        /// <value>The opposed_double_b.</value>
        public double OpposedDouble_b
        {
            get
            {
                // b reads 0 for any other shape and falls back to 0 if the cast fails.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoOpposedVerticalFlatSurfacesDouble))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (OpposedVerticalFlatDoubleSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.b, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // Same acceptance rule as OpposedDouble_a. The accepted value goes to field b of
                // the shared surface.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoOpposedVerticalFlatSurfacesDouble) && value >= 0)
                {
                    var subOutput = (OpposedVerticalFlatDoubleSurface)RainwaterOutput.Surface;
                    subOutput.b = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the opposed_double_c.
        /// </summary>
        /// <value>The opposed_double_c.</value>
        public double OpposedDouble_c
        {
            get
            {
                // c follows the double opposed guard, so it shows 0 while the simple opposed shape
                // is selected. That shape has a different resource name.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoOpposedVerticalFlatSurfacesDouble))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (OpposedVerticalFlatDoubleSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.c, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // An accepted c is stored unrounded, and only Area is announced.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoOpposedVerticalFlatSurfacesDouble) && value >= 0)
                {
                    var subOutput = (OpposedVerticalFlatDoubleSurface)RainwaterOutput.Surface;
                    subOutput.c = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the opposed_double_d.
        /// </summary>
        /// <value>The opposed_double_d.</value>
        public double OpposedDouble_d
        {
            get
            {
                // d is the last field of the double opposed shape and uses the same name test and
                // fallback.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoOpposedVerticalFlatSurfacesDouble))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (OpposedVerticalFlatDoubleSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.d, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // Negative d values are discarded, while zero is stored.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoOpposedVerticalFlatSurfacesDouble) && value >= 0)
                {
                    var subOutput = (OpposedVerticalFlatDoubleSurface)RainwaterOutput.Surface;
                    subOutput.d = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the opposed_simple_a.
        /// </summary>
        /// <value>The opposed_simple_a.</value>
        public double OpposedSimple_a
        {
            get
            {
                // The simple opposed shape has only a and b here. Its resource name is distinct
                // from the double variant's, so the two shapes never share these fields.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoOpposedVerticalFlatSurfaces))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (OpposedVerticalFlatSimpleSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.a, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // Writes reach field a of OpposedVerticalFlatSimpleSurface only while that shape
                // is current.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoOpposedVerticalFlatSurfaces) && value >= 0)
                {
                    var subOutput = (OpposedVerticalFlatSimpleSurface)RainwaterOutput.Surface;
                    subOutput.a = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the opposed_simple_b.
        /// </summary>
        /// <value>The opposed_simple_b.</value>
        public double OpposedSimple_b
        {
            get
            {
                // b reads 0 unless the simple opposed shape is selected. It is rounded to two
                // decimals for display.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoOpposedVerticalFlatSurfaces))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (OpposedVerticalFlatSimpleSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.b, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // An accepted b updates the shared simple opposed surface and announces Area.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWTwoOpposedVerticalFlatSurfaces) && value >= 0)
                {
                    var subOutput = (OpposedVerticalFlatSimpleSurface)RainwaterOutput.Surface;
                    subOutput.b = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the vertical_single_a.
        /// </summary>
        /// <value>The vertical_single_a.</value>
        public double VerticalSingle_a
        {
            get
            {
                // The VerticalSingle properties a and b belong to the flat vertical single surface
                // and the FlatVerticalSingleSurface type.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWFlatVerticalSingleSurface))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (FlatVerticalSingleSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.a, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // Writes to a need this shape to be current and the value to be zero or more,
                // otherwise nothing changes.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWFlatVerticalSingleSurface) && value >= 0)
                {
                    var subOutput = (FlatVerticalSingleSurface)RainwaterOutput.Surface;
                    subOutput.a = value;
                    OnPropertyChanged("Area");
                }
            }
        }
        /// <summary>
        /// Gets or sets the vertical_single_b.
        /// </summary>
        /// <value>The vertical_single_b.</value>
        public double VerticalSingle_b
        {
            get
            {
                // b follows the same guard. A type mismatch under this name yields 0 through the
                // catch.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWFlatVerticalSingleSurface))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (FlatVerticalSingleSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.b, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // The accepted b is written unrounded to the shared FlatVerticalSingleSurface.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWFlatVerticalSingleSurface) && value >= 0)
                {
                    var subOutput = (FlatVerticalSingleSurface)RainwaterOutput.Surface;
                    subOutput.b = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the slanting_a.
        /// </summary>
        /// <value>The slanting_a.</value>
        public double Slanting_a
        {
            get
            {
                // Slanting_a, Slanting_b and Slanting_h belong to the plain slanting surface. Its
                // resource name is distinct from the triangular and trapezoid variants.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingSurface))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (SlantingSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.a, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // Only non-negative values are stored, and only while the plain slanting shape is
                // selected.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingSurface) && value >= 0)
                {
                    var subOutput = (SlantingSurface)RainwaterOutput.Surface;
                    subOutput.a = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the slanting_b.
        /// </summary>
        /// <value>The slanting_b.</value>
        public double Slanting_b
        {
            get
            {
                // b shows 0 for every other shape, rounded to two decimals otherwise.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingSurface))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (SlantingSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.b, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // An accepted b is stored and Area is announced. The Area shown is whatever the
                // surface object then reports.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingSurface) && value >= 0)
                {
                    var subOutput = (SlantingSurface)RainwaterOutput.Surface;
                    subOutput.b = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the slanting_h.
        /// </summary>
        /// <value>The slanting_h.</value>
        public double Slanting_h
        {
            get
            {
                // The slanting surface's h is read from SlantingSurface, separately from the
                // triangular and trapezoid h values.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingSurface))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (SlantingSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.h, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // A negative h is dropped silently, and zero is kept.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWSlantingSurface) && value >= 0)
                {
                    var subOutput = (SlantingSurface)RainwaterOutput.Surface;
                    subOutput.h = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the horizontal_flat_a.
        /// </summary>
        /// <value>The horizontal_flat_a.</value>
        public double FlatHorizontal_a
        {
            get
            {

                // FlatHorizontal_a and FlatHorizontal_b belong to the flat horizontal surface and
                // the FlatHorizontalSurface type.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWFlatHorizontalSurface))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (FlatHorizontalSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.a, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // Writes to a need the flat horizontal shape to be current and the value to be
                // non-negative.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWFlatHorizontalSurface) && value >= 0)
                {
                    var subOutput = (FlatHorizontalSurface)RainwaterOutput.Surface;
                    subOutput.a = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets or sets the horizontal_flat_b.
        /// </summary>
        /// <value>The horizontal_flat_b.</value>
        public double FlatHorizontal_b
        {
            get
            {
                // b reads 0 unless the flat horizontal shape is selected, and falls back to 0 if
                // the cast fails.
                if (!RainwaterOutput.Surface.Name.Equals(Resources.txtRWFlatHorizontalSurface))
                    return 0;
                double returnValue = 0;
                try
                {
                    var subOutput = (FlatHorizontalSurface)RainwaterOutput.Surface;
                    returnValue = Math.Round(subOutput.b, 2, MidpointRounding.ToEven);
                }
                catch (Exception)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            set
            {
                // The last dimension setter follows the same rule as the others: it stores the
                // value unrounded on the shared surface and announces only Area.
                if (RainwaterOutput.Surface.Name.Equals(Resources.txtRWFlatHorizontalSurface) && value >= 0)
                {
                    var subOutput = (FlatHorizontalSurface)RainwaterOutput.Surface;
                    subOutput.b = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Gets the name of the display.
        /// </summary>
        /// <value>The name of the display.</value>
        public override string DisplayName
        {
            // The page title comes from resources and does not depend on the selected surface, so
            // it stays the same for every shape.
            get { return Resources.txtRWAreaDisplayName; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="RainwaterWizardAreaPageVM"/> class.
        /// </summary>
        /// <param name="eMode">The e mode.</param>
        /// <param name="oRainwaterOutput">The o rainwater output.</param>
        public RainwaterWizardAreaPageVM(RainwaterRunMode eMode, OFCRainwaterOutput oRainwaterOutput) : base(eMode, oRainwaterOutput)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Checks the message.
        /// </summary>
        /// <returns>System.Boolean.</returns>
        internal override bool CheckMessage()
        {
            // Every check runs before anything is shown, so a single message box lists all the
            // problems at once.
            bool isValid = true;
            // The message starts with the general error text. Each failed check adds a new line
            // starting with "-" and its specific message. For example, a zero area and an empty
            // name give the header, a blank line, then the area line and the name line.
            string Message = Resources.txtRWErrorMsg + "\n";
            // The test uses the rounded Area property, so a stored area of 0.004 rounds to 0 and
            // fails. Zero and negative areas fail too.
            if (Area <= 0)
            {
                Message += "\n-" + Resources.txtRWAreaErrorMsg;
                isValid = false;
            }
            // Name is read from the shared output object. Both null and an empty string fail, but
            // a name made only of spaces passes.
            if (string.IsNullOrEmpty(Name))
            {
                Message += "\n-" + Resources.txtRWNameErrorMsg;
                isValid = false;
            }

            // The box is shown only when at least one check failed.
            if (!isValid)
            {
                // The message box is modal with only an OK button and the Hand icon, so this call
                // returns only after the user dismisses it.
                MessageBox.Show(Message, Resources.msgTitleError, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            // Returns true only when both checks passed, in which case no message box was shown.
            return isValid;
        }
        #endregion
    }
}
