using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Model.Settings;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Pledge instructions (PledgeInstruction, NFILETYPE the instruction code) waiting for the checker.
    /// </summary>
    public class dalPledgeVerify : dalBase
    {
        public dalPledgeVerify(modUsers oUser) : base(oUser) { }

        // Every column the pledge lists read, on PledgeInstruction X: @p0 firm.
        internal const string PledgeSql = @"SELECT CAST(X.NSERIALNO AS TEXT) AS NSERIALNO, X.DDATEOFPLEDGE, X.CPLEDGORBOID, X.CPLEDGEEDPID, X.CPLEDGEECLIENTID,
                CAST(X.NFILETYPE AS TEXT) AS CINSTRUCTIONTYPE, COALESCE(L.CLOCKINDESCRIPTION, '') AS CLOCKINDESCRIPTION, X.DPLEDGERELEASEDATE, X.DLOCKINDATE,
                X.CISINCODE, X.NQUANTITY, COALESCE(C.CCLIENTNAME, '') AS CLIENTNAME, COALESCE(I.CCOMPANYNAME, '') AS ISINNAME, X.CAGREEMENTNO,
                X.CMAKER, X.CCHECKER, X.CINSTRUCTIONREFERENCENO AS NORDERREFNO, X.NTRANSACTION, X.NSUBTRANSACTION, X.NFILETYPE, X.DINSTDATETIME
            FROM PledgeInstruction X
            LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CPLEDGORBOID
            LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
            LEFT JOIN LockInMaster L ON L.NLOCKINCODE = X.NLOCKINCODE
            WHERE X.NFIRMNUMBER = @p0 AND ";

        /// <summary>
        /// Entered, unchecked pledges of the instruction code, of the date when one is given.
        /// </summary>
        public DataTable getPledgeList(string InstructionAction, DateTime? date, Pledge PledgeType, string CurrDPID)
        {
            return GetDataTable("PledgeInstruction", PledgeSql + @"CAST(X.NFILETYPE AS TEXT) = @p1 AND COALESCE(X.CSTATUS, 'A') = 'A' AND X.CCHECKER IS NULL
                AND (CAST(@p2 AS DATE) IS NULL OR X.DDATEOFPLEDGE = @p2) ORDER BY X.NTRANSACTION, X.NSUBTRANSACTION",
                CurModUser.FirmNumber, InstructionAction ?? string.Empty, date.HasValue ? (object)date.Value.Date : DBNull.Value);
        }

        /// <summary>
        /// The dates of pledge still awaiting the checker, per instruction code.
        /// </summary>
        public DataTable getPledgeDate()
        {
            return GetDataTable("PledgeInstruction", @"SELECT DISTINCT CAST(NFILETYPE AS TEXT) AS Nfiletype, DDATEOFPLEDGE AS Ddateofpledge FROM PledgeInstruction
                WHERE NFIRMNUMBER = @p0 AND COALESCE(CSTATUS, 'A') = 'A' AND CCHECKER IS NULL AND DDATEOFPLEDGE IS NOT NULL ORDER BY 1, 2", CurModUser.FirmNumber);
        }

        /// <summary>
        /// The pledges entered on the date that are not rejected yet, CVERIFY 'Y' when verified.
        /// </summary>
        public DataTable getPledgeRejectList(DateTime vEntryDate)
        {
            return GetDataTable("PledgeInstruction", PledgeSql.Replace("X.NQUANTITY,", "CAST(X.NQUANTITY AS INTEGER) AS NQUANTITY, X.DTRANSACTIONDATE, CASE WHEN X.CSTATUS = 'V' THEN 'Y' ELSE 'N' END AS CVERIFY,")
                + "X.DTRANSACTIONDATE = @p1 AND COALESCE(X.CSTATUS, 'A') IN ('A', 'V') AND COALESCE(X.CACCEPTED_REJECTED, '') = '' ORDER BY X.NTRANSACTION, X.NSUBTRANSACTION",
                CurModUser.FirmNumber, vEntryDate.Date);
        }

        /// <summary>
        /// Tag "R" rejects, any other tag verifies, the pledges the file (under the user's output
        /// folder) lists, a line "NTRANSACTION[,NSUBTRANSACTION[,reason]]": all or none, only
        /// while entered, and never by their maker.
        /// </summary>
        public string GetVerifyPledgeResult(string Filename, string Tag, Pledge PledgeType)
        {
            return Check(Filename, Tag == "R" ? "R" : "V", new[] { "A" });
        }

        /// <summary>
        /// Action "R"/"Reject" rejects the pledges the file lists (as in GetVerifyPledgeResult),
        /// entered or verified but not yet confirmed by the pledgee; they leave the open pledges.
        /// </summary>
        public string SavePledgeReject(string vAction, string vFilename)
        {
            if (vAction != "R" && !string.Equals(vAction, "Reject", StringComparison.OrdinalIgnoreCase))
                return string.Format("06Unknown action {0}.", vAction);
            return Check(vFilename, "R", new[] { "A", "V" });
        }

        string Check(string vFileName, string vStatus, string[] vFrom)
        {
            string[] fileLines;
            string missing = DataAccessLayer.Utility.Addon.dalImportDrCrNote.ReadFile(CurModUser, vFileName, out fileLines);
            if (missing != null)
                return missing;
            List<string[]> lines = fileLines.Select(l => l.Split(',').Select(f => f.Trim()).ToArray()).Where(f => f[0].Length > 0).ToList();
            if (lines.Count == 0)
                return string.Format("02No pledge in {0}.", vFileName);
            return SaveInTransaction((c, t) =>
            {
                foreach (string[] f in lines)
                {
                    long tran; int sub;
                    if (!long.TryParse(f[0], out tran)) throw new Refused(string.Format("03Invalid transaction {0}.", f[0]));
                    if (f.Length < 2 || !int.TryParse(f[1], out sub)) sub = 1;
                    DataTable row = GetDataTable(c, t, "PledgeInstruction", @"SELECT NSERIALNO, CMAKER, COALESCE(CSTATUS, 'A') AS CSTATUS, COALESCE(CACCEPTED_REJECTED, '') AS AR
                        FROM PledgeInstruction WHERE NFIRMNUMBER = @p0 AND NTRANSACTION = @p1 AND NSUBTRANSACTION = @p2 FOR UPDATE", CurModUser.FirmNumber, tran, sub);
                    if (row.Rows.Count == 0 || !vFrom.Contains(Convert.ToString(row.Rows[0]["CSTATUS"])) || Convert.ToString(row.Rows[0]["AR"]) != string.Empty)
                        throw new Refused(string.Format("04Pledge {0} is no longer pending.", tran));
                    if (string.Equals(Convert.ToString(row.Rows[0]["CMAKER"]), CurModUser.LoginName, StringComparison.OrdinalIgnoreCase))
                        throw new Refused(string.Format("05Pledge {0} was entered by you; another user must check it.", tran));
                    Command(c, t, "UPDATE PledgeInstruction SET CSTATUS = @p3, CSTATUSFLAG = @p3, CCHECKER = @p4, CREJECTIONREASON = COALESCE(@p5, CREJECTIONREASON) WHERE NFIRMNUMBER = @p0 AND NTRANSACTION = @p1 AND NSUBTRANSACTION = @p2",
                        new object[] { CurModUser.FirmNumber, tran, sub, vStatus, CurModUser.LoginName, vStatus == "R" && f.Length > 2 && f[2].Length > 0 ? f[2] : null }).ExecuteNonQuery();
                }
                return string.Format("99{0} pledge(s) {1} successfully.", lines.Count, vStatus == "R" ? "rejected" : "verified");
            });
        }
    }
}
