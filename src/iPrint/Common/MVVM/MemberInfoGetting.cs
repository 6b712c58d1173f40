using System;
using System.Linq.Expressions;

namespace iPrint.Common.MVVM
{
    public static class MemberInfoGetting
    {
        /// <summary>
        /// The name of the member read by the expression, as in GetMemberName(() => Server).
        /// </summary>
        public static string GetMemberName<T>(Expression<Func<T>> memberExpression)
        {
            return ((MemberExpression)memberExpression.Body).Member.Name;
        }
    }
}
