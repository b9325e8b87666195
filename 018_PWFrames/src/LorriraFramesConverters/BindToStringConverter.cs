/*
 * Turns the bound value into a new WPF Binding whose path is the value's text, so a property name
 * held as data becomes a live binding.
 */
using EvbeRel.API;
using System;
using System.Windows.Data;

namespace PW.Frames.LorriraFramesConverters
{
    public class BindToStringConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Binding mybind = new Binding();
            // For example, value "Poids" gives a Binding on path Poids with no Source set, so it
            // resolves against the target's DataContext.
            mybind.Path = new System.Windows.PropertyPath(value.ToString());
            return mybind;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
