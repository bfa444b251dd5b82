/*
 * Defines the bank-change letter. modBankAddressChange pairs old and new values of a client's bank
 * account number, type, name, four address lines, pincode and MICR code with the client's current
 * address, contacts and branch, while BankAddressChangeParam reuses the ReportBase request
 * unchanged. Each OLD/NEW pair is two independent strings and nothing here compares them, so
 * working out which details changed is left to whoever reads a row.
 */
using System;
using Model.MainReports;

namespace Model.MainReports.Letters
{
    /// <summary>
    /// One bank-details change of a client, old and new values, with the client's address.
    /// </summary>
    [Serializable]
    public class modBankAddressChange
    {
        /// <summary>
        /// A row position set by the caller; it stays zero until assigned.
        /// </summary>
        public int INDEX { get; set; }
        public string CCLIENTBOID { get; set; }
        /// <summary>
        /// Only the new client name is carried; this class has no OLD counterpart for it.
        /// </summary>
        public string CCLIENTNAMENEW { get; set; }
        public string CBANKACCOUNTNUMBEROLD { get; set; }
        public string CBANKACCOUNTNUMBERNEW { get; set; }
        public string CBANKACCOUNTTYPEDESCOLD { get; set; }
        public string CBANKACCOUNTTYPEDESCNEW { get; set; }
        public string CBANKNAMEOLD { get; set; }
        public string CBANKNAMENEW { get; set; }
        public string CBANKADDRESS1OLD { get; set; }
        public string CBANKADDRESS1NEW { get; set; }
        public string CBANKADDRESS2OLD { get; set; }
        public string CBANKADDRESS2NEW { get; set; }
        public string CBANKADDRESS3OLD { get; set; }
        public string CBANKADDRESS3NEW { get; set; }
        public string CBANKADDRESS4OLD { get; set; }
        public string CBANKADDRESS4NEW { get; set; }
        public string CBANKPINCODEOLD { get; set; }
        public string CBANKPINCODENEW { get; set; }
        public string CBANKMICRCODEOLD { get; set; }
        public string CBANKMICRCODENEW { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
        public string CCLIENTFAXNO { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CEMAILADDRESS { get; set; }
    }

    /// <summary>
    /// The bank-change letter request: changes made FromDate to ToDate in the client and branch
    /// range.
    /// </summary>
    [Serializable]
    public class BankAddressChangeParam : ReportBase
    {
    }
}
