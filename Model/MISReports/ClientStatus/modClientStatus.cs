using System;

namespace Model.MISReports.ClientStatus
{
    /// <summary>
    /// Criteria of the opened (ReportName ClientAccountOpenDetails) or closed (any other) account
    /// details: accounts opened or closed from DFROMDATE to DTODATE.
    /// </summary>
    [Serializable]
    public class ClientAcOpenDetilsParam
    {
        public Model.Settings.ReportName ReportName { get; set; }
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
    }

    [Serializable]
    public class modClientAcOpenDetails
    {
        public string CCLIENTBOID { get; set; }
        public string CDPINTERNALREFERENCENO { get; set; }
        public string CCLIENTNAME { get; set; }
        public DateTime DACCOUNTOPENINGDATE { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CFAMILYNAME { get; set; }
        public string CCUSTOMERSTATUS { get; set; }
        public string CUSTOMERSUBSTATUS { get; set; }
        public string CITPANNUMBER { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public string CEMAILADDRESS { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public string CFEESMAINCODE { get; set; }
    }

    [Serializable]
    public class modClientFeesCodeErrorDetails
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CFEESMAINCODE { get; set; }
        public DateTime? DFROMDATE { get; set; }
        public DateTime? DTODATE { get; set; }
    }

    /// <summary>
    /// Criteria of the dormant accounts: open accounts with no transaction from DFROMDATE to
    /// DTODATE.
    /// </summary>
    [Serializable]
    public class DormantAccountParam
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
    }

    [Serializable]
    public class modDormantAccount
    {
        public string cBoid { get; set; }
        public string cClientName { get; set; }
        public DateTime dAccountOpenDate { get; set; }
        public string cStatus { get; set; }
        public string cBranchName { get; set; }
        public string cFamilyName { get; set; }
        public double nHoldingValue { get; set; }
    }

    /// <summary>
    /// Criteria (cHolder "First Holder", "Second Holder" or "Third Holder", cFileName of the file
    /// written; cPANNo for the zoom) and rows of the accounts per PAN.
    /// </summary>
    [Serializable]
    public class modClientAccountStatus
    {
        public string cBoid { get; set; }
        public string cClientName { get; set; }
        public string cPANNo { get; set; }
        public int nTotalAccounts { get; set; }
        public string cHolder { get; set; }
        public string cFileName { get; set; }
    }

    [Serializable]
    public class modClientBillingFrequency
    {
        public int NBILLFREQUENCY { get; set; }
        public string CBILLINGDESCRIPTION { get; set; }
        public int NCOUNT { get; set; }
    }
}
