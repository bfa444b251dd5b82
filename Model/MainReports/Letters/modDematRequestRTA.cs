/*
 * Declares the parameter and row shapes of the covering letter to the registrar for demat
 * requests. DematRequestRTAParam adds one flag to ReportBase. modDematRequestRTA is a wide flat
 * row combining the registrar's address and contact, the request and certificate counts, up to
 * three holders with PAN, and the client's address, phone, email and bank details. Nothing here
 * computes or checks a value.
 */
using System;
using Model.MainReports;

namespace Model.MainReports.Letters
{
    /// <summary>
    /// Covering letter to the registrar for the demat requests verified (dispatched) in the
    /// period of the client and branch range; PRINTCLIENTACCOUNT adds each client's account
    /// opening sheet.
    /// </summary>
    [Serializable]
    public class DematRequestRTAParam : ReportBase
    {
        /// <summary>
        /// Defaults to false, so the account opening sheet is left out unless the caller sets it.
        /// </summary>
        public bool PRINTCLIENTACCOUNT { get; set; }
    }

    [Serializable]
    public class modDematRequestRTA
    {
        /// <summary>
        /// ROWINDEX is a long kept separately from the int INDEX. Neither is set here, and the two
        /// are not tied to each other.
        /// </summary>
        public long ROWINDEX { get; set; }
        public int INDEX { get; set; }
        public string CRTACODE { get; set; }
        public string CCONTACTPERSON { get; set; }
        public string CRTANAME { get; set; }
        public string CADDRESS1 { get; set; }
        public string CADDRESS2 { get; set; }
        public string CADDRESS3 { get; set; }
        public string CCITY { get; set; }
        public string CPINCODE { get; set; }
        public string CSTATE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string CDRFNUMBER { get; set; }
        public int NTOTALQUANTITY { get; set; }
        public int NNOOFCERTIFICATES { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        /// <summary>
        /// CDRFNUMBER1 is a string here, while modRematRequestRTA keeps DRFNUMBER1 as a DateTime.
        /// </summary>
        public string CDRFNUMBER1 { get; set; }
        public string CSECONDHOLDERNAME { get; set; }
        public string CTHIRDHOLDERNAME { get; set; }
        public string REFNO { get; set; }
        public string CINTERNALDOCUMENTID { get; set; }
        public string CADDRESS { get; set; }
        public string CDESIGNATION { get; set; }
        public string CTYPE { get; set; }
        public string CSUBTYPE { get; set; }
        public string CFIRSTHOLDERNAME { get; set; }
        public string CFIRSTHOLDERPAN { get; set; }
        public string CSECONDHOLDERPAN { get; set; }
        public string CTHIRDHOLDERPAN { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        /// <summary>
        /// CCLIENTADDRESS is independent of CCLIENTADDRESS1 to CCLIENTADDRESS4; nothing here builds
        /// it from them.
        /// </summary>
        public string CCLIENTADDRESS { get; set; }
        public string CCLIENTPHONENO { get; set; }
        public string CCLIENTEMAIL { get; set; }
        public string CBANKNAME { get; set; }
        public string CACCOUNTNO { get; set; }
        public string CIFSC { get; set; }
        public string CMICR { get; set; }
        /// <summary>
        /// DDRNDate and DDATEOFBIRTH are non-nullable, so an unset value reads DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime DDRNDate { get; set; }
        public string CITPANNUMBER { get; set; }
        public DateTime DDATEOFBIRTH { get; set; }
    }
}
