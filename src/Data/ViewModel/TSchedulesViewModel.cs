/*
 * A booking card: its own ids, used and statusID, plus the client, day, time and state names that
 * GetCard joins in, each null when no row matched.
 */
namespace Data.ViewModel
{
    using System;

    public partial class TSchedulesViewModel
    {
        public int scheduleID { get; set; }
        public Nullable<int> clientID { get; set; }
        public string client_name { get; set; }
        public Nullable<DateTime> scheduleDate { get; set; }
        public string scheduleDayAr { get; set; }
        public string scheduleDayEn { get; set; }
        public string scheduleTimeAr { get; set; }
        public string scheduleTimeEn { get; set; }
        public string schStateAr { get; set; }
        public string schStateEn { get; set; }
        public Nullable<int> used { get; set; }
        public Nullable<int> statusID { get; set; }
    }
}
