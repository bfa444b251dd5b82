/*
 * Lists the verified demat requests that can be rejected. It records rejections from a file, or
 * takes them back, and lists the recorded rejections for letters. SetDematRejection works through
 * the file in one transaction and locks each request before checking it. It then updates the
 * request and calls dalDematVerifyUnverifyReject.AddToHolding with the opposite quantity for a
 * rejection and a reversal. A Refused exception anywhere ends the file's work, and its message,
 * which already carries the code, is returned. The status shown in both lists comes from
 * StatusText.
 */
using System;
using System.Data;
using Model.Transactions.Demat;
using Model.User;

namespace DataAccessLayer.Transactions.Demat
{
    /// <summary>
    /// Rejections of verified demat requests by the registrar: the rejected quantity leaves the
    /// holding the verification added; a request rejected in full is marked rejected (R).
    /// </summary>
    public class dalDematRejection : dalBase
    {
        public dalDematRejection(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The branches are tested in order. A partial rejection keeps 'V' but sets DCLOSEDATE, so
        /// the rejected-quantity test must come before 'Accepted' for it to read "Partially
        /// Rejected".
        /// </summary>
        internal const string StatusText = @"CASE WHEN D.CSTATUSFLAG = 'R' THEN 'Rejected' WHEN COALESCE(D.NREJECTEDQUANTITY, 0) > 0 THEN 'Partially Rejected'
            WHEN D.CSTATUSFLAG = 'V' AND D.DCLOSEDATE IS NOT NULL THEN 'Accepted' WHEN D.CSTATUSFLAG = 'V' THEN 'Verified' ELSE 'Pending' END";

        /// <summary>
        /// The verified requests without a rejection, of the client (CBOID) and DRF when given.
        /// </summary>
        public DataTable getDematRejectionDetails(modDematRejectionReport vDematDetails)
        {
            // A null criteria object or blank criteria turns the client and DRF filters off. The
            // accepted quantity falls back to the full quantity until a rejection sets it.
            return GetDataTable("DematRequest", @"SELECT D.CDRNNUMBER AS NDRNNO, D.CDRFNUMBER AS NDRFNO, D.CCLIENTBOID AS CBOID, C.CCLIENTNAME, D.CISINCODE,
                    I.CCOMPANYNAME AS CISINNAME, COALESCE(D.DSETUPDATE, D.DENTRYDATE) AS DSETUPDATE, D.NNOOFCERTIFICATES, D.NTOTALQUANTITY AS NREQUESTEDQUANTITY,
                    COALESCE(D.NACCEPTEDQUANTITY, D.NTOTALQUANTITY) AS NACCEPTEDQUANTITY, COALESCE(D.NREJECTEDQUANTITY, 0) AS NREJECTEDQUANTITY,
                    D.CREJECTIONCODE, D.CREJECTIONREASON, D.CREMARKS, " + StatusText + @" AS CSTATUS, D.DCLOSEDATE, D.DENTRYDATE
                FROM DematRequest D
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = D.NFIRMNUMBER AND C.CCLIENTBOID = D.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = D.CISINCODE
                WHERE D.NFIRMNUMBER = @p0 AND D.CSTATUSFLAG = 'V' AND D.DREJECTIONDATE IS NULL
                    AND (COALESCE(@p1, '') = '' OR D.CCLIENTBOID = @p1) AND (COALESCE(@p2, '') = '' OR D.CDRFNUMBER = @p2)
                ORDER BY D.DENTRYDATE, D.CDRFNUMBER", CurModUser.FirmNumber, vDematDetails == null ? null : vDematDetails.CBOID,
                vDematDetails == null ? null : vDematDetails.CDRFNUMBER);
        }

        /// <summary>
        /// vAction "A" records the lines of the file (in the user's output folder)
        /// "DRF,REJECTEDQTY,REJECTIONCODE,REASON,REMARKS" against verified requests; "D" takes the
        /// rejections of the listed DRFs back. All lines or none.
        /// </summary>
        public string SetDematRejection(string vFileName, string vAction)
        {
            // The action is checked before the file is read, so a bad action changes nothing.
            if (vAction != "A" && vAction != "D")
                return string.Format("06Unknown action {0}.", vAction);
            string[] fileLines;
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
                        // Fields are split on commas, so no field can hold one. A blank line gives
                        // an empty first field and is skipped.
                        if (f[0].Trim().Length == 0) continue;
                        // FOR UPDATE locks the request row until the transaction ends, so two
                        // rejections of one DRF cannot both pass the checks below.
                        DataTable row = GetDataTable(c, t, "DematRequest", @"SELECT NTRANSACTION, CCLIENTBOID, CISINCODE, NTOTALQUANTITY, COALESCE(NREJECTEDQUANTITY, 0) AS NREJECTEDQUANTITY,
                            CSTATUSFLAG, DREJECTIONDATE, COALESCE(CLOCKINSTATUS, 'N') AS CLOCKINSTATUS FROM DematRequest WHERE NFIRMNUMBER = @p0 AND CDRFNUMBER = @p1 FOR UPDATE",
                            CurModUser.FirmNumber, f[0].Trim());
                        if (row.Rows.Count == 0)
                            throw new Refused(string.Format("02DRF No {0} not found.", f[0].Trim()));
                        DataRow dr = row.Rows[0];
                        decimal total = Convert.ToDecimal(dr["NTOTALQUANTITY"]);
                        decimal rejected;
                        // Lock-in requests use holding type 15 and others use 11. Both actions
                        // pass the same type, so a reversal restores the holding that the
                        // rejection changed.
                        short type = (short)(Convert.ToString(dr["CLOCKINSTATUS"]) == "Y" ? 15 : 11);
                        if (vAction == "A")
                        {
                            if (dr["DREJECTIONDATE"] != DBNull.Value || (Convert.ToString(dr["CSTATUSFLAG"]) != "V"))
                                throw new Refused(string.Format("03DRF No {0} is not verified or is already rejected.", f[0].Trim()));
                            // The rejected quantity must lie in (0, total]. With a total of 100,
                            // "0" and "101" are refused and "100" is a full rejection.
                            if (f.Length < 2 || !decimal.TryParse(f[1].Trim(), out rejected) || rejected <= 0 || rejected > total)
                                throw new Refused(string.Format("04Invalid rejected quantity for DRF No {0}.", f[0].Trim()));
                            // The accepted quantity becomes the total less the rejected quantity.
                            // Only a rejection of the whole quantity sets 'R'. For example, 40 of
                            // 100 leaves 60 accepted and the status 'V', which is listed as
                            // Partially Rejected.
                            ExecuteNonQuery(c, t, @"UPDATE DematRequest SET NREJECTEDQUANTITY = @p1, NACCEPTEDQUANTITY = NTOTALQUANTITY - @p1, CREJECTIONCODE = @p2,
                                CREJECTIONREASON = @p3, CREMARKS = @p4, DREJECTIONDATE = CURRENT_DATE, DCLOSEDATE = CURRENT_DATE,
                                CSTATUSFLAG = CASE WHEN @p1 = NTOTALQUANTITY THEN 'R' ELSE CSTATUSFLAG END WHERE NTRANSACTION = @p0",
                                dr["NTRANSACTION"], rejected, f.Length > 2 ? f[2].Trim() : null, f.Length > 3 ? f[3].Trim() : null, f.Length > 4 ? f[4].Trim() : null);
                            // A negative quantity takes the rejected shares off the client's
                            // holding.
                            dalDematVerifyUnverifyReject.AddToHolding(c, t, CurModUser.FirmNumber, Convert.ToString(dr["CCLIENTBOID"]), Convert.ToString(dr["CISINCODE"]), type, -rejected);
                        }
                        else
                        {
                            if (dr["DREJECTIONDATE"] == DBNull.Value)
                                throw new Refused(string.Format("05DRF No {0} has no rejection.", f[0].Trim()));
                            // The stored rejected quantity is read before the reset clears it,
                            // because it is the amount to give back.
                            rejected = Convert.ToDecimal(dr["NREJECTEDQUANTITY"]);
                            // Status returns to 'V' whether the rejection was full ('R') or
                            // partial.
                            ExecuteNonQuery(c, t, @"UPDATE DematRequest SET NREJECTEDQUANTITY = NULL, NACCEPTEDQUANTITY = NULL, CREJECTIONCODE = NULL, CREJECTIONREASON = NULL,
                                CREMARKS = NULL, DREJECTIONDATE = NULL, DCLOSEDATE = NULL, CSTATUSFLAG = 'V' WHERE NTRANSACTION = @p0", dr["NTRANSACTION"]);
                            dalDematVerifyUnverifyReject.AddToHolding(c, t, CurModUser.FirmNumber, Convert.ToString(dr["CCLIENTBOID"]), Convert.ToString(dr["CISINCODE"]), type, rejected);
                        }
                        n++;
                    }
                    // A file with no DRF lines is refused instead of reporting zero rejections.
                    if (n == 0)
                        throw new Refused(string.Format("05No DRF in {0}.", vFileName));
                    return n;
                });
                // For example, "993 demat rejection(s) saved successfully.".
                return string.Format("99{0} demat rejection(s) {1} successfully.", count, vAction == "A" ? "saved" : "deleted");
            }
            catch (Refused ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// The recorded rejections with the client's address, for the rejection letters.
        /// </summary>
        public DataTable getDematSaveDetails()
        {
            // The rejection date is returned under the name DENTRYDATE. The branch is found
            // through the client's branch code.
            return GetDataTable("DematRequest", @"SELECT D.CDRNNUMBER AS Ndrnnumber, D.CDRFNUMBER AS Cdrfnumber, D.CCLIENTBOID AS Cclientboid, C.CCLIENTNAME AS Cclientname,
                    D.CISINCODE AS Cisincode, I.CCOMPANYNAME AS Cisinname, COALESCE(D.DSETUPDATE, D.DENTRYDATE) AS Dsetupdate, D.NTOTALQUANTITY AS Nrequestedqty,
                    D.NREJECTEDQUANTITY AS Nrejectedqty, D.CREJECTIONREASON AS Crejectionreason, D.CREMARKS AS Cremarks, " + StatusText + @" AS Cstatus,
                    D.DREJECTIONDATE AS DENTRYDATE, B.CBRANCHNAME, C.CCLIENTADDRESS1 AS Cclientaddress1, C.CCLIENTADDRESS2 AS Cclientaddress2,
                    C.CCLIENTADDRESS3 AS Cclientaddress3, C.CCLIENTADDRESS4 AS Cclientaddress4, C.CCLIENTPINCODE AS Cclientpincode, C.CCLIENTMOBILENO AS cclientmobileno
                FROM DematRequest D
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = D.NFIRMNUMBER AND C.CCLIENTBOID = D.CCLIENTBOID
                LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                LEFT JOIN ISINMaster I ON I.CISINCODE = D.CISINCODE
                WHERE D.NFIRMNUMBER = @p0 AND D.DREJECTIONDATE IS NOT NULL
                ORDER BY D.DREJECTIONDATE, D.CDRFNUMBER", CurModUser.FirmNumber);
        }
    }
}
