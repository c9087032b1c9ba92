/*
 * A schedule date as the API lists it, without its dateID key.
 */
namespace Data.ViewModel
{
    using System;

    public partial class TScheduleDatesViewModel
    {
        public Nullable<DateTime> scheduleDate { get; set; }
        public string scheduleDayAr { get; set; }
        public string scheduleDayEn { get; set; }
    }
}
