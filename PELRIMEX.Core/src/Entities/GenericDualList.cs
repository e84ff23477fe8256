/*
 * Presents an IList<R> as an IList<T>, where T derives from R, by forwarding every call to the
 * wrapped list. Writes accept T and store it as R. Reads cast back to T, so an element of another
 * R subtype added through the wrapped list throws InvalidCastException when read here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELRIMEX.Core.Entities
{
	public class GenericDualList<T, R> : IList<T> where T : R
	{
		private IList<R> _lstBaseItems;
		
		public GenericDualList (IList<R> lstBaseItemsEmptyList)
		{
			_lstBaseItems = lstBaseItemsEmptyList;
		}
		
		#region IList[T] implementation

		public int IndexOf (T item)
		{
			return _lstBaseItems.IndexOf (item);
		}

		public void Insert (int index, T item)
		{
			_lstBaseItems.Insert (index, item);
		}

		public void RemoveAt (int index)
		{
			_lstBaseItems.RemoveAt (index);
		}

		public T this [int index] {
			get {
				return (T) _lstBaseItems [index];
			}
			set {
				_lstBaseItems [index] = value;
			}
		}

		#endregion

		#region ICollection[T] implementation

		public void Add (T item)
		{
			_lstBaseItems.Add (item);
		}

		public void Clear ()
		{
			_lstBaseItems.Clear ();
		}

		public bool Contains (T item)
		{
			return _lstBaseItems.Contains (item);
		}

		public void CopyTo (T[] array, int arrayIndex)
		{
			// Copies through a temporary List<T>, casting each element, so the same cast failure
			// can arise here.
			new List<T> (_lstBaseItems.Cast<T>()).CopyTo (array, arrayIndex);
		}
		
		public int Count {
			get {
				return _lstBaseItems.Count;
			}
		}

		public bool IsReadOnly {
			get {
				return _lstBaseItems.IsReadOnly;
			}
		}

		public bool Remove (T item)
		{
			return _lstBaseItems.Remove (item);
		}

		#endregion

		#region IEnumerable[T] implementation
		
		public IEnumerator<T> GetEnumerator ()
		{
			return _lstBaseItems.Cast<T>().GetEnumerator();
		}
		
		IEnumerator IEnumerable.GetEnumerator ()
		{
			// The non-generic enumerator yields the wrapped items uncast.
			return _lstBaseItems.GetEnumerator();
		}
		#endregion
	}
}
