/*
 * A labelled time-of-day picker built on the toolkit control in BindingValue, storing the chosen
 * time in BaseControl's Value. The constructor records InitialValue before InitializeComponent. It
 * then applies the culture's time pattern as a custom format and bounds the picker to the range
 * SQL datetime accepts. Label, tab order, fonts, clamped width and margin follow. Prefilling
 * happens before ValueChanged is hooked, so the initial value does not reach the handler.
 */
using EvbeRel.API;
using EvbeRel.Param;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Reflection;
using WTK.Wpf.Toolkit;
using System.Data.SqlTypes;
using EvbeRel.ENUMS;
namespace EvbeRel.InputControls
{
    /// <summary>
    /// Logique d'interaction pour TimeControl.xaml
    /// </summary>
    public partial class TimeControl : BaseControl
    {
        public TimeControl(PropertyInfo propertyInfo, string message, PDicoChamp pDicoChamp, PChamp pChamp, DateTime? value = null, int widthValue = 0, int tabPosition = 0)
        {

            InitialValue = value;
            InitializeComponent();
            if(IsFirstControl)
                BindingValue.Focus();
            
            BindingValue.Format = DateTimeFormat.Custom;
            BindingValue.FormatString = CultureApi.getTemporalPattern(TypeFormat.Time);
            BindingValue.Minimum = (DateTime)SqlDateTime.MinValue; // 01/01/1753 00:00:00
            BindingValue.Maximum = DateTime.MaxValue; // 12/31/9999 23:59:59
            autoGridCol.Width = new GridLength(widthValue);
            PChamp = pChamp;
            PDicoChamp = pDicoChamp;
            PropertyInfo = propertyInfo;
            BindingLabel.Content = message + " :";
            BindingName = propertyInfo.Name;
            BindingValue.TabIndex = tabPosition;
            BindingValue.FontSize = FontSize;
            BindingLabel.FontSize = FontSize;
            // A Taille at or above MAXWIDTH is clamped to MAXWIDTH, and a smaller one is used
            // directly.
            BindingValue.Width= pDicoChamp.Taille.Value >= MAXWIDTH ? MAXWIDTH : pDicoChamp.Taille.Value;
            BindingValue.Margin = new Thickness(MarginCust);
            if (value != null)
            {
               
                    BindingValue.Value = value.Value;
            }
            BindingValue.ValueChanged += BindingValue_ValueChanged;
        }

        private void BindingValue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Only the time of day survives: its ticks build a DateTime on DateTime's minimum
            // date. For example, 14:30 picked on any day is stored as 14:30 on that minimum date.
            // A cleared picker stores null.
            this.Value = BindingValue.Value == null ? null : (object)new DateTime(BindingValue.Value.Value.TimeOfDay.Ticks);
        }
    }
}
