namespace EvbeRel.ReflectionApi
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Reflection.Emit;

    /// <summary>
    /// Accès par réflexion : types par leur nom, filtres construits à partir de ReflectionSelector, objets réfléchis,
    /// appels de méthodes génériques et types créés à la volée
    /// </summary>
    public static class ReflectionAPI
    {
        #region Types
        private static Type[] TypesLocal = new Type[0];

        /// <summary>
        /// Types de l'application (entités, fenêtres...) : cherchés par getTypeFromAssembly(nom, true)
        /// </summary>
        public static void setTypesFromAssemblyLocal(Type[] types)
        {
            TypesLocal = types;
        }

        /// <summary>
        /// Type nommé : parmi les types de l'application (local) ou ceux d'EvbeRel
        /// (sous Mono, les types d'EvbeRel dérivés de WPF ne se chargent pas : seuls les autres sont cherchés)
        /// </summary>
        public static Type getTypeFromAssembly(string name, bool local = false)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (local)
                return TypesLocal.FirstOrDefault(w => w.Name == name);
            Type[] types;
            try { types = typeof(ReflectionAPI).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types; }
            return types.FirstOrDefault(w => w != null && w.Name == name);
        }

        /// <summary>
        /// Type public créé à la volée (nommé d'après type) portant une propriété par PropertySet
        /// </summary>
        public static Type CreateType(Type type, List<PropertySet> properties)
        {
            ModuleBuilder module = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("DynamicTypes"), AssemblyBuilderAccess.Run)
                .DefineDynamicModule("DynamicTypes");
            TypeBuilder typeBuilder = module.DefineType(type.Name + "View", TypeAttributes.Public | TypeAttributes.Class);
            MethodAttributes attributes = MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig;
            foreach (PropertySet propertySet in properties.GroupBy(w => w.Name).Select(w => w.First()))
            {
                Type propertyType = propertySet.Property.PropertyType;
                FieldBuilder field = typeBuilder.DefineField("_" + propertySet.Name, propertyType, FieldAttributes.Private);
                PropertyBuilder property = typeBuilder.DefineProperty(propertySet.Name, PropertyAttributes.HasDefault, propertyType, null);

                MethodBuilder getter = typeBuilder.DefineMethod("get_" + propertySet.Name, attributes, propertyType, Type.EmptyTypes);
                ILGenerator getIL = getter.GetILGenerator();
                getIL.Emit(OpCodes.Ldarg_0);
                getIL.Emit(OpCodes.Ldfld, field);
                getIL.Emit(OpCodes.Ret);

                MethodBuilder setter = typeBuilder.DefineMethod("set_" + propertySet.Name, attributes, null, new Type[] { propertyType });
                ILGenerator setIL = setter.GetILGenerator();
                setIL.Emit(OpCodes.Ldarg_0);
                setIL.Emit(OpCodes.Ldarg_1);
                setIL.Emit(OpCodes.Stfld, field);
                setIL.Emit(OpCodes.Ret);

                property.SetGetMethod(getter);
                property.SetSetMethod(setter);
            }
            return typeBuilder.CreateType();
        }
        #endregion

        #region Expressions
        public static ParameterExpression createParameterExpression<T>()
        {
            return Expression.Parameter(typeof(T), "w");
        }

        /// <summary>
        /// Filtre w => ... sur T : chaque sélecteur compare une propriété (Key, chemin a.b possible) à Value selon TypeOfExpression
        /// (LessThan, LessThanOrEqual, Equal, GreaterThanOrEqual, GreaterThan, NotEqual, Contains) ; null sans sélecteur
        /// </summary>
        public static Expression<Func<T, bool>> selectorObjectByT<T>(List<ReflectionSelector> selectors)
        {
            if (selectors == null || selectors.Count == 0)
                return null;
            ParameterExpression x = createParameterExpression<T>();
            return Expression.Lambda<Func<T, bool>>(selectorExpressionObjectByT<T>(x, selectors), x);
        }

        public static Expression<Func<T, bool>> selectorObjectByT<T>(string key, string typeOfExpression, object value)
        {
            return selectorObjectByT<T>(new List<ReflectionSelector> { new ReflectionSelector { Key = key, TypeOfExpression = typeOfExpression, Value = value } });
        }

        /// <summary>
        /// Corps du filtre sur le paramètre x : les sélecteurs s'enchaînent par leur TypeOfConcatenationExpression (And, Or)
        /// </summary>
        public static Expression selectorExpressionObjectByT<T>(ParameterExpression x, List<ReflectionSelector> selectors)
        {
            Expression body = null;
            foreach (ReflectionSelector selector in selectors)
            {
                Expression comparison = makeComparison(x, selector);
                if (body == null)
                    body = comparison;
                else
                    body = selector.TypeOfConcatenationExpression == "Or" ? Expression.OrElse(body, comparison) : Expression.AndAlso(body, comparison);
            }
            return body;
        }

        public static Expression makeExpression<T>(ExpressionType expressionType, Expression left, Expression right)
        {
            return Expression.MakeBinary(expressionType, left, right);
        }

        private static Expression makeComparison(ParameterExpression x, ReflectionSelector selector)
        {
            Expression property = selector.Key.Split('.').Aggregate((Expression)x, (w, name) => Expression.PropertyOrField(w, name));
            if (selector.TypeOfExpression == "Contains")
            {
                Expression text = property.Type == typeof(string) ? property : Expression.Call(property, "ToString", null);
                Expression contains = Expression.Call(text, typeof(string).GetMethod("Contains", new Type[] { typeof(string) }), Expression.Constant(selector.Value?.ToString()));
                return property.Type.IsValueType && Nullable.GetUnderlyingType(property.Type) == null
                    ? contains
                    : Expression.AndAlso(Expression.NotEqual(property, Expression.Constant(null, property.Type)), contains);
            }
            ExpressionType expressionType = (ExpressionType)Enum.Parse(typeof(ExpressionType), selector.TypeOfExpression);
            return Expression.MakeBinary(expressionType, property, Expression.Constant(convertValue(selector.Value, property.Type), property.Type));
        }

        private static object convertValue(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || target.IsInstanceOfType(value))
                return value;
            if (target == typeof(Guid))
                return Guid.Parse(value.ToString());
            if (target.IsEnum)
                return Enum.Parse(target, value.ToString());
            return Convert.ChangeType(value, target);
        }
        #endregion

        #region Objets réfléchis
        public static ReflectedClass getReflectedObject(this object objectValue)
        {
            return new ReflectedClass(objectValue);
        }

        /// <summary>
        /// Objet réfléchi avec son clone (modifications annulables)
        /// </summary>
        public static ReflectedClassDual getReflectedObjectClone(object objectValue)
        {
            return new ReflectedClassDual(objectValue);
        }

        public static ReflectedClass getReflectedObjectPOCO(object objectValue)
        {
            return ReflectedClass.ReflectedPocoClass(objectValue);
        }

        public static ReflectedClass getReflectedClass(Type type, bool withInstance = false)
        {
            return new ReflectedClass(type, withInstance);
        }
        #endregion

        /// <summary>
        /// Séparateur décimal de la culture courante
        /// </summary>
        public static string getCurrentNumericSeparator()
        {
            return System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        }

        #region Invocations
        /// <summary>
        /// Appelle la méthode générique methodName de target (d'un type : méthode statique) avec les types
        /// genericTypes (Type ou nom d'un type de l'application)
        /// </summary>
        public static object invokeMethod(object target, string methodName, BindingFlags bindingFlags, object[] genericTypes, object[] parameters)
        {
            Type type = target as Type ?? target.GetType();
            MethodInfo method = type.GetMethod(methodName, bindingFlags);
            if (genericTypes != null && genericTypes.Length > 0)
                method = method.MakeGenericMethod(genericTypes.Select(w => w as Type ?? getTypeFromAssembly(w.ToString(), true)).ToArray());
            return method.Invoke(target is Type ? null : target, parameters);
        }

        /// <summary>
        /// Appelle la méthode statique publique methodName propre à l'application (parmi ses types), s'il y en a une
        /// </summary>
        public static object invokeSpecificMethod(string methodName, object[] parameters)
        {
            MethodInfo method = TypesLocal.Select(w => w.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static)).FirstOrDefault(w => w != null);
            return method?.Invoke(null, parameters);
        }

        public static object invokeGenericInstance(Type genericType, Type[] typeArguments, object[] parameters)
        {
            return Activator.CreateInstance(genericType.MakeGenericType(typeArguments), parameters);
        }
        #endregion

        #region Contexte
        /// <summary>
        /// Détache du contexte les entités de type chargées (Local) qui répondent au sélecteur
        /// </summary>
        public static void clearOneLocalNonGeneric<TDbContext>(Type type, ReflectionSelector selector, TDbContext context) where TDbContext : DbContext
        {
            LambdaExpression filter = (LambdaExpression)typeof(ReflectionAPI).GetMethod("selectorObjectByT", new Type[] { typeof(List<ReflectionSelector>) })
                .MakeGenericMethod(type).Invoke(null, new object[] { new List<ReflectionSelector> { selector } });
            Delegate predicate = filter.Compile();
            foreach (object entity in context.Set(type).Local.Cast<object>().Where(w => (bool)predicate.DynamicInvoke(w)).ToList())
                context.Entry(entity).State = EntityState.Detached;
        }
        #endregion
    }
}
