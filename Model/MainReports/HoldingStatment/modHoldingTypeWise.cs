/*
 * Carries one client holding of an ISIN under a holding type, alongside the client's status,
 * sub-status, category, branch, family and group codes.
 */
using System;

namespace Model.MainReports.HoldingStatment
{
    [Serializable]
    public class modHoldingTypeWise
    {
        public string CBOID { get; set; }
        public string CBONAME { get; set; }
        public string CHOLDINGTYPEDESC { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        /// <summary>
        /// Quantity, rate and amount are strings here, so they keep whatever text was set and must
        /// be parsed before any sum or comparison by value.
        /// </summary>
        public string CHOLDINGQTY { get; set; }
        public string CHOLDINGRATE { get; set; }
        public string CHOLDINGAMT { get; set; }
        public string CSTATUS { get; set; }
        public string CSUBSTATUS { get; set; }
        public string CCLIENTSTATUS { get; set; }
        public string CCLIENTCATEGORY { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public string CGROUPCODE { get; set; }
    }
}
