using EvbeRel.Param;
using EvbeRel.Repositories;
using EvbeRel.Work;
using System.Collections.Generic;

namespace EvbeRel.API
{
    /// <summary>
    /// Dépendances entre champs (PDicoDependance) : un champ de niveau 2 visible selon la valeur d'un champ de niveau 1
    /// </summary>
    public static class Dependances
    {
        /// <summary>
        /// Les champs qui dépendent du champ donné
        /// </summary>
        public static List<PDicoDependance> getDependances(string refTable, string refChamp)
        {
            return Repo<paramsEntities, PDicoDependance>.findElementsEnd(w => w.RefTableNiveau1 == refTable && w.RefChampNiveau1 == refChamp);
        }

        /// <summary>
        /// Les paramètres (Z_Parametre) dont dépend le champ donné
        /// </summary>
        public static List<PDicoDependance> getParamsDependances(string refTable, string refChamp)
        {
            return Repo<paramsEntities, PDicoDependance>.findElementsEnd(w => w.RefTableNiveau1 == nameof(Z_Parametre) && w.RefTableNiveau2 == refTable && w.RefChampNiveau2 == refChamp);
        }
    }
}
