using System;

namespace VelvaVo
{
    public static class DateTimeExtension
    {
        /// <summary>
        /// Date et heure sans les millisecondes
        /// </summary>
        public static DateTime TruncateMilliseconds(this DateTime dateTime)
        {
            return new DateTime(dateTime.Ticks - dateTime.Ticks % TimeSpan.TicksPerSecond, dateTime.Kind);
        }
    }
}
