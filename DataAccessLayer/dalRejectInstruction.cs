/*
 * Checks the chosen rejection codes against RejectionMaster, then marks the selected pending lines
 * rejected in one UPDATE that carries the codes and their joined reason texts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer
{
    /// <summary>
    /// Checker rejection of the ClientInstruction lines pending verification (CSTATUS 'A'): a
    /// rejected line gets CSTATUS 'R', the checker and up to four rejection codes (RejectionMaster).
    /// </summary>
    public class dalRejectInstruction : dalBase
    {
        public dalRejectInstruction(modUsers oUser) : base(oUser) { }

        public string GetRejInstructionResult(modVerifyInstruction modVerifyInstruction)
        {
            List<long> lines = modVerifyInstruction.Transactions ?? new List<long>();
            // Blank codes are dropped and the rest are trimmed and deduplicated case-sensitively,
            // e.g. [" R1", "R1", "", "R2"] becomes [R1, R2].
            List<string> codes = (modVerifyInstruction.RejectionCodes ?? new List<string>()).Where(c => !string.IsNullOrWhiteSpace(c)).Select(c => c.Trim()).Distinct().ToList();
            if (lines.Count == 0)
                return "01No instruction selected.";
            if (codes.Count == 0 || codes.Count > 4)
                return "02Give one to four rejection reasons.";
            DataTable known = GetDataTable("RejectionMaster", "SELECT CREJECTIONCODE, CREJECTIONREASON FROM RejectionMaster WHERE CREJECTIONCODE = ANY(@p0)", (object)codes.ToArray());
            // Every remaining code must have a master row; one unknown code refuses the whole
            // request.
            if (known.Rows.Count != codes.Count)
                return "03Unknown rejection reason.";
            // Reasons follow the order in which the codes were given, joined with "; "; quotes are
            // doubled for the DataTable filter expression.
            string reasons = string.Join("; ", codes.Select(c => known.Select("CREJECTIONCODE = '" + c.Replace("'", "''") + "'")[0]["CREJECTIONREASON"].ToString()));
            // Padding with nulls to four entries lets codes[0] to codes[3] be bound safely; e.g.
            // two codes leave CREJECTIONCODE3 and CREJECTIONCODE4 null.
            codes.AddRange(Enumerable.Repeat<string>(null, 4 - codes.Count));
            // Only lines of this instruction type still awaiting a checker (CSTATUS 'A', no
            // CCHECKER) change, so lines already handled are skipped without error.
            int count = ExecuteNonQuery(@"UPDATE ClientInstruction X SET CSTATUS = 'R', CCHECKER = @p2, CREJECTIONCODE1 = @p3, CREJECTIONCODE2 = @p4,
                    CREJECTIONCODE3 = @p5, CREJECTIONCODE4 = @p6, CREJECTIONREASON = @p7
                WHERE X.NFIRMNUMBER = @p0 AND X.NTRANSACTION = ANY(@p1) AND X.CSTATUS = 'A' AND X.CCHECKER IS NULL AND "
                + dalVerifyInstruction.TypeFilter(modVerifyInstruction.InstructionType),
                CurModUser.FirmNumber, lines.ToArray(), CurModUser.LoginName, codes[0], codes[1], codes[2], codes[3], reasons);
            if (count == 0)
                return "04No pending instruction found.";
            return string.Format("99{0} instruction(s) rejected successfully.", count);
        }
    }
}
