/*
 * A schedule date with its day name in Arabic and English.
 */
namespace Data
{
    using System;

    public partial class TScheduleDates
    {
        public int dateID { get; set; }
        public Nullable<DateTime> scheduleDate { get; set; }
        public string scheduleDayAr { get; set; }
        public string scheduleDayEn { get; set; }
    }
}
