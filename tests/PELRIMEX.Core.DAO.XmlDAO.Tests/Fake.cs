using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace PELRIMEX.Core.DAO.XmlDAO.Tests
{
    /// <summary>
    /// Test double for the interfaces the program's interface part implements (entity factories,
    /// listeners): a member answers the value given under its name, a Func&lt;object[], object&gt;
    /// is called with the arguments, any other member gives its type's default. Calls lists the
    /// names of the members called.
    /// </summary>
    internal class Fake : RealProxy
    {
        private readonly Dictionary<string, object> _mapValues = new Dictionary<string, object>();
        public readonly List<string> Calls = new List<string>();

        private Fake(Type objType) : base(objType) { }

        public static T Of<T>(params object[] arrNamesAndValues)
        {
            return Of<T>(out Fake objFake, arrNamesAndValues);
        }

        public static T Of<T>(out Fake objFake, params object[] arrNamesAndValues)
        {
            objFake = new Fake(typeof(T));
            // Arguments come as name/value pairs. An odd count throws IndexOutOfRangeException on
            // the last name. A repeated name keeps the later value.
            for (int i = 0; i < arrNamesAndValues.Length; i += 2)
            {
                objFake._mapValues[(string)arrNamesAndValues[i]] = arrNamesAndValues[i + 1];
            }
            return (T)objFake.GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage objMessage)
        {
            IMethodCallMessage objCall = (IMethodCallMessage)objMessage;
            MethodInfo objMethod = (MethodInfo)objCall.MethodBase;
            // Getters are looked up under the property name, so "Name" answers get_Name. Other
            // accessors keep their prefix.
            string sName = objMethod.Name.StartsWith("get_") ? objMethod.Name.Substring(4) : objMethod.Name;
            object objResult;
            if (objMethod.DeclaringType == typeof(object))
            {
                // Members declared on object are answered by the proxy itself and are left out of
                // Calls. Equals is reference equality with the transparent proxy, and ToString
                // gives the proxied type's name.
                objResult = sName == "Equals" ? (object)ReferenceEquals(objCall.Args[0], GetTransparentProxy())
                    : sName == "GetHashCode" ? (object)GetHashCode() : sName == "GetType" ? GetProxiedType() : (object)GetProxiedType().Name;
            }
            else if (_mapValues.TryGetValue(sName, out objResult))
            {
                // A stored Func is called rather than returned, so a Func value cannot be handed
                // back as it is.
                Func<object[], object> objFunc = objResult as Func<object[], object>;
                objResult = objFunc != null ? objFunc(objCall.Args) : objResult;
            }
            else
            {
                // An unknown member returns its type's default, e.g. 0 or false. Void and
                // reference types give null.
                objResult = objMethod.ReturnType.IsValueType && objMethod.ReturnType != typeof(void) ? Activator.CreateInstance(objMethod.ReturnType) : null;
            }
            if (objMethod.DeclaringType != typeof(object))
            {
                Calls.Add(sName);
            }
            // No out parameters are set.
            return new ReturnMessage(objResult, null, 0, objCall.LogicalCallContext, objCall);
        }
    }
}
