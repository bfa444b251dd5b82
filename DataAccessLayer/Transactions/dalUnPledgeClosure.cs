/*
 * Reads pledge orders with their remaining balance and saves closure slips against them. OrderSql
 * is the shared base: each accepted, verified 908 order line comes with the sums of its
 * non-rejected 910 and 916 rows for the same order number and ISIN. Callers complete its trailing
 * AND with their own condition. SaveSlip runs the same base under row locks, checks each quantity
 * against the balance and inserts a row per line, returning 99 with the slip number or a coded
 * refusal.
 */
using System;
using System.Data;
using Model.Transactions;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Unpledge closure requests: PledgeInstruction rows of NFILETYPE 910 that close part of a
    /// pledge order (the 908 rows of one CINSTRUCTIONREFERENCENO). Closure and invocation (916)
    /// rows carry the order number in CINSTRUCTIONREFERENCENO; a rejected row (CACCEPTED_REJECTED
    /// 'R') no longer counts.
    /// </summary>
    public class dalUnPledgeClosure : dalBase
    {
        public dalUnPledgeClosure(modUsers oUser) : base(oUser) { }

        // Lines of verified pledge orders the pledgee accepted, with their closed and invoked quantities,
        // on PledgeInstruction P: @p0 firm.
        internal const string OrderSql = @"SELECT P.CAGREEMENTNO, P.CISINCODE, COALESCE(I.CCOMPANYNAME, '') AS ISINNAME,
                COALESCE((SELECT SUM(X.NQUANTITY) FROM PledgeInstruction X WHERE X.NFIRMNUMBER = P.NFIRMNUMBER AND X.NFILETYPE = 910
                    AND X.CINSTRUCTIONREFERENCENO = P.CINSTRUCTIONREFERENCENO AND X.CISINCODE = P.CISINCODE AND COALESCE(X.CACCEPTED_REJECTED, 'A') <> 'R'), 0) AS CLOSEDQTY,
                COALESCE((SELECT SUM(X.NQUANTITY) FROM PledgeInstruction X WHERE X.NFIRMNUMBER = P.NFIRMNUMBER AND X.NFILETYPE = 916
                    AND X.CINSTRUCTIONREFERENCENO = P.CINSTRUCTIONREFERENCENO AND X.CISINCODE = P.CISINCODE AND COALESCE(X.CACCEPTED_REJECTED, 'A') <> 'R'), 0) AS INVQTY,
                P.CINSTRUCTIONREFERENCENO, P.CPLEDGORBOID, COALESCE(P.CPLEDGORDPID, '') AS CPLEDGORDPID, P.CPLEDGEEDPID, P.CPLEDGEECLIENTID,
                P.DDATEOFPLEDGE, P.DLOCKINDATE, P.NLOCKINCODE, P.NQUANTITY, P.NSUBTRANSACTION, P.NTRANSACTION
            FROM PledgeInstruction P
            LEFT JOIN ISINMaster I ON I.CISINCODE = P.CISINCODE
            WHERE P.NFIRMNUMBER = @p0 AND P.NFILETYPE = 908 AND P.CSTATUS = 'V' AND P.CACCEPTED_REJECTED = 'A' AND ";

        public DataTable getPledgeOrderInfo(modUnPledgeClosure objUnpledge, string _PledgeOrderNo)
        {
            // The order number is trimmed, and null becomes an empty string; all lines of the
            // order come back in transaction order.
            return GetDataTable("PledgeInstruction", OrderSql + "P.CINSTRUCTIONREFERENCENO = @p1 ORDER BY P.NTRANSACTION, P.NSUBTRANSACTION",
                CurModUser.FirmNumber, (_PledgeOrderNo ?? string.Empty).Trim());
        }

        /// <summary>
        /// The order lines closed by one slip, with the slip's closure quantity as NQUANTITY.
        /// </summary>
        public DataTable getPledgeOrderInfo(long _SlipNumber)
        {
            // TRUE completes OrderSql's trailing AND, so every accepted order line can join. A
            // slip row matches by order number and ISIN, and it repeats once for each order line
            // that shares both. NQUANTITY here is the slip row's quantity, not the pledged one.
            return GetDataTable("PledgeInstruction", @"SELECT O.CAGREEMENTNO, O.CISINCODE, S.CINSTRUCTIONREFERENCENO AS NORDERREFNO, S.NQUANTITY, O.CLOSEDQTY,
                    O.ISINNAME, O.CPLEDGORBOID, O.CPLEDGORDPID, O.CPLEDGEEDPID, O.DDATEOFPLEDGE, O.DLOCKINDATE, O.INVQTY, O.NLOCKINCODE, O.NTRANSACTION
                FROM PledgeInstruction S JOIN (" + OrderSql + @"TRUE) O ON O.CINSTRUCTIONREFERENCENO = S.CINSTRUCTIONREFERENCENO AND O.CISINCODE = S.CISINCODE
                WHERE S.NFIRMNUMBER = @p0 AND S.NFILETYPE = 910 AND S.NSERIALNO = @p1 ORDER BY S.NTRANSACTION",
                CurModUser.FirmNumber, _SlipNumber);
        }

        public DataTable getPledgeDetailAccSlip(modUnPledgeClosure objUnpledge)
        {
            // A null closure type reads as N, and a null import batch reads as 0.
            return GetDataTable("PledgeInstruction", @"SELECT CPLEDGEECLIENTID, NSERIALNO, COALESCE(CCLOSURETYPE, 'N') AS CCLOSURETYPE, DPLEDGERELEASEDATE, DTRANSACTIONDATE,
                    NQUANTITY, COALESCE(NIMPBATCHNO, 0) AS NIMPBATCHNO, CAGREEMENTNO, CISINCODE, CINSTRUCTIONREFERENCENO AS NORDERREFNO, NTRANSACTION
                FROM PledgeInstruction WHERE NFIRMNUMBER = @p0 AND NFILETYPE = 910 AND NSERIALNO = @p1 ORDER BY NTRANSACTION",
                CurModUser.FirmNumber, objUnpledge.SlipNumber);
        }

        /// <summary>
        /// Pledge rows already on the slip number.
        /// </summary>
        public DataTable getSlipNumber(long _SlipNumber)
        {
            // Rows of any file type count, which is the same test SaveSlip uses to refuse a slip
            // number.
            return GetDataTable("PledgeInstruction", "SELECT NTRANSACTION FROM PledgeInstruction WHERE NFIRMNUMBER = @p0 AND NSERIALNO = @p1",
                CurModUser.FirmNumber, _SlipNumber);
        }

        /// <summary>
        /// The closure and invocation rows saved on the slip.
        /// </summary>
        public DataTable getInterdepoPledge(long? vslipno)
        {
            // A null slip number binds DBNull, which NSERIALNO = NULL never matches, so the result
            // is empty.
            return GetDataTable("PledgeInstruction", @"SELECT X.CISINCODE, COALESCE(I.CCOMPANYNAME, '') AS CISINNAME, X.NQUANTITY, CAST(X.NTRANSACTION AS TEXT) AS CREFRENCE
                FROM PledgeInstruction X LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
                WHERE X.NFIRMNUMBER = @p0 AND X.NFILETYPE IN (910, 916) AND X.NSERIALNO = @p1 ORDER BY X.NTRANSACTION",
                CurModUser.FirmNumber, vslipno.HasValue ? (object)vslipno.Value : DBNull.Value);
        }

        public string SaveUnpledgeClosure(modUnPledgeClosure objUnPledgeClosure)
        {
            return SaveSlip(objUnPledgeClosure, 910, "Closure");
        }

        /// <summary>
        /// Saves one 910/916 row per grid line with a quantity, each no more than the order line's
        /// pledged quantity less what is already closed or invoked; "99" and the slip number.
        /// </summary>
        internal string SaveSlip(modUnPledgeClosure objSlip, int FileType, string what)
        {
            // At least one line needs a positive quantity; otherwise the result is 02 with the
            // word lower-cased, as in '02No closure quantity entered.'
            if (objSlip.GridData == null || !objSlip.GridData.Exists(g => g.CLOSUREQTY > 0))
                return string.Format("02No {0} quantity entered.", what.ToLower());
            try
            {
                return InTransaction((con, tran) =>
                {
                    // The slip number must be new across the firm's pledge rows of every type.
                    // This refusal is returned with code 01 before anything is inserted.
                    if (GetDataTable(con, tran, "S", "SELECT 1 FROM PledgeInstruction WHERE NFIRMNUMBER = @p0 AND NSERIALNO = @p1", CurModUser.FirmNumber, objSlip.SlipNumber).Rows.Count > 0)
                        return "01Slip Number already Exists.";
                    foreach (modUnPledgeClosureGrid vLine in objSlip.GridData)
                    {
                        // Lines without a positive quantity are skipped rather than refused.
                        if (vLine.CLOSUREQTY <= 0)
                            continue;
                        // An empty ISIN matches every line of the order. FOR UPDATE OF P locks the
                        // matched order lines until the transaction ends, so another session
                        // locking them waits.
                        DataTable dt = GetDataTable(con, tran, "O", OrderSql + "P.CINSTRUCTIONREFERENCENO = @p1 AND (@p2 = '' OR P.CISINCODE = @p2) FOR UPDATE OF P",
                            CurModUser.FirmNumber, (vLine.CPLEDGEORDERNO ?? string.Empty).Trim(), vLine.CISINCODE ?? string.Empty);
                        if (dt.Rows.Count == 0)
                            throw new InvalidOperationException(string.Format("02Pledge order {0} not found.", vLine.CPLEDGEORDERNO));
                        // Only the first matched line is checked and copied into the new row.
                        DataRow dr = dt.Rows[0];
                        // Example: pledged 100, closed 30 and invoked 20 give a balance of 50.
                        // Rows inserted earlier in this loop are already in the sums, so with two
                        // grid lines of 30 against that order, the first passes (30 ≤ 50). The
                        // second then sees a balance of 20 and fails.
                        decimal vBalance = Convert.ToDecimal(dr["NQUANTITY"]) - Convert.ToDecimal(dr["CLOSEDQTY"]) - Convert.ToDecimal(dr["INVQTY"]);
                        // A quantity above the balance throws code 03 with both figures; a
                        // quantity equal to the balance is allowed.
                        if ((decimal)vLine.CLOSUREQTY > vBalance)
                            throw new InvalidOperationException(string.Format("03{0} quantity {1} exceeds the balance {2} of pledge order {3}.", what, vLine.CLOSUREQTY, vBalance, vLine.CPLEDGEORDERNO));
                        // NTRANSACTION is one more than the highest in the whole table, not just
                        // the firm's, and NSUBTRANSACTION is 1. The pledgor, pledgee, ISIN,
                        // agreement and lock-in fields are copied from the order line found by its
                        // transaction pair. The execution and transaction dates take
                        // ExecutionDate. The release and closure dates take ClosureDate, or
                        // ExecutionDate when ClosureDate is MinValue. The row starts with status A
                        // and batch 0, and its closure type is N for Normal or N and U otherwise.
                        using (NpgsqlCommand cmd = Command(con, tran, @"INSERT INTO PledgeInstruction (NFIRMNUMBER, NTRANSACTION, NSUBTRANSACTION, NSERIALNO, NFILETYPE,
                                CINSTRUCTIONREFERENCENO, CPLEDGORBOID, CPLEDGEECLIENTID, CISINCODE, NQUANTITY, DEXECUTIONDATE, DTRANSACTIONDATE, DDATEOFPLEDGE,
                                DPLEDGERELEASEDATE, DCLOSUREDATE, CAGREEMENTNO, CPLEDGEEDPID, CPLEDGORDPID, NLOCKINCODE, DLOCKINDATE, CMAKER, CSTATUS, CCLOSURETYPE, NIMPBATCHNO)
                            SELECT @p0, COALESCE((SELECT MAX(NTRANSACTION) FROM PledgeInstruction), 0) + 1, 1, @p1, @p2, @p3, P.CPLEDGORBOID, P.CPLEDGEECLIENTID, P.CISINCODE,
                                @p4, @p5, @p5, P.DDATEOFPLEDGE, @p6, @p6, P.CAGREEMENTNO, P.CPLEDGEEDPID, P.CPLEDGORDPID, P.NLOCKINCODE, P.DLOCKINDATE, @p7, 'A', @p8, 0
                            FROM PledgeInstruction P WHERE P.NTRANSACTION = @p9 AND P.NSUBTRANSACTION = @p10",
                            new object[] { CurModUser.FirmNumber, objSlip.SlipNumber, (short)FileType, dr["CINSTRUCTIONREFERENCENO"], (decimal)vLine.CLOSUREQTY,
                                objSlip.ExecutionDate.Date, objSlip.ClosureDate == DateTime.MinValue ? objSlip.ExecutionDate.Date : objSlip.ClosureDate.Date, CurModUser.LoginName,
                                objSlip.ClosureType == "Normal" || objSlip.ClosureType == "N" ? "N" : "U", dr["NTRANSACTION"], dr["NSUBTRANSACTION"] }))
                            cmd.ExecuteNonQuery();
                    }
                    // Success is 99 followed by the slip number, for example 99512 for slip 512.
                    return "99" + objSlip.SlipNumber;
                });
            }
            catch (InvalidOperationException ex)
            {
                // Rolled back: the status code and text of the refused line.
                return ex.Message;
            }
        }
    }
}
