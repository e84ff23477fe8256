/*
 * Plays a multi-frame picture from an application resource URI inside a WPF Image. Setting
 * UriSource reaches LoadAnimatedImage, which takes the shared AnimatedImageCache entry for that
 * URI and adds a reference. UpdateAnimatedBitmap then creates a DispatcherTimer, and each tick
 * goes through OnFrameChanged to ChangeSource, which shows the current frame and re-arms the timer
 * with that frame's delay. Visibility coercion pauses and resumes the timer without touching
 * _bIsAnimating, so a hidden control still counts as animating and resumes when shown. Unloaded
 * calls Dispose, which stops the timer, gives back the cache reference and clears Source.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Drawing.Imaging;
using System.Drawing;
using System.Windows.Threading;
using PELRIMEX.Common.Interface;
using System.Windows.Media;
using System.Windows.Interop;
using System.ComponentModel;

namespace PELRIMEX.Common.Interface
{
	public class AnimatedImage : System.Windows.Controls.Image
	{
		/// <summary>
		/// URI whose cache entry this control holds a reference to; null before the first load and
		/// after Dispose, which is what lets LoadAnimatedImage reload the same URI.
		/// </summary>
		private Uri _objUriSource;

		/// <summary>
		/// True from StartAnimate until StopAnimate or Dispose, even while the timer is paused
		/// because the control is not Visible.
		/// </summary>
		private bool _bIsAnimating;

		/// <summary>
		/// Index of the next frame ChangeSource will show, kept between 0 and the frame count minus
		/// one.
		/// </summary>
		private int _iCurrentFrame;

		/// <summary>
		/// Created anew by UpdateAnimatedBitmap for each loaded picture; null before the first load
		/// and after Dispose.
		/// </summary>
		private DispatcherTimer _objTimer;

		public static readonly DependencyProperty UriSourceProperty;

		public static readonly RoutedEvent AnimatedBitmapChangedEvent;

		public Uri UriSource
		{
			get { return (Uri)GetValue(UriSourceProperty); }
			set { SetValue(UriSourceProperty, value); }
		}

		static AnimatedImage()
		{
			UriSourceProperty = DependencyProperty.Register("UriSource", typeof(Uri), typeof(AnimatedImage),
																	new FrameworkPropertyMetadata(null, OnUriSourceChanged));

			AnimatedBitmapChangedEvent = EventManager.RegisterRoutedEvent("AnimatedBitmapChanged", RoutingStrategy.Bubble,
																		  typeof(RoutedPropertyChangedEventHandler<System.Drawing.Bitmap>),
																		  typeof(AnimatedImage));

            // Re-owning Visibility with a coercion callback lets every Visibility change pause or
            // resume the frame timer.
            UIElement.VisibilityProperty.AddOwner(typeof(AnimatedImage), new FrameworkPropertyMetadata(null, new CoerceValueCallback(CoerceVisibilityValue)));
            // The default style is looked up under the AnimatedImage type key.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AnimatedImage), new FrameworkPropertyMetadata(typeof(AnimatedImage)));
		}

		public AnimatedImage()
		{
			// On unload the control releases its cache reference; the handler removes itself and
			// Loaded adds it back and reloads the picture.
			Unloaded += AnimatedImage_Unloaded;
			Loaded += AnimatedImage_Loaded;
		}

		void AnimatedImage_Loaded(object sender, RoutedEventArgs e)
		{
			// Removing before adding keeps exactly one Unloaded subscription: on the first Loaded
			// the constructor's subscription is still attached, while after an unload the handler
			// has already removed itself.
			Unloaded -= AnimatedImage_Unloaded;
			Unloaded += AnimatedImage_Unloaded;
			// Dispose nulled _objUriSource, so the same-URI check in LoadAnimatedImage does not
			// stop this reload.
			if (UriSource != null)
			{
				LoadAnimatedImage(UriSource);
			}
		}

		void AnimatedImage_Unloaded(object sender, RoutedEventArgs e)
		{
			Unloaded -= AnimatedImage_Unloaded;
			Dispose();
		}
        
		public void StartAnimate()
		{
            try
            {
                if (!_bIsAnimating)
                {
                    // When not Visible the flag is still set but the timer stays stopped;
                    // CoerceVisibilityValue starts it once the control becomes Visible.
                    if (Visibility == Visibility.Visible)
                    {
                        // A 1 ms interval makes the first frame appear almost at once, and
                        // ChangeSource then swaps in the frame's own delay. This needs the timer
                        // from UpdateAnimatedBitmap; an exception here is swallowed and leaves the
                        // flag unchanged.
                        _objTimer.Interval = new TimeSpan(0, 0, 0, 0, 1);
                        _objTimer.Start();
                    }
                    _bIsAnimating = true;
                }
            }
            catch
            { }
		}
        
        // 静止
		public void StopAnimate()
		{
			try
			{
                if (_bIsAnimating)
                {
                    _objTimer.Stop();
                    _bIsAnimating = false;
                }
			}
			catch { }
		}

		private void LoadAnimatedImage(Uri uriSource)
		{
            try
            {
                // Setting a URI equal to the one already held keeps the running animation and
                // takes no extra reference.
                if (_objUriSource != null && _objUriSource.Equals(uriSource))
                {
                    return;
                }

                // Null when nothing was loaded before, since GetAnimatedCache returns null for a
                // null URI.
                AnimatedImageCache objLastCache = AnimatedImageCache.GetAnimatedCache(_objUriSource);
                // May construct the entry, which reads and decodes the resource; a failure there
                // propagates out unless in design mode.
                AnimatedImageCache objCache = AnimatedImageCache.GetAnimatedCache(uriSource);

                _objUriSource = uriSource;
                // The reference taken here is given back by Dispose through ClearAnimatedCache.
                objCache.IncreaseReferenceCount();
                System.Drawing.Bitmap objPreviousAnimatedBitmap = objLastCache != null ? objLastCache.GetAnimatedBitmap() : null;
                System.Drawing.Bitmap objAnimatedBitmap = objCache.GetAnimatedBitmap();
                // Clearing _bIsAnimating first matters: StartAnimate inside UpdateAnimatedBitmap
                // does nothing while the flag is still true from the previous picture.
                StopAnimate();
                UpdateAnimatedBitmap();

                // Handlers receive the previous and new GDI+ bitmaps, the previous one null on the
                // first load.
                RoutedPropertyChangedEventArgs<System.Drawing.Bitmap> objNewArgs = new RoutedPropertyChangedEventArgs<System.Drawing.Bitmap>(
                                                                                                        objPreviousAnimatedBitmap,
                                                                                                        objAnimatedBitmap,
                                                                                                        AnimatedBitmapChangedEvent);
                OnAnimatedBitmapChanged(objNewArgs);
            }
            catch (Exception ex)
            {
                // In the designer load errors are dropped; at run time they are rethrown to
                // whoever set UriSource or to the Loaded handler.
                if (!this.IsDesignMode())
                {
                    throw ex;
                }
            }
		}

		private void UpdateAnimatedBitmap()
		{
            try
            {
                AnimatedImageCache objCache = AnimatedImageCache.GetAnimatedCache(_objUriSource);
                int iFramesCount = objCache.GetFramesCount();
                _iCurrentFrame = 0;
                // GetFramesCount falls back to 1, so pictures with one or more frames all take the
                // timer path and are shown through the per-frame list; the whole-bitmap source is
                // used only for a count of zero or less.
                if (iFramesCount > 0)
                {
                    // The previous timer was stopped by StopAnimate and is not reused.
                    _objTimer = new DispatcherTimer();
                    _objTimer.Tick += OnFrameChanged;
                    StartAnimate();
                }
                else
                {
                    this.Source = objCache.GetAnimatedBitmapSource();
                }
            }
            catch
            { }

		}

		private void ChangeSource()
		{
            try
            {
                // Stopping before changing Interval and starting again makes the next tick wait
                // the full new delay from now; the catch covers a null timer.
                _objTimer.Stop();
            }
            catch { }
            
            try
            {
                AnimatedImageCache objCache = AnimatedImageCache.GetAnimatedCache(_objUriSource);
                // Worked example: a stored delay of 5 becomes 5 * 10 = 50 ms before the following
                // tick.
                _objTimer.Interval = new TimeSpan(0, 0, 0, 0, objCache.GetDelays()[_iCurrentFrame] * 10);//Delay unit is 1/100 s
                _objTimer.Start();
                // The delay belongs to the frame shown now; the index then advances and wraps,
                // e.g. with 3 frames index 2 becomes 3 and 3 % 3 = 0.
                this.Source = objCache.GetAnimatedBitmapSource(_iCurrentFrame++);
                _iCurrentFrame %= objCache.GetAnimatedBitmapSourceCount();
            }
            catch { }            
		}

		public void Dispose()
		{
            try
            {
                // All steps share one try, so an exception at any step, such as a null _objTimer,
                // skips every step after it.
                _bIsAnimating = false;
                _objTimer.Stop();
                _objTimer.Tick -= OnFrameChanged;
                _objTimer = null;
                // Decrements the shared entry's reference count; the bitmap is freed only once no
                // control holds it.
                AnimatedImageCache.ClearAnimatedCache(_objUriSource);
                _objUriSource = null;
                this.Source = null;
            }
            catch { }
		}

		private void OnFrameChanged(object obj, EventArgs objArgs)
		{
            try
            {
                // Ticks arriving while the flag is false do nothing.
                if (!_bIsAnimating)
                {
                    return;
                }
                this.ChangeSource();
            }
            catch { }
        }

        private static object CoerceVisibilityValue(DependencyObject d, object value)
        {
            AnimatedImage objImage = d as AnimatedImage;
            Visibility newVal = (Visibility)value;

            // Only a control that is animating and has a timer is affected; the value is returned
            // unchanged, so this coercion exists only for its side effect on the timer.
            if( objImage._bIsAnimating && objImage._objTimer != null)
            {
                if (newVal == Visibility.Visible)
                    objImage._objTimer.Start();
                else
                    objImage._objTimer.Stop();
            }

            return value;
        }

        private bool IsDesignMode()
        {
            return DesignerProperties.GetIsInDesignMode(this);
        }

		private static void OnUriSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			if (object.Equals(args.NewValue, args.OldValue))
			{
				return;
			}
			Uri uriNew = args.NewValue as Uri;
            AnimatedImage objImage = obj as AnimatedImage;
            // A null URI releases the current picture and loads nothing.
            if (uriNew == null)
            {
                objImage.Dispose();
                return;
            }
            objImage.LoadAnimatedImage(uriNew);
		}
        
        public event RoutedPropertyChangedEventHandler<System.Drawing.Bitmap> AnimatedBitmapChanged
        {
            add { this.AddHandler(AnimatedBitmapChangedEvent, value); }
            remove { this.RemoveHandler(AnimatedBitmapChangedEvent, value); }
        }
		
		/// <summary>
		/// Exceptions thrown by handlers are swallowed, so they never break loading.
		/// </summary>
		protected virtual void OnAnimatedBitmapChanged(RoutedPropertyChangedEventArgs<System.Drawing.Bitmap> args)
		{
            try
            {
                this.RaiseEvent(args);
            }
            catch { }
		}

		/// <summary>
		/// Stays true while the timer is paused by a non-Visible state.
		/// </summary>
		public bool IsAnimating
		{
			get
			{
				return _bIsAnimating;
			}
		}
	}
}
