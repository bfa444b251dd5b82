/*
 * Carries one holding line: an ISIN with its account type and holding description, plus free
 * balance, closing rate and value as non-nullable doubles that read zero when never set.
 */
using System;

namespace Model.MainReports.HoldingStatment
{
    [Serializable]
    public class modHoldingStatement
    {
        public int NBENACCOUNTTYPE { get; set; }
        public string CHOLDINGDES { get; set; }
        public double NFREEBALANCE { get; set; }
        public double NCLOSINGRATE { get; set; }
        public double NHOLDINGVALUE { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
    }
}
