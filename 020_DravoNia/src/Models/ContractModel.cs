using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DravoNia.MVVM;

namespace DravoNia.Models
{
    public abstract class ContractModel: Notify
    {
    }
}
