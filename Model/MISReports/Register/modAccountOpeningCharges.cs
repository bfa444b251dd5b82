using System;

namespace Model.MISReports.Register
{
    /// <summary>
    /// Criteria of the account-opening charges register: clients whose account was opened from
    /// DFROMDATE to DTODATE.
    /// </summary>
    [Serializable]
    public class modAccountOpeningChargesParam
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
    }

    [Serializable]
    public class modAccountOpeningCharges
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public DateTime DTRANSACTIONDATE { get; set; }
        public int NRATEAPPLIED { get; set; }
        public string CDESCRIPTION { get; set; }
    }
}
