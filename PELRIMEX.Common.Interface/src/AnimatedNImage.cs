/*
 * Cycles through a numbered series of separate picture files rather than the frames of one file.
 * Every 170 ms the timer builds a URI from UriBaseSource, the current index and ImageExtension,
 * creates an AnimatedImageCache for it in a per-control dictionary on first use, and shows that
 * picture's whole-bitmap source. The index runs from 1 to ImageQuantity and then wraps. Visibility
 * coercion starts and stops the timer, Unloaded disposes the timer and the loaded pictures, and
 * Loaded rebuilds them. These caches are constructed directly, not through the shared registry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Drawing.Imaging;
using System.Drawing;
using System.Windows.Threading;
using PELRIMEX.Common.Interface;
using System.Windows.Interop;
using System.ComponentModel;

namespace PELRIMEX.Common.Interface
{
    public class AnimatedNImage : System.Windows.Controls.Image
    {
        private bool _bIsAnimating;
        private DispatcherTimer _objTimer;
        /// <summary>
        /// 1-based index of the next picture to show.
        /// </summary>
        private int _iCurrentImage = 1;
        private string _sUriBasePath;
        private string _sImageExtension;
        private int _iImageQuantity;
        /// <summary>
        /// Keyed by the built URI string with the default case-sensitive comparison.
        /// </summary>
        private Dictionary<string, AnimatedImageCache> _mapImageCache;

        static AnimatedNImage()
        {
            UIElement.VisibilityProperty.AddOwner(typeof(AnimatedNImage), new FrameworkPropertyMetadata(null, new CoerceValueCallback(CoerceVisibilityValue)));
            // The default style is looked up under the AnimatedImage type key, so both controls
            // share one style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AnimatedNImage), new FrameworkPropertyMetadata(typeof(AnimatedImage)));
        }

        public AnimatedNImage()
        {
            // The timer is not started here; the Visibility coercion, also run on Loaded, starts
            // it when the value is Visible.
            _objTimer = new DispatcherTimer();
            _objTimer.Tick += new EventHandler(ImageSource_Change);
            _objTimer.Interval = new TimeSpan(0, 0, 0, 0,170);
            _mapImageCache = new Dictionary<string, AnimatedImageCache>();

            Unloaded += new RoutedEventHandler(AnimatedImage_Unloaded);
            Loaded += new RoutedEventHandler(AnimatedImage_Loaded);
        }
        void AnimatedImage_Loaded(object sender, RoutedEventArgs e)
        {
            // A null timer means Dispose ran on unload. The dictionary still holds the entries
            // Dispose released, so it is emptied to force fresh loads, and the Unloaded handler,
            // which removed itself, is attached again.
            if (_objTimer == null)
            {
                _objTimer = new DispatcherTimer();
                _objTimer.Tick += new EventHandler(ImageSource_Change);
                _objTimer.Interval = new TimeSpan(0, 0, 0, 0, 170);
                _mapImageCache.Clear();
                Unloaded += new RoutedEventHandler(AnimatedImage_Unloaded);
            }
            CoerceValue(UIElement.VisibilityProperty);
        }
        void AnimatedImage_Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= AnimatedImage_Unloaded;
            Dispose();
        }

        private void ImageSource_Change(object sender, EventArgs e)
        {
            string sUriSource = string.Format("{0}{1}{2}", UriBaseSource, _iCurrentImage, ImageExtension);

            if (_mapImageCache.ContainsKey(sUriSource))
            {
                //Cached Animated Image
                AnimatedImageCache objCache = _mapImageCache[sUriSource];
                this.Source = objCache.GetAnimatedBitmapSource();
            }
            else
            {
                // The built string must form an absolute URI; a malformed string or a missing
                // resource throws out of this tick, since nothing here catches it.
                Uri objUriSource = new Uri(sUriSource, UriKind.Absolute);
                AnimatedImageCache objCache = new AnimatedImageCache(objUriSource);
                _mapImageCache.Add(sUriSource, objCache);
                this.Source = objCache.GetAnimatedBitmapSource();
            }

            _iCurrentImage++;

            // With ImageQuantity of zero or less the index is reset to 1 after every tick, so only
            // picture 1 is ever shown.
            if (_iCurrentImage > ImageQuantity)
            {
                _iCurrentImage = 1;
            }
        }

        public bool IsAnimating
        {
            get
            {
                return _bIsAnimating;
            }
        }
        /// <summary>
        /// Plain CLR properties, not dependency properties: they must be set before the first tick
        /// and cannot be targets of a binding.
        /// </summary>
        public string UriBaseSource
        {
            get
            {
                return _sUriBasePath;
            }
            set
            {
                _sUriBasePath = value;
            }
        }
        public string ImageExtension
        {
            get
            {
                return _sImageExtension;
            }
            set
            {
                _sImageExtension = value;
            }
        }
        public int ImageQuantity
        {
            get
            {
                return _iImageQuantity;
            }
            set
            {
                _iImageQuantity = value;
            }
        }

        public void Dispose()
        {
            try
            {
                _bIsAnimating = false;
                _objTimer.Stop();
                _objTimer.Tick -= ImageSource_Change;
                _objTimer = null;
                // Releases every picture this control loaded; the dictionary itself is emptied
                // only on the next Loaded.
                foreach (AnimatedImageCache objCache in _mapImageCache.Values)
                {
                    objCache.Clear();
                }
                this.Source = null;
            }
            catch { }
        }

        private static object CoerceVisibilityValue(DependencyObject d, object value)
        {
            AnimatedNImage objImage = d as AnimatedNImage;
            Visibility newVal = (Visibility)value;

            if (objImage._objTimer != null)
            {
                if (newVal == Visibility.Visible)
                {
                    // Starting only a stopped timer keeps repeated Visible coercions, such as the
                    // one on Loaded, from restarting the cycle; each restart after hiding begins
                    // at picture 1.
                    if (!objImage._objTimer.IsEnabled)
                    {
                        objImage._iCurrentImage = 1;
                        objImage._objTimer.Start();
                    }
                }
                else
                    objImage._objTimer.Stop();
            }

            return value;
        }

        private bool IsDesignMode()
        {
            return DesignerProperties.GetIsInDesignMode(this);
        }
    }
}
