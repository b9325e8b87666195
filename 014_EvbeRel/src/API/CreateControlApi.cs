using EvbeRel.Delegates;
using EvbeRel.InputControls;
using EvbeRel.ViewModels;
using System;
using System.Windows.Controls;

namespace EvbeRel.API
{
    /// <summary>
    /// Contrôle de saisie de la valeur d'un filtre, selon le type de la colonne filtrée
    /// </summary>
    public static class CreateControlApi
    {
        /// <summary>
        /// Crée le contrôle de saisie de la colonne, remplit la liste des opérations possibles et abonne le gestionnaire de valeur (retiré de l'ancien contrôle)
        /// </summary>
        public static BaseControl controlFormat(ColumnNavigation column, ComboBox operations, BaseControl oldControl, VoidString1Obj2Control3Handler valueChange)
        {
            if (oldControl != null)
                oldControl.ValueChange -= valueChange;

            BaseControl control;
            switch (column.Type)
            {
                case nameof(Int16):
                case nameof(Int32):
                case nameof(Int64):
                    control = new IntControl(column.PropertyInfo, column.Header, column.PChamp, null);
                    operations.ItemsSource = OperationsApi.NumericDatetimeOperations;
                    break;
                case nameof(Decimal):
                case nameof(Double):
                case nameof(Single):
                    control = new DecimalControl(column.PropertyInfo, column.Header, column.PChamp, null);
                    operations.ItemsSource = OperationsApi.NumericDatetimeOperations;
                    break;
                case nameof(DateTime):
                    control = new DateTimeControl(column.PropertyInfo, column.Header, column.PChamp, null);
                    operations.ItemsSource = OperationsApi.NumericDatetimeOperations;
                    break;
                case nameof(Boolean):
                    control = new CheckBoxControl(column.PropertyInfo, column.Header, column.PChamp, null);
                    operations.ItemsSource = OperationsApi.BoolOperations;
                    break;
                default:
                    control = new TextControl(column.PropertyInfo, column.Header, column.PChamp, null);
                    operations.ItemsSource = OperationsApi.StringOperations;
                    break;
            }
            control.ValueChange += valueChange;
            return control;
        }
    }
}
