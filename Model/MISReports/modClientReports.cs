using System;

namespace Model.MISReports
{
    /// <summary>
    /// Criteria of the accounts opened and closed from DFROMDATE to DTODATE: per branch, or
    /// (IsZoomed) the accounts of CBRANCHCODE (blank: all).
    /// </summary>
    [Serializable]
    public class ClientOpenCloseParam
    {
        public bool IsZoomed { get; set; }
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
        public string CBRANCHCODE { get; set; }
    }

    [Serializable]
    public class modClientOpenClose
    {
        public string cBoid { get; set; }
        public string cClientName { get; set; }
        public string cBranchCode { get; set; }
        public string cBranchName { get; set; }
        public double? nBegining { get; set; }
        public double? nOpen { get; set; }
        public double? nClose { get; set; }
        public double? nAsOn { get; set; }
        public DateTime? dOpenDate { get; set; }
        public DateTime? dCloseDate { get; set; }
        public string cFeesCode { get; set; }
    }

    /// <summary>
    /// A client sharing a mobile number (CMOBILENO, the e-mail in the e-mail check) or PAN with
    /// another account; as criteria CBRANCHCODE limits the accounts to a branch (blank: all).
    /// </summary>
    [Serializable]
    public class modClientDuplicationValues
    {
        public string CMOBILENO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CITPANNUMBER { get; set; }
        public DateTime? DACCOUNTOPENINGDATE { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public string CDPSTATUSDESC { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CGROUPCODE { get; set; }
        public string CHOLDER { get; set; }
        public string CCUSTOMERSTATUS { get; set; }
        public string CCUSTOMERSUBSTATUS { get; set; }
    }

    [Serializable]
    public class modExportInstructionSummary
    {
        public long NBATCHNO { get; set; }
        public string CINSTTYPENAME { get; set; }
        public long NNOOFRECORDS { get; set; }
        public string CUSERNAME { get; set; }
        public DateTime DIMPEXPDATE { get; set; }
        public string CSTATUS { get; set; }
    }

    /// <summary>
    /// Criteria of the file import/export log: runs from DFROMDATE to DTODATE.
    /// </summary>
    [Serializable]
    public class modFileImportExportReport
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
    }

    [Serializable]
    public class modFileImportExport
    {
        public DateTime DIMPEXPDATE { get; set; }
        public string CIMPEXPFILES { get; set; }
        public string CFILENAME { get; set; }
        public string CSTATUS { get; set; }
        public string CFILEDATETINE { get; set; }
        public string CUSERNAME { get; set; }
        public string CTIMPEXPSTARTTIME { get; set; }
        public string CTIMPEXPENDTIME { get; set; }
        public int NNOOFRECORDS { get; set; }
        public string CSUCCESSFAILURESTATUS { get; set; }
    }
}
