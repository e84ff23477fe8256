// Stand-in for the WPF drag-and-drop library's type helpers: only the member 022 calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZenleRix.Interface.General.DragDrop.Utilities
{
    public static class TypeUtilities
    {
        /// <summary>
        /// A List&lt;T&gt; of the items, T being the most derived type they all share.
        /// </summary>
        public static IEnumerable CreateDynamicallyTypedList(IEnumerable objSource)
        {
            List<object> lstItems = objSource.Cast<object>().ToList();
            Type objType = GetCommonBaseClass(lstItems.Select(objItem => objItem.GetType()).ToArray());
            IList objList = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(objType));
            foreach (object objItem in lstItems)
            {
                objList.Add(objItem);
            }
            return objList;
        }

        private static Type GetCommonBaseClass(Type[] arrTypes)
        {
            if (arrTypes.Length == 0)
            {
                return typeof(object);
            }
            Type objType = arrTypes[0];
            while (!arrTypes.All(objOther => objType.IsAssignableFrom(objOther)))
            {
                objType = objType.BaseType;
            }
            return objType;
        }
    }
}
