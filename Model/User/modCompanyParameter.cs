/*
 * Holds one firm's parameter row as serializable properties with no behaviour of its own; callers
 * read each switch or default by property. NFIRMNUMBER is an int, like modCompany.NFirmNumber and
 * modUsers.FirmNumber, while CLDFIRMNUMBER is a string, so comparing the two needs a conversion.
 */
namespace Model.User
{
    /// <summary>
    /// The switches and defaults of a company (one row per firm).
    /// </summary>
    [System.Serializable]
    public class modCompanyParameter
    {
        public int NFIRMNUMBER { get; set; }
        public int NINTERNETTRNID { get; set; }
        public int NINTERNETINSTID { get; set; }
        public int NDORMANTDAYS { get; set; }
        public int NADVANCEAMOUNT { get; set; }
        public int NTOPMARGIN { get; set; }
        public int NDOSTOPMARGIN { get; set; }
        public int NAMCPOSTINGDATE { get; set; }
        public int NDIGITALPASSWORD { get; set; }
        public int NDEFAULTBILLINGFREQUENCY { get; set; }
        /// <summary>
        /// The reverification amounts are long, not int, so values above int.MaxValue
        /// (2,147,483,647) fit; like every numeric field here, they read 0 when the row leaves them
        /// unset.
        /// </summary>
        public long N801REVERIFICATIONAMOUNT { get; set; }
        public long N904REVERIFICATIONAMOUNT { get; set; }
        public long N906REVERIFICATIONAMOUNT { get; set; }
        public long N907REVERIFICATIONAMOUNT { get; set; }
        public long N908REVERIFICATIONAMOUNT { get; set; }
        public long N925REVERIFICATIONAMOUNT { get; set; }
        public long NSERVICEACCOUNTINGCODE { get; set; }
        /// <summary>
        /// NROUNDOFF is the only floating-point field in the class; as a double it can hold a
        /// fraction such as 0.5, and exact equality checks on it are subject to binary rounding.
        /// </summary>
        public double NROUNDOFF { get; set; }
        public string CLDFIRMNUMBER { get; set; }
        /// <summary>
        /// modUsers has a property with the same name and type; nothing in this class keeps the two
        /// equal.
        /// </summary>
        public string CLDCONNECTIONSTRING { get; set; }
        public string CSERVICEACCOUNTINGDESCRIPTION { get; set; }
        /// <summary>
        /// The switches from here down are strings, not bools, so their allowed values are whatever
        /// the writing code stores. An unset switch is null, not an empty string, so comparisons
        /// must allow for null.
        /// </summary>
        public string CSTONNET { get; set; }
        public string CBILLLDBAL { get; set; }
        public string CPRINTBRFAM { get; set; }
        public string CCHGUNIPLEDGE { get; set; }
        public string CDETAILEDSEARCH { get; set; }
        public string CSHOWZEROOPENING { get; set; }
        public string CUSEDIGITALIMPORT { get; set; }
        public string CDIGICERTIFICATE { get; set; }
        public string CSHOWCLOSING { get; set; }
        public string CSHOWRUNDATE { get; set; }
        public string CHOLIDAYCHECK { get; set; }
        public string CINCLUDESPAN { get; set; }
        public string CEXCLUDEAMC { get; set; }
        public string CCHECKSLIPISSUE { get; set; }
        public string CLDJVINDIVIDUAL { get; set; }
        public string CUSEINSTEXTENTION { get; set; }
        public string CYEARLYFIXEDPRORATA { get; set; }
        public string CFINPOSTINGONBILLDATE { get; set; }
        public string CALLOWMULTILOGIN { get; set; }
        public string CCHECKFREEZE { get; set; }
        public string CALLOWCLIENTDEMATEDIT { get; set; }
        public string CCHECKPLEDGESLIP { get; set; }
        public string CCHECKHOLDNEWAC { get; set; }
        public string CFTPPATH { get; set; }
        public string CFTPUSERID { get; set; }
        public string CFTPPWD { get; set; }
        public string CAUTOGENERATESLIPBOOKNO { get; set; }
        public string CISVERIFYSLIPBOOK { get; set; }
        public string CUSINGCCMSOFTWARE { get; set; }
        public string CYEARLYPRORATACURRENTMONTH { get; set; }
        public string CCHARGEAMCFORCLOSEDCLIENT { get; set; }
        public string CUPDATELDBENEFICIARYSTOCK { get; set; }
        public string CUPDATELDPOASTOCK { get; set; }
        public string CPLEDGESETUPCHGONCONFIRMATION { get; set; }
        public string CISPRINTVOUCHER { get; set; }
        public string CISCOMMONGSTINVOICENUMBER { get; set; }
        public string CINVOICENOPREFIX { get; set; }
        public string CISAUTOSERIES { get; set; }
        public string CEXCLUDEPENDINGAMCPOSTING { get; set; }
        public string CINCLUDEZEROBILLINVOICENO { get; set; }
        public string CIGNOREBSDACHECK { get; set; }
    }
}
