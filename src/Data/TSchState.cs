/*
 * A schedule state with its Arabic and English names.
 */
namespace Data
{
    using System;

    public partial class TSchState
    {
        public int schStateID { get; set; }
        public string schStateAr { get; set; }
        public string schStateEn { get; set; }
    }
}
