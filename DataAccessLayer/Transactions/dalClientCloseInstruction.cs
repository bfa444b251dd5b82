/*
 * Backs the account-closure screen by reading a client's summary and still-pending
 * ClientInstruction lines and recording the closure request. The Pending condition is shared by
 * the summary's count and by the Lines query, which the three list methods complete with a line
 * filter. Client supplies the matching @p0 and @p1 values. SaveClientCloseInstruction checks the
 * client inside a transaction, then updates or inserts the AccountClosureRequest row and returns a
 * two-digit code with a message.
 */
using System;
using System.Data;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// The client account-closure screen: the client with its status and balances, its pending
    /// instructions (ClientInstruction lines not yet executed: on-market and off-market delivery,
    /// file type 904, and inter-depository, 925) and the closure instruction entered for it
    /// (AccountClosureRequest, one per client).
    /// </summary>
    public class dalClientCloseInstruction : dalBase
    {
        public dalClientCloseInstruction(modUsers oUser) : base(oUser) { }

        private const string Pending = "X.NFIRMNUMBER = @p0 AND X.CCLIENTBOID = @p1 AND X.DEXECUTIONDATE >= CURRENT_DATE";

        private object[] Client(modClientCloseInstruction vClientCloseInstruction)
        {
            // The BO id is trimmed and null becomes empty, in the @p0/@p1 order that Pending and
            // the queries use.
            return new object[] { CurModUser.FirmNumber, (vClientCloseInstruction.CCLIENTBOID ?? string.Empty).Trim() };
        }

        /// <summary>
        /// The client with its status ("NN-description"), dormancy ('E' no transaction yet, 'Y' none
        /// for a year), DP and LD balances and its pending lines ("count~quantity").
        /// </summary>
        public DataTable getBOIDDetail(modClientCloseInstruction vClientCloseInstruction)
        {
            object[] client = Client(vClientCloseInstruction);
            // @p2, the financial year, feeds DPBalance, and nldfinance starts as 0 to be filled
            // below. The lateral MAX gives one row even with no transactions, yielding 'E'. A last
            // transaction 400 days ago gives 'Y'. A null status shows as "00-". Three pending
            // lines totalling 150 read "3~150", and none read "0~0".
            DataTable dt = GetDataTable("ClientMaster", @"SELECT C.CCLIENTBOID AS Cclientboid, COALESCE(C.CCLIENTNAME, '') AS Cclientname,
                    COALESCE(CAST(C.NCUSTOMERSTATUSCODE AS TEXT), '') AS CStatusCode, CAST(0 AS DOUBLE PRECISION) AS nldfinance,
                    " + dalAccountClosureInstructions.DPBalance("@p2") + @" AS ndpfinance,
                    CASE WHEN T.DLASTTRAN IS NULL THEN 'E' WHEN T.DLASTTRAN < CURRENT_DATE - 365 THEN 'Y' ELSE 'N' END AS CDormant,
                    T.DLASTTRAN AS CLastTran, " + dalPayInInstruction.LastBill("@p0", "@p1") + @" AS CLastBill,
                    COALESCE(C.CCLIENTSTATUS, '00') || '-' || COALESCE(S.CDPSTATUSDESCRIPTION, '') AS CStatus,
                    (SELECT COUNT(*) || '~' || COALESCE(TRIM_SCALE(SUM(X.NQUANTITY)), 0) FROM ClientInstruction X WHERE " + Pending + @"
                        AND X.NFILETYPE IN (904, 925)) AS noofinstandtotqty
                FROM ClientMaster C LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
                LEFT JOIN LATERAL (SELECT MAX(DTRANSACTIONDATE) AS DLASTTRAN FROM ClientTransaction WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1) T ON TRUE
                WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = @p1", client[0], client[1], CurModUser.FinancialYear);
            // The LD balance is not computed in SQL, so it is written into each returned row after
            // the query.
            foreach (DataRow dr in dt.Rows)
                dr["nldfinance"] = new dalAccountClosureInstructions(CurModUser).LDBalance(Convert.ToString(client[1]));
            return dt;
        }

        /// <summary>
        /// The text ends with " AND ", so every caller must append a line condition and its own
        /// ORDER BY.
        /// </summary>
        private const string Lines = @"SELECT X.NSERIALNO AS Nserialno, X.CCLIENTBOID AS Cclientboid, X.CMARKETCODE AS Cmarketcode, M.CMARKETTYPEDESC AS Cmarkettypedesc,
                X.CSETTLEMENTNO AS Csettlementno, X.CCCID AS Cccid, COALESCE(X.DDATEOFISSUE, X.DEXECUTIONDATE) AS Ddateofissue, X.DEXECUTIONDATE AS Dexecutiondate,
                CASE WHEN COALESCE(X.CMARKETCODE, '') = '' THEN '' ELSE TRIM(COALESCE(M.CMARKETTYPEDESC, '')) || '#' || X.CMARKETCODE || '-' || COALESCE(X.CCCID, '') END AS market,
                X.CISINCODE AS Cisincode, I.CCOMPANYNAME AS Ccompanyname, TRIM_SCALE(X.NQUANTITY) AS Nquantity, X.NTRANSACTION AS Ntransaction,
                X.COTHERDPID AS Cotherdpid, B.CBPNAME AS Cbpname, X.COTHERCLIENTBOID AS Cotherclientboid, X.CTARGETCLIENTID AS Ctargetclientid,
                X.COTHERSETTLEMENT AS Cothersettlement, X.CINSTRUCTIONREFERENCENO AS Cinstructionreferenceno, COALESCE(X.NINSTRUCTIONMODE, 0) AS NINSTRUCTIONMODE,
                COALESCE(IM.CINSTMODEDESCRIPTION, '') AS Cinstmodedescription, " + dalPayInInstruction.LineStatus + @" AS Cstatusflag, X.DENTRYDATE AS EntryDate
            FROM ClientInstruction X
            LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
            LEFT JOIN MarketTypeMaster M ON M.CCCID = X.CCCID AND M.CMARKETCODE = X.CMARKETCODE
            LEFT JOIN BPMaster B ON B.CBPID = X.COTHERDPID
            LEFT JOIN InstructionModeMaster IM ON IM.NINSTRUCTIONMODE = X.NINSTRUCTIONMODE
            WHERE " + Pending + " AND ";

        public DataTable getOnMarket(modClientCloseInstruction vClientCloseInstruction)
        {
            return GetDataTable("ClientInstruction", Lines + dalClientInstruction.OnMarketLine + " ORDER BY X.NTRANSACTION", Client(vClientCloseInstruction));
        }

        public DataTable getOffMarket(modClientCloseInstruction vClientCloseInstruction)
        {
            return GetDataTable("ClientInstruction", Lines + dalClientInstruction.OffMarketLine + " ORDER BY X.NTRANSACTION", Client(vClientCloseInstruction));
        }

        public DataTable getInterDepository(modClientCloseInstruction vClientCloseInstruction)
        {
            // 925 marks inter-depository lines, the same file type the summary count includes.
            return GetDataTable("ClientInstruction", Lines + "X.NFILETYPE = 925 ORDER BY X.NTRANSACTION", Client(vClientCloseInstruction));
        }

        /// <summary>
        /// CACTION "I" enters the closure instruction of a client that is neither closed nor frozen
        /// (once); "U" changes its dates while it is still entered ('A'). "99" and the message.
        /// </summary>
        public string SaveClientCloseInstruction(modClientCloseInstruction vClientCloseInstruction)
        {
            modClientCloseInstruction m = vClientCloseInstruction;
            // An unset execution date is refused with code 10 before any database work.
            if (m.EXECUTIONDATE == default(DateTime))
                return "10Enter the execution date.";
            // The positions match @p0 to @p4: firm, trimmed BO id, issue date through Date,
            // execution date without its time, and login as maker.
            object[] values = { CurModUser.FirmNumber, (m.CCLIENTBOID ?? string.Empty).Trim(), dalPayInInstruction.Date(m.ISSUEDATE), m.EXECUTIONDATE.Date,
                CurModUser.LoginName };
            return InTransaction((connection, transaction) =>
            {
                // CheckClient returns null when the client may proceed; any other result is
                // returned unchanged as the answer.
                string error = dalPayInInstruction.CheckClient(connection, transaction, CurModUser.FirmNumber, Convert.ToString(values[1]));
                if (error != null)
                    return error;
                if (m.CACTION == "U")
                {
                    // The request can be edited only while its status is 'A', and the editor
                    // becomes its maker. Zero rows matched covers both a missing request and one
                    // past 'A', hence the single code 09.
                    if (Command(connection, transaction, @"UPDATE AccountClosureRequest SET DDATEOFISSUE = @p2, DEXECUTIONDATE = @p3, CMAKER = @p4
                        WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1 AND CSTATUSFLAG = 'A'", values).ExecuteNonQuery() == 0)
                        return "09Closure instruction does not exist or is Already Exported/Verified.Cannot Edit";
                    return string.Format("99Closure instruction of BO ID {0} updated.", values[1]);
                }
                // Any existing request for the client blocks a new one, whatever its status, which
                // keeps one request per client.
                if (Convert.ToInt64(Command(connection, transaction, "SELECT COUNT(*) FROM AccountClosureRequest WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1",
                    values).ExecuteScalar()) > 0)
                    return "08Closure instruction for this BO ID Already Exist";
                // Every CACTION other than "U" reaches this insert.
                Command(connection, transaction, @"INSERT INTO AccountClosureRequest (NFIRMNUMBER, CCLIENTBOID, DDATEOFISSUE, DEXECUTIONDATE, CMAKER)
                    VALUES (@p0, @p1, @p2, @p3, @p4)", values).ExecuteNonQuery();
                return string.Format("99Closure instruction of BO ID {0} saved.", values[1]);
            });
        }
    }
}
