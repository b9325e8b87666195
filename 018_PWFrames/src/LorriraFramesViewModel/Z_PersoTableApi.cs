using EvbeRel.Repositories;
using EvbeRel.Work;

namespace PW.Api
{
    public static class Z_PersoTableApi
    {
        /// <summary>La table personnalisée (par son Id ou sa table) est-elle active ?</summary>
        public static bool getActif(string id)
        {
            Z_PersoTable persoTable = Repo<workEntities, Z_PersoTable>.findElement(w => w.Id == id || w.Table == id);
            return persoTable != null && persoTable.Actif;
        }
    }
}
