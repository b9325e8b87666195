using System;
using System.Linq.Expressions;
using System.Reflection;

namespace EvbeRel.API
{
    /// <summary>
    /// Expressions de sélection d'une propriété (tri, select) construites à partir de son nom
    /// </summary>
    public static class OrderByOrSelectApi
    {
        /// <summary>
        /// w => (TOut)w.propertyName
        /// </summary>
        public static Expression<Func<TIn, TOut>> getExpressionGen<TIn, TOut>(this string propertyName)
        {
            ParameterExpression paramExpr = Expression.Parameter(typeof(TIn), "w");
            return Expression.Lambda<Func<TIn, TOut>>(
                Expression.Convert(Expression.Property(paramExpr, propertyName), typeof(TOut)), paramExpr);
        }

        /// <summary>
        /// getExpressionGen avec pour TOut le type de la propriété (null si T n'a pas la propriété)
        /// </summary>
        public static object getExpressionGenerique<T>(string propertyName)
        {
            PropertyInfo property = string.IsNullOrWhiteSpace(propertyName) ? null : typeof(T).GetProperty(propertyName);
            if (property == null)
                return null;
            return typeof(OrderByOrSelectApi).GetMethod("getExpressionGen").MakeGenericMethod(typeof(T), property.PropertyType)
                .Invoke(null, new object[] { propertyName });
        }
    }
}
