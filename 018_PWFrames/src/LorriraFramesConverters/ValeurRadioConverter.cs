/*
 * Binds a radio button to a column value: Convert checks the column value against the parameter,
 * and ConvertBack writes the parameter, converted to the target type, when the button is checked.
 * One shared instance serves every XAML use.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace PW.Frames.LorriraFramesConverters
{
    /// <summary>
    /// Bouton radio d'une colonne (entier ou booléen) : coché quand la colonne vaut le paramètre ; coché, il lui donne le paramètre
    /// </summary>
    public class ValeurRadioConverter : MarkupExtension, IValueConverter
    {
        private static ValeurRadioConverter _instance;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Compared as case-insensitive text, so a bool True matches the parameter "true".
            return value != null && string.Equals(value.ToString(), parameter?.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An unchecked button leaves the source unchanged, so only the checked button of a
            // group writes.
            if (!(value is bool) || !(bool)value)
                return Binding.DoNothing;
            // For an int? target, the parameter "2" becomes the int 2, parsed with the invariant
            // culture.
            return System.Convert.ChangeType(parameter, Nullable.GetUnderlyingType(targetType) ?? targetType, CultureInfo.InvariantCulture);
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _instance ?? (_instance = new ValeurRadioConverter());
        }
    }
}
