/*
 * Carries one client's holding of an ISIN, with free balance, closing rate and value, plus mobile,
 * email, branch and family codes.
 */
using System;

namespace Model.MainReports.IsinWiseDetails
{
    [Serializable]
    public class modIsinWiseHolding
    {
        /// <summary>
        /// A row number supplied by whoever fills the list; the class never assigns it.
        /// </summary>
        public int NINDEX { get; set; }
        public int NBENACCOUNTTYPE { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CHOLDINGDES { get; set; }
        public double NFREEBALANCE { get; set; }
        public double NCLOSINGRATE { get; set; }
        public double NHOLDINGVALUE { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public string CCLIENTMOBILENO { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CEMAILADDRESS { get; set; }
    }
}
