/*
 * A labelled multi-line text input that copies whatever the user types into the Value held by
 * BaseControl. The constructor records InitialValue before InitializeComponent builds the XAML
 * parts. It then fills the label, tab order, fonts, column width and margin from its arguments,
 * and binds the control to the property by name. The box is prefilled before TextChanged is
 * hooked, so the initial text is not pushed through the handler.
 */
using EvbeRel.API;
using EvbeRel.Param;
using EvbeRel.ReflectionApi;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows;
using System.Reflection;
using EvbeRel.ENUMS;

namespace EvbeRel.InputControls
{
    /// <summary>
    /// Logique d'interaction pour TextAreaControl.xaml
    /// </summary>
    public partial class TextAreaControl : BaseControl
    {
        public TextAreaControl(PropertyInfo propertyInfo, string message, PDicoChamp pDicoChamp, PChamp pChamp, string value = null, int widthValue = 0, int tabPosition = 0)
        {
            InitialValue = value;
            InitializeComponent();
            if (IsFirstControl)
                BindingValue.Focus();
            autoGridCol.Width = new GridLength(widthValue);
            BindingValue.FontSize = FontSize;
            PChamp = pChamp;
            PDicoChamp = pDicoChamp;
            PropertyInfo = propertyInfo;
            BindingLabel.Content = message + " :";
            BindingName = propertyInfo.Name;
            BindingValue.TabIndex = tabPosition;
            BindingValue.FontSize = FontSize;
            BindingLabel.FontSize = FontSize;
            BindingValue.Margin = new Thickness(MarginCust);

            if (value != null)
                BindingValue.Text = value.ToString();

            BindingValue.TextChanged += BindingValue_TextChanged;
            // Clears any height limit so the control can grow vertically with multi-line text.
            this.MaxHeight = double.PositiveInfinity;
        }

        private void BindingValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            var val = BindingValue.Text;
            var numericSeparator = ReflectionAPI.getCurrentNumericSeparator();
            // Value mirrors Text exactly, so an empty box gives an empty string rather than null.
            this.Value = val == null ? null : val;
            BindingValue.Text = this.Value == null ? null : this.Value.ToString();
        }
    }
}
