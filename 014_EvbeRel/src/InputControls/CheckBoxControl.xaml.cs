/*
 * Wraps a labelled check box as a BaseControl input. The constructor copies the field metadata,
 * label text, font size, margin and tab order onto the XAML parts. Both the Checked and Unchecked
 * events go through CheckChange, so Value follows the box whenever its state changes.
 */
#pragma warning disable CS1591

using EvbeRel.Param;
using System.Windows.Controls;

namespace EvbeRel.InputControls
{
    /// <summary>
    /// Logique d'interaction pour CheckBoxControl.xaml
    /// </summary>
    public partial class CheckBoxControl : BaseControl
    {
        public int AutoGridCol { get; set; }

        public CheckBoxControl(
            System.Reflection.PropertyInfo propertyInfo,
            string message,
            PDicoChamp pDicoChamp,
            PChamp pChamp,
            bool? value = null,
            int tabPosition = 0)
        {
            InitialValue = value;
            InitializeComponent();

            if (IsFirstControl) BindingValue.Focus();

            PChamp = pChamp;
            PDicoChamp = pDicoChamp;
            PropertyInfo = propertyInfo;
            BindingLabel.Content = message;
            BindingName = propertyInfo.Name;
            BindingValue.FontSize = FontSize;
            BindingLabel.FontSize = FontSize;
            BindingValue.Margin = new System.Windows.Thickness(MarginCust);
            // The handlers are attached before the initial IsChecked assignment below, so a true
            // initial value raises Checked and is written into Value too.
            BindingValue.Checked += BindingValue_Checked;
            BindingValue.Unchecked += BindingValue_Unchecked;
            BindingValue.TabIndex = tabPosition;
            // A null value leaves the box at its XAML default, and because no event is raised,
            // Value is not assigned here.
            if (value.HasValue)
                BindingValue.IsChecked = value;
        }

        #region CheckChanged methods
        public void BindingValue_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // IsChecked is read after the change, so Checked passes true and Unchecked passes
            // false.
            CheckChange(BindingValue.IsChecked.Value);
        }
        public void BindingValue_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            CheckChange(BindingValue.IsChecked.Value);
        }
        private void CheckChange(bool value)
        {
            Value = value;
        }
        #endregion
    }
}
