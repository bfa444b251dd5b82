/*
 * Carries one ISIN with its company name plus a branch and family code.
 */
using System;

namespace Model.MainReports.IsinWiseDetails
{
    [Serializable]
    public class modIsinForTransaction
    {
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
    }
}
