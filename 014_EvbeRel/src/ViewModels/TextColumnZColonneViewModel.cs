using EvbeRel.Param;
using EvbeRel.Work;
using System.Windows.Controls;

namespace EvbeRel.ViewModels
{
    /// <summary>
    /// Colonne d'une liste : son paramétrage (PColonne), sa personnalisation par l'utilisateur (Z_PersoColonne) et sa colonne de grille
    /// </summary>
    public class TextColumnZColonneViewModel
    {
        public PColonne PColonne { get; set; }

        public Z_PersoColonne Z_PersoColonne { get; set; }

        public string Header { get; set; }

        public string Path { get; set; }

        public string TypeChamp { get; set; }

        public DataGridTextColumn DataGridTextColumn { get; set; }
    }
}
