/*
 * Turns a column's parameters into a WPF DataGridTextColumn. The field type picks the binding's
 * date or time format and a numeric or alphanumeric style. Width and visibility come from the user
 * customisation. The built column is stored back on the view model.
 */
using EvbeRel.ENUMS;
using EvbeRel.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace EvbeRel.API
{
    /// <summary>
    /// Construction des colonnes de grille d'après leur paramétrage
    /// </summary>
    public static class ColumnStylesApi
    {
        /// <summary>
        /// La colonne de grille d'une colonne paramétrée : titre, valeur liée, largeur, visibilité et style selon le type du champ
        /// </summary>
        public static DataGridTextColumn columnBuilder(TextColumnZColonneViewModel colonne)
        {
            // A null type becomes empty, and lower-casing lets "DateTime" match "datetime".
            string type = (colonne.TypeChamp ?? "").ToLower();
            Binding binding = new Binding(colonne.Path);
            // Only date, datetime and time get a format; other types are shown as bound.
            if (type == "date")
                binding.StringFormat = CultureApi.getTemporalPattern(TypeFormat.Date);
            else if (type == "datetime")
                binding.StringFormat = CultureApi.getTemporalPattern(TypeFormat.DateTime);
            else if (type == "time")
                binding.StringFormat = CultureApi.getTemporalPattern(TypeFormat.Time);
            bool numeric = type == "int" || type == "float" || type == "numeric" || type == "decimal";

            DataGridTextColumn column = new DataGridTextColumn
            {
                Header = colonne.Header,
                Binding = binding,
                SortMemberPath = colonne.Path,
                Width = new DataGridLength(colonne.Z_PersoColonne.Taille ?? 100),
                Visibility = colonne.Z_PersoColonne.Visible ? Visibility.Visible : Visibility.Hidden,
                ElementStyle = Application.Current?.TryFindResource(numeric ? "ColumnNumeric" : "ColumnAlphaNumeric") as Style
            };
            colonne.DataGridTextColumn = column;
            return column;
        }
    }
}
