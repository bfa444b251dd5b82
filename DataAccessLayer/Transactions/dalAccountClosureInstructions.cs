using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Account-closure (and transmission) instructions: one ClientInstruction line per ISIN of the
    /// client's free holding, moved to the other DP and client under one transaction on a DIS slip
    /// (tag "L"); the account is then closed. The client's DP ledger balance, LD balance and
    /// holding value are shown before it.
    /// </summary>
    public class dalAccountClosureInstructions : dalBase
    {
        public dalAccountClosureInstructions(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Free balance (type 11) of the client on the current holding date, with the ISIN's last closing
        /// rate on that date.
        /// </summary>
        internal static readonly string FreeHolding = @"SELECT H.CISINCODE, H.NFREEBALANCE, COALESCE(R.CLOSINGRATE, 0) AS CLOSINGRATE
            FROM Holding H LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = H.CISINCODE
                AND DTRANSACTIONDATE <= H.DHOLDINGDATE ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
            WHERE H.NFIRMNUMBER = @p0 AND H.CCLIENTBOID = @p1 AND H.NBENACCOUNTTYPE = 11 AND H.NFREEBALANCE > 0
            AND H.DHOLDINGDATE = " + dalHolding.CurrentDate("@p0");

        /// <summary>
        /// The client's DP balance (debit positive) of the user's financial year: @p0 firm, @p1 client
        /// and the year the parameter given.
        /// </summary>
        internal static string DPBalance(string vYear)
        {
            return dalFinancial.BalanceSql("@p1", "DATE 'infinity'", "@p0", vYear);
        }

        public DataTable getTransferReasonDetails()
        {
            return GetDataTable("ReasonMaster", @"SELECT NREASONCODE, CREASONDESCRIPTION FROM ReasonMaster
                WHERE CREASONTYPE = 'T' AND NFILETYPE = 940 ORDER BY NREASONCODE");
        }

        /// <summary>
        /// The client's balance in the LD back office (debit positive), through the user's LD
        /// connection.
        /// </summary>
        internal double LDBalance(string vClientBOID)
        {
            return new dalClientInstruction(CurModUser).LdBalance(CurModUser.CLDCONNECTIONSTRING, (vClientBOID ?? string.Empty).Trim());
        }

        /// <summary>
        /// "I" enters the instruction on slip Slipno1 (of a book issued to the client, neither stopped
        /// nor used) for a client that is neither frozen nor closed and whose other instructions
        /// leave its free holding whole (dalPayInInstruction.CheckHolding), and closes the account
        /// on the execution date; "U" edits the instruction TransactionNO while every line is still
        /// entered ("A", LineStatus). Both need the target while there is a holding. "99" and the message.
        /// </summary>
        public string SetProcedure(modAccountClosureInstructions vmodAccountClosureInstructions)
        {
            modAccountClosureInstructions m = vmodAccountClosureInstructions;
            if (m.ExecDate == default(DateTime))
                return "10Enter the execution date.";
            short reason;
            object reasonCode = short.TryParse((m.TransferReason ?? string.Empty).Trim(), out reason) ? (object)reason : DBNull.Value;
            object[] values = { CurModUser.FirmNumber, (m.CCLIENTBOID ?? string.Empty).Trim(), m.TransactionNO, dalPayInInstruction.Date(m.IssueDate) ?? DateTime.Today,
                m.ExecDate.Date, (m.OtherDPID ?? string.Empty).Trim(), (m.OtherClientID ?? string.Empty).Trim(), reasonCode, m.IsLoosSlip ? "Y" : "N",
                (m.FirstHolder ? "Y" : "N") + (m.SecondHolder ? "Y" : "N") + (m.ThirdHolder ? "Y" : "N"), m.InitialClosure ? "Y" : "N",
                m.InstructionType == 0 ? 940 : m.InstructionType, m.Slipno1, CurModUser.LoginName };
            return InTransaction((connection, transaction) =>
            {
                DataTable free = GetDataTable(connection, transaction, "Holding", FreeHolding, values);
                if ((Convert.ToString(values[5]) == string.Empty || Convert.ToString(values[6]) == string.Empty) && free.Rows.Count > 0)
                    return "12Enter the other DP ID and client ID to transfer the holding to.";
                if (m.IMUACT == "U")
                {
                    DataTable lines = GetDataTable(connection, transaction, "ClientInstruction", "SELECT " + dalPayInInstruction.LineStatus + @" AS CSTATUSFLAG FROM ClientInstruction X
                        WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1 AND NTRANSACTION = @p2 AND CACCOUNTCLOSUREFLAG IS NOT NULL", values);
                    if (lines.Rows.Count == 0)
                        return "11Account closure instruction not found.";
                    foreach (DataRow line in lines.Rows)
                        if (Convert.ToString(line["CSTATUSFLAG"]) != "A")
                            return "03Slip No is Already Exported or Verified.Cannot Edit";
                    Command(connection, transaction, @"UPDATE ClientInstruction SET DDATEOFISSUE = @p3, DEXECUTIONDATE = @p4, COTHERDPID = @p5,
                        COTHERCLIENTBOID = @p6, NTRANSFERREASONCODE = @p7, CISLOOSESLIP = @p8, CDEMISEINDICATORFLAG = @p9, CACCOUNTCLOSUREFLAG = @p10,
                        NFILETYPE = @p11, CMAKER = @p13 WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1 AND NTRANSACTION = @p2", values).ExecuteNonQuery();
                    Command(connection, transaction, "UPDATE ClientMaster SET DACCOUNTCLOSUREDATE = @p4 WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1",
                        values).ExecuteNonQuery();
                    return "99Account closure instruction updated.";
                }
                string error = dalPayInInstruction.CheckClient(connection, transaction, CurModUser.FirmNumber, Convert.ToString(values[1]));
                if (error != null)
                    return error;
                ExecuteNonQuery(connection, transaction, "LOCK TABLE ClientInstruction IN SHARE ROW EXCLUSIVE MODE");
                string owner = Convert.ToString(values[1]);
                DateTime? issuedOn;
                error = dalClientInstruction.CheckSlip(connection, transaction, CurModUser.FirmNumber, dalClientInstruction.SlipBookTag, m.Slipno1, string.Empty, "I",
                    ref owner, out issuedOn) ?? (free.Rows.Count == 0 ? null : dalPayInInstruction.CheckHolding(connection, transaction, new dalPayInInstruction.CurrentSlip
                    { FirmNumber = CurModUser.FirmNumber, SlipNo = m.Slipno1, SlipBookTag = dalClientInstruction.SlipBookTag, Prefix = string.Empty, ClientBOID = owner },
                    free.Rows.Cast<DataRow>().Select(r => new KeyValuePair<string, decimal>(Convert.ToString(r["CISINCODE"]), Convert.ToDecimal(r["NFREEBALANCE"])))));
                if (error != null)
                    return error;
                values[2] = Convert.ToInt64(Command(connection, transaction, "SELECT COALESCE(MAX(NTRANSACTION), 0) + 1 FROM ClientInstruction",
                    new object[0]).ExecuteScalar());
                Command(connection, transaction, @"INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSUBTRANSACTION, NSERIALNO, CSERIALNOPFX,
                        CSLIPBOOKTAG, NFILETYPE, CCLIENTBOID, CISINCODE, NQUANTITY, COTHERDPID, COTHERCLIENTBOID, NTRANSFERREASONCODE, DDATEOFISSUE,
                        DEXECUTIONDATE, CSTATUSFLAG, CSTATUS, CMAKER, NINSTRUCTIONMODE, CISLOOSESLIP, CDEMISEINDICATORFLAG, CACCOUNTCLOSUREFLAG)
                    SELECT @p0, @p2, ROW_NUMBER() OVER (ORDER BY F.CISINCODE), @p12, '  ', 'L', @p11, @p1, F.CISINCODE, F.NFREEBALANCE, @p5, @p6, @p7,
                        @p3, @p4, 'A', 'A', @p13, 1, @p8, @p9, @p10
                    FROM (" + FreeHolding + ") F", values).ExecuteNonQuery();
                Command(connection, transaction, @"UPDATE ClientMaster SET CCLIENTSTATUS = '05', DACCOUNTCLOSUREDATE = @p4
                    WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1", values).ExecuteNonQuery();
                return string.Format("99Account closure instruction saved. Transaction No. {0}", values[2]);
            });
        }

        /// <summary>
        /// The closure instruction on slip Slipno1, one row per instruction, with the client's
        /// balances.
        /// </summary>
        public DataTable EditAccDetails(modAccountClosureInstructions vmodAccountClosureInstructions)
        {
            string boid = Convert.ToString(ExecuteScalar(@"SELECT CCLIENTBOID FROM ClientInstruction WHERE NFIRMNUMBER = @p0 AND NSERIALNO = @p1
                AND CSLIPBOOKTAG = 'L' AND CACCOUNTCLOSUREFLAG IS NOT NULL LIMIT 1", CurModUser.FirmNumber, vmodAccountClosureInstructions.Slipno1));
            return GetDataTable("ClientInstruction", @"SELECT DISTINCT ON (I.NTRANSACTION) I.NSERIALNO, I.CCLIENTBOID, I.DDATEOFISSUE, I.DEXECUTIONDATE,
                    I.COTHERDPID, I.COTHERCLIENTBOID, I.NTRANSFERREASONCODE AS NREASONCODE, I.CISLOOSESLIP, I.CDEMISEINDICATORFLAG, I.NTRANSACTION,
                    I.CACCOUNTCLOSUREFLAG, CAST(@p3 AS NUMERIC) AS ldfinance, " + DPBalance("@p4") + @" AS dpfinance
                FROM ClientInstruction I WHERE I.NFIRMNUMBER = @p0 AND I.CCLIENTBOID = @p1 AND I.NSERIALNO = @p2 AND I.CSLIPBOOKTAG = 'L'
                AND I.CACCOUNTCLOSUREFLAG IS NOT NULL ORDER BY I.NTRANSACTION, I.NSUBTRANSACTION",
                CurModUser.FirmNumber, boid, vmodAccountClosureInstructions.Slipno1, LDBalance(boid), CurModUser.FinancialYear);
        }

        /// <summary>
        /// The client's LD and DP balances (debit positive) and the value of its free holding.
        /// </summary>
        public DataTable getFinance(modAccountClosureInstructions vmodAccountClosureInstructions)
        {
            string boid = (vmodAccountClosureInstructions.CCLIENTBOID ?? string.Empty).Trim();
            return GetDataTable("Finance", @"SELECT CAST(@p2 AS NUMERIC) AS ldfinance, " + DPBalance("@p3") + @" AS dpfinance,
                (SELECT COALESCE(SUM(F.NFREEBALANCE * F.CLOSINGRATE), 0) FROM (" + FreeHolding + ") F) AS holdingvalue",
                CurModUser.FirmNumber, boid, LDBalance(boid), CurModUser.FinancialYear);
        }
    }
}
