/*
 * Defines a fixed tree of product categories in which each leaf value is a singleton whose dotted
 * identifier, such as "Category.MEP.Mechanical.Gas", mirrors the chain of nested classes that
 * holds it. Leaf objects are built lazily by the static field initializers of their holding class.
 * The Category constructor puts each new object into a shared case-insensitive registry, and the
 * holding class's private constructor then appends its identifier to that class's own
 * CategoryTypes list. FromIdentifier turns a string back into an object by walking nested types
 * and, when needed, forcing the holding class's static initializer. GetCategoryTypes reads a
 * class's CategoryTypes list by reflection, and GetAllCategories combines the two to gather every
 * leaf object. Static classes and CategoryFolder subclasses only add path segments, and
 * CategoryFolder can also list the classes directly inside one folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using PELRIMEX.Core.Properties;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Base of every category value; instances are compared and hashed by identifier alone. The
    /// concrete subclasses in this file are all non-public classes nested inside an abstract
    /// holding class, so a new value is added by declaring another static readonly field in the
    /// holding class.
    /// </summary>
    public abstract class Category
    {
        #region Base Members

        /// <summary>
        /// Full dotted path, made of the parent path plus the short name, e.g.
        /// "Category.MEP.Electrical.Plate._4_X_2". It is set once in the constructor and then
        /// serves as the registry key and as the input to Equals, GetHashCode, ToString and
        /// ShowName.
        /// </summary>
        protected string _sIdentifier;
        /// <summary>
        /// Short name exactly as passed to the constructor, which becomes the last segment of
        /// _sIdentifier, e.g. "_4_X_2".
        /// </summary>
        protected string _sName;

        #endregion

        #region Static Features

        /// <summary>
        /// Self-referencing generic base for folder classes such as Electrical, Plumbing and
        /// OfficeFurniture. Each folder passes itself as TDerived, so the inherited static members
        /// reflect on the folder type. Folders group category classes but are not categories
        /// themselves and declare no CategoryTypes, so GetCategoryTypes returns null when a path
        /// ends at a folder.
        /// </summary>
        public class CategoryFolder<TDerived> where TDerived : CategoryFolder<TDerived>
        {
            #region Abstract Interface

            /// <summary>
            /// Protected, so only folder subclasses can call it; the folders in this file declare
            /// private constructors, so no folder object can be created from outside its own class.
            /// </summary>
            protected CategoryFolder()
            {
            }

            #endregion

            #region Static Features

            /// <summary>
            /// Returns the closed type argument, i.e. the folder class itself:
            /// Electrical.GetDerivedType() yields typeof(Category.MEP.Electrical).
            /// </summary>
            public static Type GetDerivedType()
            {
                return typeof(TDerived);
            }

            /// <summary>
            /// Lists the identifiers of the public classes nested directly in the folder. For
            /// Plumbing the result is "Category.MEP.Plumbing.Pipes", "...Fittings", "...Equipments"
            /// and "...Accessories", in whatever order reflection reports them. Only class paths
            /// are produced; no static initializer runs here, so this call neither creates nor
            /// registers any leaf object.
            /// </summary>
            public static List<string> GetCategories()
            {
                var lstResult = new List<string>();

                Type objCategoryType = CategoryFolder<TDerived>.GetDerivedType();
                // GetNestedTypes without binding flags returns only public types declared directly
                // in the folder. Leaf fields and the concrete classes one level deeper are
                // therefore not part of the result.
                Type[] availableVoices = objCategoryType.GetNestedTypes();
                foreach (Type typeVoice in availableVoices)
                    lstResult.Add(GetIdentifierFromType(typeVoice));

                return lstResult;
            }

            #endregion
        }

        /// <summary>
        /// Registry of every category object built so far, keyed by full identifier with case
        /// ignored. Only the Category constructor writes to it, so a key exists only after its
        /// holding class's static initializer has run. A later object with the same identifier
        /// replaces the earlier one.
        /// </summary>
        private static Dictionary<string, Category> _mapCategories = new Dictionary<string, Category>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Resolves a dotted identifier to its singleton. A registry hit returns at once. Otherwise
        /// the string is walked as a path of nested classes, and when a segment names a public
        /// field instead of a class, the current class's static initializer is forced so its fields
        /// get built and registered, and then the registry is checked again. Anything that stays
        /// unresolved yields Default, not null; only a null argument returns null.
        /// </summary>
        public static Category FromIdentifier(string sIdentifier)
        {
            // Returning here, before Default is read, keeps a null argument from initializing
            // Miscellaneous.
            if (sIdentifier == null)
                return null;

            // The registry ignores case, so "category.mep.mechanical.gas" finds the Gas object
            // once Mechanical has been initialized, even though the reflection walk below matches
            // names with exact case.
            if (_mapCategories.ContainsKey(sIdentifier))
                return _mapCategories[sIdentifier];

            // Reading Default initializes Miscellaneous, so Others and None are registered from
            // this point on, even when the lookup then fails.
            Category objResult = Category.Default;

            // Empty segments are dropped, so "Category..MEP" is walked the same as "Category.MEP".
            String[] tokens = sIdentifier.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            Type objCurType = null;
            foreach (string token in tokens)
            {
                // The first segment must be exactly "Category", the root class name. Anything else
                // stops the walk with objCurType still null, so the result stays Default unless
                // the registry already held the key.
                if (objCurType == null)
                {
                    if (!token.Equals(typeof(Category).Name))
                        break;

                    objCurType = typeof(Category);
                    continue;
                }

                // GetNestedType(string) finds a public nested class by exact, case-sensitive name.
                Type objTypeCheck = objCurType.GetNestedType(token);
                if (objTypeCheck == null)
                {
                    // A segment that is not a nested class may name a public static readonly field
                    // holding a leaf, as "Gas" does in "Category.MEP.Mechanical.Gas". This relies
                    // on each field name matching the string given to its constructor. An unknown
                    // name ends the walk without initializing anything.
                    FieldInfo objFieldCheck = objCurType.GetField(token);
                    if (objFieldCheck == null)
                        break;

                    // Forces the static initializer of the class reached so far, which constructs
                    // and registers all of its leaf fields; the call does nothing if the
                    // initializer already ran. Trace for "Category.MEP.Mechanical.Gas": Category,
                    // MEP and Mechanical match as types, Gas is found as a field, and Mechanical
                    // is initialized so its four objects enter the registry.
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(objCurType.TypeHandle);
                    // The walk stops at the first segment that is not a class, so any segments
                    // after a field name are never checked by reflection. They still form part of
                    // the full key looked up below, which then misses and returns Default.
                    break;
                }

                objCurType = objTypeCheck;
            }

            // This second lookup picks up objects the forced initializer just registered. An
            // identifier that names only a class, such as "Category.MEP.Mechanical", never equals
            // a registry key, so it returns Default.
            if (_mapCategories.ContainsKey(sIdentifier))
                objResult = _mapCategories[sIdentifier];

            return objResult;
        }

        /// <summary>
        /// Reads the CategoryTypes list of the class named by a dotted path. It returns null when
        /// the first segment is not "Category", when the class reached has no public CategoryTypes
        /// property with a getter, when the getter throws, or when the value is not a
        /// ReadOnlyCollection&lt;string&gt;. The argument must not be null, because it is split
        /// without a check.
        /// </summary>
        public static ReadOnlyCollection<string> GetCategoryTypes(string sCategoryFullName)
        {
            String[] tokens = sCategoryFullName.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            Type objCurType = null;
            foreach (string token in tokens)
            {
                if (objCurType == null)
                {
                    if (!token.Equals(typeof(Category).Name))
                        break;

                    objCurType = typeof(Category);
                    continue;
                }

                // Unlike FromIdentifier, an unmatched segment keeps the class reached so far. So
                // "Category.MEP.Electrical.Outlets.FLOOR" resolves to Outlets and returns all six
                // Outlets identifiers, while "Category.MEP.Electrical" stops at the folder, which
                // has no CategoryTypes and gives null.
                Type objTypeCheck = objCurType.GetNestedType(token);
                if (objTypeCheck == null)
                    break;

                objCurType = objTypeCheck;
            }

            // Null here means the path did not start with "Category". A lone "Category" reaches
            // the root class, which has no CategoryTypes, and returns null further down.
            if (objCurType == null)
                return null;

            // The property is looked up by its exact name on the class reached, which ties every
            // holding class to a public property named CategoryTypes.
            PropertyInfo objProperty = objCurType.GetProperty("CategoryTypes");
            if (objProperty == null)
                return null;

            // GetGetMethod() returns only a public getter, so a property without one ends in null.
            MethodInfo objGetMethod = objProperty.GetGetMethod();
            if (objGetMethod == null)
                return null;

            try
            {
                // The property is static, so the getter is invoked with no target. Because the
                // getter reads the class's static list, the runtime first runs that class's
                // initializer, which builds the leaf objects and fills the list, so the list is
                // complete even on first use. The as cast turns any other return type into null.
                var objResult = objGetMethod.Invoke(null, null) as ReadOnlyCollection<string>;
                return objResult;
            }
            catch
            {
            }

            // Exceptions thrown by the getter, which reflection wraps before rethrowing, are all
            // swallowed by the empty catch above and reported as null.
            return null;
        }

        /// <summary>
        /// Fallback result of FromIdentifier, with identifier "Category.Miscellaneous.None"; each
        /// read returns the same static object.
        /// </summary>
        public static Category Default
        {
            get { return Miscellaneous.None; }
        }

        #endregion

        #region Public Features

        #region Query

        /// <summary>
        /// Collects every leaf object reachable from the root by passing each public class nested
        /// in Category to FillAllCategories. One of those classes is the open generic
        /// CategoryFolder`1, which has no nested types and no CategoryTypes and so adds nothing.
        /// Reading each list runs the class initializer, so the whole tree is built and registered
        /// as a side effect. The order follows reflection's nested-type order, then field order
        /// within each class.
        /// </summary>
        public static List<Category> GetAllCategories()
        {
            var lstResult = new List<Category>();
            // Direct public children of Category: CategoryFolder`1, MEP, AEC, Miscellaneous and
            // Typicals.
            Type[] rootTypes = typeof(Category).GetNestedTypes();
            foreach (Type objRootType in rootTypes)
            {
                FillAllCategories(lstResult, objRootType);
            }
            return lstResult;
        }

        /// <summary>
        /// Depth-first fill. A class with public nested classes is treated only as a container and
        /// recursed into. A class without them is treated as a holder of leaf values; its own
        /// non-public concrete subclass does not count, because GetNestedTypes skips non-public
        /// types. Example: MEP recurses into Mechanical, Electrical and Plumbing, and Mechanical,
        /// whose only nested class MechanicalType is non-public, has its four identifiers read and
        /// resolved.
        /// </summary>
        public static void FillAllCategories(List<Category> lstResult, Type objCategory)
        {
            if (objCategory.GetNestedTypes().Count() > 0)
            {
                foreach (Type objSubCategory in objCategory.GetNestedTypes())
                {
                    FillAllCategories(lstResult, objSubCategory);
                }
                // Returning here means that a class which both nests public classes and declares
                // CategoryTypes would contribute only through its nested classes, never through
                // its own list.
                return;
            }

            string sIdentifier = GetIdentifierFromType(objCategory);
            // Null means there is nothing to add, as for CategoryFolder`1. Door and Window return
            // empty lists because they declare no leaf fields, so they add nothing either.
            IList<string> lstCategories = GetCategoryTypes(sIdentifier);
            if (lstCategories == null)
                return;
            foreach (string sCategoryIdentifier in lstCategories)
            {
                // The getter call above has already initialized the class, so each identifier is a
                // registry hit and the existing singletons are returned rather than new objects.
                // Nothing is deduplicated, so filling the same list twice repeats entries.
                lstResult.Add(FromIdentifier(sCategoryIdentifier));
            }
        }

        #endregion

        #endregion

        #region Base Interface

        /// <summary>
        /// Builds the identifier from where the concrete class sits. GetType() is the runtime
        /// class, e.g. MechanicalType, and its DeclaringType is Mechanical, so the parent path is
        /// "Category.MEP.Mechanical", and "Gas" gives "Category.MEP.Mechanical.Gas". The concrete
        /// class's own name plays no part, which is why Storage's FillingType still yields
        /// "Category.AEC.Architecture.OfficeFurniture.Storage.Cabinets". The concrete class
        /// therefore has to be nested directly in its holding class.
        /// </summary>
        protected Category(string sIdentifier)
        {
            Type objCategoryMemberType = GetType();
            string sParentIdentifier = GetIdentifierFromType(objCategoryMemberType.DeclaringType);
            _sIdentifier = string.Format("{0}.{1}", sParentIdentifier, sIdentifier);
            _sName = sIdentifier;

            // This runs before the derived constructor body, so by the time a holding class adds
            // this.Identifier to its list, the identifier is set and the object is already
            // registered. Assigning through the indexer replaces an existing entry instead of
            // throwing on a repeated identifier.
            _mapCategories[_sIdentifier] = this;
        }

        /// <summary>
        /// Tests nesting, not inheritance: it climbs the DeclaringType chain from the runtime class
        /// and returns true when any enclosing class equals objParentType. For Outlets.FLOOR the
        /// chain is OutletsType, Outlets, Electrical, MEP, Category, so passing Outlets,
        /// Electrical, MEP or Category gives true, while passing OutletsType itself or Plumbing
        /// gives false. A null argument gives true, because the root Category has no declaring
        /// type.
        /// </summary>
        public bool IsDerivedFrom(Type objParentType)
        {
            Type objCurrent = this.GetType();
            while (objCurrent != null)
            {
                if (objCurrent.DeclaringType == objParentType)
                    return true;

                objCurrent = objCurrent.DeclaringType;
            }

            return false;
        }

        public string Identifier
        {
            get { return _sIdentifier; }
        }

        /// <summary>
        /// Cuts at the last dot, so "Category.MEP.Mechanical.Gas" gives "Category.MEP.Mechanical".
        /// The constructor always joins parent and name with a dot, so a dot is always present.
        /// </summary>
        public string ParentIdentifier
        {
            get { return _sIdentifier.Substring(0, _sIdentifier.LastIndexOf('.')); }
        }

        /// <summary>
        /// The short name, without the parent path; many objects share one, such as OTHER or
        /// Accessories.
        /// </summary>
        public string Name
        {
            get { return _sName; }
        }

        /// <summary>
        /// Localized display text, looked up after dots are turned into underscores:
        /// "Category.MEP.Electrical.Plate._4_X_2" becomes the key
        /// "Category_MEP_Electrical_Plate__4_X_2". ResourceManager.GetString returns null when no
        /// such key exists, so callers can receive null.
        /// </summary>
        public string ShowName
        {
            get { return Resources.ResourceManager.GetString(Identifier.Replace('.', '_')); }
        }

        /// <summary>
        /// Turns a nested type into its dotted path by removing the namespace prefix and replacing
        /// the '+' nesting separator with '.'. Example:
        /// "PELRIMEX.Core.Entities.Category+MEP+Plumbing+Pipes" becomes
        /// "Category.MEP.Plumbing.Pipes". For a generic type the arity suffix stays, as in
        /// "Category.CategoryFolder`1".
        /// </summary>
        public static string GetIdentifierFromType(Type objType)
        {
            // For a nested type, Namespace is the namespace of the outermost type, so this strips
            // "PELRIMEX.Core.Entities." and leaves the '+'-joined chain of class names.
            string sMyNamespace = objType.Namespace + ".";
            string sFullName = objType.FullName;
            string sResult = sFullName.Replace(sMyNamespace, string.Empty);
            sResult = sResult.Replace("+", ".");
            return sResult;
        }

        #endregion

        //---------------------------------------------------

        #region Object Base Overriden

        public override string ToString()
        {
            return Identifier;
        }

        /// <summary>
        /// Equality is an ordinal, case-sensitive comparison of identifiers, whereas the registry
        /// ignores case. Any object that is not a Category, including null, is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Category))
                return false;

            return _sIdentifier.Equals((obj as Category)._sIdentifier);
        }

        /// <summary>
        /// Hashes the same string that Equals compares, so equal categories hash alike and can
        /// serve as dictionary keys.
        /// </summary>
        public override int GetHashCode()
        {
            return _sIdentifier.GetHashCode();
        }

        #endregion

        //---------------------------------------------------

        #region Category Types

        /// <summary>
        /// MEP
        /// </summary>
        public static class MEP
        {
            #region Mechanical

            /// <summary>
            /// Holding class for the mechanical leaves, whose identifiers take the form
            /// "Category.MEP.Mechanical.&lt;name&gt;". It is abstract with a private constructor,
            /// so only its nested MechanicalType can create values, and the static fields below are
            /// the only ones that do. It sits directly under MEP rather than inside a folder, so no
            /// GetCategories call lists it, but GetAllCategories still reaches it through MEP.
            /// </summary>
            public abstract class Mechanical : Category
            {
                /// <summary>
                /// Read-only wrapper over the live list that the constructor fills.
                /// GetCategoryTypes finds this property by name, so its name, its public static
                /// form and its getter must stay as they are. Reading it first runs the class's
                /// initializer.
                /// </summary>
                public static ReadOnlyCollection<string> CategoryTypes
                {
                    get { return _lstCategoryTypes.AsReadOnly(); }
                }

                #region Base Members

                /// <summary>
                /// Must stay above the static value fields. Static initializers run in text order
                /// and each constructor appends to this list, so moving it below them would make
                /// the first constructor hit a null list and fail the type's initialization.
                /// </summary>
                private static List<string> _lstCategoryTypes = new List<string>();

                /// <summary>
                /// Each field is one singleton whose field name matches the string it passes in.
                /// FromIdentifier relies on that match when it looks up the last identifier segment
                /// as a field name.
                /// </summary>
                public static readonly Mechanical AirConditioners = new MechanicalType("AirConditioners");
                public static readonly Mechanical Gas = new MechanicalType("Gas");
                public static readonly Mechanical ExhaustSystems = new MechanicalType("ExhaustSystems");
                public static readonly Mechanical Bombs = new MechanicalType("Bombs");

                #endregion

                #region Types

                /// <summary>
                /// Private concrete subclass whose DeclaringType, Mechanical, gives the parent
                /// path. Being non-public, it is invisible to GetNestedTypes, so FillAllCategories
                /// treats Mechanical as a holder of leaf values.
                /// </summary>
                class MechanicalType : Mechanical
                {
                    public MechanicalType(string sIdentifier)
                        : base(sIdentifier)
                    {
                    }
                }

                #endregion

                /// <summary>
                /// Runs after the Category constructor, so Identifier is already set; the list
                /// therefore keeps the order in which the fields are declared.
                /// </summary>
                private Mechanical(string sIdentifier)
                    : base(sIdentifier)
                {
                    _lstCategoryTypes.Add(this.Identifier);
                }
            }

            #endregion

            #region Electrical

            /// <summary>
            /// Folder for the electrical classes. Electrical.GetCategories() lists
            /// "Category.MEP.Electrical.WallBoxes", "...Conduits" and the other public classes
            /// inside it. It is not a Category itself and has no CategoryTypes.
            /// </summary>
            public sealed class Electrical : Category.CategoryFolder<MEP.Electrical>
            {
                #region Abstract Interface

                /// <summary>
                /// Private constructor, so the folder can't be created from outside; it only groups
                /// classes.
                /// </summary>
                private Electrical()
                {
                }

                #endregion

                #region Internal

                /// <summary>
                /// Returns true only for objects nested, at any depth, under Outlets or Lightings,
                /// using IsDerivedFrom's nesting test. For example, Lightings.SCONCE and
                /// Outlets.RINGER give true, while Switches.SIMPLE and any Plumbing object give
                /// false.
                /// </summary>
                public static bool CategoryRequiresPotency(Category objCategory)
                {
                    if (objCategory.IsDerivedFrom(typeof(Outlets)) ||
                        objCategory.IsDerivedFrom(typeof(Lightings)))
                        return true;

                    return false;
                }

                #endregion

                //---------------------------------------------------

                #region Wall Boxes

                public abstract class WallBoxes : Category
                {
                    /// <summary>
                    /// Same pattern as Mechanical; GetCategoryTypes invokes this getter for
                    /// "Category.MEP.Electrical.WallBoxes" and receives its five identifiers.
                    /// </summary>
                    public static ReadOnlyCollection<string> CategoryTypes
                    {
                        get { return _lstCategoryTypes.AsReadOnly(); }
                    }

                    #region Base Members

                    /// <summary>
                    /// Declared above the value fields for the same initialization-order reason as
                    /// in Mechanical.
                    /// </summary>
                    private static List<string> _lstCategoryTypes = new List<string>();

                    /// <summary>
                    /// Registered as "Category.MEP.Electrical.WallBoxes.EMBED", which is distinct
                    /// from Lightings.EMBED because the holding class is part of the key.
                    /// </summary>
                    public static readonly WallBoxes EMBED = new WallBoxesType("EMBED");
                    public static readonly WallBoxes OVERLOAD = new WallBoxesType("OVERLOAD");
                    public static readonly WallBoxes FLOOR = new WallBoxesType("FLOOR");
                    public static readonly WallBoxes ESTANQUE = new WallBoxesType("ESTANQUE");
                    public static readonly WallBoxes OTHER = new WallBoxesType("OTHER");

                    #endregion

                    #region Types

                    /// <summary>
                    /// Non-public concrete class; nested in WallBoxes, so that class supplies the
                    /// parent path.
                    /// </summary>
                    class WallBoxesType : WallBoxes
                    {
                        public WallBoxesType(string sIdentifier)
                            : base(sIdentifier)
                        {
                        }
                    }

                    #endregion

                    #region Base Interface

                    /// <summary>
                    /// Appends after the base constructor has set and registered the identifier.
                    /// </summary>
                    private WallBoxes(string sIdentifier)
                        : base(sIdentifier)
                    {
                        _lstCategoryTypes.Add(this.Identifier);
                    }

                    #endregion
                }

                #endregion

                #region Conduits

                public abstract class Conduits : Category
                {
                    /// <summary>
                    /// Static getter over the six conduit identifiers, invoked by GetCategoryTypes
                    /// with no target.
                    /// </summary>
                    public static ReadOnlyCollection<string> CategoryTypes
                    {
                        get { return _lstCategoryTypes.AsReadOnly(); }
                    }

                    #region Base Members

                    /// <summary>
                    /// Must precede the value fields below, since their constructors append to it.
                    /// </summary>
                    private static List<string> _lstCategoryTypes = new List<string>();

                    /// <summary>
                    /// Identifiers take the form "Category.MEP.Electrical.Conduits.&lt;name&gt;";
                    /// OTHER here is a separate object from every other OTHER.
                    /// </summary>
                    public static readonly Conduits FLEXIBLE_CRIMPED = new ConduitsType("FLEXIBLE_CRIMPED");
                    public static readonly Conduits FLEXIBLE_PVC = new ConduitsType("FLEXIBLE_PVC");
                    public static readonly Conduits INTEGRAL_RIGID = new ConduitsType("INTEGRAL_RIGID");

                    public static readonly Conduits BUSH_AND_WASHER = new ConduitsType("BUSH_AND_WASHER");
                    public static readonly Conduits SCREW = new ConduitsType("SCREW");
                    public static readonly Conduits OTHER = new ConduitsType("OTHER");

                    #endregion

                    #region Types

                    /// <summary>
                    /// Non-public concrete class; only its DeclaringType matters to the identifier.
                    /// </summary>
                    class ConduitsType : Conduits
                    {
                        public ConduitsType(string sIdentifier)
                            : base(sIdentifier)
                        {
                        }
                    }

                    #endregion

                    #region Base Interface

                    /// <summary>
                    /// Adds each conduit identifier in field order.
                    /// </summary>
                    private Conduits(string sIdentifier)
                        : base(sIdentifier)
                    {
                        _lstCategoryTypes.Add(this.Identifier);
                    }

                    #endregion
                }

                #endregion

                #region Wires & Cables

                public abstract class WiresAndCables : Category
                {
                    /// <summary>
                    /// Getter over the six wire and cable identifiers, read by reflection through
                    /// GetCategoryTypes.
                    /// </summary>
                    public new static ReadOnlyCollection<string> CategoryTypes
                    {
                        get { return _lstCategoryTypes.AsReadOnly(); }
                    }

                    #region Base Members

                    /// <summary>
                    /// Placed before the fields that append to it, as in every holding class here.
                    /// </summary>
                    private static List<string> _lstCategoryTypes = new List<string>();

                    /// <summary>
                    /// Registered as "Category.MEP.Electrical.WiresAndCables.BARE_COPPER_WIRE" when
                    /// WiresAndCables is first initialized.
                    /// </summary>
                    public static readonly WiresAndCables BARE_COPPER_WIRE = new WiresAndCablesType("BARE_COPPER_WIRE");
                    public static readonly WiresAndCables BARE_SOLID_WIRE = new WiresAndCablesType("BARE_SOLID_WIRE");
                    public static readonly WiresAndCables COPPER_WIRE_WITH_INSULATION = new WiresAndCablesType("COPPER_WIRE_WITH_INSULATION");
                    public static readonly WiresAndCables COPPER_CABLE_WITH_INSULATION = new WiresAndCablesType("COPPER_CABLE_WITH_INSULATION");
                    public static readonly WiresAndCables PP_PIPE_WITH_INSULATION = new WiresAndCablesType("PP_PIPE_WITH_INSULATION");
                    public static readonly WiresAndCables OTHER = new WiresAndCablesType("OTHER");

                    #endregion

                    #region Types

                    /// <summary>
                    /// Non-public concrete class; hidden from GetNestedTypes, so WiresAndCables
                    /// counts as a holder of leaf values.
                    /// </summary>
                    class WiresAndCablesType : WiresAndCables
                    {
                        public WiresAndCablesType(string sIdentifier)
                            : base(sIdentifier)
                        {
                        }
                    }

                    #endregion

                    #region Base Interface

                    /// <summary>
                    /// Appends after registration, in field order.
                    /// </summary>
                    private WiresAndCables(string sIdentifier)
                        : base(sIdentifier)
                    {
                        _lstCategoryTypes.Add(this.Identifier);
                    }

                    #endregion
                }

                #endregion
        
                #region Lightings

                public abstract class Lightings : Category
                {
                    /// <summary>
                    /// Getter over the thirteen lighting identifiers.
                    /// </summary>
                    public new static ReadOnlyCollection<string> CategoryTypes
                    {
                        get { return _lstCategoryTypes.AsReadOnly(); }
                    }

                    #region Base Members

                    /// <summary>
                    /// Must come before the value fields, whose constructors append to it.
                    /// </summary>
                    private static List<string> _lstCategoryTypes = new List<string>();

                    /// <summary>
                    /// Every object in this class makes CategoryRequiresPotency return true, since
                    /// its runtime class is nested in Lightings.
                    /// </summary>
                    public static readonly Lightings EMBED = new LightingsType("EMBED");
                    public static readonly Lightings EMBED_2 = new LightingsType("EMBED_2");
                    public static readonly Lightings EMBED_3 = new LightingsType("EMBED_3");
                    public static readonly Lightings EMBED_4 = new LightingsType("EMBED_4");

                    public static readonly Lightings OVERLOAD = new LightingsType("OVERLOAD");
                    public static readonly Lightings OVERLOAD_2 = new LightingsType("OVERLOAD_2");
                    public static readonly Lightings OVERLOAD_3 = new LightingsType("OVERLOAD_3");
                    public static readonly Lightings OVERLOAD_4 = new LightingsType("OVERLOAD_4");

                    public static readonly Lightings PENDING = new LightingsType("PENDING");
                    public static readonly Lightings SCONCE = new LightingsType("SCONCE");
                    public static readonly Lightings EXTERN = new LightingsType("EXTERN");
                    public static readonly Lightings INDUSTRIAL = new LightingsType("INDUSTRIAL");
                    public static readonly Lightings OTHER = new LightingsType("OTHER");

                    #endregion

                    #region Types

                    /// <summary>
                    /// Non-public concrete class nested in Lightings, which IsDerivedFrom's first
                    /// step compares against.
                    /// </summary>
                    class LightingsType : Lightings
                    {
                        public LightingsType(string sIdentifier)
                            : base(sIdentifier)
                        {
                        }
                    }

                    #endregion

                    #region Base Interface

                    /// <summary>
                    /// Appends each identifier in field order.
                    /// </summary>
                    private Lightings(string sIdentifier)
                        : base(sIdentifier)
                    {
                        _lstCategoryTypes.Add(this.Identifier);
                    }

                    #endregion
                }

                #endregion

                #region Switches

                public abstract class Switches : Category
                {
                    /// <summary>
                    /// Getter over the eleven switch identifiers.
                    /// </summary>
                    public new static ReadOnlyCollection<string> CategoryTypes
                    {
                        get { return _lstCategoryTypes.AsReadOnly(); }
                    }

                    #region Base Members

                    /// <summary>
                    /// Declared above the fields that append to it.
                    /// </summary>
                    private static List<string> _lstCategoryTypes = new List<string>();

                    /// <summary>
                    /// Identifiers take the form "Category.MEP.Electrical.Switches.&lt;name&gt;".
                    /// Switch objects are not nested under Outlets or Lightings, so
                    /// CategoryRequiresPotency returns false for them.
                    /// </summary>
                    public static readonly Switches SIMPLE = new SwitchesType("SIMPLE");
                    public static readonly Switches PARALLEL = new SwitchesType("PARALLEL");
                    public static readonly Switches INTERMEDIATE = new SwitchesType("INTERMEDIATE");

                    public static readonly Switches SIMPLE_BIPOLAR = new SwitchesType("SIMPLE_BIPOLAR");
                    public static readonly Switches PARALLEL_BIPOLAR = new SwitchesType("PARALLEL_BIPOLAR");
                    public static readonly Switches INTERMIDIATE_BIPOLAR = new SwitchesType("INTERMIDIATE_BIPOLAR");

                    public static readonly Switches PULSER = new SwitchesType("PULSER");
                    public static readonly Switches MINUTERIA = new SwitchesType("MINUTERIA");
                    public static readonly Switches VARIATOR = new SwitchesType("VARIATOR");
                    public static readonly Switches SENSOR = new SwitchesType("SENSOR");
                    public static readonly Switches OTHER = new SwitchesType("OTHER");

                    #endregion

                    #region Types

                    /// <summary>
                    /// Non-public concrete class; its name has no effect on the identifier.
                    /// </summary>
                    class SwitchesType : Switches
                    {
                        public SwitchesType(string sIdentifier)
                            : base(sIdentifier)
                        {
                        }
                    }

                    #endregion

                    #region Base Interface

                    /// <summary>
                    /// Appends after the base constructor has registered the object.
                    /// </summary>
                    private Switches(string sIdentifier)
                        : base(sIdentifier)
                    {
                        _lstCategoryTypes.Add(this.Identifier);
                    }

                    #endregion
                }

                #endregion

                #region Bulbs

                public abstract class Bulbs : Category
                {
                    /// <summary>
                    /// Getter over the ten bulb identifiers.
                    /// </summary>
                    public new static ReadOnlyCollection<string> CategoryTypes
                    {
                        get { return _lstCategoryTypes.AsReadOnly(); }
                    }

                    #region Base Members

                    /// <summary>
                    /// Must precede the value fields below.
                    /// </summary>
                    private static List<string> _lstCategoryTypes = new List<string>();

                    /// <summary>
                    /// Resource keys follow the identifier, e.g.
                    /// "Category_MEP_Electrical_Bulbs_FLUORESCENT".
                    /// </summary>
                    public static readonly Bulbs FLUORESCENT = new BulbsType("FLUORESCENT");
                    public static readonly Bulbs INCANDESCENT = new BulbsType("INCANDESCENT");
                    public static readonly Bulbs METAL_VAPOR = new BulbsType("METAL_VAPOR");
                    public static readonly Bulbs METAL_MERCURY = new BulbsType("METAL_MERCURY");
                    public static readonly Bulbs METAL_SODIUM = new BulbsType("METAL_SODIUM");

                    public static readonly Bulbs HALOGEN = new BulbsType("HALOGEN");
                    public static readonly Bulbs LED = new BulbsType("LED");
                    public static readonly Bulbs MIXED = new BulbsType("MIXED");
                    public static readonly Bulbs DICROIC = new BulbsType("DICROIC");
                    public static readonly Bulbs OTHER = new BulbsType("OTHER");

                    #endregion

                    #region Types

                    /// <summary>
                    /// Non-public concrete class nested in Bulbs.
                    /// </summary>
                    class BulbsType : Bulbs
                    {
                        public BulbsType(string sIdentifier)
                            : base(sIdentifier)
                        {
                        }
                    }

                    #endregion

                    #region Base Interface

                    /// <summary>
                    /// Keeps the list in field order.
                    /// </summary>
                    private Bulbs(string sIdentifier)
                        : base(sIdentifier)
                    {
                        _lstCategoryTypes.Add(this.Identifier);
                    }

                    #endregion
                }

                #endregion

                #region Breakers

                public abstract class Breakers : Category
                {
                    /// <summary>
                    /// Getter over the six breaker identifiers.
                    /// </summary>
                    public new static ReadOnlyCollection<string> CategoryTypes
                    {
                        get { return _lstCategoryTypes.AsReadOnly(); }
                    }

                    #region Base Members

                    /// <summary>
                    /// Declared above the fields that append to it.
                    /// </summary>
                    private static List<string> _lstCategoryTypes = new List<string>();

                    /// <summary>
                    /// Registered as "Category.MEP.Electrical.Breakers.DR_DEVICE" and its siblings
                    /// when Breakers is first initialized.
                    /// </summary>
                    public static readonly Breakers DR_DEVICE = new BreakersType("DR_DEVICE");
                    public static readonly Breakers DR_BREAKER = new BreakersType("DR_BREAKER");
                    public static readonly Breakers DEAF_DEVICE_PROTECTION = new BreakersType("DEAF_DEVICE_PROTECTION");
                    public static readonly Breakers MINI_BREAKER = new BreakersType("MINI_BREAKER");
                    public static readonly Breakers DR_SWITCH = new BreakersType("DR_SWITCH");
                    public static readonly Breakers OTHER = new BreakersType("OTHER");

                    #endregion

                    #region Types

                    /// <summary>
                    /// Non-public concrete class; only its DeclaringType matters.
                    /// </summary>
                    class BreakersType : Breakers
                    {
                        public BreakersType(string sIdentifier)
                            : base(sIdentifier)
                        {
                        }
                    }

                    #endregion

                    #region Base Interface

                    /// <summary>
                    /// Appends after registration.
                    /// </summary>
                    private Breakers(string sIdentifier)
                        : base(sIdentifier)
                    {
                        _lstCategoryTypes.Add(this.Identifier);
                    }

                    #endregion
                }

                #endregion

                #region Reactors

                public abstract class Reactors : Category
                {
                    /// <summary>
                    /// Getter over the five reactor identifiers.
                    /// </summary>
                    public new static ReadOnlyCollection<string> CategoryTypes
                    {
                        get { return _lstCategoryTypes.AsReadOnly(); }
                    }

                    #region Base Members

                    /// <summary>
                    /// Must precede the value fields.
                    /// </summary>
                    private static List<string> _lstCategoryTypes = new List<string>();

                    /// <summary>
                    /// Each field name equals its string, which is what lets FromIdentifier find
                    /// the field from the last segment.
                    /// </summary>
                    public static readonly Reactors ELETRONIC = new ReactorsType("ELETRONIC");
                    public static readonly Reactors TRANSFORMER = new ReactorsType("TRANSFORMER");
                    public static readonly Reactors ELETROMAGNETIC = new ReactorsType("ELETROMAGNETIC");
                    public static readonly Reactors DISCHARGE = new ReactorsType("DISCHARGE");
                    public static readonly Reactors OTHER = new ReactorsType("OTHER");

                    #endregion

                    #region Types

                    /// <summary>
                    /// Non-public concrete class nested in Reactors.
                    /// </summary>
                    class ReactorsType : Reactors
                    {
                        public ReactorsType(string sIdentifier)
                            : base(sIdentifier)
                        {
                        }
                    }

                    #endregion

                    #region Base Interface

                    /// <summary>
                    /// Appends in field order.
                    /// </summary>
                    private Reactors(string sIdentifier)
                        : base(sIdentifier)
                    {
                        _lstCategoryTypes.Add(this.Identifier);
                    }

                    #endregion
                }

                #endregion

                #region Outlets

                public abstract class Outlets : Category
                {
                    /// <summary>
                    /// Getter over the six outlet identifiers; a path such as
                    /// "Category.MEP.Electrical.Outlets.FLOOR" also reaches this list through
                    /// GetCategoryTypes.
                    /// </summary>
                    public new static ReadOnlyCollection<string> CategoryTypes
                    {
                        get { return _lstCategoryTypes.AsReadOnly(); }
                    }

                    #region Base Members

                    /// <summary>
                    /// Declared above the fields that append to it.
                    /// </summary>
                    private static List<string> _lstCategoryTypes = new List<string>();

                    /// <summary>
                    /// Every object here makes CategoryRequiresPotency return true. Outlets.FLOOR
                    /// is a separate object from WallBoxes.FLOOR.
                    /// </summary>
                    public static readonly Outlets UNIVERSAL_OUTLET = new OutletsType("UNIVERSAL_OUTLET");
                    public static readonly Outlets FLOOR = new OutletsType("FLOOR");
                    public static readonly Outlets IDENTIFICATION = new OutletsType("IDENTIFICATION");
                    public static readonly Outlets ASSEMBLED = new OutletsType("ASSEMBLED");
                    public static readonly Outlets RINGER = new OutletsType("RINGER");
                    public static readonly Outlets OTHER = new OutletsType("OTHER");

                    #endregion

                    #region Types

                    /// <summary>
                    /// Non-public concrete class nested in Outlets.
                    /// </summary>
                    class OutletsType : Outlets
                    {
                        public OutletsType(string sIdentifier)
                            : base(sIdentifier)
                        {
                        }
                    }

                    #endregion

                    #region Base Interface

                    /// <summary>
                    /// Appends after the base constructor has registered the object.
                    /// </summary>
                    private Outlets(string sIdentifier)
                        : base(sIdentifier)
                    {
                        _lstCategoryTypes.Add(this.Identifier);
                    }

                    #endregion
                }

                #endregion

                #region Panel

                public abstract class Panel : Category
                {
                    /// <summary>
                    /// Getter over the four electrical panel identifiers.
                    /// </summary>
                    public new static ReadOnlyCollection<string> CategoryTypes
                    {
                        get { return _lstCategoryTypes.AsReadOnly(); }
                    }

                    #region Base Members

                    /// <summary>
                    /// Must precede the value fields.
                    /// </summary>
                    private static List<string> _lstCategoryTypes = new List<string>();

                    /// <summary>
                    /// Shares the short class name Panel with OfficeFurniture.Panel, but the full
                    /// paths differ, so identifiers and resource keys stay distinct.
                    /// </summary>
                    public static readonly Panel DISTRIBUCTION = new PanelType("DISTRIBUCTION");
                    public static readonly Panel MEASUREMENT = new PanelType("MEASUREMENT");
                    public static readonly Panel PHONE_NETWORK_TV = new PanelType("PHONE_NETWORK_TV");
                    public static readonly Panel OTHER = new PanelType("OTHER");

                    #endregion

                    #region Types

                    /// <summary>
                    /// Non-public concrete class; DeclaringType is this Panel, not the furniture
                    /// one.
                    /// </summary>
                    class PanelType : Panel
                    {
                        public PanelType(string sIdentifier)
                            : base(sIdentifier)
                        {
                        }
                    }

                    #endregion

                    #region Base Interface

                    /// <summary>
                    /// Appends in field order.
                    /// </summary>
                    private Panel(string sIdentifier)
                        : base(sIdentifier)
                    {
                        _lstCategoryTypes.Add(this.Identifier);
                    }

                    #endregion
                }

                #endregion

                #region Plate

                public abstract class Plate : Category
                {
                    /// <summary>
                    /// Getter over the four plate identifiers.
                    /// </summary>
                    public new static ReadOnlyCollection<string> CategoryTypes
                    {
                        get { return _lstCategoryTypes.AsReadOnly(); }
                    }

                    #region Base Members

                    /// <summary>
                    /// Declared above the fields that append to it.
                    /// </summary>
                    private static List<string> _lstCategoryTypes = new List<string>();

                    /// <summary>
                    /// A C# name can't start with a digit, hence the leading underscore, which the
                    /// identifier keeps: "Category.MEP.Electrical.Plate._4_X_2".
                    /// </summary>
                    public static readonly Plate _4_X_2 = new PlateType("_4_X_2");
                    public static readonly Plate _4_X_4 = new PlateType("_4_X_4");
                    public static readonly Plate ROUND = new PlateType("ROUND");
                    public static readonly Plate OTHER = new PlateType("OTHER");

                    #endregion

                    #region Types

                    /// <summary>
                    /// Non-public concrete class nested in Plate.
                    /// </summary>
                    class PlateType : Plate
                    {
                        public PlateType(string sIdentifier)
                            : base(sIdentifier)
                        {
                        }
                    }

                    #endregion

                    #region Base Interface

                    /// <summary>
                    /// Appends after registration.
                    /// </summary>
                    private Plate(string sIdentifier)
                        : base(sIdentifier)
                    {
                        _lstCategoryTypes.Add(this.Identifier);
                    }

                    #endregion
                }

                #endregion

            }

            #endregion

            //---------------------------------------------------
            
            #region Plumbing

            public sealed class Plumbing : Category.CategoryFolder<MEP.Plumbing>
            {
                #region Abstract Interface

                /// <summary>
                /// Private constructor, so the Plumbing folder can't be created from outside;
                /// Plumbing.GetCategories() lists Pipes, Fittings, Equipments and Accessories.
                /// </summary>
                private Plumbing()
                {
                }

                #endregion

                #region Pipes

                public abstract class Pipes : Category
                {
                    /// <summary>
                    /// Getter over the two pipe identifiers.
                    /// </summary>
                    public new static ReadOnlyCollection<string> CategoryTypes
                    {
                        get { return _lstCategoryTypes.AsReadOnly(); }
                    }

                    #region Base Members

                    /// <summary>
                    /// Must precede the value fields.
                    /// </summary>
                    private static List<string> _lstCategoryTypes = new List<string>();

                    /// <summary>
                    /// Registered as "Category.MEP.Plumbing.Pipes.RIGID" and "...FLEXIBLE".
                    /// </summary>
                    public static readonly Pipes RIGID = new PipesType("RIGID");
                    public static readonly Pipes FLEXIBLE = new PipesType("FLEXIBLE");

                    #endregion

                    #region Types

                    /// <summary>
                    /// Non-public concrete class nested in Pipes.
                    /// </summary>
                    class PipesType : Pipes
                    {
                        public PipesType(string sIdentifier)
                            : base(sIdentifier)
                        {
                        }
                    }

                    #endregion

                    #region Base Interface

                    /// <summary>
                    /// Appends in field order.
                    /// </summary>
                    private Pipes(string sIdentifier)
                        : base(sIdentifier)
                    {
                        _lstCategoryTypes.Add(this.Identifier);
                    }

                    #endregion
                }

                #endregion

                #region Fittings

                public abstract class Fittings : Category
                {
                    /// <summary>
                    /// Getter over the thirty-five fitting identifiers.
                    /// </summary>
                    public new static ReadOnlyCollection<string> CategoryTypes
                    {
                        get { return _lstCategoryTypes.AsReadOnly(); }
                    }

                    #region Base Members

                    /// <summary>
                    /// Declared above the fields that append to it.
                    /// </summary>
                    private static List<string> _lstCategoryTypes = new List<string>();

                    /// <summary>
                    /// Identifiers take the form "Category.MEP.Plumbing.Fittings.&lt;name&gt;";
                    /// they are all built together on first use of Fittings.
                    /// </summary>
                    public static readonly Fittings ELBOW90 = new FittingsType("ELBOW90");
                    public static readonly Fittings ELBOW45 = new FittingsType("ELBOW45");
                    public static readonly Fittings BEND90 = new FittingsType("BEND90");
                    public static readonly Fittings BEND45 = new FittingsType("BEND45");
                    public static readonly Fittings TEE = new FittingsType("TEE");

                    public static readonly Fittings CROSSING = new FittingsType("CROSSING");
                    public static readonly Fittings BRANCH = new FittingsType("BRANCH");
                    public static readonly Fittings CAP = new FittingsType("CAP");
                    public static readonly Fittings SLEEVE = new FittingsType("SLEEVE");
                    public static readonly Fittings UNION = new FittingsType("UNION");

                    public static readonly Fittings BRASS = new FittingsType("BRASS");
                    public static readonly Fittings BALLVALVE = new FittingsType("BALLVALVE");
                    public static readonly Fittings CHECKVALVE = new FittingsType("CHECKVALVE");
                    public static readonly Fittings PRESSVALVE = new FittingsType("PRESSVALVE");
                    public static readonly Fittings ANGLEVALVE = new FittingsType("ANGLEVALVE");

                    public static readonly Fittings GLOBEVALVE = new FittingsType("GLOBEVALVE");
                    public static readonly Fittings USHAPEDBOX = new FittingsType("USHAPEDBOX");
                    public static readonly Fittings SEWAGEBOX = new FittingsType("SEWAGEBOX");
                    public static readonly Fittings PLUG = new FittingsType("PLUG");
                    public static readonly Fittings BEND = new FittingsType("BEND");

                    public static readonly Fittings REDUCTION = new FittingsType("REDUCTION");
                    public static readonly Fittings RETENTIONVALVE = new FittingsType("RETENTIONVALVE");
                    public static readonly Fittings SUCTIONVALVE = new FittingsType("SUCTIONVALVE");
                    public static readonly Fittings VALVE = new FittingsType("VALVE");
                    public static readonly Fittings DISCHARGEVALVE = new FittingsType("DISCHARGEVALVE");

                    public static readonly Fittings ADAPTERS = new FittingsType("ADAPTERS");
                    public static readonly Fittings FLANGE = new FittingsType("FLANGE");
                    public static readonly Fittings NIPPLE = new FittingsType("NIPPLE");
                    public static readonly Fittings BEND87 = new FittingsType("BEND87");
                    public static readonly Fittings CONNECTOR = new FittingsType("CONNECTOR");

                    public static readonly Fittings DISTRIBUTOR = new FittingsType("DISTRIBUTOR");
                    public static readonly Fittings JOIN = new FittingsType("JOIN");
                    public static readonly Fittings GENERICVALVE = new FittingsType("GENERICVALVE");
                    public static readonly Fittings VENTILATION = new FittingsType("VENTILATION");
                    public static readonly Fittings EXTENDER = new FittingsType("EXTENDER");

                    #endregion

                    #region Types

                    /// <summary>
                    /// Non-public concrete class nested in Fittings.
                    /// </summary>
                    class FittingsType : Fittings
                    {
                        public FittingsType(string sIdentifier)
                            : base(sIdentifier)
                        {
                        }
                    }

                    #endregion

                    #region Base Interface

                    /// <summary>
                    /// Appends after registration, so the list keeps field order.
                    /// </summary>
                    private Fittings(string sIdentifier)
                        : base(sIdentifier)
                    {
                        _lstCategoryTypes.Add(this.Identifier);
                    }

                    #endregion
                }

                #endregion

                #region Equipments

                public abstract class Equipments : Category
                {
                    /// <summary>
                    /// Getter over the twenty-seven equipment identifiers.
                    /// </summary>
                    public new static ReadOnlyCollection<string> CategoryTypes
                    {
                        get { return _lstCategoryTypes.AsReadOnly(); }
                    }

                    #region Base Members

                    /// <summary>
                    /// Must precede the value fields.
                    /// </summary>
                    private static List<string> _lstCategoryTypes = new List<string>();

                    /// <summary>
                    /// Registered as "Category.MEP.Plumbing.Equipments.WATERSHEDTANKFLUSH" and so
                    /// on when Equipments is first initialized.
                    /// </summary>
                    public static readonly Equipments WATERSHEDTANKFLUSH = new EquipmentsType("WATERSHEDTANKFLUSH");
                    public static readonly Equipments WATERSHEDVALVE = new EquipmentsType("WATERSHEDVALVE");
                    public static readonly Equipments BATHTUBE = new EquipmentsType("BATHTUBE");
                    public static readonly Equipments FOUNTAIN = new EquipmentsType("FOUNTAIN");
                    public static readonly Equipments BIDET = new EquipmentsType("BIDET");

                    public static readonly Equipments HOMESHOWER = new EquipmentsType("HOMESHOWER");
                    public static readonly Equipments GENERICSHOWER = new EquipmentsType("GENERICSHOWER");
                    public static readonly Equipments HOMESINK = new EquipmentsType("HOMESINK");
                    public static readonly Equipments GENERICSINK = new EquipmentsType("GENERICSINK");
                    public static readonly Equipments GENERICTAP = new EquipmentsType("GENERICTAP");

                    public static readonly Equipments URINALVALVE = new EquipmentsType("URINALVALVE");
                    public static readonly Equipments URINALTANKFLUSH = new EquipmentsType("URINALTANKFLUSH");
                    public static readonly Equipments URINALAUTOFLUSH = new EquipmentsType("URINALAUTOFLUSH");
                    public static readonly Equipments HOMEKITCHENSINK = new EquipmentsType("HOMEKITCHENSINK");
                    public static readonly Equipments INDUSTRIALSINK = new EquipmentsType("INDUSTRIALSINK");

                    public static readonly Equipments INDUSTRIALPOTSINK = new EquipmentsType("INDUSTRIALPOTSINK");
                    public static readonly Equipments LAUNDRYTANK = new EquipmentsType("LAUNDRYTANK");
                    public static readonly Equipments DISHWASHER = new EquipmentsType("DISHWASHER");
                    public static readonly Equipments LAUNDRYMACHINE = new EquipmentsType("LAUNDRYMACHINE");
                    public static readonly Equipments GARDENTAP = new EquipmentsType("GARDENTAP");

                    public static readonly Equipments SHOWERDRAIN = new EquipmentsType("SHOWERDRAIN");
                    public static readonly Equipments WATERTANK = new EquipmentsType("WATERTANK");
                    public static readonly Equipments URINALCHUTE = new EquipmentsType("URINALCHUTE");
                    public static readonly Equipments HYGIENICSHOWER = new EquipmentsType("HYGIENICSHOWER");
                    public static readonly Equipments WATERHEATER = new EquipmentsType("WATERHEATER");

                    public static readonly Equipments PRESSURIZER = new EquipmentsType("PRESSURIZER");
                    public static readonly Equipments ELECTRICTAP = new EquipmentsType("ELECTRICTAP");

                    #endregion

                    #region Types

                    /// <summary>
                    /// Non-public concrete class nested in Equipments.
                    /// </summary>
                    class EquipmentsType : Equipments
                    {
                        public EquipmentsType(string sIdentifier)
                            : base(sIdentifier)
                        {
                        }
                    }

                    #endregion

                    #region Base Interface

                    /// <summary>
                    /// Appends in field order.
                    /// </summary>
                    private Equipments(string sIdentifier)
                        : base(sIdentifier)
                    {
                        _lstCategoryTypes.Add(this.Identifier);
                    }

                    #endregion
                }

                #endregion

                #region Acessories

                public abstract class Accessories : Category
                {
                    /// <summary>
                    /// Getter over a one-item list.
                    /// </summary>
                    public new static ReadOnlyCollection<string> CategoryTypes
                    {
                        get { return _lstCategoryTypes.AsReadOnly(); }
                    }

                    #region Base Members

                    /// <summary>
                    /// Declared above the field that appends to it.
                    /// </summary>
                    private static List<string> _lstCategoryTypes = new List<string>();

                    /// <summary>
                    /// "Category.MEP.Plumbing.Accessories.OTHERS" is a separate object from
                    /// Miscellaneous.Others; the keys differ in their path as well as in case.
                    /// </summary>
                    public static readonly Accessories OTHERS = new AccessoriesType("OTHERS");

                    #endregion

                    #region Types

                    /// <summary>
                    /// Non-public concrete class nested in Accessories.
                    /// </summary>
                    class AccessoriesType : Accessories
                    {
                        public AccessoriesType(string sIdentifier)
                            : base(sIdentifier)
                        {
                        }
                    }

                    #endregion

                    #region Base Interface

                    /// <summary>
                    /// Appends after registration.
                    /// </summary>
                    private Accessories(string sIdentifier)
                        : base(sIdentifier)
                    {
                        _lstCategoryTypes.Add(this.Identifier);
                    }

                    #endregion
                }

                #endregion

            }

            #endregion
        }

        //---------------------------------------------------

        /// <summary>
        /// AEC
        /// </summary>
        public static class AEC
        {
            #region Architecture

            /// <summary>
            /// Static grouping class that adds "Architecture" to the path; GetAllCategories reaches
            /// OfficeFurniture and Frames through it.
            /// </summary>
            public static class Architecture
            {
                #region Office Furniture

                /// <summary>
                /// Folder for office furniture classes. OfficeFurniture.GetCategories() lists
                /// Seating, Furniture, Storage, Panel, RaisedFloor, MovableStorage, Auditorium and
                /// FloorToCeiling.
                /// </summary>
                public sealed class OfficeFurniture : Category.CategoryFolder<OfficeFurniture>
                {
                    #region Abstract Interface

                    /// <summary>
                    /// Private constructor, so the folder can't be created from outside.
                    /// </summary>
                    private OfficeFurniture()
                    {
                    }

                    #endregion

                    #region Seating

                    public abstract class Seating : Category
                    {
                        /// <summary>
                        /// Getter over the eight seating identifiers.
                        /// </summary>
                        public new static ReadOnlyCollection<string> CategoryTypes
                        {
                            get { return _lstCategoryTypes.AsReadOnly(); }
                        }

                        #region Base Members

                        /// <summary>
                        /// Must precede the value fields.
                        /// </summary>
                        private static List<string> _lstCategoryTypes = new List<string>();

                        /// <summary>
                        /// Identifiers take the form
                        /// "Category.AEC.Architecture.OfficeFurniture.Seating.&lt;name&gt;".
                        /// Accessories here is one of several same-named, separate objects, one in
                        /// each office furniture class.
                        /// </summary>
                        public static readonly Seating OrganicChairs = new SeatingType("OrganicChairs");
                        public static readonly Seating TaskSeatings = new SeatingType("TaskSeatings");
                        public static readonly Seating ClassicChairs = new SeatingType("ClassicChairs");
                        public static readonly Seating Stools = new SeatingType("Stools");
                        public static readonly Seating Benches = new SeatingType("Benches");
                        public static readonly Seating Sofas = new SeatingType("Sofas");
                        public static readonly Seating Ottomans = new SeatingType("Ottomans");
                        public static readonly Seating Accessories = new SeatingType("Accessories");

                        #endregion

                        #region Types

                        /// <summary>
                        /// Private concrete class nested in Seating.
                        /// </summary>
                        private class SeatingType : Seating
                        {
                            public SeatingType(string sIdentifier)
                                : base(sIdentifier)
                            {
                            }
                        }

                        #endregion

                        #region Base Interface

                        /// <summary>
                        /// Appends in field order.
                        /// </summary>
                        private Seating(string sIdentifier)
                            : base(sIdentifier)
                        {
                            _lstCategoryTypes.Add(this.Identifier);
                        }

                        #endregion
                    }

                    #endregion

                    #region Furniture

                    public abstract class Furniture : Category
                    {
                        /// <summary>
                        /// Getter over the five furniture identifiers.
                        /// </summary>
                        public new static ReadOnlyCollection<string> CategoryTypes
                        {
                            get { return _lstCategoryTypes.AsReadOnly(); }
                        }

                        #region Base Members

                        /// <summary>
                        /// Declared above the fields that append to it.
                        /// </summary>
                        private static List<string> _lstCategoryTypes = new List<string>();

                        /// <summary>
                        /// Registered as
                        /// "Category.AEC.Architecture.OfficeFurniture.Furniture.Desks" and so on.
                        /// </summary>
                        public static readonly Furniture Desks = new FurnitureType("Desks");
                        public static readonly Furniture WorkSurfaces = new FurnitureType("WorkSurfaces");
                        public static readonly Furniture ConferenceTables = new FurnitureType("ConferenceTables");
                        public static readonly Furniture UnionTables = new FurnitureType("UnionTables");
                        public static readonly Furniture Accessories = new FurnitureType("Accessories");

                        #endregion

                        #region Types

                        /// <summary>
                        /// Private concrete class nested in Furniture.
                        /// </summary>
                        private class FurnitureType : Furniture
                        {
                            public FurnitureType(string sIdentifier)
                                : base(sIdentifier)
                            {
                            }
                        }

                        #endregion

                        #region Base Interface

                        /// <summary>
                        /// Appends after registration.
                        /// </summary>
                        private Furniture(string sIdentifier)
                            : base(sIdentifier)
                        {
                            _lstCategoryTypes.Add(this.Identifier);
                        }

                        #endregion
                    }

                    #endregion

                    #region Storage

                    public abstract class Storage : Category
                    {
                        /// <summary>
                        /// Getter over the three storage identifiers.
                        /// </summary>
                        public new static ReadOnlyCollection<string> CategoryTypes
                        {
                            get { return _lstCategoryTypes.AsReadOnly(); }
                        }

                        #region Base Members

                        /// <summary>
                        /// Must precede the value fields.
                        /// </summary>
                        private static List<string> _lstCategoryTypes = new List<string>();

                        /// <summary>
                        /// The concrete class is named FillingType, but its DeclaringType is
                        /// Storage, so the identifier is "...OfficeFurniture.Storage.Cabinets".
                        /// </summary>
                        public static readonly Storage Cabinets = new FillingType("Cabinets");
                        public static readonly Storage Drawers = new FillingType("Drawers");
                        public static readonly Storage Accessories = new FillingType("Accessories");

                        #endregion

                        #region Types

                        /// <summary>
                        /// Private concrete class; its name has no effect on any identifier.
                        /// </summary>
                        private class FillingType : Storage
                        {
                            public FillingType(string sIdentifier)
                                : base(sIdentifier)
                            {
                            }
                        }

                        #endregion

                        #region Base Interface

                        /// <summary>
                        /// Appends in field order.
                        /// </summary>
                        private Storage(string sIdentifier)
                            : base(sIdentifier)
                        {
                            _lstCategoryTypes.Add(this.Identifier);
                        }

                        #endregion
                    }

                    #endregion

                    #region Panel

                    public abstract class Panel : Category
                    {
                        /// <summary>
                        /// Getter over the seven panel identifiers of this furniture Panel.
                        /// </summary>
                        public new static ReadOnlyCollection<string> CategoryTypes
                        {
                            get { return _lstCategoryTypes.AsReadOnly(); }
                        }

                        #region Base Members

                        /// <summary>
                        /// Declared above the fields that append to it.
                        /// </summary>
                        private static List<string> _lstCategoryTypes = new List<string>();

                        /// <summary>
                        /// Identifiers take the form
                        /// "Category.AEC.Architecture.OfficeFurniture.Panel.&lt;name&gt;", so they
                        /// are distinct from the electrical Panel's.
                        /// </summary>
                        public static readonly Panel Frames = new PanelType("Frames");
                        public static readonly Panel Connectors = new PanelType("Connectors");
                        public static readonly Panel EndTrims = new PanelType("EndTrims");
                        public static readonly Panel Faces = new PanelType("Faces");
                        public static readonly Panel SkirtingBoards = new PanelType("SkirtingBoards");
                        public static readonly Panel Supports = new PanelType("Supports");
                        public static readonly Panel Accessories = new PanelType("Accessories");

                        #endregion

                        #region Types

                        /// <summary>
                        /// Private concrete class nested in this Panel.
                        /// </summary>
                        private class PanelType : Panel
                        {
                            public PanelType(string sIdentifier)
                                : base(sIdentifier)
                            {
                            }
                        }

                        #endregion

                        #region Base Interface

                        /// <summary>
                        /// Appends after registration.
                        /// </summary>
                        private Panel(string sIdentifier)
                            : base(sIdentifier)
                        {
                            _lstCategoryTypes.Add(this.Identifier);
                        }

                        #endregion
                    }

                    #endregion

                    #region Raised Floor

                    public abstract class RaisedFloor : Category
                    {
                        /// <summary>
                        /// Getter over the four raised floor identifiers.
                        /// </summary>
                        public new static ReadOnlyCollection<string> CategoryTypes
                        {
                            get { return _lstCategoryTypes.AsReadOnly(); }
                        }

                        #region Base Members

                        /// <summary>
                        /// Must precede the value fields.
                        /// </summary>
                        private static List<string> _lstCategoryTypes = new List<string>();

                        /// <summary>
                        /// Registered under
                        /// "Category.AEC.Architecture.OfficeFurniture.RaisedFloor.&lt;name&gt;".
                        /// </summary>
                        public static readonly RaisedFloor FloorPanels = new RaisedFloorType("FloorPanels");
                        public static readonly RaisedFloor Stringers = new RaisedFloorType("Stringers");
                        public static readonly RaisedFloor Supports = new RaisedFloorType("Supports");
                        public static readonly RaisedFloor Accessories = new RaisedFloorType("Accessories");

                        #endregion

                        #region Types

                        /// <summary>
                        /// Private concrete class nested in RaisedFloor.
                        /// </summary>
                        private class RaisedFloorType : RaisedFloor
                        {
                            public RaisedFloorType(string sIdentifier)
                                : base(sIdentifier)
                            {
                            }
                        }

                        #endregion

                        #region Base Interface

                        /// <summary>
                        /// Appends in field order.
                        /// </summary>
                        private RaisedFloor(string sIdentifier)
                            : base(sIdentifier)
                        {
                            _lstCategoryTypes.Add(this.Identifier);
                        }

                        #endregion
                    }

                    #endregion

                    #region Movable Storage

                    public abstract class MovableStorage : Category
                    {
                        /// <summary>
                        /// Getter over the three movable storage identifiers.
                        /// </summary>
                        public new static ReadOnlyCollection<string> CategoryTypes
                        {
                            get { return _lstCategoryTypes.AsReadOnly(); }
                        }

                        #region Base Members

                        /// <summary>
                        /// Declared above the fields that append to it.
                        /// </summary>
                        private static List<string> _lstCategoryTypes = new List<string>();

                        /// <summary>
                        /// Registered as "...OfficeFurniture.MovableStorage.Body" and its siblings.
                        /// </summary>
                        public static readonly MovableStorage Body = new MovableStorageType("Body");
                        public static readonly MovableStorage FrontPanels = new MovableStorageType("FrontPanels");
                        public static readonly MovableStorage Accessories = new MovableStorageType("Accessories");

                        #endregion

                        #region Types

                        /// <summary>
                        /// Private concrete class nested in MovableStorage.
                        /// </summary>
                        private class MovableStorageType : MovableStorage
                        {
                            public MovableStorageType(string sIdentifier)
                                : base(sIdentifier)
                            {
                            }
                        }

                        #endregion

                        #region Base Interface

                        /// <summary>
                        /// Appends after registration.
                        /// </summary>
                        private MovableStorage(string sIdentifier)
                            : base(sIdentifier)
                        {
                            _lstCategoryTypes.Add(this.Identifier);
                        }

                        #endregion
                    }

                    #endregion

                    #region Auditorium

                    public abstract class Auditorium : Category
                    {
                        /// <summary>
                        /// Getter over the three auditorium identifiers.
                        /// </summary>
                        public new static ReadOnlyCollection<string> CategoryTypes
                        {
                            get { return _lstCategoryTypes.AsReadOnly(); }
                        }

                        #region Base Members

                        /// <summary>
                        /// Must precede the value fields.
                        /// </summary>
                        private static List<string> _lstCategoryTypes = new List<string>();

                        /// <summary>
                        /// Registered under
                        /// "Category.AEC.Architecture.OfficeFurniture.Auditorium.&lt;name&gt;".
                        /// </summary>
                        public static readonly Auditorium Seatings = new AuditoriumType("Seatings");
                        public static readonly Auditorium Pedestals = new AuditoriumType("Pedestals");
                        public static readonly Auditorium Accessories = new AuditoriumType("Accessories");

                        #endregion

                        #region Types

                        /// <summary>
                        /// Private concrete class nested in Auditorium.
                        /// </summary>
                        private class AuditoriumType : Auditorium
                        {
                            public AuditoriumType(string sIdentifier)
                                : base(sIdentifier)
                            {
                            }
                        }

                        #endregion

                        #region Base Interface

                        /// <summary>
                        /// Appends in field order.
                        /// </summary>
                        private Auditorium(string sIdentifier)
                            : base(sIdentifier)
                        {
                            _lstCategoryTypes.Add(this.Identifier);
                        }

                        #endregion
                    }

                    #endregion

                    #region Floor to Ceiling

                    public abstract class FloorToCeiling : Category
                    {
                        /// <summary>
                        /// Getter over the five floor-to-ceiling identifiers.
                        /// </summary>
                        public new static ReadOnlyCollection<string> CategoryTypes
                        {
                            get { return _lstCategoryTypes.AsReadOnly(); }
                        }

                        #region Base Members

                        /// <summary>
                        /// Declared above the fields that append to it.
                        /// </summary>
                        private static List<string> _lstCategoryTypes = new List<string>();

                        /// <summary>
                        /// The field Frames yields "...OfficeFurniture.FloorToCeiling.Frames", a
                        /// leaf object, while "Category.AEC.Architecture.Frames" is the static
                        /// class below.
                        /// </summary>
                        public static readonly FloorToCeiling Frames = new FloorToCeilingType("Frames");
                        public static readonly FloorToCeiling Faces = new FloorToCeilingType("Faces");
                        public static readonly FloorToCeiling Doors = new FloorToCeilingType("Doors");
                        public static readonly FloorToCeiling SkirtingBoards = new FloorToCeilingType("SkirtingBoards");
                        public static readonly FloorToCeiling Accessories = new FloorToCeilingType("Accessories");

                        #endregion

                        #region Types

                        /// <summary>
                        /// Private concrete class nested in FloorToCeiling.
                        /// </summary>
                        private class FloorToCeilingType : FloorToCeiling
                        {
                            public FloorToCeilingType(string sIdentifier)
                                : base(sIdentifier)
                            {
                            }
                        }

                        #endregion

                        #region Base Interface

                        /// <summary>
                        /// Appends after registration.
                        /// </summary>
                        private FloorToCeiling(string sIdentifier)
                            : base(sIdentifier)
                        {
                            _lstCategoryTypes.Add(this.Identifier);
                        }

                        #endregion
                    }

                    #endregion
                }

                #endregion

                #region Frames

                /// <summary>
                /// Static grouping class holding Door and Window; it is not a folder, so it has no
                /// GetCategories.
                /// </summary>
                public static class Frames
                {
                    #region Doors

                    public abstract class Door : Category
                    {
                        /// <summary>
                        /// Always returns an empty list, because Door declares no value fields.
                        /// </summary>
                        public new static ReadOnlyCollection<string> CategoryTypes
                        {
                            get { return _lstCategoryTypes.AsReadOnly(); }
                        }

                        #region Base Members

                        /// <summary>
                        /// Stays empty; no constructor call ever appends to it.
                        /// </summary>
                        private static List<string> _lstCategoryTypes = new List<string>();

                        #endregion

                        #region Types

                        /// <summary>
                        /// Private concrete class nested in Door; nothing constructs it, so no Door
                        /// object is registered.
                        /// </summary>
                        private class DoorType : Door
                        {
                            public DoorType(string sIdentifier)
                                : base(sIdentifier)
                            {
                            }
                        }

                        #endregion

                        #region Base Interface

                        /// <summary>
                        /// Would append the same way as the other holding classes, but no field
                        /// calls it.
                        /// </summary>
                        private Door(string sIdentifier)
                            : base(sIdentifier)
                        {
                            _lstCategoryTypes.Add(this.Identifier);
                        }

                        #endregion
                    }

                    #endregion

                    #region Windows

                    public abstract class Window : Category
                    {
                        /// <summary>
                        /// Always returns an empty list, because Window declares no value fields.
                        /// </summary>
                        public new static ReadOnlyCollection<string> CategoryTypes
                        {
                            get { return _lstCategoryTypes.AsReadOnly(); }
                        }

                        #region Base Members

                        /// <summary>
                        /// Stays empty, so GetAllCategories adds nothing for Window.
                        /// </summary>
                        private static List<string> _lstCategoryTypes = new List<string>();

                        #endregion

                        #region Types

                        /// <summary>
                        /// Private concrete class nested in Window; nothing constructs it.
                        /// </summary>
                        private class WindowType : Window
                        {
                            public WindowType(string sIdentifier)
                                : base(sIdentifier)
                            {
                            }
                        }

                        #endregion

                        #region Base Interface

                        /// <summary>
                        /// Same append pattern, with no callers in the field list.
                        /// </summary>
                        private Window(string sIdentifier)
                            : base(sIdentifier)
                        {
                            _lstCategoryTypes.Add(this.Identifier);
                        }

                        #endregion
                    }

                    #endregion
                }

                #endregion
            }

            #endregion
        }

        #endregion

        //---------------------------------------------------
        //---------------------------------------------------
        //---------------------------------------------------
        //---------------------------------------------------
        //---------------------------------------------------

        #region Base Categories

        public abstract class Miscellaneous : Category
        {
            /// <summary>
            /// Getter over "Category.Miscellaneous.Others" and "Category.Miscellaneous.None".
            /// </summary>
            public new static ReadOnlyCollection<string> CategoryTypes
            {
                get { return _lstCategoryTypes.AsReadOnly(); }
            }

            #region Base Members

            /// <summary>
            /// Must precede the two value fields.
            /// </summary>
            private static List<string> _lstCategoryTypes = new List<string>();

            /// <summary>
            /// None is what Category.Default returns, so this class is initialized whenever
            /// FromIdentifier gets past its first registry check.
            /// </summary>
            public static readonly Miscellaneous Others = new MiscelaneousType("Others");
            public static readonly Miscellaneous None = new MiscelaneousType("None");

            #endregion

            #region Types

            /// <summary>
            /// Non-public concrete class nested in Miscellaneous, which supplies the parent path.
            /// </summary>
            class MiscelaneousType : Miscellaneous
            {
                public MiscelaneousType(string sIdentifier)
                    : base(sIdentifier)
                {
                }
            }

            #endregion

            #region Base Interface

            /// <summary>
            /// Appends in field order: Others first, then None.
            /// </summary>
            private Miscellaneous(string sIdentifier)
                : base(sIdentifier)
            {
                _lstCategoryTypes.Add(this.Identifier);
            }

            #endregion
        }

        #endregion

        //---------------------------------------------------

        #region Types

        #region Typicals

        public abstract class Typicals : Category
        {
            /// <summary>
            /// Getter over the single typicals identifier.
            /// </summary>
            public new static ReadOnlyCollection<string> CategoryTypes
            {
                get { return _lstCategoryTypes.AsReadOnly(); }
            }

            #region Base Members

            /// <summary>
            /// Declared above the field that appends to it.
            /// </summary>
            private static List<string> _lstCategoryTypes = new List<string>();

            /// <summary>
            /// Registered as "Category.Typicals.LibraryTypical", one level below the root like
            /// Miscellaneous.
            /// </summary>
            public static readonly Typicals LibraryTypical = new TypicalsType("LibraryTypical");

            #endregion

            #region Types

            /// <summary>
            /// Non-public concrete class nested in Typicals.
            /// </summary>
            class TypicalsType : Typicals
            {
                public TypicalsType(string sIdentifier)
                    : base(sIdentifier)
                {
                }
            }

            #endregion

            #region Base Interface

            /// <summary>
            /// Appends after the base constructor has registered the object.
            /// </summary>
            private Typicals(string sIdentifier)
                : base(sIdentifier)
            {
                _lstCategoryTypes.Add(this.Identifier);
            }

            #endregion
        }

        #endregion

        #endregion
    }
}
