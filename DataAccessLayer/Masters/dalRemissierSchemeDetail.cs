/*
 * Maintains remissier schemes in RemissierScheme and each scheme's share per fee code in
 * RemissierSchemeDetail. The reads list the schemes, return one scheme's share rows, or give a
 * zeroed row per fee code of the default tariff to start a new scheme. setRemissierSchemeDetail
 * validates its input and then, in one transaction, checks the fee code, upserts the scheme and,
 * for a non-zero fee code, upserts its share row.
 */
using System;
using System.Data;
using Model.Masters;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Masters
{
    public class dalRemissierSchemeDetail : dalBase
    {
        public dalRemissierSchemeDetail(modUsers oUser) : base(oUser) { }

        public DataTable getRemissierSchemeDetail()
        {
            return GetDataTable("RemissierScheme", "SELECT CREMIFEESCODE, CREMIFEESDESCRIPTION FROM RemissierScheme ORDER BY CREMIFEESCODE");
        }

        /// <summary>
        /// The fee codes of the default tariff, with no remissier share yet: the rows of a new
        /// scheme.
        /// </summary>
        public DataTable getDefaultRemissierSchemeDetail()
        {
            // DISTINCT ON keeps the first row per fee code under the ORDER BY, which is the line
            // with the latest start. A fee code with an earlier and a later line therefore takes
            // its description from the later one. All amounts start at 0 and both flags at 'N'.
            return GetDataTable("RemissierSchemeDetail", @"SELECT DISTINCT ON (C.NFEESCODE) C.NFEESCODE AS FEESCODE, C.CFEESDESCRIPTION AS CNEWFEESDESCRIPTION,
                0 AS NFIXEDAMOUNT, 0 AS NMINAMOUNT, 0 AS NMAXAMOUNT, 0 AS NPERCENT, 'N' AS CSHARINGONNET, 'N' AS CINDIVIDUALBREAKUP
                FROM ChargesMaster C JOIN FeesCodeMaster F ON F.CFEESMAINCODE = C.CFEESMAINCODE
                WHERE F.CSETASDEFAULT = 'Y' ORDER BY C.NFEESCODE, C.DCHARGESTARTDATE DESC");
        }

        public DataTable getRemissierChargesDetail(string vFeesCode)
        {
            // The inner join drops share rows whose scheme row is missing. The code argument is
            // trimmed before matching.
            return GetDataTable("RemissierSchemeDetail", @"SELECT D.CREMIFEESCODE, S.CREMIFEESDESCRIPTION, D.FEESCODE, D.CNEWFEESDESCRIPTION, D.NFIXEDAMOUNT, D.NMINAMOUNT,
                D.NMAXAMOUNT, D.NPERCENT, D.CSHARINGONNET, D.CINDIVIDUALBREAKUP
                FROM RemissierSchemeDetail D JOIN RemissierScheme S ON S.CREMIFEESCODE = D.CREMIFEESCODE
                WHERE D.CREMIFEESCODE = TRIM(@p0) ORDER BY D.FEESCODE", vFeesCode ?? string.Empty);
        }

        /// <summary>
        /// Saves the scheme and, when a fee code is given, its share on that fee code.
        /// </summary>
        public string setRemissierSchemeDetail(modRemissierSchemeDetail vRemissierSchemeDetail)
        {
            // The scheme code is stored trimmed and upper-cased.
            string code = (vRemissierSchemeDetail.RemifeesCode ?? string.Empty).Trim().ToUpper();
            if (code == string.Empty || string.IsNullOrWhiteSpace(vRemissierSchemeDetail.RemifeesDescription))
                return "01Scheme code and description are required.";
            // A share above 100 is refused, while exactly 100 passes.
            if (vRemissierSchemeDetail.Percent > 100)
                return "02Remissier share cannot be more than 100 percent.";
            // The bounds are compared only when both are given.
            if (vRemissierSchemeDetail.MinAmount.HasValue && vRemissierSchemeDetail.MaxAmount.HasValue && vRemissierSchemeDetail.MinAmount > vRemissierSchemeDetail.MaxAmount)
                return "03Minimum amount is more than the maximum.";
            return InTransaction((connection, transaction) =>
            {
                // A fee code of 0 saves the scheme alone. Otherwise the fee code must appear on at
                // least one charge line of any tariff. This check runs before any write, so a
                // refusal leaves nothing written by this call.
                if (vRemissierSchemeDetail.FeesCode != 0 && GetDataTable(connection, transaction, "ChargesMaster",
                    "SELECT NFEESCODE FROM ChargesMaster WHERE NFEESCODE = @p0 LIMIT 1", vRemissierSchemeDetail.FeesCode).Rows.Count == 0)
                    return string.Format("04Fee code {0} not found.", vRemissierSchemeDetail.FeesCode);
                // Adds the scheme row, or replaces its description, with the description trimmed.
                using (NpgsqlCommand command = Command(connection, transaction, @"INSERT INTO RemissierScheme (CREMIFEESCODE, CREMIFEESDESCRIPTION) VALUES (@p0, @p1)
                    ON CONFLICT (CREMIFEESCODE) DO UPDATE SET CREMIFEESDESCRIPTION = @p1", new object[] { code, vRemissierSchemeDetail.RemifeesDescription.Trim() }))
                    command.ExecuteNonQuery();
                // Share rows are keyed by scheme and fee code, so saving the same pair again
                // replaces the share. Flags other than "Y" are stored as "N".
                if (vRemissierSchemeDetail.FeesCode != 0)
                    using (NpgsqlCommand command = Command(connection, transaction, @"INSERT INTO RemissierSchemeDetail (CREMIFEESCODE, FEESCODE, CNEWFEESDESCRIPTION,
                        NFIXEDAMOUNT, NMINAMOUNT, NMAXAMOUNT, NPERCENT, CSHARINGONNET, CINDIVIDUALBREAKUP) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)
                        ON CONFLICT (CREMIFEESCODE, FEESCODE) DO UPDATE SET CNEWFEESDESCRIPTION = @p2, NFIXEDAMOUNT = @p3, NMINAMOUNT = @p4, NMAXAMOUNT = @p5,
                        NPERCENT = @p6, CSHARINGONNET = @p7, CINDIVIDUALBREAKUP = @p8",
                        new object[] { code, vRemissierSchemeDetail.FeesCode, vRemissierSchemeDetail.NewFeesDescription, vRemissierSchemeDetail.FixedAmount,
                            vRemissierSchemeDetail.MinAmount, vRemissierSchemeDetail.MaxAmount, vRemissierSchemeDetail.Percent,
                            vRemissierSchemeDetail.SharingOnNet == "Y" ? "Y" : "N", vRemissierSchemeDetail.IndividualBreakup == "Y" ? "Y" : "N" }))
                        command.ExecuteNonQuery();
                return "99Remissier scheme saved successfully.";
            });
        }
    }
}
