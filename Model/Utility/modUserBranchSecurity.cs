/*
 * Three serializable types for branch logins. modUserBranchSecurity holds a user's login settings
 * in a firm, financial year and branch, and the machine the login is bound to. modBranchUser
 * carries only an operator name. modBranchDetail lists a branch with its PERMIT value.
 */
using System;

namespace Model.Utility
{
    /// <summary>
    /// A user's branch login settings and the machine the login is bound to.
    /// </summary>
    [Serializable]
    public class modUserBranchSecurity
    {
        /// <summary>
        /// These four fields together scope the row to one firm, financial year, operator and
        /// branch.
        /// </summary>
        public int NFIRMNUMBER { get; set; }
        public string CFINANCIALYEAR { get; set; }
        public string COPERATOR { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CALLOWDPLOGIN { get; set; }
        public string CIPCHECK { get; set; }
        public string CIPADDRESS { get; set; }
        public string CACCOUNTCODEPREFIX { get; set; }
        public string CFILEEXTENSION { get; set; }
        /// <summary>
        /// Nullable, unlike the other int fields, so it can be left unset instead of reading 0.
        /// </summary>
        public int? NSUBHO { get; set; }
        public string CSHOWSIGNATURE { get; set; }
        /// <summary>
        /// From here on, the fields describe the bound machine: its network identity, hardware,
        /// operating system, BIOS and mainboard.
        /// </summary>
        public string CCOMPUTERNAME { get; set; }
        public string CDNSSERVERIPADDRESS { get; set; }
        public string CMACADDRESS { get; set; }
        public string CVPNLOGIN { get; set; }
        public string CLOGINCREATEDBY { get; set; }
        /// <summary>
        /// The numeric machine fields are plain ints, so any that are not filled in read 0.
        /// </summary>
        public int NPROCESSID { get; set; }
        public string CFLOPPYDRIVENO { get; set; }
        public int NPROCESSORSPEED { get; set; }
        public string CNETWORKCARDDESCRIPTION { get; set; }
        public int NLARGEDISKSPACE { get; set; }
        public int NMEMORYSIZE { get; set; }
        public int NOSTYPE { get; set; }
        public int NOSVERSION { get; set; }
        public int NOSBUILD { get; set; }
        public int NDRIVECAPACITY { get; set; }
        public int NLOGICALDRIVECAPACITY { get; set; }
        public int NCDROMPRESENT { get; set; }
        public string CBIOSVERSION { get; set; }
        public string CBIOSVENDOR { get; set; }
        /// <summary>
        /// Not nullable, so an unset BIOS date reads DateTime.MinValue.
        /// </summary>
        public DateTime DBIOSDATE { get; set; }
        public string CMOTHERBOARDMANUFACTURER { get; set; }
        public string CMAINBOARDNAME { get; set; }
        public string CMAINBOARDVERSION { get; set; }
        public string CMAINBOARDSERIALNO { get; set; }
    }

    [Serializable]
    public class modBranchUser
    {
        public string COPERATOR { get; set; }
    }

    /// <summary>
    /// A branch, with PERMIT (CALLOWDPLOGIN) where it is one assigned to a user.
    /// </summary>
    [Serializable]
    public class modBranchDetail
    {
        public string CBRANCHCODE { get; set; }
        public string CBRANCHNAME { get; set; }
        /// <summary>
        /// Holds the CALLOWDPLOGIN value for a branch assigned to the user.
        /// </summary>
        public string PERMIT { get; set; }
    }
}
