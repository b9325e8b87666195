using System;

namespace EvbeRel.API
{
    public static class DatetimeApi
    {
        /// <summary>
        /// La date sans ses millisecondes
        /// </summary>
        public static DateTime TruncateMilliseconds(DateTime dateTime)
        {
            return new DateTime(dateTime.Ticks - dateTime.Ticks % TimeSpan.TicksPerSecond, dateTime.Kind);
        }
    }
}
