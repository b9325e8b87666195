/*
 * Builds a labelled numeric input for one float property, setting the spin box's width, decimal
 * format, bounds and unit from the field metadata, then copying each later change into Value.
 */
using EvbeRel.Param;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace EvbeRel.InputControls
{
    public partial class FloatControl : BaseControl
    {
        public FloatControl(PropertyInfo propertyInfo, string message, PDicoChamp pDicoChamp, PChamp pChamp, float? value = null,int widthValue=0, int tabPosition=0)
        {
            InitialValue = value;
            InitializeComponent();
            if (IsFirstControl)
                BindingValue.Focus();
            autoGridCol.Width = new GridLength(widthValue);
            PDicoChamp = pDicoChamp;
            PChamp = pChamp;
            PropertyInfo = propertyInfo;
            BindingLabel.Content = message + " :";
            BindingName = propertyInfo.Name;
            BindingUnit.Content = PDicoChamp.Unite_Id;
            // Width is capped at MAXWIDTH; Taille must have a value or reading .Value throws
            // InvalidOperationException.
            BindingValue.Width = PDicoChamp.Taille.Value >= MAXWIDTH ? MAXWIDTH : PDicoChamp.Taille.Value;
            // Precision 2 gives "N2"; without a precision the format falls back to "N3", three
            // decimals.
            BindingValue.FormatString = "N" + (PDicoChamp.Precision.HasValue ? PDicoChamp.Precision: 3).ToString();
            BindingValue.TabIndex = tabPosition;
            if (value.HasValue)
            {
                BindingValue.Value = (decimal)value.Value;
            }
            if (value.HasValue)BindingValue.Text = value.ToString();
            // A missing Min or Max leaves that side effectively unbounded, using the decimal
            // extremes.
            BindingValue.Minimum = PDicoChamp.Min.HasValue ? (decimal)PDicoChamp.Min.Value : decimal.MinValue;
            BindingValue.Maximum = PDicoChamp.Max.HasValue ? (decimal)PDicoChamp.Max.Value : decimal.MaxValue;
            BindingValue.FontSize = FontSize;
            BindingLabel.FontSize = FontSize;
            BindingValue.Margin = new Thickness(MarginCust);
            // Subscribing last means the initial Value and Text assignments above do not trigger
            // this handler.
            BindingValue.ValueChanged += BindingValue_ValueChanged;
        }

        private void BindingValue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Keeps the base Value in step with the box after each user edit.
            Value = BindingValue.Value;
        }
    }
}
