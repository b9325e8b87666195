/*
 * Holds a JSON payload, and the generic subclass adds its typed conversion.
 */
using Newtonsoft.Json.Linq;

namespace DravoNia.Models
{
    public class ContractWrapper
    {

        public JObject JObject { get; set; }
    }
    public class ContractWrapper<T> : ContractWrapper
    {
        public T TObject { get; set; }
    }
}
