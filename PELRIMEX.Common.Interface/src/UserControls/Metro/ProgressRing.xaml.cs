using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace PELRIMEX.Common.Interface.UserControls.Metro
{
    /// <summary>
    /// Interaction logic for ProgressRing.xaml
    /// </summary>
    public partial class ProgressRing
    {
        #region "             Declarations             "

        /// <summary>
        /// The dot's background brush
        /// </summary>
        public static readonly DependencyProperty DotBrushProperty = DependencyProperty.Register("DotBrush", typeof(Brush), typeof(ProgressRing), new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// The dot's width
        /// </summary>
        public static readonly DependencyProperty DotWidthProperty = DependencyProperty.Register("DotWidth", typeof(double), typeof(ProgressRing), new PropertyMetadata(8.0));

        /// <summary>
        /// The dot's heigth
        /// </summary>
        public static readonly DependencyProperty DotHeightProperty = DependencyProperty.Register("DotHeight", typeof(double), typeof(ProgressRing), new PropertyMetadata(8.0));

        /// <summary>
        /// Get Dot current brush
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static Brush GetDotBrush(DependencyObject d)
        {
            return (Brush)d.GetValue(DotBrushProperty);
        }

        /// <summary>
        /// Apply a brush to the Dot
        /// </summary>
        /// <param name="d"></param>
        /// <param name="value"></param>
        public static void SetDotBrush(DependencyObject d, Brush value)
        {
            d.SetValue(DotBrushProperty, value);
        }

        /// <summary>
        /// Apply the dot brush to the spinning control
        /// </summary>
        public Brush DotBrush
        {
            get { return GetDotBrush(this); }
            set { SetDotBrush(this, value); }
        }

        /// <summary>
        /// Get the dot width
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static double GetDotWidth(DependencyObject d)
        {
            return (double)d.GetValue(DotWidthProperty);
        }

        /// <summary>
        /// Specifies the dot width
        /// </summary>
        /// <param name="d"></param>
        /// <param name="value"></param>
        public static void SetDotWidth(DependencyObject d, double value)
        {
            d.SetValue(DotWidthProperty, value);
        }

        /// <summary>
        /// Specify the dot width of the spinning control
        /// </summary>
        public double DotWidth
        {
            get { return GetDotWidth(this); }
            set { SetDotWidth(this, value); }
        }

        /// <summary>
        /// Get the dot height
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static double GetDotHeight(DependencyObject d)
        {
            return (double)d.GetValue(DotHeightProperty);
        }

        /// <summary>
        /// Specifies the dot height
        /// </summary>
        /// <param name="d"></param>
        /// <param name="value"></param>
        public static void SetDotHeight(DependencyObject d, double value)
        {
            d.SetValue(DotHeightProperty, value);
        }

        /// <summary>
        /// Specify the dot height of the spinning control
        /// </summary>
        public double DotHeight
        {
            get { return GetDotHeight(this); }
            set { SetDotHeight(this, value); }
        }
        private readonly DispatcherTimer _objAnimationTimer;

        #endregion

        #region "             Constructor             "

        public ProgressRing()
        {
            InitializeComponent();

            // ContextIdle priority lets layout and input run before each tick, so the spin slows
            // rather than blocking the UI when the dispatcher is busy.
            _objAnimationTimer = new DispatcherTimer(DispatcherPriority.ContextIdle, Dispatcher);
            // The tick adds 36 degrees, so at 100 ms per tick one full turn of the canvas takes 10
            // ticks, about one second.
            _objAnimationTimer.Interval = new TimeSpan(0, 0, 0, 0, 100); //Will result on a 36 degrees step (360 / 10 / 1000)
            _objAnimationTimer.IsEnabled = false;
        }

        #endregion

        #region "             Methods             "

        /// <summary>
        /// Starts spinning by enabling the dispacher timer
        /// </summary>
        private void Start()
        {
            // The guard keeps Tick from being subscribed twice when visibility toggles repeatedly;
            // a second subscription would double the step per tick.
            if (!_objAnimationTimer.IsEnabled)
            {
                _objAnimationTimer.IsEnabled = true;
                _objAnimationTimer.Tick += HandleAnimationTick;
                _objAnimationTimer.Start();
            }
        }

        /// <summary>
        /// Stops the spinning by disabling the dispacher timer
        /// </summary>
        private void Stop()
        {
            if (_objAnimationTimer.IsEnabled)
            {
                _objAnimationTimer.Stop();
                _objAnimationTimer.IsEnabled = false;
                // Unsubscribing here pairs with the subscription in Start, so the handler count
                // stays at zero or one.
                _objAnimationTimer.Tick -= HandleAnimationTick; //Remove current handler
            }

        }

        /// <summary>
        /// Handled the timer tick to spin around the dots
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleAnimationTick(object sender, EventArgs e)
        {
            // The modulo keeps the angle in 0..359; with 36 degree steps it cycles 0, 36, ...,
            // 324, 0.
            SpinnerRotate.Angle = (SpinnerRotate.Angle + 36) % 360;
        }

        /// <summary>
        /// Initializes the dot positions and the dispacher timer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            // The canvas is six dots wide and high; with the default 8 px dots that is a 48 x 48
            // canvas, and RenderTransformOrigin 0.5,0.5 makes it rotate about its own centre.
            objCanvas.Width = DotWidth * 6;
            objCanvas.Height = DotHeight * 6;

            // This offset shifts every dot so the ring centre sits at 2.5 dot sizes, 20 px for 8
            // px dots, inside the canvas.
            double dBaseWidthOffset = (DotWidth * 2.5);
            double dBaseHeightOffset = (DotHeight * 2.5);

            //Primeiro vamos obter o tamanho desejado
            double dBaseWidth = dBaseWidthOffset;
            // The ring diameter starts at 2.5 dot sizes, is replaced by MinWidth when set, and by
            // Width when larger; an unset Width is NaN and the comparison with NaN is false, so it
            // is skipped.
            if (MinWidth > 0)
            {
                dBaseWidth = MinWidth;
            }
            if (Width > dBaseWidth)
            {
                dBaseWidth = Width;
            }

            double dBaseHeight = dBaseHeightOffset;
            if (MinHeight > 0)
            {
                dBaseHeight = MinHeight;
            }
            if (Height > dBaseHeight)
            {
                dBaseHeight = Height;
            }

            // Halving turns the chosen diameter into the radius used by SetPosition.
            dBaseWidth = (dBaseWidth / 2);
            dBaseHeight = (dBaseHeight / 2);

            // Nine dots at 36 degree spacing leave one empty slot of the ten, which gives the ring
            // its visible gap and head.
            const double dOffset = (Math.PI * 2) / 10; //Offset of 1/10 of a full circle (36 degrees) for each dot

            // Starting at PI with Sin for X and Cos for Y puts dot C0 at the top centre, and
            // higher indexes go round from there.
            const double positionBase = Math.PI;

            SetPosition(C0, positionBase, 0, dOffset, dBaseWidthOffset, dBaseHeightOffset, dBaseWidth, dBaseHeight);
            SetPosition(C1, positionBase, 1, dOffset, dBaseWidthOffset, dBaseHeightOffset, dBaseWidth, dBaseHeight);
            SetPosition(C2, positionBase, 2, dOffset, dBaseWidthOffset, dBaseHeightOffset, dBaseWidth, dBaseHeight);
            SetPosition(C3, positionBase, 3, dOffset, dBaseWidthOffset, dBaseHeightOffset, dBaseWidth, dBaseHeight);
            SetPosition(C4, positionBase, 4, dOffset, dBaseWidthOffset, dBaseHeightOffset, dBaseWidth, dBaseHeight);
            SetPosition(C5, positionBase, 5, dOffset, dBaseWidthOffset, dBaseHeightOffset, dBaseWidth, dBaseHeight); 
            SetPosition(C6, positionBase, 6, dOffset, dBaseWidthOffset, dBaseHeightOffset, dBaseWidth, dBaseHeight);
            SetPosition(C7, positionBase, 7, dOffset, dBaseWidthOffset, dBaseHeightOffset, dBaseWidth, dBaseHeight);
            SetPosition(C8, positionBase, 8, dOffset, dBaseWidthOffset, dBaseHeightOffset, dBaseWidth, dBaseHeight);
           }

        /// <summary>
        /// Places one dot at angle offset + posOffSet * step. Example with 8 px dots and no size
        /// set: radius 10, C0 gets Left 20 + sin(PI)*10 = 20 and Top 20 + cos(PI)*10 = 10.
        /// </summary>
        private void SetPosition(Ellipse ellipse, double offset, double posOffSet, double step, double dBaseWidthOffset, double dBaseHeightOffset, double dBaseWidth, double dBaseHeight)
        {
            ellipse.SetValue(Canvas.LeftProperty, dBaseWidthOffset + (Math.Sin(offset + (posOffSet * step)) * dBaseWidth));
            ellipse.SetValue(Canvas.TopProperty, dBaseHeightOffset + (Math.Cos(offset + (posOffSet * step)) * dBaseHeight));
        }

        /// <summary>
        /// Stops the timer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            // Unloaded does not always raise IsVisibleChanged, so stopping here keeps the timer
            // from ticking for a control no longer in the tree.
            Stop();
        }

        /// <summary>
        /// Starts or stops the timer depending on the current visibility status of the control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Visibility alone drives the spinning; a control that is loaded but hidden never
            // starts the timer.
            var bIsVisible = (bool)e.NewValue;
            if (bIsVisible)
            {
                Start();
            }
            else
            {
                Stop();
            }

        }
        #endregion

    }
}
