/*
 * Builds runtime view types and LINQ expressions for exporting data described by a model's field
 * list. CreateType emits a class with one get/set property for each field that resolves on the
 * source type, and flags unresolved fields as Forbiden. SelectorGen then builds a projection from
 * source W to that generated type: it skips flagged fields and binds default constants where a
 * dotted path breaks. The GetLast/GetNext helpers follow dotted Path strings by reflection, either
 * to the final PropertyInfo or to the final value, and OrderGen sorts a query by a field through
 * the generic getExpressionGen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using PWExportModel.Models;
using System.Threading;
using EvbeRel;
using PWExportModel.Helpers;

namespace PWExportService.Apis
{
    public class TypesApi
    {
        public static Type CreateType(string name, Type type, List<Field> fields)
        {
            // For example, source type Order with name "42" gives the type name "Order-42-View".
            var nn = type.Name + "-" + name + "-View";
            AssemblyName aName = new AssemblyName("DynamicTypesView");
            // A fresh dynamic assembly and module are defined on every call, so building the same
            // type name twice does not collide.
            AssemblyBuilder ab = Thread.GetDomain().DefineDynamicAssembly(aName, AssemblyBuilderAccess.Run);

            // For a single-module assembly, the module name is usually
            // the assembly name plus an extension.
            ModuleBuilder mb = ab.DefineDynamicModule(aName.Name);

            TypeBuilder tb = mb.DefineType(nn, TypeAttributes.Public | TypeAttributes.Serializable);
            // Each generated property is named after Column and typed like the resolved source
            // property, even when that property sits at the end of a dotted path.
            foreach (var field in fields)
            {
                var p = GetLastProperty(type, field);
  
                if (p != null) CreateProperty(field.Column, p.PropertyType, tb);
                else field.Forbiden = true;
            }

            // The type is finished only after all properties are defined; no members can be added
            // once CreateType has run.
            var t = tb.CreateType();

            return t;
        }

        /// <summary>
        /// A dotted Path is resolved through GetNext; otherwise only Column is looked up on
        /// baseType, and a null result makes CreateType flag the field.
        /// </summary>
        public static PropertyInfo GetLastProperty(Type baseType, Field field)
        {
            PropertyInfo res = null;
            if (field.Path != null && field.Path.Contains("."))
            {
                var path = field.Path.Split('.');
                res = GetNext(baseType, path, field);
            }
            else
                res = baseType.GetProperty(field.Column);
            return res;
        }

        /// <summary>
        /// Resolves one segment per call. For example, ["Customer","Name"] on Order finds
        /// Order.Customer, then recurses on the Customer type with ["Name"] and returns
        /// Customer.Name.
        /// </summary>
        public static PropertyInfo GetNext(Type origin, string[] path, Field field)
        {
            var p = origin.GetProperty(path[0]);

            if(p != null)
            {
                if (path.Count() > 1)
                {
                    p = GetNext(p.PropertyType, path.Skip(1).ToArray(), field);
                }
            }
            else
            {
                // When no property has the exact name, the first property whose name contains the
                // segment is used and the walk stops there, so later segments are not followed.
                // When nothing matches, the field is flagged.
                p = origin.GetProperties().FirstOrDefault(w => w.Name.Contains(path[0]));
                if(p == null)
                    field.Forbiden = true;
            }

            return p;
        }

        /// <summary>
        /// Mirrors GetLastProperty, but on an instance, so it returns the value read at the end of
        /// Path or Column.
        /// </summary>
        public static object GetLastValue(object baseObject, Field field)
        {
            object res = null;
            if (field.Path != null && field.Path.Contains("."))
            {
                var path = field.Path.Split('.');
                res = GetNextValue(baseObject, path);
            }
            else
                res = baseObject.GetType().GetProperty(field.Column).GetValue(baseObject);
            return res;
        }

        /// <summary>
        /// Recursion ends on an empty path and returns the value reached. For example,
        /// ["Customer","Name"] reads origin.Customer, then its Name. A missing segment or a null
        /// intermediate value throws.
        /// </summary>
        public static object GetNextValue(object origin, string[] path)
        {
            var res = origin;
            if (path.Count() > 0)
            {
                res = GetNextValue(origin.GetType().GetProperty(path[0]).GetValue(origin), path.Skip(1).ToArray());
            }
            return res;
        }

        /// <summary>
        /// Emits a private backing field "_" + name and get/set accessors that load and store it.
        /// The accessor attributes FamANDAssem (2) and Family (4) combine to access bits 6, which
        /// is Public.
        /// </summary>
        public static void CreateProperty(string name, Type type, TypeBuilder typeBuilder)
        {
            // Generate a private field
            FieldBuilder field = typeBuilder.DefineField("_" + name, type, FieldAttributes.Private);

            // Generate a public property
            PropertyBuilder property = typeBuilder.DefineProperty(name, System.Reflection.PropertyAttributes.HasDefault, type, null);

            // The property set and property get methods require a special
            // set of attributes.
            MethodAttributes GetSetAttr = MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName;


            // Define the "get" accessor method for current private field.
            var currGetPropMthdBldr = typeBuilder.DefineMethod("get_" + name, GetSetAttr, type, Type.EmptyTypes);

            // Intermediate Language stuff...
            ILGenerator getIL = currGetPropMthdBldr.GetILGenerator();
            // Ldarg_0 pushes the instance, so the getter returns this._name.
            getIL.Emit(OpCodes.Ldarg_0);
            getIL.Emit(OpCodes.Ldfld, field);
            getIL.Emit(OpCodes.Ret);

            // Define the "set" accessor method for current private field.
            var currSetPropMthdBldr = typeBuilder.DefineMethod("set_" + name, GetSetAttr, null, new Type[] { type });

            // Again some Intermediate Language stuff...
            ILGenerator currSetIL = currSetPropMthdBldr.GetILGenerator();
            Label modifyProperty = currSetIL.DefineLabel();
            Label exitSet = currSetIL.DefineLabel();

            currSetIL.MarkLabel(modifyProperty);
            // Stores argument 1, the incoming value, into the field of argument 0, the instance.
            currSetIL.Emit(OpCodes.Ldarg_0);
            currSetIL.Emit(OpCodes.Ldarg_1);
            currSetIL.Emit(OpCodes.Stfld, field);

            currSetIL.Emit(OpCodes.Nop);
            currSetIL.MarkLabel(exitSet);
            currSetIL.Emit(OpCodes.Ret);


            // Last, we must map the two methods created above to our PropertyBuilder to 
            // their corresponding behaviors, "get" and "set" respectively. 
            property.SetGetMethod(currGetPropMthdBldr);
            // Expression.Bind in SelectorGen needs the setter attached here to assign the
            // property.
            property.SetSetMethod(currSetPropMthdBldr);
        }

        /// <summary>
        /// Produces an expression of the form w =&gt; new R { Col1 = w.A, Col2 = w.B.C, ... }. R
        /// must have a property for each non-forbidden Column, as CreateType provides.
        /// </summary>
        public static Expression<Func<W, R>> SelectorGen<W, R>(Model model) where W: class,new() where R: class,new()
        {
            var parameterExpression = Expression.Parameter(typeof(W), "w");
            var exportedType = Expression.New(typeof(R));
            var assignments = model.Fields.Where(f => !f.Forbiden).Select(s => {

                // The destination is always looked up by Column on R, while the source follows
                // Path when it is dotted.
                var destMemberInfo = typeof(R).GetProperty(s.Column);
                Expression originMemeberInfo = null;
                if (s.Path != null && s.Path.Contains('.'))
                {
                    var path = s.Path.Split('.');
                    originMemeberInfo = GetNextProperty(typeof(W), parameterExpression, path);
                }
                else
                {
                    var originMemberInfo = typeof(W).GetProperty(s.Column);
                    originMemeberInfo = Expression.Property(parameterExpression, originMemberInfo);
                }
                // This is null only when GetNextProperty could not follow a dotted path.
                if (originMemeberInfo == null)
                {
                        // Nullable types are value types, but Activator returns null for them, so
                        // Guid?, int? and DateTime? reach the checks below. For example, an int?
                        // column gets int.MinValue, while a string column stays null.
                        object defval = destMemberInfo.PropertyType.IsValueType ? Activator.CreateInstance(destMemberInfo.PropertyType) : null;
                        if(defval == null)
                        {
                            if (destMemberInfo.PropertyType == typeof(Guid?))
                                defval = Guid.Empty;
                            if (destMemberInfo.PropertyType == typeof(int?))
                                defval = int.MinValue;
                            if (destMemberInfo.PropertyType == typeof(DateTime?))
                                defval = DateTime.MinValue;
                        }
                    // The constant is typed as the destination property, so the binding matches
                    // even when defval is null or a boxed non-nullable value.
                    return Expression.Bind(destMemberInfo, Expression.Constant(defval, destMemberInfo.PropertyType));
                }
                return Expression.Bind(destMemberInfo, originMemeberInfo);
            });

            return Expression.Lambda<Func<W, R>>(Expression.MemberInit(exportedType,assignments), parameterExpression);
        }

        /// <summary>
        /// Builds a chained member access. For example, Order with ["Customer","Name"] gives
        /// w.Customer, then w.Customer.Name. If a segment names no property, Expression.Property
        /// throws and null propagates up, which SelectorGen replaces with a default constant.
        /// </summary>
        public static Expression GetNextProperty(Type previousType, Expression previousExpression, string[] path)
        {
            Expression res = previousExpression;
            if (path.Count() > 0)
            {
                try
                {
                    var next = Expression.Property(previousExpression, previousType.GetProperty(path[0]));
                    res = GetNextProperty(previousType.GetProperty(path[0]).PropertyType, next, path.Skip(1).ToArray());
                }catch(Exception)
                {
                    return null;
                }
            }
            return res;
        }

        /// <summary>
        /// Generic property types such as int? are sorted by their first type argument, so the key
        /// becomes Convert(w.Prop, int); other types are used as they are. Column must exist on W.
        /// </summary>
        public static IQueryable<W> OrderGen<W>(Field orderField, IQueryable<W> query, bool reverse) where W : class, new()
        {
            var w = typeof(W);
            var x = w.GetProperty(orderField.Column);
            Type t = null;
            if (x.PropertyType.IsGenericType)
            {
                t = x.PropertyType.GenericTypeArguments[0];

            } else {
                t = x.PropertyType;
            }
            // getExpressionGen is invoked through reflection because TOut is known only at
            // runtime. The lookup is by name, so that method must stay public and static.
            var qq = typeof(TypesApi).GetMethod("getExpressionGen").MakeGenericMethod(w, t);
            var resq = qq.Invoke(null, new object[] { query, orderField.Column, reverse });
            return resq as IQueryable<W>;
        }
        /// <summary>
        /// Returns null for a blank name or a property that W lacks. Otherwise it returns the
        /// result of EvbeRel's OrderByOrSelectApi.getExpressionGen, closed over W and the property
        /// type.
        /// </summary>
        public static object getExpressionGenerique<W>(string propertyName)
        {
            if (!string.IsNullOrWhiteSpace(propertyName))
            {
                var w = typeof(W);
                var x = typeof(EvbeRel.API.OrderByOrSelectApi);
                Type t;
                if (w.GetProperty(propertyName) != null)
                {
                    t = w.GetProperty(propertyName).PropertyType;
                }
                else return null;
                var qq = x.GetMethod("getExpressionGen").MakeGenericMethod(w, t);
                var resq = qq.Invoke(null, new object[] { propertyName });
                return resq;
            }
            return null;
        }
        /// <summary>
        /// reverse false sorts ascending and true sorts descending. The Convert lets a nullable
        /// property serve as a non-nullable key.
        /// </summary>
        public static IQueryable<TIn> getExpressionGen<TIn, TOut>(IQueryable<TIn> query, string propertyName, bool reverse)
        {
            var paramExpr = Expression.Parameter(typeof(TIn), "w");

            Expression<Func<TIn, TOut>> exp = Expression.Lambda<Func<TIn, TOut>>(
                Expression.Convert(Expression.Property(paramExpr, propertyName), typeof(TOut)), paramExpr);
            if (!reverse)
                return query.OrderBy(exp);
            else
                return query.OrderByDescending(exp);
        }
    }
}
