/*
 * Reads and writes BSDA valuation slabs, which BSDAMaster holds per tariff, along with the
 * tariff's BSDA flag CSELECT in FeesCodeMaster. Both public save methods go through Save. Save
 * first checks every slab and that every tariff code exists, and only then opens a transaction,
 * sets each tariff's flag and writes the slabs. In add mode, slabs go only to tariffs flagged BSDA
 * and merge with the stored ones. In replace mode, the tariff's slabs are deleted and the list is
 * inserted whatever the flag. Results are strings whose first two characters are a status code,
 * "99" on success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.Masters;
using Model.User;

namespace DataAccessLayer.Masters
{
    public class dalBSDAMaster : dalBase
    {
        public dalBSDAMaster(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Every tariff with its BSDA flag CSELECT ("1" = BSDA).
        /// </summary>
        public DataTable getBSDAFeesDescription()
        {
            return GetDataTable("FeesCodeMaster", "SELECT CFEESMAINCODE, CFEESMAINDESCRIPTION, CAMCTYPE, CSELECT FROM FeesCodeMaster ORDER BY CFEESMAINCODE");
        }

        public DataTable getValuationDetails(string vFeesCode)
        {
            // Slabs come back by start date and then by lower holding bound, so the slabs of each
            // period read in ascending order.
            return GetDataTable("BSDAMaster", @"SELECT NHOLDINGVALUATIONFROM, NHOLDINGVALUATIONTO, NCHARGES, DCHARGESTARTDATE, DCHARGEENDDATE,
                NDEBTSECURITIESVALUATIONFROM, NDEBTSECURITIESVALUATIONTO FROM BSDAMaster WHERE CFEESMAINCODE = @p0
                ORDER BY DCHARGESTARTDATE, NHOLDINGVALUATIONFROM", vFeesCode ?? string.Empty);
        }

        /// <summary>
        /// Sets the BSDA flag of every listed tariff and adds the slabs (or edits the slab of the
        /// same start) to each tariff flagged BSDA.
        /// </summary>
        public string saveBSDAValuationdata(List<modFeesCodes> vlistmodFeescodes, List<modBSDAMaster> vlistmodBSDAMaster)
        {
            return Save(vlistmodFeescodes, vlistmodBSDAMaster, false);
        }

        /// <summary>
        /// Sets the BSDA flag of the tariff and replaces its slabs with the listed ones.
        /// </summary>
        public string UpdateBSDAValuation(modFeesCodes vmodFeescodes, List<modBSDAMaster> vlistmodBSDAMaster)
        {
            return Save(new List<modFeesCodes> { vmodFeescodes }, vlistmodBSDAMaster, true);
        }

        private string Save(List<modFeesCodes> feesCodes, List<modBSDAMaster> slabs, bool replace)
        {
            feesCodes = feesCodes ?? new List<modFeesCodes>();
            slabs = slabs ?? new List<modBSDAMaster>();
            // These checks run before any database work, so one bad slab refuses the whole call.
            // An unset start (DateTime.MinValue) is refused, while an unset end means the slab is
            // open-ended. A holding range from 500000 to 100000 is refused.
            foreach (modBSDAMaster slab in slabs)
                if (slab.DSTARTDATE == DateTime.MinValue || slab.NVALUATIONTO < slab.NVALUTIONFROM || slab.NDEBTVALUATIONTO < slab.NDEBTVALUTIONFROM
                    || (slab.DENDDATE != DateTime.MinValue && slab.DENDDATE < slab.DSTARTDATE))
                    return "04A slab needs a start date, and its ranges and dates in order.";
            // Duplicates are dropped so that the count can be compared. Codes A, A, B give {A, B},
            // and COUNT must then reach 2. A null code becomes an empty string.
            string[] codes = feesCodes.Select(f => f.CFEESMAINCODE ?? string.Empty).Distinct().ToArray();
            if (Convert.ToInt32(ExecuteScalar("SELECT COUNT(*) FROM FeesCodeMaster WHERE CFEESMAINCODE = ANY(@p0)", (object)codes)) < codes.Length)
                return "02Fees code not found.";
            return InTransaction((connection, transaction) =>
            {
                foreach (modFeesCodes fees in feesCodes)
                {
                    Command(connection, transaction, "UPDATE FeesCodeMaster SET CSELECT = @p1 WHERE CFEESMAINCODE = @p0",
                        new object[] { fees.CFEESMAINCODE, fees.CISBSDA ? "1" : "0" }).ExecuteNonQuery();
                    // In add mode, an unflagged tariff only gets its flag written, and its stored
                    // slabs stay as they are.
                    if (replace)
                        ExecuteNonQuery(connection, transaction, "DELETE FROM BSDAMaster WHERE CFEESMAINCODE = @p0", fees.CFEESMAINCODE);
                    else if (!fees.CISBSDA)
                        continue;
                    // A slab with the same lower holding bound and start date as a stored one
                    // overwrites that row's other values. Null charges and an unset end date are
                    // stored as null, and both dates lose their time part.
                    foreach (modBSDAMaster slab in slabs)
                        Command(connection, transaction, @"INSERT INTO BSDAMaster (CFEESMAINCODE, NHOLDINGVALUATIONFROM, NHOLDINGVALUATIONTO,
                            NDEBTSECURITIESVALUATIONFROM, NDEBTSECURITIESVALUATIONTO, NCHARGES, DCHARGESTARTDATE, DCHARGEENDDATE)
                            VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)
                            ON CONFLICT (CFEESMAINCODE, NHOLDINGVALUATIONFROM, DCHARGESTARTDATE) DO UPDATE SET NHOLDINGVALUATIONTO = @p2,
                            NDEBTSECURITIESVALUATIONFROM = @p3, NDEBTSECURITIESVALUATIONTO = @p4, NCHARGES = @p5, DCHARGEENDDATE = @p7",
                            new object[] { fees.CFEESMAINCODE, slab.NVALUTIONFROM, slab.NVALUATIONTO, slab.NDEBTVALUTIONFROM, slab.NDEBTVALUATIONTO,
                                slab.NCHARGES.HasValue ? (object)(decimal)slab.NCHARGES.Value : null, slab.DSTARTDATE.Date,
                                slab.DENDDATE == DateTime.MinValue ? (object)null : slab.DENDDATE.Date }).ExecuteNonQuery();
                }
                return "99BSDA valuation saved successfully.";
            });
        }
    }
}
