/*
 * Reads registrar and transfer agents: a code and name list of all RTAs, or one RTA's details
 * joined to each ISIN it serves.
 */
using System.Data;
using Model.Masters.ViewDetails;
using Model.User;

namespace DataAccessLayer.Masters.ViewDetails
{
    public class dalRTAMaster : dalBase
    {
        public dalRTAMaster(modUsers oUser) : base(oUser) { }

        public DataTable getRTA()
        {
            return GetDataTable("RTAMaster", "SELECT CRTACODE, CRTANAME FROM RTAMaster ORDER BY CRTACODE");
        }

        /// <summary>
        /// The RTA once per ISIN it serves (once with empty ISIN columns when it serves none).
        /// </summary>
        public DataTable getAllRTADetail(modRTAMaster vRTA)
        {
            // The RTA's columns repeat once per ISIN; an RTA with no ISIN gives one row with null
            // ISIN columns. The status description is the ISIN's security status, and a null code
            // is sent as an empty string.
            return GetDataTable("RTAMaster", @"SELECT R.CRTACODE, I.CISINCODE, I.CCOMPANYNAME AS CISINNAME, R.CRTANAME, R.CCONTACTPERSON, R.CDESIGNATION,
                R.CADDRESS1, R.CADDRESS2, R.CADDRESS3, R.CCITY, R.CPINCODE, R.CSTATE, R.CTELNO, R.CFAXNO, R.CEMAILID, I.NFACEVALUE, S.CDPSTATUSDESCRIPTION
                FROM RTAMaster R LEFT JOIN ISINMaster I ON I.CRTACODE = R.CRTACODE LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = I.CSECURITYSTATUS
                WHERE R.CRTACODE = @p0 ORDER BY I.CISINCODE", vRTA.CRTACODE ?? string.Empty);
        }
    }
}
