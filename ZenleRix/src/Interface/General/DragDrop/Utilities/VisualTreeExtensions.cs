/*
 * Extension methods that walk the WPF visual tree with VisualTreeHelper. The ancestor lookups
 * climb parent links, starting above the given object, and return the first match or null. The
 * descendant lookups enumerate lazily in depth-first pre-order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace ZenleRix.Interface.General.DragDrop.Utilities
{
	public static class VisualTreeExtensions
	{
		public static T GetVisualAncestor<T>(this DependencyObject d) where T : class
		{
			for (DependencyObject vParent = VisualTreeHelper.GetParent(d); vParent != null; vParent = VisualTreeHelper.GetParent(vParent))
			{
				T vRes = vParent as T;
				if (vRes != null)
				{
					return vRes;
				}
			}

			return null;
		}

		public static DependencyObject GetVisualAncestor(this DependencyObject d, System.Type type)
		{
			for (DependencyObject vParent = VisualTreeHelper.GetParent(d); vParent != null; vParent = VisualTreeHelper.GetParent(vParent))
			{
				// This matches only the exact runtime type, so a subclass of type is skipped,
				// unlike the generic overload, whose as-cast also accepts subclasses.
				if (vParent.GetType() == type)
				{
					return vParent;
				}
			}

			return null;
		}

		public static T GetVisualDescendent<T>(this DependencyObject d) where T : DependencyObject
		{
			return GetVisualDescendents<T>(d).FirstOrDefault();
		}
		public static IEnumerable<T> GetVisualDescendents<T>(this DependencyObject d) where T : DependencyObject
		{
			int vChildrenCount = VisualTreeHelper.GetChildrenCount(d);
			for (int i = 0; i < vChildrenCount; i++)
			{
				DependencyObject vChild = VisualTreeHelper.GetChild(d, i);
				if (vChild is T)
				{
					yield return (T)vChild;
				}

				// The recursion runs after the child itself is yielded, which gives pre-order:
				// GetVisualDescendent returns the first match down the first branch, which need
				// not be the shallowest match.
				foreach (var vItem in GetVisualDescendents<T>(vChild))
				{
					yield return vItem;
				}
			}
		}
	}
}
