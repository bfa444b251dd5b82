using System;

namespace Model.MainReports.Letters
{
    /// <summary>
    /// Dormant-account letter: accounts with no transaction between FromDate and ToDate in the
    /// client and branch range.
    /// </summary>
    [Serializable]
    public class DormantLetterParam : ReportBase
    {
    }

    /// <summary>
    /// One dormant account with the value of its holding.
    /// </summary>
    [Serializable]
    public class modDormantLetter
    {
        public int INDEX { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CFAMILYNAME { get; set; }
        public int NVALUE { get; set; }
        public DateTime? DOPENDATE { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
    }
}
