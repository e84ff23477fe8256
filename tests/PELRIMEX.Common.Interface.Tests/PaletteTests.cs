using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using PELRIMEX.Common.Interface.DataSources;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Core.Entities.Search;
using Xunit;

namespace PELRIMEX.Common.Interface.Tests
{
    /// <summary>
    /// The palette's lists: a source's short and full views, and the loaders that fill them.
    /// </summary>
    public class PaletteTests
    {
        [Fact]
        public void ShortListKeepsTheFirstPageWhenLaterPagesLoad()
        {
            // With five items in pages of two, three loads give A B, then C D, then E.
            DoubleSource objSource = new DoubleSource("TEST", 2, 2, new Loader("A", "B", "C", "D", "E"));

            // Loader calls back at once on the calling thread, so no waiting is needed between
            // loads.
            objSource.LoadNextAsync();
            objSource.LoadNextAsync();
            objSource.LoadNextAsync();

            Assert.Equal(new[] { "A", "B", "C", "D", "E" }, objSource.FullItems.Select(objItem => objItem.Number));
            // The short list stays at the first page; only the full list grows.
            Assert.Equal(new[] { "A", "B" }, objSource.Items.Select(objItem => objItem.Number));
            Assert.True(objSource.FirstItemsFullyLoaded);
        }

        [Fact]
        public void NewLoaderLoadsWhileTheOldOneIsStillLoading()
        {
            // This loader never calls back, so the source is still loading when the loader is
            // replaced. The new loader has to load anyway instead of waiting for the old one.
            DoubleSource objSource = new DoubleSource("TEST", 2, 2, new Loader { Answers = false });
            objSource.LoadNextAsync();

            objSource.UpdateLoader(new Loader("A", "B"));

            Assert.Equal(new[] { "A", "B" }, objSource.Items.Select(objItem => objItem.Number));
        }

        [Fact]
        public void LoaderThatThrowsReportsTheError()
        {
            Exception excReported = null;
            using (ManualResetEvent objDone = new ManualResetEvent(false))
            {
                // Success also sets the event, so a wrong outcome ends the wait and fails on the
                // type check instead of timing out.
                new FailingLoader().LoadItemsAsync(10, (objLoader, lstItems) => objDone.Set(), excError => { excReported = excError; objDone.Set(); });
                // The callbacks may come on another thread, so the test waits up to ten seconds.
                Assert.True(objDone.WaitOne(10000));
            }
            Assert.IsType<InvalidOperationException>(excReported);
        }

        /// <summary>
        /// Answers at once from a fixed list, or never when Answers is false.
        /// </summary>
        private class Loader : IListDataLoader
        {
            /// <summary>
            /// Every instance gets its own GUID, so two loaders never share an identifier.
            /// </summary>
            private readonly string _sGUID = Guid.NewGuid().ToString();
            private readonly List<IMetroItem> _lstItems;
            public bool Answers = true;

            public Loader(params string[] arrNumbers)
            {
                _lstItems = arrNumbers.Select(sNumber => (IMetroItem)new Item(sNumber)).ToList();
            }

            public string UniqueIdentifier() { return _sGUID; }
            public void LoadItemsAsync(int iPageSize, Action<IListDataLoader, ICollection<IMetroItem>> evSuccess, Action<Exception> evError) { Answer(0, iPageSize, evSuccess); }
            /// <summary>
            /// Pages count from 1: page 2 of size 2 skips two items and gives C and D.
            /// </summary>
            public void LoadNextItemsAsync(int iPage, int iPageSize, Action<IListDataLoader, ICollection<IMetroItem>> evSuccess, Action<Exception> evError) { Answer((iPage - 1) * iPageSize, iPageSize, evSuccess); }
            public void LoadNextItemsAsyncWithOffset(int iOffset, int iPageSize, Action<IListDataLoader, ICollection<IMetroItem>> evSuccess, Action<Exception> evError) { Answer(iOffset, iPageSize, evSuccess); }
            public void CancelWork() { }
            public bool IsCancelled() { return false; }
            public void Dispose() { }

            private void Answer(int iOffset, int iCount, Action<IListDataLoader, ICollection<IMetroItem>> evSuccess)
            {
                // When Answers is false, neither callback ever runs.
                if (Answers)
                    evSuccess(this, _lstItems.Skip(iOffset).Take(iCount).ToList());
            }
        }

        private class FailingLoader : AListDataLoader
        {
            public FailingLoader() : base(SearchGraphicFilter.Any) { }
            protected override void LoadItems(ICollection<IMetroItem> lstItems, int iPageSize) { throw new InvalidOperationException("no location answers"); }
            protected override void LoadNextItems(ICollection<IMetroItem> lstItems, int iPage, int iPageSize) { throw new InvalidOperationException("no location answers"); }
        }

        private class Item : IMetroItem
        {
            public Item(string sNumber) { Number = sNumber; }
            public int ID { get { return 0; } }
            public string Number { get; private set; }
            public string Name { get { return Number; } }
            public string Description { get { return Number; } }
            public string Classification { get { return null; } }
            public string Tags { get { return null; } }
            public bool IsFavorite { get; set; }
            public string Author { get { return "A1"; } }
            public string AuthorNumber { get { return "A1"; } }
            public string Library { get { return "L1"; } }
            public string LibraryNumber { get { return "L1"; } }
            public int RelatedImagesCount { get { return 0; } }
            public string AuthorThumbnailUrl { get { return null; } }
            public SearchGraphicFilter GraphicType { get { return SearchGraphicFilter.Any; } }
            public bool HasMainGraphic { get { return false; } }
            public ModelThumbnail Thumbnail { get; set; }
            public bool IsThumbnailFilled() { return false; }
            public bool IsProduct { get { return true; } }
            public string ProductCategory { get { return null; } }
            /// <summary>
            /// The accessors keep no handlers, so no change is ever raised.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
        }
    }
}
