/*
 * Schedule rule made of chosen weekdays, times of day and an optional day of month; both lists
 * start null.
 */
using System;
using System.Collections.Generic;

namespace PWExportModel.Models
{
    public class Recurrence : DataContract
    {
        public virtual List<DayOfWeek> ParticularDaysOfWeek { get; set; }
        public virtual List<HourData> Times { get; set; }
        public virtual int? DayOfMonth { get; set; }
    }
}
