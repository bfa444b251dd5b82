/*
 * Carries one company and financial-year row as plain serializable data with no logic, so every
 * rule on its values lies with the code that fills and reads it.
 */
using System;

namespace Model.User
{
    /// <summary>
    /// A company and financial year to open, with its licence and logo.
    /// </summary>
    [Serializable]
    public class modCompany
    {
        public string CDPID { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string CFinancialYear { get; set; }
        public int NFirmNumber { get; set; }
        /// <summary>
        /// StartDate, EndDate and SystemDate are not nullable, so a row that never sets them holds
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime SystemDate { get; set; }
        /// <summary>
        /// The licence and the logo are raw byte arrays and stay null until assigned.
        /// </summary>
        public byte[] PCOMPANYLICENCE { get; set; }
        public byte[] PCOMPANYLOGO { get; set; }
        public string CADDRESS1 { get; set; }
        public string CADDRESS2 { get; set; }
        public string CADDRESS3 { get; set; }
        public string CSTATE { get; set; }
        public string CCITY { get; set; }
        public string CPIN { get; set; }
        public string CCIN { get; set; }
        public string CTELEPHONE { get; set; }
        public string CFAX { get; set; }
        public string CEMAIL { get; set; }
        public string CSEBINUMBER { get; set; }
        public string CPANNUMBER { get; set; }
        public string CSTREGNUMBER { get; set; }
        /// <summary>
        /// Unlike the three dates above, DSTREGDATE is nullable and stays null when no registration
        /// date is set.
        /// </summary>
        public DateTime? DSTREGDATE { get; set; }
        public string CONTACT { get; set; }
        public string FILECONTACT { get; set; }
    }
}
