/*
 * Lists verified instructions whose value exceeds the firm's re-verification limit and records the
 * second checker on them. HighValue builds one SQL filter that serves two purposes.
 * GetReVerifyInstruction uses it to list ClientInstruction, PledgeInstruction, DematRequest or
 * RematRequest lines. GetREInstructionResult uses it in its ClientInstruction update, so the
 * update applies the same value test as the ClientInstruction list.
 */
using System.Collections.Generic;
using System.Data;
using DataAccessLayer.Transactions;
using DataAccessLayer.Transactions.Demat;
using DataAccessLayer.Transactions.Remat;
using Model.Settings;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer
{
    /// <summary>
    /// Second checker of high-value instructions: a verified line (ClientInstruction or
    /// PledgeInstruction CSTATUS 'V', DematRequest/RematRequest CSTATUSFLAG 'V') whose value
    /// (quantity at the last closing rate) is over the company's re-verification amount for its
    /// file type (CompanyParameter N904/N925/...REVERIFICATIONAMOUNT) waits for CRECHECKER.
    /// </summary>
    public class dalReVerifyInstruction : dalBase
    {
        public dalReVerifyInstruction(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Pending re-verification on alias X, of quantity column and file-type expression given.
        /// </summary>
        internal static string HighValue(string vQuantity, string vFileType)
        {
            // Both arguments are pasted into the SQL as text, not bound as parameters. A missing
            // quantity or closing rate counts as zero, and the rate is the latest by
            // DTRANSACTIONDATE; e.g. 1,000 units at 250.50 give 250,500, which passes a limit of
            // 200,000. File types without their own column, 901 and 902 included, use
            // N904REVERIFICATIONAMOUNT, and a firm with no CompanyParameter row yields a null
            // limit, so none of its lines pass.
            return string.Format(@" AND X.CRECHECKER IS NULL
            AND COALESCE({0}, 0) * COALESCE((SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = X.CISINCODE ORDER BY DTRANSACTIONDATE DESC LIMIT 1), 0)
              > (SELECT CASE {1} WHEN 925 THEN P.N925REVERIFICATIONAMOUNT WHEN 906 THEN P.N906REVERIFICATIONAMOUNT WHEN 907 THEN P.N907REVERIFICATIONAMOUNT
                    WHEN 908 THEN P.N908REVERIFICATIONAMOUNT WHEN 801 THEN P.N801REVERIFICATIONAMOUNT ELSE P.N904REVERIFICATIONAMOUNT END
                 FROM CompanyParameter P WHERE P.NFIRMNUMBER = X.NFIRMNUMBER)", vQuantity, vFileType);
        }

        /// <summary>
        /// Built once when the type loads, and shared by the ClientInstruction listing and the
        /// re-verification update.
        /// </summary>
        internal static readonly string LineHighValue = " AND X.CSTATUS = 'V'" + HighValue("X.NQUANTITY", "X.NFILETYPE");

        public DataTable GetReVerifyInstruction(modVerifyInstruction VerifyInstruction)
        {
            switch (VerifyInstruction.InstructionType)
            {
                case InstructionType.OffMarketDelivery:
                case InstructionType.ReleasePledge:
                case InstructionType.PledgeRevoke:
                case InstructionType.DeclarationProcess:
                case InstructionType.BenPoolMarking:
                    // These pledge kinds share one PledgeInstruction query, told apart by
                    // CPLEDGETYPE bound to the enum member's name as @p1.
                    return GetDataTable("PledgeInstruction", dalPledgeVerify.PledgeSql + "X.CPLEDGETYPE = @p1 AND X.CSTATUS = 'V'" + HighValue("X.NQUANTITY", "X.NFILETYPE")
                        + " ORDER BY X.NTRANSACTION, X.NSUBTRANSACTION", CurModUser.FirmNumber, VerifyInstruction.InstructionType.ToString());
                case InstructionType.DematRequest:
                    // Demat and remat queries bind only the firm number and value the request by
                    // NTOTALQUANTITY.
                    return GetDataTable("DematRequest", dalDematVerifyUnverifyReject.DematSql + "X.CSTATUSFLAG = 'V'" + HighValue("X.NTOTALQUANTITY", "901")
                        + " ORDER BY X.NTRANSACTION", CurModUser.FirmNumber);
                case InstructionType.RematRequest:
                    return GetDataTable("RematRequest", dalRematVerifyUnverifyReject.RematSql + "X.CSTATUSFLAG = 'V'" + HighValue("X.NTOTALQUANTITY", "902")
                        + " ORDER BY X.NTRANSACTION", CurModUser.FirmNumber);
                default:
                    // Every other kind reads the firm's ClientInstruction lines for the financial
                    // year, narrowed by TypeFilter.
                    return GetDataTable("ClientInstruction", dalVerifyInstruction.LinesSql + dalVerifyInstruction.TypeFilter(VerifyInstruction.InstructionType)
                        + LineHighValue + " ORDER BY X.NTRANSACTION, X.NSUBTRANSACTION", CurModUser.FirmNumber, CurModUser.FinancialYear);
            }
        }

        /// <summary>
        /// Re-verifies the selected lines still pending; the maker or checker of a line cannot
        /// re-verify it.
        /// </summary>
        public string GetREInstructionResult(modVerifyInstruction modVerifyInstruction)
        {
            List<long> lines = modVerifyInstruction.Transactions ?? new List<long>();
            if (lines.Count == 0)
                return "01No instruction selected.";
            // Selection is by NTRANSACTION, so every sub-transaction of a chosen transaction is
            // included.
            string filter = " FROM ClientInstruction X WHERE X.NFIRMNUMBER = @p0 AND X.NTRANSACTION = ANY(@p1) AND "
                + dalVerifyInstruction.TypeFilter(modVerifyInstruction.InstructionType);
            // If any selected line of this type was made or checked by the current login, compared
            // without case, the whole batch is refused before any update.
            if (System.Convert.ToInt64(ExecuteScalar("SELECT COUNT(*)" + filter + " AND UPPER(@p2) IN (UPPER(X.CMAKER), UPPER(X.CCHECKER))",
                    CurModUser.FirmNumber, lines.ToArray(), CurModUser.LoginName)) > 0)
                return "02The maker or checker cannot re-verify the instruction.";
            // Only lines still in CSTATUS 'V' with no rechecker and over the limit are stamped, so
            // lines already re-verified or of lower value are skipped; the count is of
            // sub-transaction rows changed.
            int count = ExecuteNonQuery("UPDATE ClientInstruction SET CRECHECKER = @p2 WHERE (NTRANSACTION, NSUBTRANSACTION) IN (SELECT X.NTRANSACTION, X.NSUBTRANSACTION"
                + filter + LineHighValue + ")", CurModUser.FirmNumber, lines.ToArray(), CurModUser.LoginName);
            if (count == 0)
                return "03No instruction pending re-verification found.";
            return string.Format("99{0} instruction(s) re-verified successfully.", count);
        }
    }
}
