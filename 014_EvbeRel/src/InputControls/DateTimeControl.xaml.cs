/*
 * Wraps a WTK toolkit date-time picker with a label. The picker uses a custom format from
 * CultureApi for TypeFormat.DateTime, a range from the SQL datetime minimum to DateTime.MaxValue,
 * and a width from the field dictionary. The initial value is assigned before the ValueChanged
 * handler is attached, so only later edits are written to Value.
 */
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.Extended;
using EvbeRel.Param;
using System;
using System.Data.SqlTypes;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace EvbeRel.InputControls
{
    /// <summary>
    /// Logique d'interaction pour DateTimeControl.xaml
    /// </summary>
    public partial class DateTimeControl : BaseControl
    {
        public DateTimeControl(PropertyInfo propertyInfo, string message, PDicoChamp pDicoChamp, PChamp pChamp,
           DateTime? value = null, int widthValue = 0, int tabPosition = 0)
        {
            
            InitialValue = value;
            InitializeComponent();
            if (IsFirstControl) BindingValue.Focus();
            BindingValue.Format = WTK.Wpf.Toolkit.DateTimeFormat.Custom;
            BindingValue.FormatString = CultureApi.getTemporalPattern(ENUMS.TypeFormat.DateTime);
            // The lower bound is the smallest value a SQL Server datetime column accepts, so the
            // picker cannot produce an earlier date that the database would reject.
            BindingValue.Minimum = (DateTime)SqlDateTime.MinValue;
            BindingValue.Maximum = DateTime.MaxValue;
            autoGridCol.Width = new GridLength(widthValue);
            PChamp = pChamp;
            PDicoChamp = pDicoChamp;

            PropertyInfo = propertyInfo;
            // Here the label uses the message parameter, not the dictionary message.
            BindingLabel.Content = message + " :";
            BindingName = propertyInfo.Name;

            BindingValue.FontSize = FontSize;
            BindingLabel.FontSize = FontSize;
            BindingValue.Margin = new Thickness(MarginCust);
            BindingValue.Width = PDicoChamp.Taille.Value >= MAXWIDTH ? MAXWIDTH : PDicoChamp.Taille.Value;
            BindingValue.TabIndex = tabPosition;
            // A null value leaves the picker at its own default and does not set Value.
            if (value.HasValue)
                BindingValue.Value = value.Value;
            BindingValue.ValueChanged += BindingValue_ValueChanged;
        }
        
        private void BindingValue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
                // This copies the picker's nullable value into Value, so clearing the picker
                // passes null on.
                Value = BindingValue.Value;
        }
    }
}
