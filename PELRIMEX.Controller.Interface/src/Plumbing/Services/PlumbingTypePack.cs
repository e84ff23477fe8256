/*
 * Maps plumbing categories between three forms: a CategoryEnum group with a per-group type enum, a
 * Category entity addressed by an identifier string, and display names. GetCategory builds an
 * identifier of the form "Category.MEP.Plumbing.<Group>.<type name>" and resolves it with
 * Category.FromIdentifier. GetCategoryEnum and GetCategoryType go the other way: they match a
 * category's ParentIdentifier against the same group prefixes and parse its Name back into the
 * type enum. The classification-name methods pass the recovered enums to EnumNameConverter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Interface.Plumbing.Services
{
    public static class PlumbingTypePack
    {
        /// <summary>
        /// Builds a list of every value of enum T in the order Enum.GetValues returns them, which
        /// is sorted by underlying value rather than by declaration order. A non-enum T makes
        /// GetValues throw ArgumentException.
        /// </summary>
        private static List<T> ToList<T>()
        {
            var objList = new List<T>();
            foreach (var objItem in Enum.GetValues(typeof(T)))
            {
                objList.Add((T)objItem);
            }
            return objList;
        }
        //----
        public static List<CategoryEnum> GetParentCategories()
        {
            var objList = ToList<CategoryEnum>();
            return objList;
        }
        //----
        public static IEnumerable GetCategoryTypes(CategoryEnum enumCategory)
        {
            IEnumerable objList = null;
            switch (enumCategory)
            {
                case CategoryEnum.NONE:
                    objList = ToList<NoneType>();
                    break;
                case CategoryEnum.PIPE:
                    objList = ToList<PipeType>();
                    break;
                case CategoryEnum.FITTING:
                    objList = ToList<FittingType>();
                    break;
                case CategoryEnum.EQUIPMENT:
                    objList = ToList<EquipmentType>();
                    break;
                case CategoryEnum.ACCESSORY:
                    objList = ToList<AccessoryType>();
                    break;
                default:
                    objList = new List<CategoryEnum>();
                    break;
            }
            return objList;
        }
        //----
        public static Category GetCategory(CategoryEnum enumCategory, Enum enumCategoryType)
        {
            // The type enum is reduced to its integer, so the type of the enum passed in is not
            // checked against the group; only its numeric value is used.
            return GetCategory(enumCategory, Convert.ToInt32(enumCategoryType));
        }
        public static Category GetCategory(int iCategory, int iCategoryType)
        {
            // The integer is cast without validation, so an unknown group number reaches the
            // default branch and returns Category.Default.
            return GetCategory((CategoryEnum)iCategory, iCategoryType);
        }
        public static Category GetCategory(CategoryEnum enumCategory, int iCategoryType)
        {
            // Enum.ToObject does not check that the integer is a defined member. An undefined
            // value such as 99 for PIPE formats as its digits, giving the identifier
            // "Category.MEP.Plumbing.Pipes.99".
            switch (enumCategory)
            {
                case CategoryEnum.NONE:
                    return GetCategoryFromNone((NoneType)Enum.ToObject(typeof(NoneType), iCategoryType));
                case CategoryEnum.PIPE:
                    return GetCategoryFromPipe((PipeType)Enum.ToObject(typeof(PipeType), iCategoryType));
                case CategoryEnum.FITTING:
                    return GetCategoryFromFitting((FittingType)Enum.ToObject(typeof(FittingType), iCategoryType));
                case CategoryEnum.EQUIPMENT:
                    return GetCategoryFromEquipment((EquipmentType)Enum.ToObject(typeof(EquipmentType), iCategoryType));
                case CategoryEnum.ACCESSORY:
                    return GetCategoryFromAccessory((AccessoryType)Enum.ToObject(typeof(AccessoryType), iCategoryType));
                default:
                    return Category.Default;
            }
        }
        private static Category GetCategoryFromNone(NoneType enumType)
        {
            // NONE ignores the type value and always maps to Category.Miscellaneous.None.
            return Category.Miscellaneous.None;
        }
        private static Category GetCategoryFromPipe(PipeType enumType)
        {
            return Category.FromIdentifier(string.Format("Category.MEP.Plumbing.Pipes.{0}", enumType));
        }
        private static Category GetCategoryFromFitting(FittingType enumType)
        {
            return Category.FromIdentifier(string.Format("Category.MEP.Plumbing.Fittings.{0}", enumType));
        }
        private static Category GetCategoryFromEquipment(EquipmentType enumType)
        {
            return Category.FromIdentifier(string.Format("Category.MEP.Plumbing.Equipments.{0}", enumType));
        }
        private static Category GetCategoryFromAccessory(AccessoryType enumType)
        {
            return Category.FromIdentifier(string.Format("Category.MEP.Plumbing.Accessories.{0}", enumType));
        }
        //----
        public static CategoryEnum GetCategoryEnum(string sCategoryIdentifier)
        {
            // Matching is exact and case-sensitive, and it expects the group prefix without a
            // trailing type name. Any other string, including null, falls through to
            // CategoryEnum.NONE.
            switch (sCategoryIdentifier)
            {
                case "Category.MEP.Plumbing.Pipes":
                    return CategoryEnum.PIPE;
                case "Category.MEP.Plumbing.Fittings":
                    return CategoryEnum.FITTING;
                case "Category.MEP.Plumbing.Equipments":
                    return CategoryEnum.EQUIPMENT;
                case "Category.MEP.Plumbing.Accessories":
                    return CategoryEnum.ACCESSORY;
                default:
                    break;
            }
            return CategoryEnum.NONE;
        }
        public static Enum GetCategoryType(Category objCategory)
        {
            CategoryEnum enumValue = GetCategoryEnum(objCategory.ParentIdentifier);
            switch (enumValue)
            {
                case CategoryEnum.NONE:
                    break;
                case CategoryEnum.PIPE:
                    // Enum.Parse is case-sensitive here and throws ArgumentException when Name is
                    // not a member name of the group's enum. A category with a recognised parent
                    // but an unexpected name therefore fails instead of falling back to
                    // NoneType.NONE.
                    return Enum.Parse(typeof(PipeType), objCategory.Name) as Enum;
                case CategoryEnum.FITTING:
                    return Enum.Parse(typeof(FittingType), objCategory.Name) as Enum;
                case CategoryEnum.EQUIPMENT:
                    return Enum.Parse(typeof(EquipmentType), objCategory.Name) as Enum;
                case CategoryEnum.ACCESSORY:
                    return Enum.Parse(typeof(AccessoryType), objCategory.Name) as Enum;
                default:
                    break;
            }
            // Reached for the NONE group and for any parent identifier that matched no group.
            return NoneType.NONE;
        }
        public static string GetParentClassificationName(Category objCategory)
        {
            var objConverter = new EnumNameConverter();
            // The group enum, not the type, supplies this name, so every category under one group
            // gets the same parent name.
            return objConverter.Convert(GetCategoryEnum(objCategory.ParentIdentifier));
        }
        public static string GetClassificationName(Category objCategory)
        {
            var objType = GetCategoryEnum(objCategory.ParentIdentifier);
            var objConverter = new EnumNameConverter();
            Enum objValue = GetCategoryType(objCategory);
            // Uses the value recovered by GetCategoryType, so this inherits that method's parse
            // failures and its NoneType.NONE fallback.
            return objConverter.Convert(objValue);
        }
    }
}
