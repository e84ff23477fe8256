/*
 * A WPF animation for GridLength properties, such as row and column sizes, that moves between two
 * star values. From and To are dependency properties registered in the static constructor. On
 * every tick, GetCurrentValue reads their numeric values and interpolates them linearly by the
 * clock's progress.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace PELRIMEX.Common.Interface
{
    public class GridLengthAnimation : AnimationTimeline
    {
        static GridLengthAnimation()
        {
            // The static fields are assigned here rather than where they are declared. No metadata
            // is supplied, so both properties use the default metadata for GridLength.
            FromProperty = DependencyProperty.Register("From", typeof(GridLength),
                typeof(GridLengthAnimation));

            ToProperty = DependencyProperty.Register("To", typeof(GridLength),
                typeof(GridLengthAnimation));
        }

        public override Type TargetPropertyType
        {
            get { return typeof(GridLength); }
        }

        protected override System.Windows.Freezable CreateInstanceCore()
        {
            // Freezable cloning and freezing create copies through this method, so every copy is a
            // GridLengthAnimation.
            return new GridLengthAnimation();
        }

        public GridLength From
        {
            get { return (GridLength)GetValue(FromProperty); }
            set { SetValue(FromProperty, value); }
        }

        public GridLength To
        {
            get { return (GridLength)GetValue(ToProperty); }
            set { SetValue(ToProperty, value); }
        }

        /// <summary>
        /// The default origin and destination values are ignored, and the unit types of From and To
        /// are dropped. The result is always a star length. Both branches give the same value, from
        /// + p × (to − from). For example, with From 1, To 3 and progress 0.25, the result is 1.5*;
        /// with From 3, To 1 and progress 0.25, it is 2.5*.
        /// </summary>
        public override object GetCurrentValue(object defaultOriginValue,
            object defaultDestinationValue, AnimationClock animationClock)
        {
            double fromVal;
            double toVal;
            GridLength from = (GridLength)GetValue(FromProperty);
            fromVal = from.Value;
            toVal = ((GridLength)GetValue(ToProperty)).Value;

            if (fromVal > toVal)
            {
                return new GridLength((1 - animationClock.CurrentProgress.Value) *
                    (fromVal - toVal) + toVal, GridUnitType.Star);
            }
            else
            {
                return new GridLength(animationClock.CurrentProgress.Value *
                    (toVal - fromVal) + fromVal, GridUnitType.Star);
            }
        }

        public static readonly DependencyProperty FromProperty;
        public static readonly DependencyProperty ToProperty;
    }
}
