/*
 * Reads and saves client-specific fee overrides: rows of ClientSpecificCharges that tie a fees
 * main code and fee code to a DP id and/or client, with a charge and an optional date range. The
 * read adds the tariff name and the latest ChargesMaster description. The save checks the entry
 * and confirms that the fee code exists under the tariff. It then inserts when no CROWID is given,
 * or else updates the row of that CROWID. getFeesCode and getFeesMainCode list the code choices,
 * and the save answers with a two-character status code, "99" meaning saved.
 */
using System;
using System.Data;
using Model.User;
using Model.Utility;

namespace DataAccessLayer.Utility
{
    public class dalClientSpecificCharges : dalBase
    {
        public dalClientSpecificCharges(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The overrides with the tariff's name and the fee code's latest description.
        /// </summary>
        public DataTable GetClientSpecificCharges()
        {
            // The inner join drops overrides whose fees main code is missing from FeesCodeMaster.
            // The lateral LEFT JOIN keeps overrides whose fee code has no ChargesMaster row,
            // giving them a null description. "Latest" means the highest DCHARGESTARTDATE.
            return GetDataTable("ClientSpecificCharges", @"SELECT S.CFEESMAINCODE, F.CFEESMAINDESCRIPTION, S.NFEESCODE, C.CFEESDESCRIPTION, S.CDPID, S.CCLIENTBOID,
                S.NCHARGES, S.DCHARGESTARTDATE, S.DCHARGEENDDATE, S.CROWID
                FROM ClientSpecificCharges S JOIN FeesCodeMaster F ON F.CFEESMAINCODE = S.CFEESMAINCODE
                LEFT JOIN LATERAL (SELECT CFEESDESCRIPTION FROM ChargesMaster WHERE CFEESMAINCODE = S.CFEESMAINCODE AND NFEESCODE = S.NFEESCODE
                    ORDER BY DCHARGESTARTDATE DESC LIMIT 1) C ON TRUE
                ORDER BY S.CFEESMAINCODE, S.NFEESCODE, S.CDPID, S.CCLIENTBOID, S.DCHARGESTARTDATE");
        }

        /// <summary>
        /// Adds the override (CROWID blank) or edits the one of that CROWID.
        /// </summary>
        public string SetClientSpecificCharges(modClientSpecificCharges vmodClientSpecificCharges)
        {
            modClientSpecificCharges m = vmodClientSpecificCharges;
            // The code is trimmed and upper-cased before both the lookup and the save, so " ab "
            // is stored as "AB".
            string code = (m.CFEESMAINCODE ?? string.Empty).Trim().ToUpper();
            // At least one of DP id and client is needed, and both may be set.
            if (string.IsNullOrWhiteSpace(m.CDPID) && string.IsNullOrWhiteSpace(m.CCLIENTBOID))
                return "01DP id or client is required.";
            if (m.NCHARGES < 0)
                return "02Charges cannot be negative.";
            // The order check runs only when both dates are given, and equal dates pass.
            if (m.DCHARGESTARTDATE.HasValue && m.DCHARGEENDDATE.HasValue && m.DCHARGEENDDATE < m.DCHARGESTARTDATE)
                return "03Charge end date is before its start date.";
            // The fee code must have at least one ChargesMaster row under this tariff, whatever
            // its dates.
            if (GetDataTable("ChargesMaster", "SELECT NFEESCODE FROM ChargesMaster WHERE CFEESMAINCODE = @p0 AND NFEESCODE = @p1 LIMIT 1", code, (int)m.NFEESCODE).Rows.Count == 0)
                return string.Format("04Fee code {0} of fees code {1} not found.", m.NFEESCODE, code);
            // One array serves both statements. The INSERT uses only @p0–@p7, and the trailing 0L
            // is replaced by the row id before an update. Dates lose their time part and absent
            // dates go in as null. A blank DP id or client is stored as an empty string, not as
            // null.
            object[] values = { code, (int)m.NFEESCODE, (m.CDPID ?? string.Empty).Trim(), (m.CCLIENTBOID ?? string.Empty).Trim(), m.NCHARGES,
                m.DCHARGESTARTDATE.HasValue ? (object)m.DCHARGESTARTDATE.Value.Date : null, m.DCHARGEENDDATE.HasValue ? (object)m.DCHARGEENDDATE.Value.Date : null,
                CurModUser.LoginName, 0L };
            // A blank or whitespace CROWID means a new row, and the insert does not supply CROWID.
            if (string.IsNullOrWhiteSpace(m.CROWID))
            {
                ExecuteNonQuery(@"INSERT INTO ClientSpecificCharges (CFEESMAINCODE, NFEESCODE, CDPID, CCLIENTBOID, NCHARGES, DCHARGESTARTDATE, DCHARGEENDDATE, COPERATOR)
                    VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)", values);
                return "99Client specific charges saved successfully.";
            }
            long rowId;
            // A CROWID that is not a whole number gets the same "05" answer as a row that does not
            // exist.
            if (!long.TryParse(m.CROWID.Trim(), out rowId))
                return "05Client specific charges not found.";
            values[8] = rowId;
            // Zero rows updated means that no row has this CROWID.
            if (ExecuteNonQuery(@"UPDATE ClientSpecificCharges SET CFEESMAINCODE = @p0, NFEESCODE = @p1, CDPID = @p2, CCLIENTBOID = @p3, NCHARGES = @p4,
                DCHARGESTARTDATE = @p5, DCHARGEENDDATE = @p6, COPERATOR = @p7 WHERE CROWID = @p8", values) == 0)
                return "05Client specific charges not found.";
            return "99Client specific charges saved successfully.";
        }

        /// <summary>
        /// The fee codes of all tariffs, each with its latest description.
        /// </summary>
        public DataTable getFeesCode()
        {
            // DISTINCT ON keeps the first row of each NFEESCODE in this order, which is the one
            // with the latest start date. The same fee code under several tariffs therefore
            // appears once.
            return GetDataTable("ChargesMaster", @"SELECT DISTINCT ON (NFEESCODE) NFEESCODE, CFEESDESCRIPTION FROM ChargesMaster
                ORDER BY NFEESCODE, DCHARGESTARTDATE DESC");
        }

        public DataTable getFeesMainCode()
        {
            return GetDataTable("FeesCodeMaster", "SELECT CFEESMAINCODE, CFEESMAINDESCRIPTION FROM FeesCodeMaster ORDER BY CFEESMAINCODE");
        }
    }
}
