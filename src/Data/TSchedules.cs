/*
 * A booking row: client, date, time slot, status, state and used value; every column but the
 * scheduleID key is nullable, so any of them may be missing.
 */
namespace Data
{
    using System;

    public partial class TSchedules
    {
        public int scheduleID { get; set; }
        public Nullable<int> clientID { get; set; }
        public Nullable<DateTime> scheduleDate { get; set; }
        public Nullable<int> scheduleTimeID { get; set; }
        public Nullable<int> statusID { get; set; }
        public Nullable<int> schStateID { get; set; }
        public Nullable<int> used { get; set; }
        public Nullable<DateTime> dateEnter { get; set; }
    }
}
