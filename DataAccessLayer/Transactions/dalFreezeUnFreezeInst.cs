/*
 * Handles the maker side of freeze and unfreeze instructions stored in FreezeUnfreeze. Two
 * look-ups supply the level and reason lists. SaveFreezeDetails checks the entry, then either
 * edits a row whose CSTATUSFLAG is 'A' or inserts a new one. A newly inserted freeze takes its own
 * transaction number as its reference number, and an unfreeze later points back to it by that
 * number through CBPINSTID. The shared Columns query lets the read methods here and in the verify
 * class return the same shape of row. Each result string is a two-digit code followed by the
 * message, with 99 meaning success.
 */
using System;
using System.Data;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Entry of freeze and unfreeze instructions (FreezeUnfreeze), with their levels and reasons
    /// (ReasonMaster type 'F').
    /// </summary>
    public class dalFreezeUnFreezeInst : dalBase
    {
        public dalFreezeUnFreezeInst(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// LEFT JOINs keep a freeze row even when its client, ISIN, reason or level is missing from
        /// the masters; the name columns then come back null. Any flag other than 'U', including
        /// null, is shown as "Freeze". ROWID is the transaction number as text.
        /// </summary>
        internal const string Columns = @"SELECT F.CCLIENTBOID, C.CCLIENTNAME, F.CISINCODE, I.CCOMPANYNAME, F.NREASONCODE, F.NFREEZEUNFREEZELEVEL,
                F.NQUANTITY, R.CREASONDESCRIPTION, L.CLEVELDESCRIPTION, F.CREMARKS,
                CASE F.CFREEZEFLAG WHEN 'U' THEN 'Unfreeze' ELSE 'Freeze' END AS FreezeDesc,
                F.NTRANSACTION, CAST(F.NTRANSACTION AS TEXT) AS ROWID, F.CFREEZEREFERENCENO, F.DDATEOFISSUE, F.DEXECUTIONDATE, F.CMAKER, F.CCHECKER
            FROM FreezeUnfreeze F LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = F.NFIRMNUMBER AND C.CCLIENTBOID = F.CCLIENTBOID
            LEFT JOIN ISINMaster I ON I.CISINCODE = F.CISINCODE
            LEFT JOIN ReasonMaster R ON R.CREASONTYPE = 'F' AND R.NFILETYPE = 0 AND R.NREASONCODE = F.NREASONCODE
            LEFT JOIN FreezeLevelMaster L ON L.NFREEZEUNFREEZELEVEL = F.NFREEZEUNFREEZELEVEL";

        public DataTable getFreezeUnFreezeLevel()
        {
            return GetDataTable("FreezeLevelMaster", "SELECT CLEVELDESCRIPTION, NFREEZEUNFREEZELEVEL FROM FreezeLevelMaster ORDER BY NFREEZEUNFREEZELEVEL");
        }

        public DataTable getFreezeUnFreezeReason()
        {
            return GetDataTable("ReasonMaster", "SELECT CREASONDESCRIPTION, NREASONCODE FROM ReasonMaster WHERE CREASONTYPE = 'F' AND NFILETYPE = 0 ORDER BY NREASONCODE");
        }

        /// <summary>
        /// CFREEZEDESC "Unfreeze" saves an unfreeze of the freeze CBPINSTID, anything else a freeze
        /// (its instruction id is its transaction number); NTRANSACTION above 0 edits an entry not
        /// yet verified.
        /// </summary>
        public string SaveFreezeDetails(modFreezeUnFreeze vmodFreezeUnFreeze)
        {
            modFreezeUnFreeze m = vmodFreezeUnFreeze;
            // The description is trimmed and compared without regard to case, so " unfreeze "
            // counts as an unfreeze. A null or empty description counts as a freeze.
            bool unfreeze = string.Equals((m.CFREEZEDESC ?? string.Empty).Trim(), "Unfreeze", StringComparison.OrdinalIgnoreCase);
            if (string.IsNullOrWhiteSpace(m.CCLIENTBOID)) return "01Client BO ID is required.";
            if (unfreeze && string.IsNullOrWhiteSpace(m.CBPINSTID)) return "01Instruction ID of the freeze is required.";
            // An edit changes only the ISIN, quantity, reason, level, remarks, execution date and
            // maker. The flag, client and reference number stay as saved. The WHERE clause matches
            // only this firm's row with status 'A', so a verified or unknown transaction updates
            // nothing and returns code 02.
            if (m.NTRANSACTION > 0)
            {
                int n = ExecuteNonQuery(@"UPDATE FreezeUnfreeze SET CISINCODE = @p2, NQUANTITY = @p3, NREASONCODE = @p4, NFREEZEUNFREEZELEVEL = @p5,
                        CREMARKS = @p6, DEXECUTIONDATE = @p7, CMAKER = @p8 WHERE NFIRMNUMBER = @p0 AND NTRANSACTION = @p1 AND CSTATUSFLAG = 'A'",
                    CurModUser.FirmNumber, m.NTRANSACTION, dalPayInInstruction.Text(m.CISINCODE), (object)m.NQUANTITY, m.NREASONCODE, m.NFREEZEUNFREEZELEVEL,
                    m.CFREEZEREMARK, (object)m.DEXECUTIONDATE, CurModUser.LoginName);
                return n == 0 ? "02Entry not found or already verified." : "99Record updated successfully.";
            }
            // Only new unfreezes are checked here, not edits. A second unfreeze of the same freeze
            // reference in the firm is refused with code 03.
            if (unfreeze && ExecuteScalar("SELECT COUNT(*) FROM FreezeUnfreeze WHERE NFIRMNUMBER = @p0 AND CFREEZEREFERENCENO = @p1 AND CFREEZEFLAG = 'U'",
                    CurModUser.FirmNumber, m.CBPINSTID.Trim()).ToString() != "0")
                return "03Instruction already exist.";
            // The model's execution date is boxed before the null check, so a null date is stored
            // as today.
            object ntransaction = ExecuteScalar(@"INSERT INTO FreezeUnfreeze (NFIRMNUMBER, CFREEZEFLAG, CFREEZEREFERENCENO, CCLIENTBOID, CISINCODE, NQUANTITY, NREASONCODE,
                    NFREEZEUNFREEZELEVEL, CREMARKS, DEXECUTIONDATE, CMAKER) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10) RETURNING NTRANSACTION",
                CurModUser.FirmNumber, unfreeze ? "U" : "F", unfreeze ? m.CBPINSTID.Trim() : null, m.CCLIENTBOID.Trim(), dalPayInInstruction.Text(m.CISINCODE), (object)m.NQUANTITY,
                m.NREASONCODE, m.NFREEZEUNFREEZELEVEL, m.CFREEZEREMARK, (object)m.DEXECUTIONDATE ?? DateTime.Today, CurModUser.LoginName);
            // A freeze cannot know its transaction number until the insert returns it. Only then
            // can the reference number be set, and an unfreeze later quotes that reference. An
            // unfreeze keeps the freeze's id that it was inserted with.
            if (!unfreeze)
                ExecuteNonQuery("UPDATE FreezeUnfreeze SET CFREEZEREFERENCENO = CAST(NTRANSACTION AS TEXT) WHERE NTRANSACTION = @p0", ntransaction);
            return "99Record saved successfully.";
        }

        /// <summary>
        /// A non-empty result means an unfreeze already exists for that freeze id. It is the same
        /// condition that makes SaveFreezeDetails refuse the save.
        /// </summary>
        public DataTable CheckUnFreezeDetail(string vInstructionID)
        {
            return GetDataTable("FreezeUnfreeze", "SELECT NTRANSACTION FROM FreezeUnfreeze WHERE NFIRMNUMBER = @p0 AND CFREEZEREFERENCENO = @p1 AND CFREEZEFLAG = 'U'",
                CurModUser.FirmNumber, (vInstructionID ?? string.Empty).Trim());
        }

        /// <summary>
        /// Returns the original freeze for an instruction id, whatever its status, so an unfreeze
        /// can be filled in from it.
        /// </summary>
        public DataTable getUnFreezeDetails(string vInstructionID)
        {
            return GetDataTable("FreezeUnfreeze", Columns + " WHERE F.NFIRMNUMBER = @p0 AND F.CFREEZEREFERENCENO = @p1 AND F.CFREEZEFLAG = 'F'",
                CurModUser.FirmNumber, (vInstructionID ?? string.Empty).Trim());
        }

        /// <summary>
        /// The client's freezes (IsFreeze) or unfreezes that are not yet verified.
        /// </summary>
        public DataTable getFreezeUnFreezeDetailsforEdit(string vClientID, bool IsFreeze)
        {
            // Only rows with status 'A' are returned, which are the same rows SaveFreezeDetails is
            // able to edit.
            return GetDataTable("FreezeUnfreeze", Columns + " WHERE F.NFIRMNUMBER = @p0 AND F.CCLIENTBOID = @p1 AND F.CFREEZEFLAG = @p2 AND F.CSTATUSFLAG = 'A' ORDER BY F.NTRANSACTION",
                CurModUser.FirmNumber, (vClientID ?? string.Empty).Trim(), IsFreeze ? "F" : "U");
        }
    }
}
