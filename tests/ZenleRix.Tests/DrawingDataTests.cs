using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;
using ZenleRix.Dictionary;
using ZenleRix.Interface.Visib;
using ZenleRix.Visib.Model;

namespace ZenleRix.Tests
{
    public class DrawingDataTests
    {
        [Fact]
        public void DefaultVisibilityIsCreatedOnceAndBoundToTheViewport()
        {
            CadHost.Run("");

            OFCVisib objDefault = OFCVisibCADServices.CreateDefaultVisib();
            OFCVisibCADServices.CreateDefaultVisib();

            OFCVisib[] arrVisibs = OFCVisibCADServices.LoadVisibs();
            Assert.Equal("Default", Assert.Single(arrVisibs).Name);
            Assert.True(arrVisibs[0].Items.Count > 0);
            Assert.Equal(objDefault.NODObjId, BRAVAFENDictionaryUtils.GetVisibIdFromCurrentViewport());
        }

        [Fact]
        public void DictionaryDataIsWrittenAndReadBack()
        {
            CadHost.Run("");
            Dictionary<string, TypedValue[]> dicData = new Dictionary<string, TypedValue[]>
            {
                { "Version", new[] { new TypedValue((int)DxfCode.Text, "2.1"), new TypedValue((int)DxfCode.Int16, (short)3) } }
            };

            Assert.False(BRAVAFENDictionaryUtils.hasDictionaryByName(new List<string> { "PelreNor", "Architect" }));
            Assert.True(BRAVAFENDictionaryUtils.WriteDictionary(new List<string> { "PelreNor", "Architect" }, dicData));

            Dictionary<string, TypedValue[]> dicRead = new Dictionary<string, TypedValue[]>();
            // The last name of a path read is the record.
            Assert.True(BRAVAFENDictionaryUtils.LoadDictionaryByName(new List<string> { "PelreNor", "Architect", "Version" }, ref dicRead));
            Assert.Equal(new object[] { "2.1", (short)3 }, dicRead["Version"].Select(objValue => objValue.Value).ToArray());
        }
    }
}
