/*
 * Lists the ClientInstruction lines that are waiting for a checker and verifies a selection of
 * them. Each query joins three parts: the shared LinesSql columns, a per-type condition from
 * TypeFilter, and a status condition. LinesSql ends in "WHERE X.NFIRMNUMBER = @p0 AND ", so a
 * filter must always follow it. dalUnVerifyInstruction reuses both parts. GetHoldingDetails
 * separately returns a client's free balance per ISIN on the current holding date.
 */
using System.Collections.Generic;
using System.Data;
using Model.Settings;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer
{
    /// <summary>
    /// Checker verification of the ClientInstruction lines saved by the instruction screens: a
    /// line entered (CSTATUS 'A') and not yet checked is listed; verifying it sets CCHECKER and
    /// CSTATUS 'V'.
    /// </summary>
    public class dalVerifyInstruction : dalBase
    {
        public dalVerifyInstruction(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The lines of one instruction type (slip-book tag or file type), as SQL on alias X.
        /// </summary>
        internal static string TypeFilter(InstructionType vType)
        {
            // Several spellings of one kind share a case. For example, PayIn, PAY_IN and both
            // PAY_IN sheet values all give tag 'S'.
            switch (vType)
            {
                case InstructionType.PAY_IN:
                case InstructionType.PAY_IN_NORMALSHEET:
                case InstructionType.PAY_IN_INTERNALSHEET:
                case InstructionType.PayIn:
                    return "X.CSLIPBOOKTAG = 'S'";
                case InstructionType.PAY_OUT:
                case InstructionType.PAY_OUT_TARGET_TRANSFER:
                case InstructionType.PayOut:
                    return "X.CSLIPBOOKTAG = 'T'";
                case InstructionType.INTER_SETTLEMENT:
                case InstructionType.InterSettelement:
                case InstructionType.InterSettelment:
                    return "X.CSLIPBOOKTAG = 'SS'";
                case InstructionType.POOL:
                case InstructionType.Pool:
                    return "X.CSLIPBOOKTAG = 'ST'";
                case InstructionType.INTER_DEPOSITORY_TRANSFER:
                case InstructionType.InterDPTransfer:
                case InstructionType.InterDeposistory:
                    return "X.NFILETYPE = 925";
                // DISDebitInstruction matches every 'L' line, but this kind also needs file type
                // 904 and a null or empty market code.
                case InstructionType.IntraDPTransfer:
                case InstructionType.Transfer:
                    return "X.CSLIPBOOKTAG = 'L' AND X.NFILETYPE = 904 AND COALESCE(X.CMARKETCODE, '') = ''";
                case InstructionType.DrCrTransfer:
                case InstructionType.DISInstruction:
                    return "X.CSLIPBOOKTAG = 'LN'";
                case InstructionType.DISDebitInstruction:
                    return "X.CSLIPBOOKTAG = 'L'";
                case InstructionType.ReceivedTransfer:
                    return "X.NFILETYPE = 925";
                case InstructionType.AC_RECEIVING:
                case InstructionType.AC_CLOSING_PAYOUT:
                case InstructionType.AccountClose:
                case InstructionType.AccountCloseRename:
                    return "X.NFILETYPE = 940";
                // FALSE keeps the AND chain valid SQL: an unmapped type lists no line and updates
                // none.
                default:
                    return "FALSE";
            }
        }

        // Every column the verify lists read, on ClientInstruction X: @p0 firm, @p1 the user's financial year.
        internal static readonly string LinesSql = @"SELECT CAST(X.NSERIALNO AS TEXT) AS NSERIALNO, X.CCLIENTBOID, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME,
                X.DEXECUTIONDATE, X.CISINCODE, COALESCE(I.CCOMPANYNAME, '') AS CCOMPANYNAME, X.NQUANTITY, COALESCE(M.CMARKETTYPEDESC, '') AS CMARKETTYPEDESC,
                X.CSETTLEMENTNO, X.CMAKER, X.CCHECKER, X.CRECHECKER, X.CCBMPID, X.CCMID, X.CCCID, X.NTRANSACTION, X.NSUBTRANSACTION, X.CSLIPBOOKTAG, X.NFILETYPE,
                " + dalFinancial.BalanceSql("X.CCLIENTBOID", "DATE 'infinity'") + @" AS LEDGERBAL,
                COALESCE(X.CCBMPID, X.COTHERDPID, '') AS DPCMNAME, X.COTHERDPID, X.COTHERCLIENTBOID, X.CTARGETCLIENTID, X.COTHERSETTLEMENT,
                X.COTHERMARKETCODE, X.COTHERSETTLEMENTNO, X.CFROMMARKETCODE, X.CFROMSETTLEMENTNO, X.CTOMARKETCODE, X.CTOSETTLEMENTNO,
                X.CINSTRUCTIONREFERENCENO, X.CPOOLACCOUNTNO, COALESCE(X.NCONSIDERATION, 0) AS NCONSIDERATION,
                COALESCE(X.NTRANSFERREASONCODE, 0) AS NTRANSFERREASONCODE, COALESCE(R.CREASONDESCRIPTION, '') AS CTRANSFERREASON, COALESCE(R.CREASONDESCRIPTION, '') AS CREASONDESCRIPTION,
                X.CDEMISEINDICATORFLAG, X.CACCOUNTCLOSUREFLAG, 'Y' AS VERIFY, CASE WHEN X.CRECHECKER IS NULL THEN 'N' ELSE 'Y' END AS CREVERIFY,
                X.CBUYERSBANKACCOUNTNUMBER, X.CBUYERSBANKNAME, X.CBUYERSNAMES, X.DPAYMENTINSTRUMENTDATE, X.NMODEOFPAYMENT, X.CPAYMENTTRANSACTIONREFNO,
                X.CSERIALNOPFX, X.DENTRYDATE, X.DINSTDATETIME
            FROM ClientInstruction X
            LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CCLIENTBOID
            LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
            LEFT JOIN MarketTypeMaster M ON M.CCCID = X.CCCID AND M.CMARKETCODE = X.CMARKETCODE
            LEFT JOIN ReasonMaster R ON R.CREASONTYPE = 'T' AND R.NFILETYPE = X.NFILETYPE AND R.NREASONCODE = X.NTRANSFERREASONCODE
            WHERE X.NFIRMNUMBER = @p0 AND ";

        /// <summary>
        /// Only lines still entered ('A') with no checker are listed. They are ordered by
        /// transaction and then sub-transaction, so the lines of one instruction stay together.
        /// </summary>
        public DataTable GetVerifyInstruction(modVerifyInstruction VerifyInstruction, int entryMethod)
        {
            return GetDataTable("ClientInstruction", LinesSql + TypeFilter(VerifyInstruction.InstructionType) +
                " AND X.CSTATUS = 'A' AND X.CCHECKER IS NULL ORDER BY X.NTRANSACTION, X.NSUBTRANSACTION", CurModUser.FirmNumber, CurModUser.FinancialYear);
        }

        /// <summary>
        /// Verifies the selected lines still entered and unchecked, in one statement; a maker
        /// cannot check his own line.
        /// </summary>
        public string GetVInstructionResult(modVerifyInstruction modVerifyInstruction)
        {
            // A null list is treated as empty, which gives the "01" status.
            List<long> lines = modVerifyInstruction.Transactions ?? new List<long>();
            if (lines.Count == 0)
                return "01No instruction selected.";
            // Counts the selected lines of this type whose maker matches the login name, ignoring
            // case and status. One such line refuses the whole selection: five ids with one made
            // by the user verify none.
            string own = "SELECT COUNT(*) FROM ClientInstruction X WHERE X.NFIRMNUMBER = @p0 AND X.NTRANSACTION = ANY(@p1) AND UPPER(X.CMAKER) = UPPER(@p2) AND "
                + TypeFilter(modVerifyInstruction.InstructionType);
            // Convert.ToInt64 reads the COUNT(*) result whatever integer type the driver returns.
            if (System.Convert.ToInt64(ExecuteScalar(own, CurModUser.FirmNumber, lines.ToArray(), CurModUser.LoginName)) > 0)
                return "02A maker cannot verify his own instruction.";
            // The status and checker conditions are repeated here. A line verified meanwhile by
            // another checker is therefore left alone and not counted. CCHECKER takes the login
            // name bound as @p2.
            int count = ExecuteNonQuery("UPDATE ClientInstruction X SET CSTATUS = 'V', CCHECKER = @p2 WHERE X.NFIRMNUMBER = @p0 AND X.NTRANSACTION = ANY(@p1) AND X.CSTATUS = 'A' AND X.CCHECKER IS NULL AND "
                + TypeFilter(modVerifyInstruction.InstructionType), CurModUser.FirmNumber, lines.ToArray(), CurModUser.LoginName);
            // Zero means none of the ids was still pending for this type.
            if (count == 0)
                return "03No pending instruction found.";
            return string.Format("99{0} instruction(s) verified successfully.", count);
        }

        /// <summary>
        /// A null ClientBOID or isincode is bound as an empty string, and an empty isincode matches
        /// every ISIN. NFREEBALANCE is summed over the client's holding rows per ISIN, on the date
        /// dalHolding.CurrentDate gives for the firm.
        /// </summary>
        public DataTable GetHoldingDetails(string ClientBOID, string isincode)
        {
            return GetDataTable("Holding", @"SELECT H.CISINCODE, COALESCE(I.CCOMPANYNAME, '') AS CCOMPANYNAME, SUM(H.NFREEBALANCE) AS NFREEBALANCE
                FROM Holding H LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
                WHERE H.NFIRMNUMBER = @p0 AND H.CCLIENTBOID = @p1 AND (COALESCE(@p2, '') = '' OR H.CISINCODE = @p2)
                    AND H.DHOLDINGDATE = " + dalHolding.CurrentDate("@p0") + @"
                GROUP BY H.CISINCODE, I.CCOMPANYNAME ORDER BY H.CISINCODE", CurModUser.FirmNumber, ClientBOID ?? string.Empty, isincode ?? string.Empty);
        }
    }
}
