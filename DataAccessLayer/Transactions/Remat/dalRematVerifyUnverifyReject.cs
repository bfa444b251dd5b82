/*
 * Lists remat requests of one form by status and entry date, and applies a checker's file of
 * verify, unverify and reject actions to them. RematSql is a shared select whose WHERE clause ends
 * in AND, so callers append their own conditions. SetRematApproval checks each line against the
 * locked request row and updates its status and checker. It then calls
 * Demat.dalDematVerifyUnverifyReject.VerifyHolding to move the quantity out of, or back into, the
 * client's free holding. Results are strings led by a two-digit code, with 99 meaning success.
 */
using System;
using System.Data;
using Model.Settings;
using Model.User;

namespace DataAccessLayer.Transactions.Remat
{
    /// <summary>
    /// Remat requests (RematRequest) by status; CREQUESTTYPE names the form a request came from
    /// (none: every form but LockIn).
    /// </summary>
    public class dalRematVerifyUnverifyReject : dalBase
    {
        public dalRematVerifyUnverifyReject(modUsers oUser) : base(oUser) { }

        internal const string RematSql = @"SELECT X.CRRFNUMBER, X.CRRFNUMBER AS NSERIALNO, COALESCE(X.NRRNNUMBER, 0) AS NRRNNUMBER, X.CCLIENTBOID, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME,
                X.DENTRYDATE, X.CISINCODE, COALESCE(I.CCOMPANYNAME, '') AS CCOMPANYNAME, X.NTOTALQUANTITY AS NQUANTITY,
                COALESCE(X.NNOOFCERTIFICATES, 0) AS NNOOFCERTIFICATES, COALESCE(CAST(X.NTYPEOFSECURITIES AS TEXT), '') AS CTYPEOFSECURITIES,
                COALESCE(X.CTYPEOFLOT, '') AS CTYPEOFLOT, X.CMAKER, X.CCHECKER, X.NTRANSACTION, 1 AS NSUBTRANSACTION
            FROM RematRequest X
            LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CCLIENTBOID
            LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
            WHERE X.NFIRMNUMBER = @p0 AND ";

        /// <summary>
        /// The requests of the form in the status, entered on the date when one is given.
        /// </summary>
        public DataTable getRematApprovalDetails(string vDpStatus, DateTime? vEntryDate, FormType vReport)
        {
            // A null status flag counts as A. A request with no CREQUESTTYPE matches every form
            // but LockIn, because NULLIF turns @p2 into null for LockIn and the comparison fails.
            // A null @p3 drops the date filter. Holder names come from the request first, then
            // from the client master.
            return GetDataTable("RematRequest", @"SELECT Q.*, COALESCE(R.CSECONDHOLDER, C.CSECONDHOLDERNAME, '') AS CSECONDHOLDER,
                    COALESCE(R.CTHIRDHOLDER, C.CTHIRDHOLDERNAME, '') AS CTHIRDHOLDER
                FROM (" + RematSql + @"COALESCE(X.CSTATUSFLAG, 'A') = @p1 AND COALESCE(X.CREQUESTTYPE, NULLIF(@p2, 'LockIn')) = @p2
                    AND (CAST(@p3 AS DATE) IS NULL OR X.DENTRYDATE = @p3)) Q
                JOIN RematRequest R ON R.NTRANSACTION = Q.NTRANSACTION
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = R.NFIRMNUMBER AND C.CCLIENTBOID = R.CCLIENTBOID
                ORDER BY Q.NTRANSACTION",
                CurModUser.FirmNumber, vDpStatus ?? string.Empty, vReport.ToString(), vEntryDate.HasValue ? (object)vEntryDate.Value.Date : DBNull.Value);
        }

        /// <summary>
        /// The entry dates of the requests of the form in the status.
        /// </summary>
        public DataTable getRematDates(string vRematStatus, FormType vReport)
        {
            return GetDataTable("RematRequest", @"SELECT DISTINCT DENTRYDATE FROM RematRequest WHERE NFIRMNUMBER = @p0 AND COALESCE(CSTATUSFLAG, 'A') = @p1
                AND COALESCE(CREQUESTTYPE, NULLIF(@p2, 'LockIn')) = @p2 ORDER BY DENTRYDATE", CurModUser.FirmNumber, vRematStatus ?? string.Empty, vReport.ToString());
        }

        /// <summary>
        /// Applies the lines of the file (in the user's output folder) "NTRANSACTION,ACTION[,reason]"
        /// to the requests of the form: V verifies an entered request and takes its quantity out of
        /// the client's free balance (refused when the balance is short), U unverifies a verified
        /// one without a registrar rejection and gives it back, R rejects an entered one. Not by the
        /// maker. All lines or none.
        /// </summary>
        public string SetRematApproval(string vFileName, FormType vReport)
        {
            string[] fileLines;
            // A non-null result is an error message returned as is; fileLines is read only when it
            // is null.
            string missing = DataAccessLayer.Utility.Addon.dalImportDrCrNote.ReadFile(CurModUser, vFileName, out fileLines);
            if (missing != null)
                return missing;
            try
            {
                int count = InTransaction((c, t) =>
                {
                    int n = 0;
                    foreach (string line in fileLines)
                    {
                        string[] f = line.Split(',');
                        // Lines whose first field is blank are skipped and not counted.
                        if (f[0].Trim().Length == 0) continue;
                        long tran;
                        string action = f.Length > 1 ? f[1].Trim().ToUpper() : string.Empty;
                        // A missing action or an unparsable number refuses the whole file.
                        if (!long.TryParse(f[0].Trim(), out tran) || (action != "V" && action != "U" && action != "R"))
                            throw new Refused(string.Format("02Invalid line in {0}: {1}", vFileName, line));
                        // FOR UPDATE locks the request row, so the status check and the update
                        // cannot interleave with another approval of the same request.
                        DataTable row = GetDataTable(c, t, "RematRequest", @"SELECT CRRFNUMBER, CCLIENTBOID, CISINCODE, NTOTALQUANTITY, CMAKER, COALESCE(CSTATUSFLAG, 'A') AS CSTATUSFLAG, DREJECTIONDATE
                            FROM RematRequest WHERE NFIRMNUMBER = @p0 AND NTRANSACTION = @p1 AND COALESCE(CREQUESTTYPE, NULLIF(@p2, 'LockIn')) = @p2 FOR UPDATE",
                            CurModUser.FirmNumber, tran, vReport.ToString());
                        // U needs a verified (V) request, while V and R need an entered (A) one. A
                        // request of another firm or form reads as not found.
                        if (row.Rows.Count == 0 || Convert.ToString(row.Rows[0]["CSTATUSFLAG"]) != (action == "U" ? "V" : "A"))
                            throw new Refused(string.Format("03Remat request {0} is not {1}.", tran, action == "U" ? "verified" : "pending"));
                        DataRow dr = row.Rows[0];
                        if (action == "U" && dr["DREJECTIONDATE"] != DBNull.Value)
                            throw new Refused(string.Format("07RRF No {0} has a registrar rejection; delete it first.", dr["CRRFNUMBER"]));
                        // The maker may unverify his own request, but may not verify or reject it.
                        if (action != "U" && string.Equals(Convert.ToString(dr["CMAKER"]), CurModUser.LoginName, StringComparison.OrdinalIgnoreCase))
                            throw new Refused(string.Format("04RRF No {0} was entered by you; another user must check it.", dr["CRRFNUMBER"]));
                        // U returns the status to A and clears the checker. The reason is stored
                        // only for R with a third field; otherwise it is set to null.
                        ExecuteNonQuery(c, t, "UPDATE RematRequest SET CSTATUSFLAG = @p2, CCHECKER = @p3, CREJECTIONREASON = @p4 WHERE NFIRMNUMBER = @p0 AND NTRANSACTION = @p1",
                            CurModUser.FirmNumber, tran, action == "U" ? "A" : action, action == "U" ? null : CurModUser.LoginName, action == "R" && f.Length > 2 ? f[2].Trim() : null);
                        // R moves no holding. For remat, VerifyHolding reverses the sign:
                        // verifying 100 shares adds -100 to the free balance (type 11), which is
                        // refused with 06 when the balance would fall below zero. Unverifying adds
                        // the 100 back.
                        if (action != "R")
                            Demat.dalDematVerifyUnverifyReject.VerifyHolding(c, t, CurModUser.FirmNumber, "RematRequest", tran, action == "U" ? -1 : 1);
                        n++;
                    }
                    // A file holding only blank lines is refused instead of reported as zero
                    // saved.
                    if (n == 0)
                        throw new Refused(string.Format("05No request in {0}.", vFileName));
                    return n;
                });
                return string.Format("99{0} remat request(s) saved successfully.", count);
            }
            catch (Refused ex)
            {
                // Only Refused is caught here; other exceptions propagate.
                return ex.Message;
            }
        }
    }
}
