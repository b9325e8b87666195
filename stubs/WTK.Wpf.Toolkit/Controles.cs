// Stand-in for the WPF toolkit imported as WTK.Wpf.Toolkit (not served): the numeric up-downs and the date/time
// pickers that EvbeRel's and Power-Weight's screens use, as plain text boxes that parse and format their Value.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace WTK.Wpf.Toolkit
{
    /// <summary>
    /// Plain text boxes that parse typed text into a nullable Value and show Value as text, clamped
    /// to Minimum and Maximum; unlike the toolkit's controls, they have no spinner buttons,
    /// arrow-key stepping or drop-down calendar.
    /// </summary>
    public enum DateTimeFormat { Custom, FullDateTime, LongDate, LongTime, MonthDay, RFC1123, ShortDate, ShortTime, SortableDateTime, UniversalSortableDateTime, YearMonth }

    public abstract class SaisieValeur<T> : TextBox where T : struct, IComparable<T>
    {
        private bool _miseAJour;

        // as the toolkit's, Value is a dependency property that binds both ways by default
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(T?), typeof(SaisieValeur<T>),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((SaisieValeur<T>)d).Afficher((T?)e.OldValue, (T?)e.NewValue), (d, v) => ((SaisieValeur<T>)d).Borner((T?)v)));

        public event RoutedPropertyChangedEventHandler<object> ValueChanged;

        /// <summary>
        /// Minimum and Maximum are plain properties here, not dependency properties as in the
        /// toolkit, so they cannot be bound, and changing them does not re-clamp a Value already
        /// set.
        /// </summary>
        public T? Minimum { get; set; }
        public T? Maximum { get; set; }
        public string FormatString { get; set; }

        public T? Value
        {
            get { return (T?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private void Afficher(T? ancienne, T? nouvelle)
        {
            _miseAJour = true;
            Text = nouvelle.HasValue ? Formater(nouvelle.Value) : "";
            _miseAJour = false;
            ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<object>(ancienne, nouvelle));
        }

        protected SaisieValeur()
        {
            TextChanged += (s, e) =>
            {
                if (_miseAJour) return;
                T lue;
                if (string.IsNullOrWhiteSpace(Text)) Value = null;
                else if (Lire(Text, out lue)) Value = lue;
            };
        }

        private T? Borner(T? valeur)
        {
            if (!valeur.HasValue) return null;
            if (Minimum.HasValue && valeur.Value.CompareTo(Minimum.Value) < 0) return Minimum;
            if (Maximum.HasValue && valeur.Value.CompareTo(Maximum.Value) > 0) return Maximum;
            return valeur;
        }

        protected abstract bool Lire(string texte, out T valeur);
        protected virtual string Formater(T valeur) => string.Format(CultureInfo.CurrentCulture, "{0:" + FormatString + "}", valeur);
    }

    public class IntegerUpDown : SaisieValeur<int>
    {
        protected override bool Lire(string texte, out int valeur) => int.TryParse(texte, NumberStyles.Any, CultureInfo.CurrentCulture, out valeur);
    }

    public class DecimalUpDown : SaisieValeur<decimal>
    {
        protected override bool Lire(string texte, out decimal valeur) => decimal.TryParse(texte, NumberStyles.Any, CultureInfo.CurrentCulture, out valeur);
    }

    public class DoubleUpDown : SaisieValeur<double>
    {
        protected override bool Lire(string texte, out double valeur) => double.TryParse(texte, NumberStyles.Any, CultureInfo.CurrentCulture, out valeur);
    }

    public class DateTimePicker : SaisieValeur<DateTime>
    {
        public DateTimeFormat Format { get; set; } = DateTimeFormat.FullDateTime;
        /// <summary>
        /// This stub stores the value but never reads it, unlike the toolkit, where it shows or
        /// hides the time picker.
        /// </summary>
        public Visibility TimePickerVisibility { get; set; }

        private string Motif()
        {
            DateTimeFormatInfo dtf = CultureInfo.CurrentCulture.DateTimeFormat;
            switch (Format)
            {
                case DateTimeFormat.Custom: return FormatString;
                case DateTimeFormat.LongDate: return dtf.LongDatePattern;
                case DateTimeFormat.LongTime: return dtf.LongTimePattern;
                case DateTimeFormat.MonthDay: return dtf.MonthDayPattern;
                case DateTimeFormat.RFC1123: return dtf.RFC1123Pattern;
                case DateTimeFormat.ShortDate: return dtf.ShortDatePattern;
                case DateTimeFormat.ShortTime: return dtf.ShortTimePattern;
                case DateTimeFormat.SortableDateTime: return dtf.SortableDateTimePattern;
                case DateTimeFormat.UniversalSortableDateTime: return dtf.UniversalSortableDateTimePattern;
                case DateTimeFormat.YearMonth: return dtf.YearMonthPattern;
                default: return dtf.FullDateTimePattern;
            }
        }

        protected override bool Lire(string texte, out DateTime valeur)
        {
            string motif = Motif();
            if (!string.IsNullOrEmpty(motif) && DateTime.TryParseExact(texte, motif, CultureInfo.CurrentCulture, DateTimeStyles.None, out valeur)) return true;
            return DateTime.TryParse(texte, CultureInfo.CurrentCulture, DateTimeStyles.None, out valeur);
        }

        protected override string Formater(DateTime valeur) => valeur.ToString(Motif(), CultureInfo.CurrentCulture);
    }

    public class TimePicker : DateTimePicker
    {
        public TimePicker() { Format = DateTimeFormat.LongTime; }
    }
}
