/*
 * Adds drag-start behaviour to a WPF ListBox. A factory method builds an instance that subscribes
 * to the list box's preview mouse-down and mouse-move events. A press records the start point and
 * arms a flag. A move with the left button held and past the system minimum drag distance looks
 * for the ListBoxItem under the pointer and gets its data through a delegate, by default the data
 * item bound to that container. It then wraps the data in a DataObject keyed by a format string or
 * a Type and runs DoDragDrop while the list box holds mouse capture.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PELRIMEX.Common.Interface.Classes.UIHelpers
{
    public class DragDropHandler
    {
        /// <summary>
        /// The list box whose events this instance handles; set to null once the handlers are
        /// removed.
        /// </summary>
        ListBox _lstItems;
        /// <summary>
        /// Press position relative to the list box; later moves are measured against it to decide
        /// whether a drag has begun.
        /// </summary>
        Point _objDragStartPoint;
        /// <summary>
        /// Exactly one of this and the Type field is set by the chosen constructor, and the other
        /// stays null; the move handler tests this one to pick the DataObject key.
        /// </summary>
        string _sDataType;
        Type _objDataType;
        /// <summary>
        /// Maps the list box and the container under the pointer to the object being dragged; a
        /// null result cancels the drag.
        /// </summary>
        Func<ListBox, ListBoxItem, object> _evGetCurrentData;
        /// <summary>
        /// Set by a press and cleared by the first move past the drag threshold, so one press can
        /// start at most one drag.
        /// </summary>
        bool _bDragging;

        /// <summary>
        /// Uses GetSelection, so the dragged data is the item bound to the container under the
        /// pointer rather than the whole selection.
        /// </summary>
        public static DragDropHandler AddDragDrop(ListBox lstItems, string sDataType)
        {
            return new DragDropHandler(lstItems, sDataType, GetSelection);
        }

        public static DragDropHandler AddDragDrop(ListBox lstItems, string sDataType, Func<ListBox, ListBoxItem, object> evGetCurrentData)
        {
            return new DragDropHandler(lstItems, sDataType, evGetCurrentData);
        }

        private static object GetSelection(ListBox lstItems, ListBoxItem objCurrentItem)
        {
            return lstItems.ItemContainerGenerator.ItemFromContainer(objCurrentItem);
        }

        public static DragDropHandler AddDragDrop(ListBox lstItems, Type objDataType)
        {
            return new DragDropHandler(lstItems, objDataType, GetSelection);
        }

        public static DragDropHandler AddDragDrop(ListBox lstItems, Type objDataType, Func<ListBox, ListBoxItem, object> evGetCurrentData)
        {
            return new DragDropHandler(lstItems, objDataType, evGetCurrentData);
        }

        /// <summary>
        /// Type-keyed variant: the format string stays null, so the move handler builds the
        /// DataObject from the Type.
        /// </summary>
        private DragDropHandler(ListBox lstItems, Type objDataType, Func<ListBox, ListBoxItem, object> evGetCurrentData)
        {
            _sDataType = null;
            _objDataType = objDataType;
            _evGetCurrentData = evGetCurrentData;
            _lstItems = lstItems;
            // Tunneling preview events reach the list box before its items handle the click, so
            // the press and moves are seen even when an item marks the bubbling events handled.
            _lstItems.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(dragElement_MouseLeftButtonDown);
            _lstItems.PreviewMouseMove += new MouseEventHandler(dragElement_MouseMove);
        }

        private DragDropHandler(ListBox lstItems, string sDataType, Func<ListBox, ListBoxItem, object> evGetCurrentData)
        {
            _sDataType = sDataType;
            _objDataType = null;
            _evGetCurrentData = evGetCurrentData;
            _lstItems = lstItems;
            _lstItems.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(dragElement_MouseLeftButtonDown);
            _lstItems.PreviewMouseMove += new MouseEventHandler(dragElement_MouseMove);
        }

        ~DragDropHandler()
        {
            ReleaseResources();
        }

        /// <summary>
        /// Removing a newly created delegate works because delegates compare equal when their
        /// target and method match; any exception is logged instead of leaving the finalizer.
        /// </summary>
        private void ReleaseResources()
        {
            try
            {
                _lstItems.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(dragElement_MouseLeftButtonDown);
                _lstItems.PreviewMouseMove -= new MouseEventHandler(dragElement_MouseMove);
                _evGetCurrentData = null;
                _lstItems = null;
            }
            catch (Exception excError)
            {
                Core.Services.ServiceLoggerAncestor.TryLogMessage("ERROR trying to destroy a DragDropHandler object. See details below");
                Core.Services.ServiceLoggerAncestor.TryLogError(excError);
            }
        }

        private void dragElement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Presses that arrive while the list box holds mouse capture, as it does during a drag
            // started here, do not re-arm the flag or move the start point.
            if (!_lstItems.IsMouseCaptured)
            {
                _bDragging = true;
                _objDragStartPoint = e.GetPosition(_lstItems);
            }
        }

        /// <summary>
        /// Example: a press at (10,10) and a move to (10,15) give a vertical change of 5, which
        /// starts a drag only if it exceeds the system minimum vertical drag distance.
        /// </summary>
        private void dragElement_MouseMove(object sender, MouseEventArgs e)
        {
            Point objCurrentPoint;

            if (_bDragging && e.LeftButton == MouseButtonState.Pressed)
            {
                // Get the current mouse position
                objCurrentPoint = e.GetPosition(_lstItems);

                // Determine the horizontal and vertical change since the starting position
                if ((Math.Abs(objCurrentPoint.X - _objDragStartPoint.X) > SystemParameters.MinimumHorizontalDragDistance) ||
                    (Math.Abs(objCurrentPoint.Y - _objDragStartPoint.Y) > SystemParameters.MinimumVerticalDragDistance))

                {
                    // Abort if the original click didn't start on an item in the list
                    ListBoxItem objCurrentItem = ControlHelper.FindAncestor<ListBoxItem>((DependencyObject)e.OriginalSource);

                    // When the pointer is not over an item, nothing is dragged but the flag is
                    // still cleared below, so a new press is needed.
                    if (objCurrentItem != null)
                    {
                        // Abort if nothing is selected
                        if (_lstItems.SelectedItems.Count > 0)
                        {
                            // Find the data behind the ListBoxItem
                            object objItemData = _evGetCurrentData(_lstItems, objCurrentItem);
                            if (objItemData != null)
                            {
                                // Capture is taken before the drag and released after DoDragDrop
                                // returns, because that call blocks until the drop completes or is
                                // cancelled.
                                _lstItems.CaptureMouse();

                                // Initialize the drag & drop operation
                                DataObject objDragData;
                                if (_sDataType != null)
                                {
                                    objDragData = new DataObject(_sDataType, objItemData);
                                }
                                else
                                {
                                    objDragData = new DataObject(_objDataType, objItemData);
                                }

                                // Both Copy and Move are offered and the drop target chooses; the
                                // returned effect is not used here.
                                DragDrop.DoDragDrop(_lstItems, objDragData, DragDropEffects.Copy | DragDropEffects.Move);

                                _lstItems.ReleaseMouseCapture();
                            }
                        }
                    }

                    // Cleared whether or not a drag ran, so further moves while the button stays
                    // held do nothing.
                    _bDragging = false;
                }
            }

        }
    }
}
