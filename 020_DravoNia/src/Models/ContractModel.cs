/*
 * Common base for contract models; it adds nothing to Notify.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvbeRel.MVVM;

namespace DravoNia.Models
{
    public abstract class ContractModel: Notify
    {
    }
}
