using EvbeRel.Param;
using EvbeRel.Repositories;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using System.Collections.Generic;
using System.Linq;

namespace EvbeRel.API
{
    /// <summary>
    /// Colonnes d'une liste ou d'un onglet : le paramétrage PColonne complété de la personnalisation Z_PersoColonne
    /// </summary>
    public static class ColumnMapApi
    {
        /// <summary>
        /// Les colonnes de la fenêtre (ou de l'onglet), dans l'ordre choisi par l'utilisateur ; la personnalisation manquante est créée d'après le paramétrage
        /// </summary>
        public static List<TextColumnZColonneViewModel> getCalculatedColumns(string elementParent)
        {
            List<TextColumnZColonneViewModel> colonnes = new List<TextColumnZColonneViewModel>();
            foreach (PColonne colonne in Repo<paramsEntities, PColonne>.findElementsEnd(w => w.ElementParent == elementParent))
            {
                string id = elementParent + "." + colonne.NoColonne;
                Z_PersoColonne perso = Repo<wParamEntities, Z_PersoColonne>.findElement(w => w.Id == id);
                if (perso == null)
                {
                    perso = new Z_PersoColonne { Id = id, Ordre = colonne.Ordre ?? colonne.NoColonne, Taille = colonne.Taille ?? 100, Visible = colonne.Visible ?? true };
                    Repo<wParamEntities, Z_PersoColonne>.addElement(perso);
                }
                colonnes.Add(new TextColumnZColonneViewModel
                {
                    PColonne = colonne,
                    Z_PersoColonne = perso,
                    Header = Messages.getMessage(colonne.PDicoChamp?.PMessage_Id, false),
                    Path = string.IsNullOrWhiteSpace(colonne.RefChemin) ? colonne.RefChamp : colonne.RefChemin,
                    TypeChamp = colonne.PDicoChamp?.PTypeChamp_Id
                });
            }
            return colonnes.OrderBy(w => w.Z_PersoColonne.Ordre).ToList();
        }
    }
}
