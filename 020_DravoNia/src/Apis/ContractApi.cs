/*
 * Wraps a JSON object in a ContractWrapper, and the generic overload also converts it to a typed
 * object. Get reads one named property from the wrapped JSON.
 */
using Newtonsoft.Json.Linq;
using DravoNia.Models;

namespace DravoNia.Apis
{
    public static class ContractApi
    {
        static public ContractWrapper<T> New<T>(JObject jObject)
        {
            var dd = jObject.ToObject<T>();
            return new ContractWrapper<T>()
            {
                JObject = jObject,
                TObject = jObject.ToObject<T>()
            };
        }
        static public ContractWrapper New(JObject jObject) => new ContractWrapper()
        {
            JObject = jObject
        };



        /// <summary>
        /// Returns null when no JSON is wrapped. Otherwise it returns the raw JToken from GetValue,
        /// which is null when no property matches the name.
        /// </summary>
        static public object Get(this ContractWrapper wrapper, string name)
        {
            if (wrapper.JObject == null)
                return null;

            return wrapper.JObject.GetValue(name);
        }
    }
}
