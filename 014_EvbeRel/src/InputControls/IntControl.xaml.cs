/*
 * Builds an integer input row from a dictionary field (PDicoChamp): label, numeric box and unit,
 * and copies each change of the box into the base control's Value. The ValueChanged handler is
 * attached last, so assigning the initial value in the constructor does not go through it.
 */
using EvbeRel.Param;
using System.Reflection;
using System.Windows;

namespace EvbeRel.InputControls
{
    /// <summary>
    /// Logique d'interaction pour IntControl.xaml
    /// </summary>
    public partial class IntControl : BaseControl
    {
        public IntControl(PropertyInfo propertyInfo, string message, PDicoChamp pDicoChamp, PChamp pChamp, int? value = null, int widthValue = 0, int tabPosition = 0)
        {
            InitialValue = value;
            InitializeComponent();
            if (IsFirstControl) BindingValue.Focus();
            autoGridCol.Width = new GridLength(widthValue);
            PDicoChamp = pDicoChamp;
            PChamp = pChamp;
            PropertyInfo = propertyInfo;
            BindingLabel.Content = message + " :";
            BindingName = propertyInfo.Name;
            BindingUnit.Content = PDicoChamp.Unite_Id;
            if (PDicoChamp.Taille.HasValue)
                BindingValue.Width = PDicoChamp.Taille.Value >= MAXWIDTH ? MAXWIDTH : PDicoChamp.Taille.Value;
            BindingValue.TabIndex = tabPosition;
            if (value.HasValue)
                BindingValue.Value = value;
            // A missing Min or Max leaves that side open to the full int range.
            BindingValue.Minimum = PDicoChamp.Min ?? int.MinValue;
            BindingValue.Maximum = PDicoChamp.Max ?? int.MaxValue;
            BindingValue.FontSize = FontSize;
            BindingLabel.FontSize = FontSize;
            BindingValue.Margin = new Thickness(MarginCust);
            BindingValue.ValueChanged += BindingValue_ValueChanged;
        }

        private void BindingValue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            Value = BindingValue.Value;
        }
    }
}
