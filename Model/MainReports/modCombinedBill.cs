using System;
using Model.Settings;

namespace Model.MainReports
{
    /// <summary>
    /// Combined bill request: the output form (Email shapes the particulars for a mail body).
    /// </summary>
    [Serializable]
    public class modCombinedBillParam
    {
        public ReportType ReportType { get; set; }
    }

    /// <summary>
    /// A fee line of a client's bill, with the opening balance and the bill's total.
    /// </summary>
    [Serializable]
    public class modCombinedBillDetails
    {
        public double NOPENINGBALANCE { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CFEESDESCRIPTION { get; set; }
        public double NTOTAL { get; set; }
        public string CGSTNUMBER { get; set; }
        public string CPLACEOFSERVICE { get; set; }
        public double NCURRENTTOTAL { get; set; }
    }

    /// <summary>
    /// A holding or transaction line of the combined bill with its charges.
    /// </summary>
    [Serializable]
    public class modCombinedBillTrans
    {
        public string CCLIENTBOID { get; set; }
        public string CISIN { get; set; }
        public string CPARTICULARS { get; set; }
        public long NTRANSNO { get; set; }
        public DateTime? DTRANDATE { get; set; }
        public double NFREE { get; set; }
        public double NDEMAT { get; set; }
        public double NREMAT { get; set; }
        public double NPLEDGE { get; set; }
        public double NTAXSAV { get; set; }
        public double NCLRATE { get; set; }
        public double NCHARGES { get; set; }
        public double NOTHERCHARGER { get; set; }
        public double NTRANTOTAL { get; set; }
    }

    /// <summary>
    /// A ledger line of the combined bill with the ledger balance and the net amount due.
    /// </summary>
    [Serializable]
    public class modCombinedBillFinancial
    {
        public string CCLIENTBOID { get; set; }
        public string DLEDGERDATE { get; set; }
        public string CLEDGERNARRATION { get; set; }
        public string CLEDGERDEBITCREDIT { get; set; }
        public double NLEDGERDEBITAMT { get; set; }
        public double NLEDGERCREDITAMT { get; set; }
        public double NNETDUEAMOUNT { get; set; }
        public double NFINBALANCE { get; set; }
    }
}
