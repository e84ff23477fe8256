// Stand-in for the WPF drag-and-drop library: the interfaces a drag source and a drop target
// implement, and the information handed to them. Only the members 022 calls.
using System;
using System.Collections;
using System.Windows;

namespace ZenleRix.Interface.General.DragDrop
{
    /// <summary>
    /// What is being dragged: the items picked in the source control, the collection they come
    /// from, and the data and effects the drag source sets when the drag starts.
    /// </summary>
    public class DragInfo
    {
        public DragInfo(IEnumerable objSourceItems, IEnumerable objSourceCollection)
        {
            SourceItems = objSourceItems;
            SourceCollection = objSourceCollection;
        }

        public IEnumerable SourceItems { get; private set; }

        public IEnumerable SourceCollection { get; private set; }

        public object Data { get; set; }

        public DragDropEffects Effects { get; set; }
    }

    /// <summary>
    /// Where the dragged data is over: the item under the pointer, and the adorner and effects the
    /// drop target chooses.
    /// </summary>
    public class DropInfo
    {
        public DropInfo(object objData, object objTargetItem, DragInfo objDragInfo)
        {
            Data = objData;
            TargetItem = objTargetItem;
            DragInfo = objDragInfo;
            Effects = DragDropEffects.None;
        }

        public object Data { get; private set; }

        public object TargetItem { get; private set; }

        public DragInfo DragInfo { get; private set; }

        /// <summary>
        /// The adorner type to show over the target, e.g. DropTargetAdorners.Highlight; null for none.
        /// </summary>
        public Type DropTargetAdorner { get; set; }

        public DragDropEffects Effects { get; set; }
    }

    public interface IDragSource
    {
        void StartDrag(DragInfo dragInfo);
    }

    public interface IDropTarget
    {
        void DragOver(DropInfo dropInfo);

        void Drop(DropInfo dropInfo);
    }

    /// <summary>
    /// The adorners a drop target can ask for.
    /// </summary>
    public static class DropTargetAdorners
    {
        public static Type Highlight
        {
            get { return typeof(DropTargetHighlightAdorner); }
        }
    }

    /// <summary>
    /// Marks the item under the pointer as the drop target.
    /// </summary>
    public class DropTargetHighlightAdorner
    {
    }
}
