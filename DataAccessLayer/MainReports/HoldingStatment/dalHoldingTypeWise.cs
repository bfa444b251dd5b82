/*
 * Serves a holding-type-wise holding report. It gives lookup lists of the firm's clients, of all
 * ISINs and of the holding types, plus single-row lookups by BOID or ISIN for checking a typed
 * code. The report query reads holdings through dalHoldingStatment.HoldingOn and adds the client's
 * master texts. Each report filter is optional, with 0 or an empty string meaning no restriction.
 */
using System.Data;
using Model.MainReports.HoldingStatment;
using Model.User;

namespace DataAccessLayer.MainReports.HoldingStatment
{
    public class dalHoldingTypeWise : dalBase
    {
        public dalHoldingTypeWise(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Only clients of the current firm are listed, ordered by BOID.
        /// </summary>
        public DataTable getClientBOID()
        {
            return GetDataTable("ClientMaster", "SELECT CCLIENTBOID, CCLIENTNAME FROM ClientMaster WHERE NFIRMNUMBER = @p0 ORDER BY CCLIENTBOID", CurModUser.FirmNumber);
        }

        /// <summary>
        /// The BOID is trimmed, and null is read as empty. No match gives an empty table. Unlike
        /// the ISIN lookup, it is not upper-cased.
        /// </summary>
        public DataTable getParticularBOID(string CCLIENTBOID)
        {
            return GetDataTable("ClientMaster", "SELECT CCLIENTBOID, CCLIENTNAME FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1",
                CurModUser.FirmNumber, (CCLIENTBOID ?? string.Empty).Trim());
        }

        /// <summary>
        /// The ISIN master is not filtered by firm. The short name falls back to the company name
        /// when it is null.
        /// </summary>
        public DataTable getISIN()
        {
            return GetDataTable("ISINMaster", "SELECT CISINCODE, COALESCE(CISINSHORTNAME, CCOMPANYNAME) AS CISINSHORTNAME FROM ISINMaster ORDER BY CISINCODE");
        }

        /// <summary>
        /// The code is trimmed and upper-cased, so a code typed in lower case still matches.
        /// </summary>
        public DataTable getParticularISIN(string CISINCODE)
        {
            return GetDataTable("ISINMaster", "SELECT CISINCODE, COALESCE(CISINSHORTNAME, CCOMPANYNAME) AS CISINSHORTNAME FROM ISINMaster WHERE CISINCODE = @p0",
                (CISINCODE ?? string.Empty).Trim().ToUpper());
        }

        public DataTable getHoldingType()
        {
            return GetDataTable("HoldingTypeMaster", "SELECT NHOLDINGTYPE, CHOLDINGTYPEDESCRIPTION FROM HoldingTypeMaster ORDER BY NHOLDINGTYPE");
        }

        /// <summary>
        /// Holdings as on HoldingDate of the holding type CHOLDINGTYPE (0: every type), of the client
        /// CBOID and the ISIN CISINCODE (blank: all).
        /// </summary>
        public DataTable getHoldingTypeDetails(HoldingTypeWiseParam vHoldingTypeWiseParam)
        {
            // The type compared is HoldingOn's NHOLDINGTYPE, which falls back to the balance type,
            // so rows with no stored holding type match their balance type. Example: CHOLDINGTYPE
            // 0 with a blank BOID and a blank ISIN returns every holding on the date. A given BOID
            // must match exactly, and the ISIN is compared in upper case.
            return GetDataTable("HoldingTypeWise", @"SELECT H.CCLIENTBOID, C.CCLIENTNAME, H.CHOLDINGTYPEDESCRIPTION, H.CISINCODE, I.CCOMPANYNAME AS CISINNAME,
                    H.NFREEBALANCE AS NQTY, H.CLOSINGRATE AS NCLOSINGRATE, H.HOLDINGVALUE AS NHOLDINGVALUE, T.CCUSTOMERSTATUS, U.CCUSTOMERSTATUS AS CUSTOMERSUBSTATUS,
                    S.CDPSTATUSDESCRIPTION, K.CCUSTOMERCATEGORY, C.CBRANCHCODE, C.CFAMILYCODE, C.CLDCLIENTCODE, C.CGROUPCODE
                FROM " + dalHoldingStatment.HoldingOn("@p0", "@p1") + @" H
                JOIN ClientMaster C ON C.NFIRMNUMBER = H.NFIRMNUMBER AND C.CCLIENTBOID = H.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
                LEFT JOIN CustomerStatusMaster T ON T.NCUSTOMERSTATUSCODE = C.NCUSTOMERSTATUSCODE
                LEFT JOIN CustSubStatus U ON U.NCUSTOMERSTATUSCODE = C.NCUSTOMERSTATUSCODE AND U.NCUSTOMERSUBSTATUSCODE = C.NCUSTOMERSUBSTATUSCODE
                LEFT JOIN CustomerCategory K ON K.NCUSTOMERCATEGORYCODE = C.NCUSTOMERCATEGORYCODE
                LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
                WHERE (@p2 = 0 OR H.NHOLDINGTYPE = @p2) AND (@p3 = '' OR H.CCLIENTBOID = @p3) AND (@p4 = '' OR H.CISINCODE = @p4)
                ORDER BY H.CCLIENTBOID, H.CISINCODE, H.NHOLDINGTYPE",
                CurModUser.FirmNumber, vHoldingTypeWiseParam.HoldingDate, vHoldingTypeWiseParam.CHOLDINGTYPE,
                (vHoldingTypeWiseParam.CBOID ?? string.Empty).Trim(), (vHoldingTypeWiseParam.CISINCODE ?? string.Empty).Trim().ToUpper());
        }
    }
}
