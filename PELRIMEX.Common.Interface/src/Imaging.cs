using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PELRIMEX.Common.Interface
{
	public static class Imaging
	{
        /// <summary>
        /// Create a bitmap source from a gdi bitmap
        /// </summary>
        public static BitmapSource CreateBitmapSourceFromBitmap(Bitmap bitmap)
        {
            if (bitmap == null)
                throw new ArgumentNullException("bitmap");
            // Returns null when the application has no dispatcher.
            if (Application.Current.Dispatcher == null) return null; // Is it UI thread?

            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    // You need to specify the image format to fill the stream. 
                    // I'm assuming it is PNG
                    bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                    // Rewinds the stream so the decoder reads the PNG from the start.
                    memoryStream.Seek(0, SeekOrigin.Begin);

                    if (InvokeRequired)
                    {
                        // Decodes synchronously on the application dispatcher while the stream is
                        // still open inside the using block.
                        return (BitmapSource) Application.Current.Dispatcher.Invoke(new Func<Stream, BitmapSource>(CreateBitmapSourceFromBitmap), DispatcherPriority.Normal, memoryStream);
                    }

                    return CreateBitmapSourceFromBitmap(memoryStream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

	    private static bool InvokeRequired
	    {
	        get { return !Dispatcher.CurrentDispatcher.Equals(Application.Current.Dispatcher); }
	    }

		/// <summary>
		/// Create a bitmap source from an image stream
		/// </summary>
		private static BitmapSource CreateBitmapSourceFromBitmap(Stream stream)
		{
			// OnLoad reads the whole stream now, so the image does not depend on the stream after
			// it is disposed.
			BitmapDecoder bitmapDecoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);

			// This will disconnect the stream from the image completely...
			WriteableBitmap writable = new WriteableBitmap(bitmapDecoder.Frames.Single());
			// Freezing makes the bitmap read-only and usable from threads other than the one that
			// created it.
			writable.Freeze();

			return writable;
		}
	}
}
