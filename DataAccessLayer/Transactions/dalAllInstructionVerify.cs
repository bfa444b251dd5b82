/*
 * Verifies, rejects or re-verifies a batch of instruction rows of mixed types. Target maps each
 * type to its table and status column. Apply then walks the batch twice: a check pass that stops
 * at the first unknown type, missing row or self-checked row, and an update pass that changes each
 * row only if it is still in the expected state. Save runs Apply inside SaveInTransaction for the
 * current user, and the two public methods only choose the mode. Every result is a message led by
 * a two-digit code, with "99" meaning success.
 */
using System;
using System.Collections.Generic;
using Model.Settings;
using Model.Transactions;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Verify or reject, on the all-types screen, the rows of every type at once: CURRINSTRUCTIONTYPE
    /// routes a row to ClientInstruction, PledgeInstruction (both CSTATUS), DematRequest or
    /// RematRequest (CSTATUSFLAG). All rows change in one transaction or none does.
    /// </summary>
    public class dalAllInstructionVerify : dalBase
    {
        public dalAllInstructionVerify(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Verify sets status 'V' and stamps CCHECKER. Reject sets 'R', CCHECKER and the reason.
        /// ReVerify stamps CRECHECKER on a row already at 'V'.
        /// </summary>
        internal enum Mode { Verify, Reject, ReVerify }

        /// <summary>
        /// The table a type's rows live in, with its status column; null for a type no screen stores.
        /// </summary>
        internal static string[] Target(InstructionType vType)
        {
            // A type with no case here falls to default and gets null, which Apply reports with
            // code 04 before anything is changed.
            switch (vType)
            {
                case InstructionType.SafeKeeping:
                case InstructionType.Transfer:
                case InstructionType.Pledge_Demat:
                case InstructionType.Pledge_Remat:
                case InstructionType.Close_Out_In:
                case InstructionType.Auction:
                case InstructionType.Auction_Success:
                case InstructionType.ReceivedTransfer:
                    return new[] { "ClientInstruction", "CSTATUS" };
                case InstructionType.Auction_Withdrawal:
                case InstructionType.Conversion:
                case InstructionType.RePledge:
                case InstructionType.CPF_MF_ETF:
                case InstructionType.RematInstruction:
                case InstructionType.OffMarket_Transfer:
                case InstructionType.Pledge:
                case InstructionType.ReleasePledge:
                case InstructionType.OffMarketDelivery:
                case InstructionType.PledgeRevoke:
                case InstructionType.DeclarationProcess:
                case InstructionType.BenPoolMarking:
                case InstructionType.AEPS61PledgeInstruction:
                    return new[] { "PledgeInstruction", "CSTATUS" };
                case InstructionType.LockIn:
                case InstructionType.DematRequest:
                    return new[] { "DematRequest", "CSTATUSFLAG" };
                case InstructionType.LoanOfferInitiate:
                case InstructionType.LoanRequestInitiate:
                case InstructionType.RematRequest:
                    return new[] { "RematRequest", "CSTATUSFLAG" };
                default:
                    return null;
            }
        }

        /// <summary>
        /// Checks every row (found, not the user's own) and then changes them all; a row no longer
        /// pending refuses the whole save.
        /// </summary>
        internal static string Apply(NpgsqlConnection connection, NpgsqlTransaction transaction, modUsers vUser, List<modAllVerifyInstruction> vRows, Mode vMode)
        {
            // This past-tense word is used in every message Apply builds, so one mode name reads
            // the same in errors and in the success text.
            string done = vMode == Mode.Verify ? "verified" : vMode == Mode.Reject ? "rejected" : "re-verified";
            // Pass false only checks and pass true only updates, so no row changes unless every
            // row passes. Example: with three rows where the second row's maker is the user, Apply
            // returns code 02 before any UPDATE runs.
            foreach (bool update in new[] { false, true })
                foreach (modAllVerifyInstruction row in vRows)
                {
                    string[] target = Target(row.CURRINSTRUCTIONTYPE);
                    if (target == null)
                        return string.Format("04{0} instructions cannot be {1} here.", row.CURRINSTRUCTIONTYPE, done);
                    long transaction_;
                    int subTransaction;
                    // A transaction number that does not parse stays 0.
                    long.TryParse(row.NTRANSACTION, out transaction_);
                    // A sub-transaction that does not parse is taken as 1.
                    if (!int.TryParse(row.NSUBTRANSACTION, out subTransaction)) subTransaction = 1;
                    // Only ClientInstruction and PledgeInstruction end in "Instruction" and are
                    // keyed by sub-transaction. DematRequest and RematRequest rows match on firm
                    // and transaction alone.
                    string key = string.Format(" WHERE NFIRMNUMBER = @p0 AND NTRANSACTION = @p1{0}", target[0].EndsWith("Instruction") ? " AND NSUBTRANSACTION = @p2" : string.Empty);
                    // The positions match @p0 to @p4: firm, transaction, sub-transaction, login
                    // (the checker) and reason. The same array is passed to the SELECT and to each
                    // UPDATE.
                    object[] values = { vUser.FirmNumber, transaction_, subTransaction, vUser.LoginName, row.CREASONDESCRIPTION };
                    if (!update)
                    {
                        // Maker and checker are upper-cased, with null read as empty, so the
                        // comparison below against the upper-cased login ignores case.
                        System.Data.DataTable found = GetDataTable(connection, transaction, target[0], "SELECT UPPER(COALESCE(CMAKER, '')) AS CMAKER, UPPER(COALESCE(CCHECKER, '')) AS CCHECKER FROM " + target[0] + key, values);
                        if (found.Rows.Count == 0)
                            return string.Format("03Instruction {0} not found.", row.NSERIALNO);
                        string user = (vUser.LoginName ?? string.Empty).ToUpper();
                        // No one may check a row they made. Re-verification also excludes the
                        // row's first checker, so a row needs a third user for that step.
                        if (found.Rows[0]["CMAKER"].Equals(user) || (vMode == Mode.ReVerify && found.Rows[0]["CCHECKER"].Equals(user)))
                            return string.Format("02Instruction {0}: {1} cannot be {2} by its {3}.", row.NSERIALNO, row.CURRINSTRUCTIONTYPE, done, vMode == Mode.ReVerify ? "maker or checker" : "maker");
                        continue;
                    }
                    // Each UPDATE repeats the state test: Verify and Reject need a status of null
                    // or 'A' and no checker, and ReVerify needs 'V' with no re-checker. A row
                    // another user changed after the check pass therefore matches zero rows.
                    string sql = vMode == Mode.Verify ? string.Format("UPDATE {0} SET {1} = 'V', CCHECKER = @p3{2} AND COALESCE({1}, 'A') = 'A' AND CCHECKER IS NULL", target[0], target[1], key)
                        : vMode == Mode.Reject ? string.Format("UPDATE {0} SET {1} = 'R', CCHECKER = @p3, CREJECTIONREASON = @p4{2} AND COALESCE({1}, 'A') = 'A' AND CCHECKER IS NULL", target[0], target[1], key)
                        : string.Format("UPDATE {0} SET CRECHECKER = @p3{2} AND {1} = 'V' AND CRECHECKER IS NULL", target[0], target[1], key);
                    // Earlier rows of this pass are already updated, so a stale row ends the save
                    // with a Refused exception rather than a returned message.
                    using (NpgsqlCommand command = Command(connection, transaction, sql, values))
                        if (command.ExecuteNonQuery() == 0)
                            throw new Refused(string.Format("05Instruction {0} is no longer pending.", row.NSERIALNO));
                    // Only when verifying a DematRequest or RematRequest row, VerifyHolding is
                    // called in the same transaction with that table and the row's transaction
                    // number.
                    if (vMode == Mode.Verify && target[1] == "CSTATUSFLAG")
                        Demat.dalDematVerifyUnverifyReject.VerifyHolding(connection, transaction, vUser.FirmNumber, target[0], transaction_, 1);
                }
            // The count is the batch size. An empty list gives "990 instruction(s) verified
            // successfully.", which is code 99 followed by "0".
            return string.Format("99{0} instruction(s) {1} successfully.", vRows.Count, done);
        }

        internal string Save(List<modAllVerifyInstruction> vRows, Mode vMode)
        {
            // The current user is passed through as the maker-check identity and the checker
            // stamped on each row.
            return SaveInTransaction((connection, transaction) => Apply(connection, transaction, CurModUser, vRows, vMode));
        }

        public string SaveVerifyDetails(List<modAllVerifyInstruction> vVerifyList, List<InstructionType> vInstructionType)
        {
            return Save(vVerifyList, Mode.Verify);
        }

        public string SaveRejectionDetails(List<modAllVerifyInstruction> vRejectList, List<InstructionType> vInstructionType)
        {
            return Save(vRejectList, Mode.Reject);
        }
    }
}
