/*
 * A membership row that carries the client's name alongside client_id; VClientMembershipRepository
 * filters it by client_id and orders it by start date.
 */
namespace Data
{
    using System;

    public partial class VClientMembership
    {
        public int membership_s { get; set; }
        public Nullable<int> client_id { get; set; }
        public string client_name { get; set; }
        public Nullable<DateTime> membership_date_start { get; set; }
        public Nullable<DateTime> membership_date_end { get; set; }
        public Nullable<bool> membership_finshed { get; set; }
        public string membership_note { get; set; }
    }
}
