using System;
using System.Linq.Expressions;
using System.Reflection;

namespace PELRIMEX.Common.Interface.Classes
{
    /// <summary>
    /// Names a member of T from a lambda, so property-changed notices carry no literal names:
    /// ReflectOn&lt;Item&gt;.GetProperty(x =&gt; x.Name).Name gives "Name".
    /// </summary>
    public static class ReflectOn<T>
    {
        public static PropertyInfo GetProperty<TResult>(Expression<Func<T, TResult>> objExpression)
        {
            Expression objBody = objExpression.Body;
            // Value-type properties arrive boxed in a Convert node.
            if (objBody.NodeType == ExpressionType.Convert || objBody.NodeType == ExpressionType.ConvertChecked)
                objBody = ((UnaryExpression)objBody).Operand;

            MemberExpression objMember = objBody as MemberExpression;
            PropertyInfo objProperty = objMember == null ? null : objMember.Member as PropertyInfo;
            if (objProperty == null)
                throw new ArgumentException("The expression does not name a property.", "objExpression");

            return objProperty;
        }
    }
}
