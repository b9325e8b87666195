namespace EvbeRel.Extended.ViewModel
{
    /// <summary>
    /// Une colonne d'un mouvement (FHPesees, FHApport...) ou de ses lignes, reprise d'un fichier (PGFichier).
    /// </summary>
    public class ColumnMap
    {
        /// <summary>Nom de la propriété du mouvement (ex. FGTiers_Id).</summary>
        public string ColumnName { get; set; }

        /// <summary>Propriété de la fiche du fichier que reprend la colonne (ex. Designation ; un chemin avec des points pour une fiche liée).</summary>
        public string ColumnMapObject { get; set; }

        /// <summary>Libellé de la colonne ; pour la référence, celui du fichier.</summary>
        public string Message { get; set; }

        /// <summary>La colonne qui référence la fiche du fichier.</summary>
        public bool IsReference { get; set; }

        /// <summary>La colonne qui reçoit la valeur saisie librement, sans fiche choisie (la désignation).</summary>
        public bool IsValeurEnSaisieLibre { get; set; }

        /// <summary>La colonne est imprimée sur le ticket.</summary>
        public bool TakeInTicket { get; set; }
    }
}
