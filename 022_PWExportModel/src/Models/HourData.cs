/*
 * Time of day in hours and minutes. ToString pads any value below 10 with a leading zero, so 7 and
 * 5 give "07:05".
 */
namespace PWExportModel.Models
{
    public class HourData : DataContract
    {
        public int Hours { get; set; } = 0;

        public int Minutes { get; set; } = 0;

        public override string ToString()
        {
            return $"{ (Hours > 9 ? Hours.ToString() : "0" + Hours.ToString()) }:{ (Minutes > 9 ? Minutes.ToString() : "0" + Minutes.ToString()) }";
        }
    }
}
