/*
 * Lists and replaces the additional charges of one transaction date for the user's firm. The list
 * returns every row with the client's name and a stored description, falling back to a fee-code
 * description. The save deletes the date's rows and inserts the file's lines inside the same
 * InTransaction call.
 */
using System;
using System.Data;
using System.Globalization;
using Model.User;

namespace DataAccessLayer.Transactions.BillDataGeneration
{
    public class dalAdditionalCharges : dalBase
    {
        public dalAdditionalCharges(modUsers oUser) : base(oUser) { }

        public DataTable getAdditionalChargesDetails(DateTime TransDate)
        {
            // Because ClientMaster is LEFT JOINed, a charge whose BOID has no client row still
            // appears with a null name. Rows flagged in CDELETED are returned as well.
            return GetDataTable("AdditionalCharges", @"SELECT A.CCLIENTBOID, C.CCLIENTNAME, A.NFEESCODE,
                COALESCE(A.CNSDLDESCRIPTION, " + MainReports.dalGlobalBill.FeeDescription("A.NFEESCODE") + @") AS CNSDLDESCRIPTION,
                A.NMANUALRATE, A.ROWID, A.CDELETED
                FROM AdditionalCharges A LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = A.NFIRMNUMBER AND C.CCLIENTBOID = A.CCLIENTBOID
                WHERE A.NFIRMNUMBER = @p0 AND A.DTRANSACTIONDATE = @p1 ORDER BY A.ROWID", CurModUser.FirmNumber, TransDate.Date);
        }

        /// <summary>
        /// Replaces the charges of the date with the lines of a file in the user's output folder:
        /// "BOID,fee code,rate[,description[,Y deleted]]".
        /// </summary>
        public string saveAdditionalChargesDetails(DateTime TransDate, string FileName)
        {
            string[] lines;
            // ReadFile fills lines and returns a message when the file cannot be used; a null
            // result means lines is ready.
            string missing = DataAccessLayer.Utility.Addon.dalImportDrCrNote.ReadFile(CurModUser, FileName, out lines);
            if (missing != null)
                return missing;
            int firm = CurModUser.FirmNumber;
            try
            {
                int count = InTransaction((cn, tx) =>
                {
                    // Every charge of the date is deleted first, including rows flagged deleted.
                    // The file must therefore list all charges to keep, and an empty file leaves
                    // none and reports 0.
                    ExecuteNonQuery(cn, tx, "DELETE FROM AdditionalCharges WHERE NFIRMNUMBER = @p0 AND DTRANSACTIONDATE = @p1", firm, TransDate.Date);
                    int n = 0;
                    foreach (string line in lines)
                    {
                        if (line.Trim().Length == 0) continue;
                        string[] f = line.Split(',');
                        // An unknown BOID throws a FormatException, which ends the whole save with
                        // a "02" message.
                        if (GetDataTable(cn, tx, "x", "SELECT 1 FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1", firm, f[0].Trim()).Rows.Count == 0)
                            throw new FormatException("Client ID " + f[0].Trim() + " not found.");
                        // f[1] is parsed as the fee code and f[2] as the rate in invariant
                        // culture. A blank or missing f[3] is stored as NULL, and f[4] "y" or "Y"
                        // sets CDELETED "Y". For example, "B1,905,25.00" stores fee 905, rate
                        // 25.00, no description and CDELETED "N".
                        ExecuteNonQuery(cn, tx, @"INSERT INTO AdditionalCharges (NFIRMNUMBER, CCLIENTBOID, DTRANSACTIONDATE, NFEESCODE, NMANUALRATE, CNSDLDESCRIPTION, CDELETED)
                            VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", firm, f[0].Trim(), TransDate.Date, int.Parse(f[1].Trim()),
                            decimal.Parse(f[2].Trim(), CultureInfo.InvariantCulture), f.Length > 3 && f[3].Trim().Length > 0 ? f[3].Trim() : null,
                            f.Length > 4 && f[4].Trim().ToUpper() == "Y" ? "Y" : "N");
                        n++;
                    }
                    return n;
                });
                return string.Format("99{0} Additional Charge(s) saved.", count);
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException)
            {
                // Only a bad number or unknown client (FormatException) or a line with fewer than
                // three fields (IndexOutOfRangeException) is turned into a "02" message; other
                // exceptions propagate.
                return "02" + ex.Message;
            }
        }
    }
}
