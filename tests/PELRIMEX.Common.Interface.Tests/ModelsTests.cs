/*
 * Checks that the classification and shared-folder models list a product's graphics again after
 * Clear or Refresh, once their product list is set anew by reflection. Product models come from
 * Chair, which fills a ModelProduct's fields without running a constructor. SetField finds private
 * fields by name, so a renamed field makes GetField return null and the test stops with a
 * NullReferenceException.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Core.Entities;
using Xunit;

namespace PELRIMEX.Common.Interface.Tests
{
    public class ModelsTests
    {
        public ModelsTests()
        {
            Content.Start();
        }

        [Fact]
        public void CategoryGraphicsAreListedAgainAfterClearAndAFormatList()
        {
            IPRODUCT objProduct = Content.Product("L1", "CH-100");
            ModelProductClassification objSeating = new ModelProductClassification(null, objProduct.Classifications[0]);
            SetField(objSeating, "_lstProducts", new List<ModelProduct> { Chair(objProduct) });
            // This is the first DWG2D listing. After Clear, the RFA list is read before DWG2D is
            // asked for again, and both must still find the chair.
            int iFirst = objSeating.GetProductAllGraphics(DisplayGraphicType.DWG2D).Count;

            objSeating.Clear();
            SetField(objSeating, "_lstProducts", new List<ModelProduct> { Chair(objProduct) });
            int iRFA = objSeating.ProductRFAGraphics.Count;

            Assert.Equal(1, iFirst);
            Assert.Equal(1, iRFA);
            Assert.Equal(1, objSeating.GetProductAllGraphics(DisplayGraphicType.DWG2D).Count);
        }

        [Fact]
        public void SharedFolderGraphicsAreListedAgainAfterRefresh()
        {
            ModelSharedFolder objFolder = new ModelSharedFolder("F1", "Chairs", null);
            SetField(objFolder, "_lstProducts", new List<ModelProduct> { Chair(Content.Product("L1", "CH-100")) });

            int iFirst = objFolder.GetProductAllGraphics(DisplayGraphicType.DWG2D).Count;
            objFolder.Refresh();

            Assert.Equal(1, iFirst);
            Assert.Equal(1, objFolder.GetProductAllGraphics(DisplayGraphicType.DWG2D).Count);
        }

        /// <summary>
        /// The chair as a product model. ModelProduct's constructors cannot run under Mono (they set its
        /// typical, whose type holds WPF fields): its fields are set as they set them.
        /// </summary>
        private static ModelProduct Chair(IPRODUCT objProduct)
        {
            // GetUninitializedObject skips every constructor and leaves all fields at their
            // defaults, so each field the listing reads is set below.
            ModelProduct objChair = (ModelProduct)FormatterServices.GetUninitializedObject(typeof(ModelProduct));
            SetField(objChair, "_objProduct", objProduct);
            SetField(objChair, "_objLibrary", objProduct.Library);
            SetField(objChair, "_sPartNumber", objProduct.PartNumber);
            // Each graphic flag is true only when the product holds that graphic.
            SetField(objChair, "_bHasGraphicRFA", objProduct.RFA != null);
            SetField(objChair, "_bHasGraphicDWG2D", objProduct.DWG2D != null);
            SetField(objChair, "_bHasGraphicDWG3D", objProduct.DWG3D != null);
            return objChair;
        }

        private static void SetField(object objTarget, string sField, object objValue)
        {
            objTarget.GetType().GetField(sField, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(objTarget, objValue);
        }
    }
}
