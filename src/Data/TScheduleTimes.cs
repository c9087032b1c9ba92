/*
 * A time slot with Arabic and English labels and a nullable visitCount.
 */
namespace Data
{
    using System;

    public partial class TScheduleTimes
    {
        public int scheduleTimeID { get; set; }
        public string scheduleTimeAr { get; set; }
        public string scheduleTimeEn { get; set; }
        public Nullable<int> visitCount { get; set; }
    }
}
