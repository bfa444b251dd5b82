/*
 * Reads the fee code audit trail of a tariff for a change report. getFessMainDetails lists the
 * tariffs, and getFessRefreshDetails lists the changes to one tariff's fee codes in a date range.
 * getFeesRowDetails breaks one of those changes into the fields whose values differ. The change
 * time, formatted by ChangeTime to the microsecond, is the key that the second method hands out
 * and the third matches as text.
 */
using System;
using System.Data;
using Model.User;
using Model.Utility.AuditTrail;

namespace DataAccessLayer.Utility.Audit_Trails
{
    public class dalChargesMasterAuditReport : dalBase
    {
        public dalChargesMasterAuditReport(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The key of a change sent back by the client (the time of the change, to the microsecond).
        /// </summary>
        private const string ChangeTime = "TO_CHAR(DMODIFIEDDATE, 'YYYY-MM-DD HH24:MI:SS.US')";

        /// <summary>
        /// Gives the CFEESMAINCODE values that the two other queries filter on.
        /// </summary>
        public DataTable getFessMainDetails()
        {
            return GetDataTable("FeesCodeMaster", "SELECT CFEESMAINCODE, CFEESMAINDESCRIPTION FROM FeesCodeMaster ORDER BY CFEESMAINCODE");
        }

        /// <summary>
        /// The changes of the tariff's charge lines from one date to the other, oldest first.
        /// </summary>
        public DataTable getFessRefreshDetails(modChargesMasterAuditReport vChargesMaster, DateTime fromDate, DateTime toDate)
        {
            // The end date covers its whole day, because rows pass until the next midnight: 01/03
            // to 05/03 takes changes up to 05/03 23:59:59. The description falls back through the
            // new and old columns to the first one that is not null.
            return GetDataTable("FeesCodeAudit", string.Format(@"SELECT NFEESCODE,
                    COALESCE(CNEWFEESDESCRIPTIONNEW, CFEESDESCRIPTIONNEW, CNEWFEESDESCRIPTIONOLD, CFEESDESCRIPTIONOLD) AS CNEWFEESDESCRIPTION,
                    {0} AS DMODIFIEDDATE, COPERATORNEW, COPERATOROLD
                FROM FeesCodeAudit WHERE CFEESMAINCODE = @p0 AND DMODIFIEDDATE >= @p1 AND DMODIFIEDDATE < CAST(@p2 AS DATE) + 1
                ORDER BY DMODIFIEDDATE, NAUDITID", ChangeTime), (vChargesMaster.CFEESMAINCODE ?? string.Empty).Trim(), fromDate.Date, toDate.Date);
        }

        /// <summary>
        /// Description, NewValue and OldValue of the fields of one change (its time as
        /// getFessRefreshDetails gives it) of the fee code that changed.
        /// </summary>
        public DataTable getFeesRowDetails(string feesMainCode, int FeesCode, string ModDate)
        {
            // The lateral VALUES list turns each audit row into eleven (field, new, old) rows, all
            // as text so the rows share one type. IS DISTINCT FROM drops unchanged fields and
            // treats two nulls as equal, so NEW 10 with OLD 10, or both null, give no row. The
            // Replace qualifies the column with alias A, and ModDate must match ChangeTime's
            // format exactly.
            return GetDataTable("FeesCodeAudit", string.Format(@"SELECT V.DESCRIPTION, V.NEWVALUE, V.OLDVALUE FROM FeesCodeAudit A
                CROSS JOIN LATERAL (VALUES (1, 'Fees Description', A.CFEESDESCRIPTIONNEW, A.CFEESDESCRIPTIONOLD),
                    (2, 'New Fees Description', A.CNEWFEESDESCRIPTIONNEW, A.CNEWFEESDESCRIPTIONOLD),
                    (3, 'Fixed Amount', CAST(A.NFIXEDAMOUNTNEW AS TEXT), CAST(A.NFIXEDAMOUNTOLD AS TEXT)),
                    (4, 'Minimum', CAST(A.NMINIMUMNEW AS TEXT), CAST(A.NMINIMUMOLD AS TEXT)),
                    (5, 'Maximum', CAST(A.NMAXIMUMNEW AS TEXT), CAST(A.NMAXIMUMOLD AS TEXT)),
                    (6, 'Percentage', CAST(A.NPERCENTAGENEW AS TEXT), CAST(A.NPERCENTAGEOLD AS TEXT)),
                    (7, 'Per Certificate', CAST(A.NPERCERTIFICATENEW AS TEXT), CAST(A.NPERCERTIFICATEOLD AS TEXT)),
                    (8, 'Free', CAST(A.NFREENEW AS TEXT), CAST(A.NFREEOLD AS TEXT)),
                    (9, 'Charge Start Date', TO_CHAR(A.DCHARGESTARTDATENEW, 'DD/MM/YYYY'), TO_CHAR(A.DCHARGESTARTDATEOLD, 'DD/MM/YYYY')),
                    (10, 'Charge End Date', TO_CHAR(A.DCHARGESENDDATENEW, 'DD/MM/YYYY'), TO_CHAR(A.DCHARGESENDDATEOLD, 'DD/MM/YYYY')),
                    (11, 'Operator', A.COPERATORNEW, A.COPERATOROLD)) V (NORDER, DESCRIPTION, NEWVALUE, OLDVALUE)
                WHERE A.CFEESMAINCODE = @p0 AND A.NFEESCODE = @p1 AND {0} = @p2 AND V.NEWVALUE IS DISTINCT FROM V.OLDVALUE
                ORDER BY A.NAUDITID, V.NORDER", ChangeTime.Replace("DMODIFIEDDATE", "A.DMODIFIEDDATE")), (feesMainCode ?? string.Empty).Trim(), FeesCode, ModDate ?? string.Empty);
        }
    }
}
