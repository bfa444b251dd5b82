/*
 * Lists and reverses checker verifications on ClientInstruction, reusing the lines query and type
 * filters of dalVerifyInstruction. A line can be unverified only while the Undone condition holds.
 * The update resets CSTATUS and CCHECKER to exactly the values the verify list selects on, so an
 * unverified line appears there again.
 */
using System.Collections.Generic;
using System.Data;
using Model.Settings;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer
{
    /// <summary>
    /// Reverses a checker's verification of ClientInstruction lines: a verified line (CSTATUS 'V')
    /// not yet re-verified or exported goes back to entered ('A') without a checker.
    /// </summary>
    public class dalUnVerifyInstruction : dalBase
    {
        public dalUnVerifyInstruction(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The LP types and the closure-transfer types fall to FALSE in the verify filter. This
        /// method maps them to a slip-book tag or a file type instead, and every other type passes
        /// through to the verify filter.
        /// </summary>
        private static string TypeFilter(InstructionType vType)
        {
            switch (vType)
            {
                case InstructionType.PayInLP: return dalVerifyInstruction.TypeFilter(InstructionType.PayIn);
                case InstructionType.PayOutLP: return dalVerifyInstruction.TypeFilter(InstructionType.PayOut);
                case InstructionType.InterDepository: return "X.NFILETYPE = 925";
                case InstructionType.AccCloseTransIn:
                case InstructionType.AccCloseTransOut: return "X.NFILETYPE = 940";
                default: return dalVerifyInstruction.TypeFilter(vType);
            }
        }

        /// <summary>
        /// Starts with AND so it can follow a type filter. Requiring NBATCHNO to be null keeps
        /// lines that are already batched out of reach.
        /// </summary>
        private const string Undone = " AND X.CSTATUS = 'V' AND X.CRECHECKER IS NULL AND X.NBATCHNO IS NULL";

        public DataTable GetUnVerifyInstruction(modVerifyInstruction VerifyInstruction)
        {
            return GetDataTable("ClientInstruction", dalVerifyInstruction.LinesSql + TypeFilter(VerifyInstruction.InstructionType) + Undone
                + " ORDER BY X.NTRANSACTION, X.NSUBTRANSACTION", CurModUser.FirmNumber, CurModUser.FinancialYear);
        }

        public string GetUnVerifyInstructionResult(modVerifyInstruction VerifyInstruction)
        {
            List<long> lines = VerifyInstruction.Transactions ?? new List<long>();
            // A null or empty selection stops here without touching the table.
            if (lines.Count == 0)
                return "01No instruction selected.";
            // Selected ids of another type, or no longer in the Undone state, are skipped without
            // error. For example, three ids of which two are still verified give "992
            // instruction(s) unverified successfully."
            int count = ExecuteNonQuery("UPDATE ClientInstruction X SET CSTATUS = 'A', CCHECKER = NULL WHERE X.NFIRMNUMBER = @p0 AND X.NTRANSACTION = ANY(@p1) AND "
                + TypeFilter(VerifyInstruction.InstructionType) + Undone, CurModUser.FirmNumber, lines.ToArray());
            if (count == 0)
                return "02No verified instruction found.";
            return string.Format("99{0} instruction(s) unverified successfully.", count);
        }
    }
}
