using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Helpers for WPF controls: pumping the dispatcher while a long job runs on the UI thread, and
    /// finding a control's ancestor in the visual tree.
    /// </summary>
    public static class ControlHelper
    {
        /// <summary>
        /// Lets the current thread's dispatcher process its pending work (layout, input, bindings).
        /// A thread without a dispatcher has nothing to process.
        /// </summary>
        public static void DoEvents()
        {
            Dispatcher objDispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            if (objDispatcher == null)
                return;

            DispatcherFrame objFrame = new DispatcherFrame();
            objDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrame), objFrame);
            Dispatcher.PushFrame(objFrame);
        }

        /// <summary>
        /// The nearest element of type T above objElement (objElement itself included), or null.
        /// </summary>
        public static T FindAncestor<T>(DependencyObject objElement) where T : DependencyObject
        {
            while (objElement != null)
            {
                T objFound = objElement as T;
                if (objFound != null)
                    return objFound;

                objElement = (objElement is Visual) ? VisualTreeHelper.GetParent(objElement) : LogicalTreeHelper.GetParent(objElement);
            }
            return null;
        }

        private static object ExitFrame(object objFrame)
        {
            ((DispatcherFrame)objFrame).Continue = false;
            return null;
        }
    }
}
