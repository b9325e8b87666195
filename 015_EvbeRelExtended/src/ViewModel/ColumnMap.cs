namespace EvbeRel.Extended.ViewModel
{
    /// <summary>
    /// Une colonne d'un mouvement (FHPesees, FHApport...) ou de ses lignes, reprise d'un fichier (PGFichier).
    /// </summary>
    public class ColumnMap
    {
        /// <summary>Nom de la propriété du mouvement (ex. FGTiers_Id).</summary>
        public string ColumnName { get; set; }

        /// <summary>Libellé de la colonne ; pour la référence, celui du fichier.</summary>
        public string Message { get; set; }

        /// <summary>La colonne qui référence la fiche du fichier.</summary>
        public bool IsReference { get; set; }

        /// <summary>La colonne est imprimée sur le ticket.</summary>
        public bool TakeInTicket { get; set; }

        /// <summary>Propriété de la fiche que la colonne reprend (ex. Designation pour FGTiers_Designation).</summary>
        public string ColumnMapObject { get; set; }

        /// <summary>La colonne reçoit la valeur saisie quand elle n'est pas une fiche du fichier.</summary>
        public bool IsValeurEnSaisieLibre { get; set; }
    }
}
