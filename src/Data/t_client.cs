/*
 * A client row keyed by client_s; Login compares username and password with these columns as
 * stored, and Update saves every column as sent.
 */
namespace Data
{
    using System;

    public partial class t_client
    {
        public int client_s { get; set; }
        public Nullable<int> client_c { get; set; }
        public string client_name { get; set; }
        public string client_email { get; set; }
        public string client_phone1 { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public Nullable<int> statusID { get; set; }
    }
}
