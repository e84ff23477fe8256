using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace PELRIMEX.Common.Interface.Classes
{
    /// <summary>
    /// Attached flags for a Storyboard: IsCompleted (true until the storyboard is started) and
    /// TrackIsCompleted, which, once set, turns IsCompleted back to true when the storyboard's
    /// Completed event fires.
    /// </summary>
    public static class StoryboardCompleted
    {
        public static readonly DependencyProperty IsCompletedProperty =
            DependencyProperty.RegisterAttached("IsCompleted", typeof(bool), typeof(StoryboardCompleted), new PropertyMetadata(true));

        public static readonly DependencyProperty TrackIsCompletedProperty =
            DependencyProperty.RegisterAttached("TrackIsCompleted", typeof(bool), typeof(StoryboardCompleted), new PropertyMetadata(false, OnTrackIsCompletedChanged));

        public static bool GetIsCompleted(DependencyObject objElement)
        {
            return (bool)objElement.GetValue(IsCompletedProperty);
        }

        public static void SetIsCompleted(DependencyObject objElement, bool bValue)
        {
            objElement.SetValue(IsCompletedProperty, bValue);
        }

        public static bool GetTrackIsCompleted(DependencyObject objElement)
        {
            return (bool)objElement.GetValue(TrackIsCompletedProperty);
        }

        public static void SetTrackIsCompleted(DependencyObject objElement, bool bValue)
        {
            objElement.SetValue(TrackIsCompletedProperty, bValue);
        }

        private static void OnTrackIsCompletedChanged(DependencyObject objElement, DependencyPropertyChangedEventArgs e)
        {
            Timeline objTimeline = objElement as Timeline;
            if (objTimeline == null)
                return;

            objTimeline.Completed -= Timeline_Completed;
            if ((bool)e.NewValue)
                objTimeline.Completed += Timeline_Completed;
        }

        /// <summary>
        /// The sender is the storyboard's clock; its Timeline is the storyboard itself.
        /// </summary>
        private static void Timeline_Completed(object sender, EventArgs e)
        {
            Clock objClock = sender as Clock;
            if (objClock != null && objClock.Timeline != null)
                objClock.Timeline.SetValue(IsCompletedProperty, true);
        }
    }
}
