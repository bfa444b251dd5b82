/*
 * Carries one transaction of a client in an ISIN: its number, description and type, credit and
 * debit quantities, a closing balance, and branch and family names and codes.
 */
using System;

namespace Model.MainReports.IsinWiseDetails
{
    [Serializable]
    public class modIsinWiseTransaction
    {
        public int NTRANSACTIONTYPE { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public DateTime DTRANSACTIONDATE { get; set; }
        public long NNSDLDPMTRANSACTIONNO { get; set; }
        public string CNSDLDESCRIPTION { get; set; }
        /// <summary>
        /// Credit and debit sit in separate fields; nothing here derives NCLOSINGBAL from them, so
        /// it holds whatever value was set.
        /// </summary>
        public double NCREDITQTY { get; set; }
        public double NDEBITQTY { get; set; }
        public double NCLOSINGBAL { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CFAMILYNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string CTRANTYPEDESCRIPTION { get; set; }
        public string CLDCLIENTCODE { get; set; }
    }
}
