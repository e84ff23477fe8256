/*
 * Keeps GSAItem elements in insertion order in an ArrayList, optionally tied to an owning item;
 * subclasses report their element type, and Add, Insert and Clear are virtual so a subclass can
 * react to each change.
 */
using System;
using System.Collections;

namespace PririNor.Collections
{
	/// <summary>
	/// Base of the lists of GSAItem; each list tells the type of its elements, which the loaders
	/// create.
	/// </summary>
	[Serializable]
	public abstract class GSList : IEnumerable
	{
		protected ArrayList _objItemList;
		protected GSAItem _objOwner;

		public GSList()
		{
			_objItemList = new ArrayList();
		}

		/// <summary>
		/// Chains to the parameterless constructor so the backing list exists before the owner is
		/// stored.
		/// </summary>
		public GSList(GSAItem objOwner) : this()
		{
			_objOwner = objOwner;
		}

		public abstract Type GetElementType();

		public GSAItem Owner
		{
			get{return _objOwner;}
		}

		public int Count
		{
			get{return _objItemList.Count;}
		}

		public GSAItem this[int iIndex]
		{
			// An index outside 0 to Count - 1 throws ArgumentOutOfRangeException from ArrayList.
			get{return (GSAItem) _objItemList[iIndex];}
			set{_objItemList[iIndex] = value;}
		}

		public virtual void Add(GSAItem objItem)
		{
			_objItemList.Add(objItem);
		}

		public virtual void Insert(int iIndex, GSAItem objItem)
		{
			_objItemList.Insert(iIndex, objItem);
		}

		public virtual void Clear()
		{
			_objItemList.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return _objItemList.GetEnumerator();
		}
	}
}
