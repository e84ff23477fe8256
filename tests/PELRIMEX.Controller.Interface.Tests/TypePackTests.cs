using System;
using PELRIMEX.Controller.Core.Entities;
using PELRIMEX.Controller.Interface.Services;
using PELRIMEX.Core.Entities;
using Xunit;
using Local = PELRIMEX.Controller.Core.Tests.Controller;
using PipeType = PELRIMEX.Controller.Interface.Plumbing.Services.PipeType;
using PlumbingCategoryEnum = PELRIMEX.Controller.Interface.Plumbing.Services.CategoryEnum;
using PlumbingNoneType = PELRIMEX.Controller.Interface.Plumbing.Services.NoneType;
using PlumbingTypePack = PELRIMEX.Controller.Interface.Plumbing.Services.PlumbingTypePack;

namespace PELRIMEX.Controller.Interface.Tests
{
    /// <summary>
    /// The category packs the item, kit and selection windows (and DrateNo, ZenleRix) map categories with.
    /// ServiceController and ServiceMEP stand over PELRIMEX.Common.Interface's ServiceCache and the windows are WPF:
    /// neither loads under Mono, so the item is written as ItemWindow.Save builds it.
    /// </summary>
    public class TypePackTests
    {
        /// <summary>
        /// Category and type set on a product must survive a save and a read.
        /// </summary>
        [Fact]
        public void ElectricalItemKeepsItsCategoryAndTypeInTheLibrary()
        {
            PELRIMEX_LIBRARY objLibrary = Local.NewLibrary();
            PELRIMEX_PRODUCT objItem = new PELRIMEX_PRODUCT("TUG-20A", objLibrary) { Description = "Tomada 20A" };
            objItem.CategoryType = ElectricalTypePack.GetCategory(CategoryEnum.SOCKET, SocketType.FLOOR);
            Local.Manager.ProductServices.Post(objItem);

            IAUTHOR objAuthor = Local.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            IPRODUCT objRead = Local.Reader.ProductServices.GetProduct("TUG-20A", Local.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor));

            // The category enum is found from the stored category's parent identifier, and the
            // type from the category itself.
            Assert.Equal(CategoryEnum.SOCKET, ElectricalTypePack.GetCategoryEnum(objRead.CategoryType.ParentIdentifier));
            Assert.Equal(SocketType.FLOOR, ElectricalTypePack.GetCategoryType(objRead.CategoryType));
        }

        [Fact]
        public void EveryElectricalTypeMapsToALibraryCategoryAndBack()
        {
            // Round trip over every pair a pack offers: enums to Category and back.
            foreach (CategoryEnum eCategory in ElectricalTypePack.GetParentCategories())
            {
                foreach (Enum eType in ElectricalTypePack.GetCategoryTypes(eCategory))
                {
                    Category objCategory = ElectricalTypePack.GetCategory(eCategory, eType);

                    // Only NONE may map to Category.Default. Any other pair landing there fails
                    // with its category and type in the message.
                    Assert.True(eCategory == CategoryEnum.NONE || objCategory != Category.Default, eCategory + " " + eType);
                    Assert.Equal(eCategory, ElectricalTypePack.GetCategoryEnum(objCategory.ParentIdentifier));
                    Assert.Equal(eType, ElectricalTypePack.GetCategoryType(objCategory));
                    // GetCategory by the enums' numeric values must give the same category as
                    // GetCategory by the enums.
                    Assert.Equal(objCategory, ElectricalTypePack.GetCategory((int)eCategory, Convert.ToInt32(eType)));
                }
            }
        }

        [Fact]
        public void EveryPlumbingTypeMapsToALibraryCategoryAndBack()
        {
            foreach (PlumbingCategoryEnum eCategory in PlumbingTypePack.GetParentCategories())
            {
                foreach (Enum eType in PlumbingTypePack.GetCategoryTypes(eCategory))
                {
                    Category objCategory = PlumbingTypePack.GetCategory(eCategory, eType);

                    Assert.True(eCategory == PlumbingCategoryEnum.NONE || objCategory != Category.Default, eCategory + " " + eType);
                    Assert.Equal(eCategory, PlumbingTypePack.GetCategoryEnum(objCategory.ParentIdentifier));
                    Assert.Equal(eType, PlumbingTypePack.GetCategoryType(objCategory));
                }
            }
        }

        [Fact]
        public void ACategoryOutsideAPackIsNone()
        {
            Category objPipe = PlumbingTypePack.GetCategory(PlumbingCategoryEnum.PIPE, PipeType.RIGID);
            Category objLamp = ElectricalTypePack.GetCategory(CategoryEnum.LAMPS, LampType.LED);

            // A category from the other pack reads as NONE both ways rather than throwing.
            Assert.Equal(CategoryEnum.NONE, ElectricalTypePack.GetCategoryEnum(objPipe.ParentIdentifier));
            Assert.Equal(NoneType.NONE, ElectricalTypePack.GetCategoryType(objPipe));
            Assert.Equal(PlumbingCategoryEnum.NONE, PlumbingTypePack.GetCategoryEnum(objLamp.ParentIdentifier));
            Assert.Equal(PlumbingNoneType.NONE, PlumbingTypePack.GetCategoryType(objLamp));
            // Zero for both numbers gives the Category.Default instance itself, not an equal copy.
            Assert.Same(Category.Default, ElectricalTypePack.GetCategory(0, 0));
            // An undefined category value has no types.
            Assert.Empty(ElectricalTypePack.GetCategoryTypes((CategoryEnum)0));
        }
    }
}
