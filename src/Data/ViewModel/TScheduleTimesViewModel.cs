/*
 * A time slot as the API lists it, leaving out visitCount.
 */
namespace Data.ViewModel
{
    using System;

    public partial class TScheduleTimesViewModel
    {
        public int scheduleTimeID { get; set; }
        public string scheduleTimeAr { get; set; }
        public string scheduleTimeEn { get; set; }
    }
}
