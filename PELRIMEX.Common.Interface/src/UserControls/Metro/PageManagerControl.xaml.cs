/*
 * Hosts a horizontal strip of pages and slides between them by animating the left margin of
 * pnlContent in whole multiples of the control's ActualWidth. Each page sits in its own
 * ContentControl whose Name is the page key, and the last child counts as the current page.
 * Forward, backward and home moves each clear their storyboard's completion flag, rebuild its
 * keyframes as an ease-out curve and begin it, and AreAllAnimationsCompleted makes other moves
 * return early while any flag is cleared. The storyboard completion handlers raise the Finished
 * events. The backward and home handlers then remove the pages that are now off the right edge,
 * keeping their elements in a keyed history that GetFromHistory reads and DoAddPage clears per
 * key.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Core.DAO.XmlDAO;

namespace PELRIMEX.Common.Interface.UserControls.Metro
{
    public partial class PageManagerControl
    {

        /// <summary>
        /// Attached Thickness property with a default of zero, which the instance PageMargin
        /// property reads and writes through the same static accessors.
        /// </summary>
        public static readonly DependencyProperty PageMarginProperty = DependencyProperty.RegisterAttached("PageMargin", typeof(Thickness), typeof(PageManagerControl), new FrameworkPropertyMetadata(new Thickness(0.0)));

        public static Thickness GetPageMargin(DependencyObject d)
        {
            return (Thickness)d.GetValue(PageMarginProperty);
        }

        public static void SetPageMargin(DependencyObject d, Thickness value)
        {
            d.SetValue(PageMarginProperty, value);
        }

        public Thickness PageMargin
        {
            get { return GetPageMargin(this); }
            set { SetPageMargin(this, value); }
        }

        public event EventHandler NavigatingBackwardFinished;

        public event EventHandler NavigatingHomeFinished;

        public event EventHandler NavigatingForwardFinished;

        private Storyboard _objForwardStory;
        private Storyboard _objBackwardStory;
        private Storyboard _objBackHomeStory;

        /// <summary>
        /// Keyed store of page elements taken out of the panel by backward or home navigation; a
        /// key leaves it again when a page with that key is added.
        /// </summary>
        private readonly CacheManager<string, FrameworkElement> _mapElementByID = new CacheManager<string, FrameworkElement>(10);

        public PageManagerControl()
        {
            InitializeComponent();
            _objForwardStory = Resources["storyForward"] as Storyboard;
            _objBackwardStory = Resources["storyBackward"] as Storyboard;
            _objBackHomeStory = Resources["storyBackHome"] as Storyboard;
            // These subscriptions make the events non-null, so the storyboard completion handlers
            // can invoke them without a null check.
            NavigatingForwardFinished += PageManagerControl_NavigatingForwardFinished;
            NavigatingBackwardFinished += PageManagerControl_NavigatingBackwardFinished;
            NavigatingHomeFinished += PageManagerControl_NavigatingHomeFinished;
            _mapElementByID.EnableCaching();
        }

        ~PageManagerControl()
        {
            try
            {
                NavigatingForwardFinished -= PageManagerControl_NavigatingForwardFinished;
                NavigatingBackwardFinished -= PageManagerControl_NavigatingBackwardFinished;
                NavigatingHomeFinished -= PageManagerControl_NavigatingHomeFinished;
            }
            catch
            {
            }
        }

        #region "             Public RO             "

        /// <summary>
        /// Indicates if the page manager is in the home screen.
        /// </summary>
        public bool IsHome
        {
            get
            {
                // The first container is the home page, so a single child means no page has been
                // pushed past it.
                return pnlContent.Children.Count == 1;
            }
        }

        #endregion

        #region "             Public Methods             "

        /// <summary>
        /// Indica a pagina atual
        /// </summary>
        /// <returns></returns>
        public FrameworkElement GetCurrentPage()
        {
            // The current page is the last container appended, which after AddPage without
            // navigating is not the one on screen; with no children the index is -1 and the
            // indexer throws.
            return (pnlContent.Children[pnlContent.Children.Count - 1] as ContentControl).Content as FrameworkElement;
        }

        /// <summary>
        /// Indica a chave da pagina atual
        /// </summary>
        /// <returns></returns>
        public string GetCurrentKey()
        {
            return (pnlContent.Children[pnlContent.Children.Count - 1] as ContentControl).Name;
        }

        /// <summary>
        /// Retrive one element from the history
        /// </summary>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public FrameworkElement GetFromHistory(string sKey)
        {
            return _mapElementByID.GetItem(sKey);
        }

        /// <summary>
        /// Adiciona um documento ao historico
        /// </summary>
        /// <param name="sKey"></param>
        /// <param name="objElement"></param>
        private void AddToHistory(string sKey, FrameworkElement objElement)
        {
            _mapElementByID.Update(sKey, objElement);
        }

        /// <summary>
        /// Remove um documento do historico
        /// </summary>
        /// <param name="sKey"></param>
        private void RemoveFromHistory(string sKey)
        {
            _mapElementByID.Remove(sKey);
        }

        /// <summary>
        /// Verifica se existe a chave informada no historico
        /// </summary>
        /// <param name="sKey"></param>
        private bool ContainsOnHistory(string sKey)
        {
            return _mapElementByID.Contains(sKey);
        }

        public void AddPage(string sKey, FrameworkElement objElement)
        {
            var dWidth = ActualWidth; //View Content width
            var dOldLash = Math.Abs(pnlContent.Margin.Left) + dWidth;
            // Adds only when the strip is scrolled to its last page: width 800, margin -800 and
            // two children give round(1600/800) = 2, which matches the count. With zero width the
            // margin must also be zero.
            if (dWidth == 0 ? dOldLash == 0 : Math.Round(dOldLash / dWidth) == pnlContent.Children.Count)
            {
                DoAddPage(sKey, objElement);
            }
        }

        public void AddPageAndNavigate(string sKey, FrameworkElement objElement)
        {
            // Adding while a slide runs would change the child count that DoNavigateForward uses
            // for its end position, so the call is dropped instead.
            if (!AreAllAnimationsCompleted())
            {
                return;
            }

            DoAddPage(sKey, objElement);
            NavigateForward();
        }

        /// <summary>
        /// Create a container and add it to the panel. 
        /// </summary>
        /// <param name="sKey"></param>
        /// <param name="objElement"></param>
        private void DoAddPage(string sKey, FrameworkElement objElement)
        {
            // An element placed back on the panel must not also stay in the history under the same
            // key.
            if (ContainsOnHistory(sKey))
            {
                RemoveFromHistory(sKey);
            }

            var container = new ContentControl();
            if (container.Content != objElement)
            {
                container.Content = objElement;
            }

            // The key becomes the container's Name, which GetCurrentKey returns and the finished
            // handlers use as the history key.
            container.Name = sKey;

            pnlContent.Children.Add(container);
        }

        private bool AreAllAnimationsCompleted()
        {
            // Every one of the three flags must be true; a cleared flag on any storyboard blocks
            // all navigation.
            return ((bool)_objForwardStory.GetValue(StoryboardCompleted.IsCompletedProperty)) &&
                   ((bool)_objBackwardStory.GetValue(StoryboardCompleted.IsCompletedProperty)) &&
                   ((bool)_objBackHomeStory.GetValue(StoryboardCompleted.IsCompletedProperty));
        }

        /// <summary>
        /// Navigates to forward
        /// </summary>
        public void NavigateForward()
        {
            DoNavigateForward();
        }

        /// <summary>
        /// Navigates to backward
        /// </summary>
        public void NavigateBackward()
        {
            DoNavigateBackward();
        }

        /// <summary>
        /// Navigates to home
        /// </summary>
        public void NavigateHome()
        {
            DoNavigateHome();
        }

        #endregion

        #region "             Private/Event Methods             "

        public void DoNavigateForward()
        {
            var dWidth = ActualWidth;

            if (!AreAllAnimationsCompleted())
            {
                return;
            }

            // Clearing IsCompleted before the storyboard begins makes AreAllAnimationsCompleted
            // false, so overlapping navigation calls return early.
            _objForwardStory.SetValue(StoryboardCompleted.IsCompletedProperty, false);
            _objForwardStory.SetValue(StoryboardCompleted.TrackIsCompletedProperty, true);

            // Assumes the storyboard's first child is a ThicknessAnimationUsingKeyFrames; it is
            // retargeted on each call at pnlContent's Margin.
            var navigateAnimation = _objForwardStory.Children[0] as ThicknessAnimationUsingKeyFrames;

            Storyboard.SetTarget(navigateAnimation, pnlContent);
            Storyboard.SetTargetProperty(navigateAnimation, new PropertyPath(MarginProperty));

            //The screen size canot be larger than the window size
            var dScreenPositionTotal = (pnlContent.Children.Count - 1) * dWidth;

            double dStartPos = pnlContent.Margin.Left;
            // Shows the last page: with three children and width 800 the margin ends at -1600.
            double dEndPos = dScreenPositionTotal * -1; //The the margin is negative the panel will be moved to left

            SetEaseOutValues(navigateAnimation, dStartPos, dEndPos);

            BeginStoryboard(_objForwardStory);
        }

        private static void SetEaseOutValues(ThicknessAnimationUsingKeyFrames objNavigateAnimation, double dFrom, double dTo)
        {
            //Número de saltos
            int ctSteps = 100;

            //Duração em milisegundos da animação
            //120 = 0.120s
            double dDurationMS = 15.0;

            //Verifica se o tamanho informado
            if (objNavigateAnimation.Duration.HasTimeSpan)
            {
                // The animation's total duration is split into 100 equal steps, so 300 ms gives 3
                // ms per step; without a TimeSpan duration each step is 15 ms.
                dDurationMS = (objNavigateAnimation.Duration.TimeSpan.TotalMilliseconds / ctSteps);
            }

            DiscreteThicknessKeyFrame beginFrame = null;
            DiscreteThicknessKeyFrame endFrame = null;

            if (objNavigateAnimation.KeyFrames.Count > 0)
            {
                // The existing first and last keyframes are reused as the begin and end frames
                // before the collection is cleared and rebuilt.
                beginFrame = objNavigateAnimation.KeyFrames[0] as DiscreteThicknessKeyFrame;
                endFrame = objNavigateAnimation.KeyFrames[objNavigateAnimation.KeyFrames.Count - 1] as DiscreteThicknessKeyFrame;
            }
            else
            {
                beginFrame = new DiscreteThicknessKeyFrame();
                endFrame = new DiscreteThicknessKeyFrame();
            }

            // Only the left side is animated; top, right and bottom of the margin are written as
            // zero in every frame.
            beginFrame.Value = new Thickness(dFrom, 0.0, 0.0, 0.0);
            endFrame.Value = new Thickness(dTo, 0.0, 0.0, 0.0);

            objNavigateAnimation.KeyFrames.Clear();

            objNavigateAnimation.KeyFrames.Add(beginFrame);

            double dDelta = dTo - dFrom;
            double dEllapsedTimeMS = 0.0;

            double dScale = 1.0 / ctSteps;

            double dEllapsedTimeScale = 0.0;
            double dOldPosition = 0.0;

            // Runs 99 intermediate steps with the time fraction going from 0.01 to 0.99; the end
            // frame covers the 100th step.
            for (int i = 0, max = ctSteps - 1; i < max; i++)
            {
                dEllapsedTimeMS += dDurationMS;
                dEllapsedTimeScale += dScale;

                //This equation will create the easeout behavior
                double dEaseOut = (Math.Exp(-8 * dEllapsedTimeScale) - 1);
                double dEaseOutLimit = Math.Exp(-8.0) - 1;
                // Normalising by e^-8 - 1 maps the curve to 0 at the start and 1 at the end. At a
                // fraction of 0.25 the scale is about 0.865, so a move from 0 to -800 is already
                // near -692 a quarter of the way through.
                double dEaseOutScale = dEaseOut / dEaseOutLimit;

                double dCurrentPos = dFrom + (dEaseOutScale * dDelta);

                //Eliminate discrete steps to guarantee a good visual experience.
                //Verifies if there is another keyframe on the current (ms) time. If so it will not be added
                if (Math.Round(dCurrentPos, 1) != Math.Round(dOldPosition, 1))
                {
                    dOldPosition = dCurrentPos;
                    var intermediateFrame = new DiscreteThicknessKeyFrame(new Thickness(dOldPosition, 0.0, 0.0, 0.0));
                    intermediateFrame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(dEllapsedTimeMS));
                    objNavigateAnimation.KeyFrames.Add(intermediateFrame);
                }
            }

            // The end frame lands one step after the last intermediate time, at 100 steps in
            // total, so it matches the full duration.
            endFrame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(dEllapsedTimeMS + dDurationMS));
            objNavigateAnimation.KeyFrames.Add(endFrame);
        }

        public void DoNavigateBackward()
        {
            //Maior que 0
            var oPageMargin = pnlContent.Margin;
            // A left margin of zero means the home page is already showing, so there is nothing to
            // slide back to.
            if (oPageMargin.Left == 0)
            {
                return;
            }

            var dWidth = ActualWidth;

            if (!AreAllAnimationsCompleted())
            {
                return;
            }

            _objBackwardStory.SetValue(StoryboardCompleted.IsCompletedProperty, false);
            _objBackwardStory.SetValue(StoryboardCompleted.TrackIsCompletedProperty, true);

            var navigateAnimation = _objBackwardStory.Children[0] as ThicknessAnimationUsingKeyFrames;
            Storyboard.SetTarget(navigateAnimation, pnlContent);

            Storyboard.SetTargetProperty(navigateAnimation, new PropertyPath(MarginProperty));

            var dStartPos = pnlContent.Margin.Left;

            //The screen size canot be larger than the window size
            var iScreenPositionTotal = pnlContent.Margin.Left + dWidth;

            var dEndPos = iScreenPositionTotal;

            SetEaseOutValues(navigateAnimation, dStartPos, dEndPos);

            BeginStoryboard(_objBackwardStory);
        }

        public void DoNavigateHome()
        {
            //Maior que 0
            var oPageMargin = pnlContent.Margin;
            if (oPageMargin.Left == 0)
            {
                return;
            }

            var dWidth = ActualWidth;

            if (!AreAllAnimationsCompleted())
            {
                return;
            }

            _objBackHomeStory.SetValue(StoryboardCompleted.IsCompletedProperty, false);
            _objBackHomeStory.SetValue(StoryboardCompleted.TrackIsCompletedProperty, true);

            var navigateAnimation = _objBackHomeStory.Children[0] as ThicknessAnimationUsingKeyFrames;
            Storyboard.SetTarget(navigateAnimation, pnlContent);
            Storyboard.SetTargetProperty(navigateAnimation, new PropertyPath(MarginProperty));

            var dStartPos = pnlContent.Margin.Left;

            // Home is always a margin of zero, whatever the number of pages.
            var dEndPos = 0;

            SetEaseOutValues(navigateAnimation, dStartPos, dEndPos);

            BeginStoryboard(_objBackHomeStory);
        }
        private void PageManagerControl_NavigatingForwardFinished(object sender, EventArgs e)
        {
        }

        void PageManagerControl_NavigatingHomeFinished(object sender, EventArgs e)
        {
            if (pnlContent.Children.Count > 1)
            {
                // Index 0 is the home page and stays; every later container gives its element to
                // the history under its key.
                for (int i = 1; i < pnlContent.Children.Count; i++)
                {
                    var container = pnlContent.Children[i] as ContentControl;
                    AddToHistory(container.Name, container.Content as FrameworkElement);
                    // Clearing Content detaches the element from the discarded container so it can
                    // be placed in a new container later.
                    container.Content = null;
                }
                // Only the home container is left, matching the zero margin the home storyboard
                // ends at.
                pnlContent.Children.RemoveRange(1, pnlContent.Children.Count - 1);
            }
        }

        void PageManagerControl_NavigatingBackwardFinished(object sender, EventArgs e)
        {
            if (pnlContent.Children.Count > 1)
            {
                // The last container is the page that just slid off to the right; it is cached and
                // removed so the child count again matches the visible position.
                var container = pnlContent.Children[pnlContent.Children.Count - 1] as ContentControl;
                AddToHistory(container.Name, container.Content as FrameworkElement);
                container.Content = null;
                pnlContent.Children.RemoveAt(pnlContent.Children.Count - 1);
            }
        }

        private void story_NavigatingForward_Completed(object sender, EventArgs e)
        {
            // Completion handlers only relay the storyboard's Completed event to the public
            // Finished event, which also runs the cleanup handlers subscribed in the constructor.
            NavigatingForwardFinished(sender, e);
        }

        private void story_NavigatingBackward_Completed(object sender, EventArgs e)
        {
            NavigatingBackwardFinished(sender, e);
        }

        private void story_NavigatingHome_Completed(object sender, EventArgs e)
        {
            NavigatingHomeFinished(sender, e);
        }

        #endregion
    }
}
