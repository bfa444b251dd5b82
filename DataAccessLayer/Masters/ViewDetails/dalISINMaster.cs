/*
 * Reads ISINs with their security type, status description and RTA name: a short list of all
 * ISINs, or the full details of one. Both queries append the same FROM clause, so their joins stay
 * identical.
 */
using System.Data;
using Model.Masters.ViewDetails;
using Model.User;

namespace DataAccessLayer.Masters.ViewDetails
{
    public class dalISINMaster : dalBase
    {
        public dalISINMaster(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Left joins keep an ISIN whose type pair, status or RTA code has no match; the type is
        /// matched on both main type and subtype.
        /// </summary>
        private const string IsinFrom = @" FROM ISINMaster I
            LEFT JOIN SecurityTypeMaster T ON T.NSECURITYMAINTYPE = I.NSECURITYTYPE AND T.NSECURITYSUBTYPE = I.NSECURITYSUBTYPE
            LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = I.CSECURITYSTATUS LEFT JOIN RTAMaster R ON R.CRTACODE = I.CRTACODE";

        public DataTable getIsin()
        {
            return GetDataTable("ISINMaster", @"SELECT I.CISINCODE, I.CCOMPANYNAME, T.CSECURITYDESCRIPTION, S.CDPSTATUSDESCRIPTION, I.NFACEVALUE, I.CRTACODE,
                R.CRTANAME" + IsinFrom + " ORDER BY I.CISINCODE");
        }

        /// <summary>
        /// The code is trimmed and upper-cased in SQL, so padded or lower-case input still matches.
        /// </summary>
        public DataTable getIsinDetail(modISINMaster vISIN)
        {
            return GetDataTable("ISINMaster", @"SELECT I.CISINCODE, I.CCOMPANYCODE, I.CISINSHORTNAME, I.CRTACODE, R.CRTANAME, I.CBOOKINGBASIS, I.CCOMPANYNAME,
                I.NSECURITYTYPE, I.NSECURITYSUBTYPE, T.CSECURITYDESCRIPTION, I.CSECURITYSTATUS, S.CDPSTATUSDESCRIPTION, I.NFACEVALUE" + IsinFrom
                + " WHERE I.CISINCODE = UPPER(TRIM(@p0))", vISIN.CISINCODE ?? string.Empty);
        }
    }
}
