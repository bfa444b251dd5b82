/*
 * Serializable preferences of one user in one firm: sort orders, download and export folders, SMS
 * sender settings and display and save flags, all with their values held as plain ints and
 * strings.
 */
using System;

namespace Model.Utility
{
    /// <summary>
    /// The preferences of the logged-in user in a company.
    /// </summary>
    [Serializable]
    public class modProfileSetup
    {
        /// <summary>
        /// NFIRMNUMBER and CUSERID together say whose preferences these are.
        /// </summary>
        public int NFIRMNUMBER { get; set; }
        public string CUSERID { get; set; }
        public int NMASTERSORTING { get; set; }
        public int NREPORTSORTING { get; set; }
        public string CDOWNLOADDIRECTORY { get; set; }
        public int NSMSPROVIDER { get; set; }
        public string CSMSUSER { get; set; }
        public string CSMSPASSWORD { get; set; }
        public string CSMSFROM { get; set; }
        public string CSHOWINSTDET { get; set; }
        public string CAUTOSAVE { get; set; }
        public string CEXPORTDIRECTORY { get; set; }
    }
}
