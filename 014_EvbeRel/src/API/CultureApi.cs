using EvbeRel.ENUMS;
using System.Globalization;

namespace EvbeRel.API
{
    /// <summary>
    /// Formats de la culture courante
    /// </summary>
    public static class CultureApi
    {
        /// <summary>
        /// Format d'affichage d'une date, d'une heure ou d'une date et heure dans la culture courante
        /// </summary>
        public static string getTemporalPattern(TypeFormat typeFormat)
        {
            DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
            switch (typeFormat)
            {
                case TypeFormat.Date:
                    return format.ShortDatePattern;
                case TypeFormat.Time:
                    return format.LongTimePattern;
                default:
                    return format.ShortDatePattern + " " + format.LongTimePattern;
            }
        }
    }
}
