/*
 * Keeps one decoded copy per picture, shared by every control showing it, in a static dictionary
 * keyed by the URI's OriginalString with a reference count per entry. The constructor reads the
 * application resource into a GDI+ Bitmap, counts its time frames, re-encodes it as GIF so
 * ParseGif can extract per-frame delays, and prebuilds frozen WPF BitmapSources for the whole
 * bitmap and for each frame. Callers pair IncreaseReferenceCount with ClearAnimatedCache or Clear,
 * and when the count reaches zero the entry frees its bitmap and leaves the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;

namespace PELRIMEX.Common.Interface
{
    internal class AnimatedImageCache
    {
        #region Static
        /// <summary>
        /// Keyed by OriginalString, so one resource written as two different URI strings gets two
        /// entries, while strings differing only in letter case share one.
        /// </summary>
        private static Dictionary<string, AnimatedImageCache> _mapAnimatedImageCache = new Dictionary<string, AnimatedImageCache>(StringComparer.InvariantCultureIgnoreCase);


        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Get-or-create; a null URI returns null, and if the constructor throws nothing is added.
        /// </summary>
        public static AnimatedImageCache GetAnimatedCache(Uri uriSource)
        {
            AnimatedImageCache objCache = null;

            if (uriSource == null)
            {
                return null;
            }

            if (_mapAnimatedImageCache.ContainsKey(uriSource.OriginalString))
            {
                objCache = _mapAnimatedImageCache[uriSource.OriginalString];
                return objCache;
            }

            objCache = new AnimatedImageCache(uriSource);

            _mapAnimatedImageCache.Add(uriSource.OriginalString, objCache);

            return objCache;
        }

        /// <summary>
        /// Unknown URIs are ignored; uriSource must not be null because its OriginalString is read.
        /// </summary>
        public static void ClearAnimatedCache(Uri uriSource)
        {
            if (!_mapAnimatedImageCache.ContainsKey(uriSource.OriginalString))
            {
                return;
            }

            _mapAnimatedImageCache[uriSource.OriginalString].Clear();
        }
        #endregion

        private Uri _objUriSource;
        /// <summary>
        /// Starts at zero; only callers of IncreaseReferenceCount raise it.
        /// </summary>
        private int _iReferenceCount;
        private System.Drawing.Bitmap _objAnimatedBitmap;
        private int _iFramesCount;
        private BitmapSource _objAnimatedBitmapSource;
        private List<BitmapSource> _lstBitmapSources;
        private List<int> _lstDelays;

        public AnimatedImageCache(Uri uriSource)
        {
            _objUriSource = uriSource;
            _iReferenceCount = 0;
            // The URI must name a resource reachable through Application.GetResourceStream.
            _objAnimatedBitmap = new System.Drawing.Bitmap(System.Windows.Application.GetResourceStream(uriSource).Stream);
            try
            {
                // Formats without a time dimension throw here and are counted as one frame.
                _iFramesCount = _objAnimatedBitmap.GetFrameCount(System.Drawing.Imaging.FrameDimension.Time);
            }
            catch (Exception)
            {
                _iFramesCount = 1;
            }

            //Get Animated Property
            using (System.IO.MemoryStream objMemoryStream = new System.IO.MemoryStream())
            {
                // Re-encoding as GIF gives ParseGif a GIF byte stream whatever the source format;
                // AnimatedImage reads the returned list as delays in hundredths of a second,
                // indexed by frame.
                _objAnimatedBitmap.Save(objMemoryStream, System.Drawing.Imaging.ImageFormat.Gif);
                objMemoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                byte[] lstGifRawData = new byte[objMemoryStream.Length];
                objMemoryStream.Read(lstGifRawData, 0, lstGifRawData.Length);

                ParseGif objGif = new ParseGif();
                _lstDelays = objGif.ParseGifDataStream(lstGifRawData, 0);
                objMemoryStream.Close();
            }

            // Must run before FillBitmapSources: GetHbitmap copies the active frame, which is
            // frame 0 here but is left at the last frame once the loop has selected each one.
            _objAnimatedBitmapSource = CreateBitmapSourceFromBitmap(_objAnimatedBitmap);
            FillBitmapSources();
        }

        private void FillBitmapSources()
        {
            int iFramesCount = this.GetFramesCount();
            _lstBitmapSources = new List<BitmapSource>(iFramesCount);
            // Each frame is selected on the shared bitmap, copied into a temporary Bitmap, made
            // transparent and converted; Freeze makes the result immutable so it can be kept in
            // the list and shown later.
            for (int i = 0; i < iFramesCount; i++)
            {
                _objAnimatedBitmap.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Time, i);
                using (System.Drawing.Bitmap objTempBitmap = new System.Drawing.Bitmap(_objAnimatedBitmap))
                {
                    objTempBitmap.MakeTransparent();
                    _lstBitmapSources.Add(CreateBitmapSourceFromBitmap(objTempBitmap));
                    _lstBitmapSources[i].Freeze();
                }
            }
        }

        private static BitmapSource CreateBitmapSourceFromBitmap(System.Drawing.Bitmap objBitmap)
        {
            if (objBitmap == null)
                throw new ArgumentNullException("bitmap == null");

            // GetHbitmap creates a GDI object the garbage collector does not free; the finally
            // deletes it even when conversion throws.
            IntPtr hBitmap = objBitmap.GetHbitmap();
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                                                    hBitmap,
                                                    IntPtr.Zero, System.Windows.Int32Rect.Empty,
                                                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        public void IncreaseReferenceCount()
        {
            _iReferenceCount++;
        }

        public int GetFramesCount()
        {
            return _iFramesCount;
        }

        public System.Drawing.Bitmap GetAnimatedBitmap()
        {
            return _objAnimatedBitmap;
        }

        public BitmapSource GetAnimatedBitmapSource()
        {
            return _objAnimatedBitmapSource;
        }

        public BitmapSource GetAnimatedBitmapSource(int iIndex)
        {
            return _lstBitmapSources[iIndex];
        }

        public int GetAnimatedBitmapSourceCount()
        {
            return _lstBitmapSources.Count;
        }

        /// <summary>
        /// Returns the stored list itself, not a copy.
        /// </summary>
        public List<BitmapSource> GetBitmapSources()
        {
            return _lstBitmapSources;
        }

        public List<int> GetDelays()
        {
            return _lstDelays;
        }

        /// <summary>
        /// Counts that go below zero do nothing. At zero the lists become null, so a caller still
        /// holding this object afterwards gets null from GetDelays and GetBitmapSources.
        /// </summary>
        public void Clear()
        {
            _iReferenceCount--;
            if (_iReferenceCount == 0)
            {
                _objAnimatedBitmap.Dispose();
                _objAnimatedBitmap = null;
                _lstBitmapSources.Clear();
                _lstBitmapSources = null;
                _lstDelays.Clear();
                _lstDelays = null;

                // Removes by this entry's own key, so the next GetAnimatedCache for that string
                // decodes the picture again.
                _mapAnimatedImageCache.Remove(_objUriSource.OriginalString);
            }
        }
    }
}
