using System;

namespace Model.MainReports
{
    /// <summary>
    /// A holding statement request: FromDate is the holding date, ToDate the closing-rate date.
    /// </summary>
    [Serializable]
    public class HoldingReportParam : ReportBase
    {
        public bool NoHolding { get; set; }
        public bool IsListFill { get; set; }
        public bool IsShowValue { get; set; }
        public string ClientID { get; set; }
    }

    /// <summary>
    /// A transaction statement request for the period FromDate to ToDate.
    /// </summary>
    [Serializable]
    public class TransactionReportParam : ReportBase
    {
        public bool IsNSDLFormat { get; set; }
    }

    /// <summary>
    /// One date of a date list (holding, closing, transaction, bill... dates).
    /// </summary>
    [Serializable]
    public class modFromToDate
    {
        public DateTime Date { get; set; }
    }

    /// <summary>
    /// A client of a report: pick-list fields and the statement heading.
    /// </summary>
    [Serializable]
    public class modReportClients
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CFAMILYNAME { get; set; }
        public string CCUSTOMERSTATUS { get; set; }
        public string CUSTOMERSUBSTATUS { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public string CSECONDHOLDERNAME { get; set; }
        public string CTHIRDHOLDERNAME { get; set; }
        public string CCUSTOMERCATEGORY { get; set; }
        public string CEMAILADDRESS { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public string CPANCARD { get; set; }
        public double NBAL { get; set; }
        public string CNOMINEENAME { get; set; }
        public string CGUARDIANNAME { get; set; }
        public string C2ndNOMINEENAME { get; set; }
        public string C2ndGUARDIANNAME { get; set; }
        public string C3rdNOMINEENAME { get; set; }
        public string C3rdGUARDIANNAME { get; set; }
    }

    /// <summary>
    /// A client's ledger balance beside the holding statement.
    /// </summary>
    [Serializable]
    public class modHoldingLadger
    {
        public string CACCOUNTCODE { get; set; }
        public double BAL { get; set; }
    }

    /// <summary>
    /// One holding line of a client (screen and statement), with the client's heading details.
    /// </summary>
    [Serializable]
    public class modClientwiseHoldingDetails
    {
        public int INDEX { get; set; }
        public int NFIRMNUMBER { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CFAMILYNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CCUSTOMERSTATUS { get; set; }
        public string CUSTOMERSUBSTATUS { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public string CSECONDHOLDERNAME { get; set; }
        public string CTHIRDHOLDERNAME { get; set; }
        public string CCUSTOMERCATEGORY { get; set; }
        public string CEMAILADDRESS { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public DateTime? DDATEOFBIRTH { get; set; }
        public string CITPANNUMBER { get; set; }
        public string CCLIENTMOBILENO { get; set; }
        public string CNOMINEENAME { get; set; }
        public string CGUARDIANNAME { get; set; }
        public string C2ndNOMINEENAME { get; set; }
        public string C2ndGUARDIANNAME { get; set; }
        public string C3rdNOMINEENAME { get; set; }
        public string C3rdGUARDIANNAME { get; set; }
        public int NBENACCOUNTTYPE { get; set; }
        public string CISINCODE { get; set; }
        public string ISIN { get; set; }
        public string HOLDINGDES { get; set; }
        public double QTY { get; set; }
        public double RATE { get; set; }
        public double VALUE { get; set; }
        public double BAL { get; set; }
    }

    /// <summary>
    /// The note text printed under a statement.
    /// </summary>
    [Serializable]
    public class ReportNotes
    {
        public string NOTES { get; set; }
    }

    /// <summary>
    /// An ad-hoc holding query: the holding date (the last one when not given) and, where given,
    /// one client, one ISIN and one branch.
    /// </summary>
    [Serializable]
    public class modGlobalHolding
    {
        public DateTime? DHOLDINGDATE { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CISINCODE { get; set; }
        public string CBRANCHCODE { get; set; }
    }
}
