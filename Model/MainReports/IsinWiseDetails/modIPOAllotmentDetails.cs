/*
 * Carries one allottee of an IPO ISIN: client, transaction date and number, allotted quantity, and
 * branch. The ISIN itself travels on the request, not on this row.
 */
using System;

namespace Model.MainReports.IsinWiseDetails
{
    [Serializable]
    public class modIPOAllotmentDetails
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public DateTime DTRANSACTIONDATE { get; set; }
        public long NNSDLDPMTRANSACTIONNO { get; set; }
        public double NQUANTITY { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CLDCODE { get; set; }
    }
}
