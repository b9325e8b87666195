/*
 * Calls public static methods of StacksMethods by name through reflection, using a dictionary
 * filled once from their names. Extended runs a per-action handler on a frame and returns its bool
 * result or false, and ExtendedFilters returns a named predicate expression or a non-null check.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using EvbeRel.Extended.ENUMS;
using System.Linq.Expressions;
using System.Reflection;
using EvbeRel.Extended.Extensions;

namespace EvbeRel.Extended.Generics
{
    public static class ExtendedGeneric
    {
        #region Static Methode
        /// <summary>
        /// Built once when the type initializes, and AddRange uses Dictionary.Add, so each public
        /// static method name must be unique.
        /// </summary>
        public static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>().AddRange(
            typeof(StacksMethods).GetMethods(BindingFlags.Public | BindingFlags.Static).Select(
                w => new KeyValuePair<string, MethodInfo>(w.Name, w)).ToArray());

        public static bool Extended(string name, FrameAction action, object frame)
        {
            bool res = false;

            // For example, name "Client" with Modifier looks up "ClientModifier".
            MethodInfo method = getMethod(name + action.ToString());

            if (method != null)
            {
                // A thrown exception, a wrong signature or a non-bool result is caught, logged and
                // gives false.
                try
                {
                    res = (bool)method.Invoke(null, new object[] { frame });

                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    res = false;
                }
            }

            return res;

        }

        public static Expression<Func<T, bool>> ExtendedFilters<T>(string name) where T : class
        {

            Expression<Func<T, bool>> predicat;

            ParameterExpression x = Expression.Parameter(typeof(T), "w");
            // Default predicate w => w != null, kept when no method matches.
            predicat =Expression.Lambda<Func<T, bool>>(Expression.NotEqual(x, Expression.Constant(null, typeof(Object))), new ParameterExpression[] { x });
            MethodInfo method = getMethod(name);

            if (method != null)
            {
                try
                {
                    // The method is called without arguments; if its result is not an expression
                    // over this T, the cast throws and the default is rebuilt.
                    predicat    = (Expression<Func<T, bool>>)method.Invoke(null, null);

                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    x = Expression.Parameter(typeof(T), "w");
                    predicat = Expression.Lambda<Func<T, bool>>(Expression.NotEqual(x, Expression.Constant(null, typeof(Object))), new ParameterExpression[] { x });
            }
            }

            return predicat;

        }

        public static MethodInfo getMethod(string name)
        {
            // Scans every entry before indexing, and returns null for an unknown name.
            if (Enumerable.Count(methods, w => w.Key == name) > 0)
                return methods[name];
            else
                return null;
        }

    #endregion
}
    }
