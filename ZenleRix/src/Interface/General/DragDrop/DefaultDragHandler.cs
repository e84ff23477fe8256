/*
 * Sets up the default drag source. When a drag starts, the selected source items become the drag
 * payload, and the allowed effects depend on whether a payload exists.
 */
namespace ZenleRix.Interface.General.DragDrop
{
    using System.Linq;
    using System.Windows.Controls;
using System.Windows;
using ZenleRix.Interface.General.DragDrop.Utilities;

    public class DefaultDragHandler : IDragSource
    {
        #region Implementation of IDragSource

        public virtual void StartDrag(DragInfo dragInfo)
        {
            int count = dragInfo.SourceItems.Cast<object>().Count();
            if (count == 1)
            {
                dragInfo.Data = dragInfo.SourceItems.Cast<object>().First();
            }
            else if (count >1)
            {
                // A single item is passed as itself, while several are passed together as one
                // object built by TypeUtilities.CreateDynamicallyTypedList.
                dragInfo.Data = TypeUtilities.CreateDynamicallyTypedList(dragInfo.SourceItems);
            }

            dragInfo.Effects = (dragInfo.Data != null) ? DragDropEffects.Copy | DragDropEffects.Move : DragDropEffects.None;
        }


        #endregion
    }
}
