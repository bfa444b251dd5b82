/*
 * Finds accounts of the current firm that share a mobile number, e-mail address or PAN with
 * another account. Each public method passes getDuplicates the SQL expressions for the first,
 * second and third holder's value, plus an output alias. Those expressions are spliced into one
 * query, so normalizing is done there: lowercased e-mails, uppercased PANs, and trimming only for
 * mobile numbers.
 */
using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalClientDuplicationValues : dalBase
    {
        public dalClientDuplicationValues(modUsers oUser) : base(oUser) { }

        public DataTable getClientDuplicationValuesDetails(modClientDuplicationValues vmodClientDuplicationValues)
        {
            return getDuplicates(vmodClientDuplicationValues, "C.CCLIENTMOBILENO", "C.CSHMOBILENO", "C.CTHMOBILENO", "CMOBILENO");
        }

        public DataTable getClientDuplicationEmailDetails(modClientDuplicationValues vmodClientDuplicationValues)
        {
            return getDuplicates(vmodClientDuplicationValues, "LOWER(C.CEMAILADDRESS)", "LOWER(C.CSHEMAIL)", "LOWER(C.CTHEMAIL)", "CEMAILADDRESS");
        }

        public DataTable getClientDuplicationPanNoDetails(modClientDuplicationValues vmodClientDuplicationValues)
        {
            return getDuplicates(vmodClientDuplicationValues, "UPPER(C.CITPANNUMBER)", "UPPER(C.CSHITPANNUMBER)", "UPPER(C.CTHITPANNUMBER)", "CITPANNUMBER");
        }

        /// <summary>
        /// The holders (CHOLDER) whose value, given per holder, is also a holder's value in another
        /// account of the branch (blank: all), with the value under the alias given (and the first
        /// holder's PAN unless the value is the PAN).
        /// </summary>
        private DataTable getDuplicates(modClientDuplicationValues vCriteria, string vFirst, string vSecond, string vThird, string vValueAlias)
        {
            // The lateral VALUES turns each account into up to three holder rows and drops values
            // that are blank after trimming. A value counts only if it appears in more than one
            // distinct account. For example, a value held by both holders of account A alone is
            // skipped. If account B also holds it, all three rows are returned, ordered by value,
            // account and holder. The fifth slot adds the first holder's PAN unless the alias is
            // already CITPANNUMBER.
            return GetDataTable("ClientMaster", string.Format(@"WITH V AS (SELECT C.CCLIENTBOID, H.CHOLDER, TRIM(H.CVALUE) AS CVALUE FROM ClientMaster C
                    CROSS JOIN LATERAL (VALUES ('First Holder', {0}), ('Second Holder', {1}), ('Third Holder', {2})) H (CHOLDER, CVALUE)
                    WHERE C.NFIRMNUMBER = @p0 AND (@p1 = '' OR C.CBRANCHCODE = @p1) AND COALESCE(TRIM(H.CVALUE), '') <> '')
                SELECT V.CVALUE AS {3},{4} C.CCLIENTBOID, C.CCLIENTNAME, C.DACCOUNTOPENINGDATE, C.CLDCLIENTCODE, S.CDPSTATUSDESCRIPTION,
                    C.CBRANCHCODE, C.CFAMILYCODE, C.CGROUPCODE, V.CHOLDER, CS.CCUSTOMERSTATUS, SS.CCUSTOMERSTATUS AS CCUSTOMERSUBSTATUS
                FROM V JOIN ClientMaster C ON C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = V.CCLIENTBOID
                    LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
                    LEFT JOIN CustomerStatusMaster CS ON CS.NCUSTOMERSTATUSCODE = C.NCUSTOMERSTATUSCODE
                    LEFT JOIN CustSubStatus SS ON SS.NCUSTOMERSTATUSCODE = C.NCUSTOMERSTATUSCODE AND SS.NCUSTOMERSUBSTATUSCODE = C.NCUSTOMERSUBSTATUSCODE
                WHERE V.CVALUE IN (SELECT CVALUE FROM V GROUP BY CVALUE HAVING COUNT(DISTINCT CCLIENTBOID) > 1)
                ORDER BY V.CVALUE, C.CCLIENTBOID, V.CHOLDER", vFirst, vSecond, vThird, vValueAlias, vValueAlias == "CITPANNUMBER" ? string.Empty : " C.CITPANNUMBER,"),
                CurModUser.FirmNumber, (vCriteria.CBRANCHCODE ?? string.Empty).Trim());
        }
    }
}
