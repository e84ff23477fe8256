using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace PELRIMEX.Core.Tests
{
    /// <summary>
    /// Test double for the interfaces other parts implement (DAOs, catalogue entities): a member
    /// answers the value given under its name, a Func&lt;object[], object&gt; is called with the
    /// arguments, and any other member gives the default of its type.
    /// </summary>
    internal class Fake : RealProxy
    {
        private readonly Dictionary<string, object> _mapValues = new Dictionary<string, object>();

        private Fake(Type objType) : base(objType) { }

        public static T Of<T>(params object[] arrNamesAndValues)
        {
            Fake objFake = new Fake(typeof(T));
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
            object objProxy = GetTransparentProxy();
            object objResult;
            if (objMethod.DeclaringType == typeof(object))
            {
                switch (objMethod.Name)
                {
                    case "Equals": objResult = ReferenceEquals(objCall.Args[0], objProxy); break;
                    case "GetHashCode": objResult = RuntimeHelpers.GetHashCode(this); break;
                    case "GetType": objResult = GetProxiedType(); break;
                    default: objResult = GetProxiedType().Name; break;
                }
            }
            else
            {
                string sName = objMethod.Name.StartsWith("get_") ? objMethod.Name.Substring(4) : objMethod.Name;
                if (!_mapValues.TryGetValue(sName, out objResult))
                {
                    objResult = objMethod.ReturnType.IsValueType && objMethod.ReturnType != typeof(void) ? Activator.CreateInstance(objMethod.ReturnType) : null;
                }
                else if (objResult is Func<object[], object>)
                {
                    objResult = ((Func<object[], object>)objResult)(objCall.Args);
                }
            }
            return new ReturnMessage(objResult, null, 0, objCall.LogicalCallContext, objCall);
        }
    }
}
