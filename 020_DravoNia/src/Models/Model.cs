/*
 * Model is an envelope that carries an object, the assembly-qualified name of its type, an
 * optional tag, or an error message. Get rebuilds a typed object when Object holds a JObject, for
 * example after JSON deserialization. It resolves TypeName to do this. Model<T> is a lighter typed
 * carrier with an action string.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Data.Entity.Core.Objects;

namespace DravoNia.Models
{
    public class Model
    {
        public Model()
        {
        }
        public Model(object tObject, Type type = null, object Tag = null)
        {
            // A null object leaves TypeName null, so Get cannot convert it later.
            TypeName = tObject == null ? null : (type ?? tObject.GetType()).AssemblyQualifiedName;
            Object = tObject;
            this.Tag = Tag;
        }
        /// <summary>
        /// Modèle vide portant le message d'une erreur
        /// </summary>
        public Model(string message)
        {
            Message = message;
        }
        /// <summary>
        /// Pour encopsuler à coups sûrs des object de contexte EntityFramework
        /// </summary>
        public static Model EntityModel(object entity, object tag = null)
        {
            // Maps a proxy type generated by Entity Framework back to the real entity class, so
            // TypeName stays resolvable.
            var type = ObjectContext.GetObjectType(entity.GetType());
            return new Model(entity, type, tag);
        }
        public object Tag { get; set; }
        public string TypeName { get; set; }
        public object Object { get; set; }
        public string Message { get; set; }





        /// <summary>
        /// The type lookup uses throwOnError false, so an unknown name gives null instead of an
        /// exception. With returnJSONIfNull set, a failed conversion returns the JObject itself,
        /// which is null when Object is not a JObject.
        /// </summary>
        public object Get(bool returnJSONIfNull = false)
        {
            var jobj = Object as JObject;
            Type type = null;
            if (TypeName != null)
                type = Type.GetType(TypeName, false);

            if (jobj != null && type != null)
                return jobj.ToObject(type);
            else if (returnJSONIfNull)
                return jobj;
            else return null;
        }
    }
    public class Model<T> where T : class
    {
        public T TObject { get; set; }
        public string Action { get; set; }
        public object Tag { get; set; }
    }
}
