/*
 * NomineeChangeParam takes all of its criteria from ReportBase and adds no members.
 * modNomineeChange is one serializable row of a letter: each nominee field appears twice, as an
 * OLD and a NEW value, followed by who made the change, when, and the client's name and contact
 * details.
 */
using System;
using Model.MainReports;

namespace Model
{
    /// <summary>
    /// Nominee-change letter: the modification period and the client and branch range.
    /// </summary>
    [Serializable]
    public class NomineeChangeParam : ReportBase
    {
    }

    /// <summary>
    /// One nominee change of a client: old and new nominee fields, with the client's address.
    /// </summary>
    [Serializable]
    public class modNomineeChange
    {
        /// <summary>
        /// Position of the row within the result.
        /// </summary>
        public int INDEX { get; set; }
        public int NFIRMNUMBER { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CCLIENTBOID { get; set; }
        /// <summary>
        /// From here, each nominee field comes in an OLD and NEW pair, so the letter can print the
        /// value before and after the change side by side.
        /// </summary>
        public string CNOMINEEMINOROLD { get; set; }
        public string CNOMINEEMINORNEW { get; set; }
        /// <summary>
        /// Both birth dates are nullable, so either may be empty when that side has no date.
        /// </summary>
        public DateTime? DNOMINEEMINORDOBOLD { get; set; }
        public DateTime? DNOMINEEMINORDOBNEW { get; set; }
        public string CNOMINEENAMEOLD { get; set; }
        public string CNOMINEENAMENEW { get; set; }
        public string CNOMINEEADDRESS1OLD { get; set; }
        public string CNOMINEEADDRESS1NEW { get; set; }
        public string CNOMINEEADDRESS2OLD { get; set; }
        public string CNOMINEEADDRESS2NEW { get; set; }
        public string CNOMINEEADDRESS3OLD { get; set; }
        public string CNOMINEEADDRESS3NEW { get; set; }
        public string CNOMINEEADDRESS4OLD { get; set; }
        public string CNOMINEEADDRESS4NEW { get; set; }
        /// <summary>
        /// The pincodes are strings here, unlike the int pincode elsewhere, so leading zeros are
        /// kept.
        /// </summary>
        public string CNOMINEEPINCODEOLD { get; set; }
        public string CNOMINEEPINCODENEW { get; set; }
        /// <summary>
        /// Who made the change and when; the date is nullable and may be empty.
        /// </summary>
        public string CMODIFIEDBY { get; set; }
        public DateTime? DMODIFIEDDATE { get; set; }
        /// <summary>
        /// The client's name, address, phone, fax, pincode and e-mail, for addressing the letter.
        /// </summary>
        public string CCLIENTNAME { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
        public string CCLIENTFAXNO { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CEMAILADDRESS { get; set; }
    }
}
