using System;

namespace Model.MISReports
{
    /// <summary>
    /// Bills dated DFROMDATE to DTODATE.
    /// </summary>
    [Serializable]
    public class TransactionBreakupParam
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
    }

    /// <summary>
    /// A fee-code line of the breakup, a client line of its zoom, and (CBOID, NBILLNUMBER) the
    /// bill asked for the client-wise bill summary.
    /// </summary>
    [Serializable]
    public class modTransactionBreakup
    {
        public string CFEESDESCRIPTION { get; set; }
        public double NVOLUME { get; set; }
        public double NDPCHARGES { get; set; }
        public double NNSDLCAHRGES { get; set; }
        public double NGAINLOSS { get; set; }
        public double NFEESCODE { get; set; }
        public string CBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public long NBILLNUMBER { get; set; }
        public string COTHERCHARGEDESC { get; set; }
    }

    [Serializable]
    public class modClientWiseBillSummary
    {
        public DateTime DDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CSCRIPNAME { get; set; }
        public string CCHARGENAME { get; set; }
        public string CDRCR { get; set; }
        public double NQUANTITY { get; set; }
        public double NVALUE { get; set; }
        public double NCHARGES { get; set; }
        public double NNSDLCHARGES { get; set; }
    }
}
