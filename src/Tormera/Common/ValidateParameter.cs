using System;
using System.Linq.Expressions;

namespace Tormera.Common
{
    /// <summary>
    /// Checks on method parameters.
    /// </summary>
    public static class ValidateParameter
    {
        /// <summary>
        /// Throws ArgumentNullException, named after the parameter in the expression, when its value is null.
        /// </summary>
        /// <example>ValidateParameter.IsNotNull(() => input);</example>
        public static void IsNotNull<T>(Expression<Func<T>> parameter, string message = null) where T : class
        {
            if (parameter.Compile()() != null) return;
            var name = (parameter.Body as MemberExpression)?.Member.Name;
            throw message == null ? new ArgumentNullException(name) : new ArgumentNullException(name, message);
        }
    }
}
