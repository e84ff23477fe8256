using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Common.Interface.General;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Controller.Core.Entities;
using System.Windows.Media.Media3D;
using PELRIMEX.Core.Entities;
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;


namespace PELRIMEX.Controller.Interface.Services
{
    public static class ElectricalTypePack
    {
        /// <summary>
        /// Returns every member of enum T in the order Enum.GetValues gives, which is sorted by
        /// underlying value. T must be an enum type, or Enum.GetValues throws ArgumentException at
        /// run time.
        /// </summary>
        private static List<T> ToList<T>()
        {
            List<T> objList = new List<T>();

            foreach (T eIndex in Enum.GetValues(typeof(T)))
            {
                objList.Add(eIndex);
            }

            return objList;
        }


        /// <summary>
        /// Get a list of enumerators for categories that are represented into this library.
        /// For instance, we have Bulbs categories, so CategoryEnum.LAMPS must be 
        /// included into this list.
        /// </summary>
        /// <returns>A list of CategoryEnums</returns>
        public static List<CategoryEnum> GetParentCategories()
        {
            // Every CategoryEnum member is listed, NONE included, so the category combo always
            // offers NONE as a choice.
            List<CategoryEnum> objCategoryEnumResult = ToList<CategoryEnum>();
            return objCategoryEnumResult;
        }


        /// <summary>
        /// Get a list of enumerators for category types that belongs to one specific category
        /// that is represented into this library.
        /// For instance, if you select LAMPS category, you may get
        /// LampType types.
        /// </summary>
        /// <returns>A list of category type enumerators</returns>
        public static IEnumerable GetCategoryTypes(CategoryEnum enumCategory)
        {
            IEnumerable objResult = null;

            // The element type of the returned list depends on the category. The dialog shows
            // these values as boxed enums and later casts the selected one back to Enum, so each
            // list must hold enum values.
            switch (enumCategory)
            {
                case CategoryEnum.NONE: objResult = ToList<NoneType>(); break;
                case CategoryEnum.BOXES: objResult = ToList<BoxType>(); break;
                case CategoryEnum.CONDUIT: objResult = ToList<ConduitType>(); break;
                case CategoryEnum.LAMPS: objResult = ToList<LampType>(); break;
                case CategoryEnum.LIGHTING: objResult = ToList<LightingType>(); break;
                case CategoryEnum.PROTECTION: objResult = ToList<ProtectionType>(); break;
                case CategoryEnum.REACTOR: objResult = ToList<ReactorType>(); break;
                case CategoryEnum.SOCKET: objResult = ToList<SocketType>(); break;
                case CategoryEnum.SWITCH: objResult = ToList<SwitchType>(); break;
                case CategoryEnum.WIRES_AND_CABLES: objResult = ToList<WireAndCableType>(); break;
                case CategoryEnum.PANEL: objResult = ToList<PanelType>(); break;
                case CategoryEnum.PLATE: objResult = ToList<PlateType>(); break;
                default: objResult = new List<CategoryEnum>();  break;
            }

            return objResult;
        }


        /// <summary>
        /// Get a list of all wire class enumerators.
        /// </summary>
        /// <returns>A list of WireClass enumerators</returns>
        public static IEnumerable GetWireClasses()
        {
            IEnumerable objResult = null;

            objResult = ToList<WireClass>();

            return objResult;
        }


        /// <summary>
        /// Get a list of all wire insulation voltage enumerators.
        /// </summary>
        /// <returns>A list of WireInsulationVoltage enumerators</returns>
        public static IEnumerable GetWireInsulationVoltages()
        {
            IEnumerable objResult = null;

            objResult = ToList<WireInsulationVoltage>();

            return objResult;
        }


        /// <summary>
        /// Get a Category object given the specific category
        /// And its specific item type.
        /// This function is used to create an item to be saved into the user library
        /// for the first time. On the other hand, if this item exists already
        /// and must be updated, GetCategoryEnum and GetCategoryType are used instead.
        /// </summary>
        /// <param name="enumCategory">The parent category</param>
        /// <param name="enumCategoryType">An enum value representing a specific category type</param>
        /// <returns>An object Category to be assigned to one specific item</returns>
        public static Category GetCategory(CategoryEnum enumCategory, Enum enumCategoryType)
        {
            // Convert.ToInt32 takes the underlying value of the boxed enum. If enumCategoryType
            // belongs to a different enum than enumCategory expects, the number is reinterpreted
            // as a member of the expected enum.
            return GetCategory(enumCategory, Convert.ToInt32(enumCategoryType));
        }


        /// <summary>
        /// Overload for callers holding raw numbers. The first number is cast to CategoryEnum
        /// without a range check, so a number outside the enum falls through to Category.Default
        /// below.
        /// </summary>
        public static Category GetCategory(int iCategory, int iCategoryType)
        {
            return GetCategory((CategoryEnum)iCategory, iCategoryType);
        }


        /// <summary>
        /// Enum.ToObject does not check that the number is a defined member. An undefined value
        /// formats as its digits, so 7 under LAMPS builds the identifier
        /// "Category.MEP.Electrical.Bulbs.7".
        /// </summary>
        public static Category GetCategory(CategoryEnum enumCategory, int iCategoryType)
        {
            switch (enumCategory)
            {
                case CategoryEnum.NONE: return GetCategoryFromNone((NoneType)Enum.ToObject(typeof(NoneType), iCategoryType));
                case CategoryEnum.BOXES: return GetCategoryFromBoxes((BoxType)Enum.ToObject(typeof(BoxType), iCategoryType));
                case CategoryEnum.CONDUIT: return GetCategoryFromConduit((ConduitType)Enum.ToObject(typeof(ConduitType), iCategoryType));
                case CategoryEnum.LAMPS: return GetCategoryFromLamps((LampType)Enum.ToObject(typeof(LampType), iCategoryType));
                case CategoryEnum.LIGHTING: return GetCategoryFromLighting((LightingType)Enum.ToObject(typeof(LightingType), iCategoryType));
                case CategoryEnum.PROTECTION: return GetCategoryFromProtection((ProtectionType)Enum.ToObject(typeof(ProtectionType), iCategoryType));
                case CategoryEnum.REACTOR: return GetCategoryFromReactor((ReactorType)Enum.ToObject(typeof(ReactorType), iCategoryType));
                case CategoryEnum.SOCKET: return GetCategoryFromSocket((SocketType)Enum.ToObject(typeof(SocketType), iCategoryType));
                case CategoryEnum.SWITCH: return GetCategoryFromSwitch((SwitchType)Enum.ToObject(typeof(SwitchType), iCategoryType));
                case CategoryEnum.WIRES_AND_CABLES: return GetCategoryFromWiresAndCables((WireAndCableType)Enum.ToObject(typeof(WireAndCableType), iCategoryType));
                case CategoryEnum.PANEL: return GetCategoryFromPanel((PanelType)Enum.ToObject(typeof(PanelType), iCategoryType));
                case CategoryEnum.PLATE: return GetCategoryFromPlate((PlateType)Enum.ToObject(typeof(PlateType), iCategoryType));

                default: return Category.Default;
            }
        }


        private static Category GetCategoryFromNone(NoneType enumType)
        {
            return Category.Miscellaneous.None;
        }


        private static Category GetCategoryFromBoxes(BoxType enumType)
        {
            // Each identifier is the parent prefix, a dot, then the enum member name.
            // GetCategoryEnum matches these exact prefixes, and GetCategoryType parses the name
            // back, so a renamed member or prefix breaks the round trip for stored items.
            return Category.FromIdentifier(string.Format("Category.MEP.Electrical.WallBoxes.{0}", enumType));
        }


        private static Category GetCategoryFromConduit(ConduitType enumType)
        {
            return Category.FromIdentifier(string.Format("Category.MEP.Electrical.Conduits.{0}", enumType));
        }


        private static Category GetCategoryFromLamps(LampType enumType)
        {
            return Category.FromIdentifier(string.Format("Category.MEP.Electrical.Bulbs.{0}", enumType));
        }


        private static Category GetCategoryFromLighting(LightingType enumType)
        {
            return Category.FromIdentifier(string.Format("Category.MEP.Electrical.Lightings.{0}", enumType));
        }


        private static Category GetCategoryFromProtection(ProtectionType enumType)
        {
            // The prefix word differs from the enum name here (Breakers for PROTECTION). Outlets
            // for SOCKET and WallBoxes for BOXES follow the same pattern. GetCategoryEnum must
            // stay in step with these prefixes.
            return Category.FromIdentifier(string.Format("Category.MEP.Electrical.Breakers.{0}", enumType));
        }


        private static Category GetCategoryFromReactor(ReactorType enumType)
        {
            return Category.FromIdentifier(string.Format("Category.MEP.Electrical.Reactors.{0}", enumType));
        }


        private static Category GetCategoryFromSocket(SocketType enumType)
        {
            return Category.FromIdentifier(string.Format("Category.MEP.Electrical.Outlets.{0}", enumType));
        }


        private static Category GetCategoryFromSwitch(SwitchType enumType)
        {
            return Category.FromIdentifier(string.Format("Category.MEP.Electrical.Switches.{0}", enumType));
        }


        private static Category GetCategoryFromWiresAndCables(WireAndCableType enumType)
        {
            return Category.FromIdentifier(string.Format("Category.MEP.Electrical.WiresAndCables.{0}", enumType));
        }


        private static Category GetCategoryFromPanel(PanelType enumType)
        {
            return Category.FromIdentifier(string.Format("Category.MEP.Electrical.Panel.{0}", enumType));
        }


        private static Category GetCategoryFromPlate(PlateType enumType)
        {
            return Category.FromIdentifier(string.Format("Category.MEP.Electrical.Plate.{0}", enumType));
        }


        /// <summary>
        /// Given a parent category identifier, get its CategoryEnum
        /// </summary>
        /// <param name="sCategoryIdentifier">The parent identifier of a valid item category</param>
        /// <returns>The CategoryEnum object. 
        /// In case of success, a value other than CategoryEnum.NONE
        /// is returned.</returns>
        public static CategoryEnum GetCategoryEnum(string sCategoryIdentifier)
        {
            // The switch on a string is an exact, case-sensitive match on the parent identifier
            // only, without the type name. A null or unknown identifier yields NONE.
            switch (sCategoryIdentifier)
            {
                case "Category.MEP.Electrical.Breakers": return CategoryEnum.PROTECTION;
                case "Category.MEP.Electrical.Bulbs": return CategoryEnum.LAMPS;
                case "Category.MEP.Electrical.Conduits": return CategoryEnum.CONDUIT;
                case "Category.MEP.Electrical.Lightings": return CategoryEnum.LIGHTING;
                case "Category.MEP.Electrical.Outlets": return CategoryEnum.SOCKET;
                case "Category.MEP.Electrical.Reactors": return CategoryEnum.REACTOR;
                case "Category.MEP.Electrical.Switches": return CategoryEnum.SWITCH;
                case "Category.MEP.Electrical.WallBoxes": return CategoryEnum.BOXES;
                case "Category.MEP.Electrical.WiresAndCables": return CategoryEnum.WIRES_AND_CABLES;
                case "Category.MEP.Electrical.Panel": return CategoryEnum.PANEL;
                case "Category.MEP.Electrical.Plate": return CategoryEnum.PLATE;

                default: return CategoryEnum.NONE;
            }
        }


        /// <summary>
        /// Given a Category object, get its category type
        /// </summary>
        /// <param name="objCategory">A valid Category object from a valid item</param>
        /// <returns>The specific type object as Enum</returns>
        public static Enum GetCategoryType(Category objCategory)
        {
            // Throws NullReferenceException when objCategory is null. An unrecognised parent
            // identifier maps to NONE and falls to the default branch.
            CategoryEnum enumCategory = GetCategoryEnum(objCategory.ParentIdentifier);

            switch (enumCategory)
            {
                // Enum.Parse throws ArgumentException when Name is not a member of the expected
                // enum. Parse also accepts digit strings, such as "7" produced by GetCategory from
                // an undefined value.
                case CategoryEnum.BOXES: return Enum.Parse(typeof(BoxType), objCategory.Name) as Enum;
                case CategoryEnum.CONDUIT: return Enum.Parse(typeof(ConduitType), objCategory.Name) as Enum;
                case CategoryEnum.LAMPS: return Enum.Parse(typeof(LampType), objCategory.Name) as Enum;
                case CategoryEnum.LIGHTING: return Enum.Parse(typeof(LightingType), objCategory.Name) as Enum;
                case CategoryEnum.PROTECTION: return Enum.Parse(typeof(ProtectionType), objCategory.Name) as Enum;
                case CategoryEnum.REACTOR: return Enum.Parse(typeof(ReactorType), objCategory.Name) as Enum;
                case CategoryEnum.SOCKET: return Enum.Parse(typeof(SocketType), objCategory.Name) as Enum;
                case CategoryEnum.SWITCH: return Enum.Parse(typeof(SwitchType), objCategory.Name) as Enum;
                case CategoryEnum.WIRES_AND_CABLES: return Enum.Parse(typeof(WireAndCableType), objCategory.Name) as Enum;
                case CategoryEnum.PANEL: return Enum.Parse(typeof(PanelType), objCategory.Name) as Enum;
                case CategoryEnum.PLATE: return Enum.Parse(typeof(PlateType), objCategory.Name) as Enum;

                // NONE categories and unknown parents both give NoneType.NONE rather than null, so
                // callers always receive a value.
                default: return NoneType.NONE as Enum;
            }
        }


        /// <summary>
        /// Returns the friendly name for the parent classification
        /// given the specific elect item Category property
        /// </summary>
        public static string GetParentClassificationName(Category objCategory)
        {
            EnumNameConverter converter = new EnumNameConverter();
            // Only the parent identifier is used. An unknown parent is converted as the friendly
            // name of CategoryEnum.NONE.
            return converter.Convert(GetCategoryEnum(objCategory.ParentIdentifier));
        }


        /// <summary>
        /// Returns the friendly name for the classification
        /// given the specific elect item Category property
        /// </summary>
        public static string GetClassificationName(Category objCategory)
        {
            // We don't need this variable. It is here for documentation purposes only. Please, do not remove.
            CategoryEnum enumCategory = GetCategoryEnum(objCategory.ParentIdentifier);

            EnumNameConverter converter = new EnumNameConverter();
            // This can throw for the same reasons as GetCategoryType: a null category or a Name
            // that does not parse.
            Enum enumCategoryType = GetCategoryType(objCategory);
            return converter.Convert(enumCategoryType);
        }
    }
}
