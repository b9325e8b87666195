/*
 * A labelled single-line text input bound by name to one reflected property, storing the typed
 * text in BaseControl's Value. Setup follows the same order as TextAreaControl: InitialValue is
 * recorded before InitializeComponent, then the label, tab index, fonts and margin are set. After
 * that the box is prefilled, and only then is TextChanged subscribed. In addition, this control
 * caps input length from a StringLength attribute on the property and takes the box width from
 * pDicoChamp.Taille, clamped to MAXWIDTH.
 */
using EvbeRel.API;
using EvbeRel.Param;
using EvbeRel.ReflectionApi;
using System;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows;
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using EvbeRel.ENUMS;

namespace EvbeRel.InputControls
{
    /// <summary>
    /// Logique d'interaction pour TextControl.xaml
    /// </summary>
    public partial class TextControl : BaseControl
    {
        public TextControl(PropertyInfo propertyInfo, string message, PDicoChamp pDicoChamp, PChamp pChamp, string value = null, int widthValue = 0, int tabPosition = 0)
        {
            InitialValue = value;
            InitializeComponent();
            if (IsFirstControl)
                BindingValue.Focus();
            autoGridCol.Width = new GridLength(widthValue);
            PChamp = pChamp;
            PDicoChamp = pDicoChamp;
            PropertyInfo = propertyInfo;
            BindingLabel.Content = message + " :";
            BindingName = propertyInfo.Name;
            BindingValue.TabIndex = tabPosition;
            BindingValue.FontSize = FontSize;
            BindingLabel.FontSize = FontSize;
            BindingValue.Margin = new Thickness(MarginCust);
            try
            {

                // SingleOrDefault yields null when the property has no StringLength attribute. The
                // surrounding catch swallows any exception from this lookup and leaves MaxLength
                // unchanged.
                var maxLength = propertyInfo.GetCustomAttributes(typeof(StringLengthAttribute), false).Cast<StringLengthAttribute>().SingleOrDefault();
                if (maxLength != null)
                {
                    var actualMaxLengthValue = maxLength.MaximumLength;
                    // A MaximumLength of zero or less is skipped; a TextBox MaxLength of 0 already
                    // means no limit.
                    if (actualMaxLengthValue > 0)
                    {
                        BindingValue.MaxLength = actualMaxLengthValue;
                    }
                }


            }
            catch (Exception) { }

            if (value!=null)
                BindingValue.Text = value.ToString();
            
            // A Taille at or above MAXWIDTH is clamped to MAXWIDTH, and a smaller Taille is used
            // as is.
            BindingValue.Width = pDicoChamp.Taille.Value >= MAXWIDTH ? MAXWIDTH : pDicoChamp.Taille.Value;

            BindingValue.TextChanged += BindingValue_TextChanged;
        }

        private void BindingValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            var val = BindingValue.Text;
            var numericSeparator = ReflectionAPI.getCurrentNumericSeparator();
            // Value mirrors Text exactly, so an empty box stores an empty string, not null.
            this.Value = val == null ? null : val;
            BindingValue.Text = this.Value == null ? null : this.Value.ToString();
        }
    }
}
