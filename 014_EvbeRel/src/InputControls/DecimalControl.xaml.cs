/*
 * Wraps a toolkit numeric input with a label and a unit label taken from the field dictionary's
 * Unite_Id. The display format, minimum and maximum come from the dictionary's Precision, Min and
 * Max. When a bound is missing, the full decimal range applies. The ValueChanged handler is
 * attached last, so only edits made after construction update Value.
 */
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.Extended;
using EvbeRel.Param;
using EvbeRel.Repositories;
using EvbeRel.Work;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace EvbeRel.InputControls
{
    /// <summary>
    /// Logique d'interaction pour DecimalControl.xaml
    /// </summary>
    public partial class DecimalControl : BaseControl
    {
        public DecimalControl(PropertyInfo propertyInfo, string message, PDicoChamp pDicoChamp, PChamp pChamp,  decimal? value = null, int widthValue = 0, int tabPosition = 0)
        {
            InitialValue = value;
            InitializeComponent();
            if (IsFirstControl) BindingValue.Focus();
            autoGridCol.Width = new GridLength(widthValue);
            PDicoChamp = pDicoChamp;
            PChamp = pChamp;

            PropertyInfo = propertyInfo;
            BindingLabel.Content = message+" :";
            BindingName = propertyInfo.Name;
            BindingUnit.Content = PDicoChamp.Unite_Id;
            BindingValue.Width = PDicoChamp.Taille.Value >= MAXWIDTH ? MAXWIDTH : PDicoChamp.Taille.Value;
            // The format is "N" plus the precision. For example, a Precision of 2 gives "N2",
            // which shows 1234.5 as 1,234.50 in an English culture. A null Precision gives "N3".
            BindingValue.FormatString = "N" + (PDicoChamp.Precision.HasValue ? PDicoChamp.Precision:3).ToString();
            BindingValue.TabIndex = tabPosition;
            if (value.HasValue)
            {
               BindingValue.Value = value;
            }
            // The text is also set from value.ToString(), which uses the current culture's decimal
            // separator.
            if (value.HasValue) BindingValue.Text = value.ToString();

             // Min and Max are converted to decimal. When one is absent, decimal.MinValue or
             // decimal.MaxValue is used, which leaves that side unbounded.
             BindingValue.Minimum = PDicoChamp.Min.HasValue?(decimal)PDicoChamp.Min.Value:decimal.MinValue;
             BindingValue.Maximum = PDicoChamp.Max.HasValue?(decimal)PDicoChamp.Max.Value:decimal.MaxValue;
           
            BindingValue.FontSize = FontSize;
            BindingLabel.FontSize = FontSize;
            BindingValue.Margin = new Thickness(MarginCust);
            BindingValue.ValueChanged += BindingValue_ValueChanged;
        }

        private void BindingValue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // BindingValue.Value is nullable, so an emptied input passes null into Value.
            Value = BindingValue.Value;
        }
    }
}
