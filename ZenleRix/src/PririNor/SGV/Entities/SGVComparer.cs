/*
 * Orders objects by the value of a public property named at construction, read by reflection. Null
 * values sort first, and non-null values must implement IComparable.
 */
using System;
using System.Collections;

namespace PririNor.SGV.Entities
{
	[Serializable()]
	internal class SGVComparer : IComparer
	{
		string _sPropertyName;
		public SGVComparer(string sPropertyName)
		{
			this._sPropertyName = sPropertyName;
		}
		public int Compare(object objObject1, object objObject2)
		{
			// A missing property makes GetProperty return null, so this line throws.
			object objValue1 = objObject1.GetType().GetProperty(this._sPropertyName).GetValue(objObject1, null);
			object objValue2 = objObject2.GetType().GetProperty(this._sPropertyName).GetValue(objObject2, null);

			if(objValue1 != null && objValue2 == null)
				return 1;
			if(objValue1 == null && objValue2 != null)
				return -1;
			if(objValue1 == null && objValue2 == null)
				return 0;
			return ((IComparable)objValue1).CompareTo(objValue2);
		}
	}
}
