/*
 * Reads a value from an object by a dot-separated path, resolving one member per segment on the
 * previous result. For example, "A.B" reads A, then B from it.
 */
using System;
using System.Reflection;

namespace PelreNor.Utilities.Reflection
{
	public class BRAVAFENObjectUtils
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		private BRAVAFENObjectUtils()
		{
		}

		public static object GetValue(object objItem, string sPropertyName)
		{
			foreach (string sProperty in sPropertyName.Split('.'))
			{
				objItem = BRAVAFENObjectUtils.GetObject(objItem, sProperty);
			}
			return objItem;
		}

		private static object GetObject(object objItem, string sProperty)
		{
			try
			{
				// Without a public readable property, a null lookup result makes this throw, and
				// the public parameterless method of that name is invoked instead.
				return objItem.GetType().GetProperty(sProperty).GetGetMethod().Invoke(objItem, null);
			}
			catch(NullReferenceException)
			{
				return objItem.GetType().GetMethod(sProperty).Invoke(objItem, null);
			}
			catch (ArgumentNullException)
			{
				return objItem.GetType().GetMethod(sProperty).Invoke(objItem, null);
			}
		}
	}
}
