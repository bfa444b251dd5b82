/*
 * Records which KYC documents one holder of a client gave, and their details. Each document type
 * has a string given flag and, separately, its number, nullable issue, expiry and received dates
 * and, for some types, an address block. CCLIENTBOID with CDPINTERNALREFERENCENO and CHOLDERFLAG
 * place the row. Nothing here ties a given flag to its detail fields, so details may be filled or
 * null whatever the flag says.
 */
using System;

namespace Model.Masters.SetupAccounts.BoAccounts
{
    /// <summary>
    /// KYC documents received from one holder of a client.
    /// </summary>
    [Serializable]
    public class modDocumentReceived
    {
        public string CCLIENTBOID { get; set; }
        public string CDPINTERNALREFERENCENO { get; set; }
        /// <summary>
        /// The six given flags cover PAN, passport, driving licence, voter id, MAPIN card and
        /// signature, in that order. They are plain strings, and the class enforces no values for
        /// them.
        /// </summary>
        public string CPANNUMBERGIVEN { get; set; }
        public string CPASSPORTGIVEN { get; set; }
        public string CDRIVINGLICENCEGIVEN { get; set; }
        public string CVOTERSIDGIVEN { get; set; }
        public string CMAPINCARDGIVEN { get; set; }
        public string CSIGNATUREGIVEN { get; set; }
        /// <summary>
        /// The PAN number and its received date live here, apart from CPANNUMBERGIVEN, which only
        /// holds the flag.
        /// </summary>
        public string CPANCARDNUMBER { get; set; }
        public DateTime? DPANCARDRECDATE { get; set; }
        public string CPASSPORTNUMBER { get; set; }
        public DateTime? DPASSPORTISSUEDATE { get; set; }
        public DateTime? DPASSPORTEXPIRYDATE { get; set; }
        public string CPASSPORTADDRESS1 { get; set; }
        public string CPASSPORTADDRESS2 { get; set; }
        public string CPASSPORTADDRESS3 { get; set; }
        public string CPASSPORTCITY { get; set; }
        public string CPASSPORTSTATE { get; set; }
        public string CPASSPORTCOUNTRY { get; set; }
        /// <summary>
        /// The passport pin code is named CPASSPINCODE, so binding by property name must use that
        /// exact spelling.
        /// </summary>
        public string CPASSPINCODE { get; set; }
        public string CPASSPORTTELNUMBER { get; set; }
        public string CPASSPORTFAXNUMBER { get; set; }
        public string CPASSPORTEMAIL { get; set; }
        public DateTime? DPASSPORTRECDATE { get; set; }
        /// <summary>
        /// The driving licence block matches the passport block: number, issue and expiry dates,
        /// three address lines, city, state, country, pin, telephone, fax, email and received date.
        /// </summary>
        public string CDRIVINGLICENCENUMBER { get; set; }
        public DateTime? DDRIVINGLICENCEIDATE { get; set; }
        public DateTime? DDRIVINGLICENCEEXPDATE { get; set; }
        public string CDRIVINGLICENCEADDRESS1 { get; set; }
        public string CDRIVINGLICENCEADDRESS2 { get; set; }
        public string CDRIVINGLICENCEADDRESS3 { get; set; }
        public string CDRIVINGLICENCECITY { get; set; }
        public string CDRIVINGLICENCESTATE { get; set; }
        public string CDRIVINGLICENCECOUNTRY { get; set; }
        public string CDRIVINGLICENCEPINCODE { get; set; }
        public string CDRIVINGLICENCETELNUMBER { get; set; }
        public string CDRIVINGLICENCEFAXNUMBER { get; set; }
        public string CDRIVINGLICENCEEMAIL { get; set; }
        public DateTime? DDRIVINGLICENCERECDATE { get; set; }
        /// <summary>
        /// The voter id block has no country, fax or email fields, unlike the passport and driving
        /// licence blocks.
        /// </summary>
        public string CVOTERIDCARDNUMBER { get; set; }
        public DateTime? DVOTERIDCARDIDATE { get; set; }
        public DateTime? DVOTERIDCARDEXPDATE { get; set; }
        public string CVOTERIDCARDADDRESS1 { get; set; }
        public string CVOTERIDCARDADDRESS2 { get; set; }
        public string CVOTERIDCARDADDRESS3 { get; set; }
        public string CVOTERIDCARDCITY { get; set; }
        public string CVOTERIDCARDSTATE { get; set; }
        public string CVOTERIDCARDPINCODE { get; set; }
        public string CVOTERIDCARDTELNUMBER { get; set; }
        public DateTime? DVOTERIDCARDRECDATE { get; set; }
        /// <summary>
        /// The MAPIN card carries only a number and received date, and the signature below only a
        /// received date.
        /// </summary>
        public string CMAPINCARDNUMBER { get; set; }
        public DateTime? DMAPINCARDRECDATE { get; set; }
        public DateTime? DSIGRECDATE { get; set; }
        public string CREMARKS { get; set; }
        /// <summary>
        /// A string marking which holder of the client this row covers; nothing in the class
        /// restricts its value.
        /// </summary>
        public string CHOLDERFLAG { get; set; }
    }
}
