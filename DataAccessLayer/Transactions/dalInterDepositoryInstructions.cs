/*
 * Handles inter-depository delivery slips with tag "N" and file type 925. Most reads are handed to
 * dalPayInInstruction helpers and shared SQL fragments, with the slip key built by Slip. Results
 * are renamed or extended where the screen needs it. InterDepository turns the model's detail
 * lines into column/value dictionaries, requires a target client on each line and leaves the save
 * itself to dalPayInInstruction.SaveSlip.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.Transactions;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Inter-depository delivery slips ("N", file type 925): lines in ClientInstruction with the
    /// target client of the other depository (CTARGETCLIENTID); also the look-ups of the delivery
    /// screens (market types, settlements, instruction modes, holdings, CCID).
    /// </summary>
    public class dalInterDepositoryInstructions : dalBase
    {
        public dalInterDepositoryInstructions(modUsers oUser) : base(oUser) { }

        private const string Tag = "N";

        private object[] Slip(modInterDepositoryInstructions vmodInst)
        {
            return new object[] { CurModUser.FirmNumber, vmodInst.SLIPNO, Tag, dalPayInInstruction.Prefix(vmodInst.CSERIALNOPFX) };
        }

        /// <summary>
        /// The count of lines already on the slip.
        /// </summary>
        public DataTable getSerialNoList(modInterDepositoryInstructions vmodInst, bool vIsEdit)
        {
            // The count is cast to INTEGER so that the column holds an int.
            return GetDataTable("ClientInstruction", "SELECT CAST(COUNT(*) AS INTEGER) AS NINSTRUCTIONCOUNT FROM ClientInstruction WHERE " + dalPayInInstruction.SlipLines,
                Slip(vmodInst));
        }

        /// <summary>
        /// Returns a one-row, one-column table holding the stop reason reported by StopReason. It
        /// runs outside any transaction on a connection that is closed when the call returns.
        /// </summary>
        public DataTable getSerialIsStop(modInterDepositoryInstructions vmodInst)
        {
            DataTable dt = new DataTable("StopSlip");
            dt.Columns.Add("CREMARKS", typeof(string));
            using (NpgsqlConnection connection = OpenConnection())
                dt.Rows.Add(dalPayInInstruction.StopReason(connection, null, CurModUser.FirmNumber, vmodInst.SLIPNO, Tag, vmodInst.CSERIALNOPFX));
            return dt;
        }

        /// <summary>
        /// The slip's header with the client's LD balance (ldfinance) from the LD database the
        /// model names (0 without one).
        /// </summary>
        public DataTable getSerialNoDetail(modInterDepositoryInstructions vmodInst)
        {
            DataTable dt;
            using (NpgsqlConnection connection = OpenConnection())
                dt = dalPayInInstruction.GetSlip(connection, null, CurModUser.FirmNumber, vmodInst.SLIPNO, Tag, vmodInst.CSERIALNOPFX, CurModUser.FinancialYear);
            // The columns are renamed to the names the delivery screen reads. A header missing
            // either column throws here.
            dt.Columns["CSTATUSCODE"].ColumnName = "STATUSCODE";
            dt.Columns["DISSUEDATE"].ColumnName = "ISSUEDATE";
            dt.Columns.Add("LDFINANCE", typeof(decimal));
            foreach (DataRow dr in dt.Rows)
                dr["LDFINANCE"] = Convert.ToDecimal(new dalClientInstruction(CurModUser).LdBalance(vmodInst.CLDCONNECTION, Convert.ToString(dr["CCLIENTBOID"])));
            return dt;
        }

        /// <summary>
        /// The saved lines of the slip, with the slip's dates, mode and consideration on each.
        /// </summary>
        public DataTable getSerailDetailEdit(modInterDepositoryInstructions vmodInst)
        {
            // FINALMARKETCODE has the form "description#code-ccid", the same form getMarketType
            // produces and getsettlement accepts. A line with market "M1" and CCID "C1" named
            // "DESC" gives "DESC#M1-C1". Transfer reasons are looked up with reason type 'T' for
            // the line's file type.
            return GetDataTable("ClientInstruction", @"SELECT X.CMARKETCODE, X.CSETTLEMENTNO, X.CISINCODE, I.CCOMPANYNAME,
                    COALESCE(X.NTRANSFERREASONCODE, 0) AS NTRANSFERREASONCODE, COALESCE(R.CREASONDESCRIPTION, '') AS CTRANSFERREASON, X.NQUANTITY,
                    X.CINSTRUCTIONREFERENCENO, COALESCE(M.CMARKETTYPEDESC, '') AS CMARKETTYPEDESC, X.NTRANSACTION, X.CTARGETCLIENTID,
                    COALESCE(X.NINSTRUCTIONMODE, 0) AS NINSTRUCTIONMODE, D.CINSTMODEDESCRIPTION, " + dalPayInInstruction.LineStatus + @" AS CSTATUSFLAG, X.DENTRYDATE AS ENTRYDATE, X.COTHERSETTLEMENT,
                    X.CCCID, TRIM(COALESCE(M.CMARKETTYPEDESC, '')) || '#' || COALESCE(X.CMARKETCODE, '') || '-' || COALESCE(X.CCCID, '') AS FINALMARKETCODE,
                    COALESCE(X.NCONSIDERATION, 0) AS NCONSIDERATION, X.CBUYERSBANKACCOUNTNUMBER, X.CBUYERSBANKNAME, X.CBUYERSNAMES, X.DPAYMENTINSTRUMENTDATE,
                    X.NMODEOFPAYMENT, X.CPAYMENTTRANSACTIONREFNO, X.DDATEOFISSUE, X.DEXECUTIONDATE
                FROM ClientInstruction X" + dalPayInInstruction.LineJoins + @"LEFT JOIN ReasonMaster R ON R.CREASONTYPE = 'T' AND R.NFILETYPE = X.NFILETYPE
                    AND R.NREASONCODE = X.NTRANSFERREASONCODE
                WHERE " + dalPayInInstruction.SlipLinesX + " ORDER BY X.NTRANSACTION", Slip(vmodInst));
        }

        /// <summary>
        /// The clearing corporation id of the client ("" when it has none).
        /// </summary>
        public object getCCID(string vClientBOID)
        {
            return new dalPayInInstruction(CurModUser).GetCCID(vClientBOID);
        }

        /// <summary>
        /// The settlement of the market whose trading period holds the execution date. The
        /// market is a market code, "code#ccid" or "description#code-ccid".
        /// </summary>
        public DataTable getsettlement(string vMarketCode, DateTime vExecutionDate)
        {
            // Traces of the accepted formats: "DESC#M1-C1" yields market M1 and CCID C1; "M1#C1"
            // yields M1 and C1; a plain "M1" leaves the CCID empty, which matches any CCID. Text
            // after a second '#' is ignored.
            string market = (vMarketCode ?? string.Empty).Trim(), ccid = string.Empty;
            if (market.Contains("#"))
            {
                string[] parts = market.Split('#');
                if (parts[1].Contains("-"))
                {
                    market = parts[1].Substring(0, parts[1].IndexOf('-'));
                    ccid = parts[1].Substring(parts[1].IndexOf('-') + 1);
                }
                else
                {
                    market = parts[0];
                    ccid = parts[1];
                }
            }
            // Both values are upper-cased before matching. The latest trading period is listed
            // first.
            return GetDataTable("SettlementMaster", @"SELECT CSETTLEMENTNO, CCCID, CMARKETCODE FROM SettlementMaster
                WHERE CMARKETCODE = @p0 AND (@p1 = '' OR CCCID = @p1) AND @p2 BETWEEN DSTARTTRADEDATE AND DENDTRADEDATE
                ORDER BY DSTARTTRADEDATE DESC, CSETTLEMENTNO", market.Trim().ToUpper(), ccid.Trim().ToUpper(), vExecutionDate.Date);
        }

        public DataTable getInstructionMode()
        {
            return GetDataTable("InstructionModeMaster", @"SELECT CINSTMODEDESCRIPTION AS DIAPLAYMEMBER, CAST(NINSTRUCTIONMODE AS INTEGER) AS VALUEMEMBER
                FROM InstructionModeMaster ORDER BY NINSTRUCTIONMODE");
        }

        public DataTable getMarketType()
        {
            // Builds the "description#code-ccid" value that getsettlement parses back.
            return GetDataTable("MarketTypeMaster", @"SELECT CCCID, CMARKETCODE, CMARKETTYPEDESC,
                TRIM(CMARKETTYPEDESC) || '#' || CMARKETCODE || '-' || CCCID AS FINALMARKETCODE FROM MarketTypeMaster ORDER BY CCCID, CMARKETCODE");
        }

        public DataTable getHoldingDetail(string vClientBOID)
        {
            return GetDataTable("Holding", dalPayInInstruction.HoldingSql, CurModUser.FirmNumber, (vClientBOID ?? string.Empty).Trim());
        }

        /// <summary>
        /// Saves the slip's lines: CACTION "I"/"Add" a new slip, any other an edit of a saved one.
        /// </summary>
        public string InterDepository(modInterDepositoryInstructions vmodInst)
        {
            modInterDepositoryInstructions h = vmodInst;
            // The action is compared case-sensitively. Anything other than exactly "I" or "Add" is
            // treated as an edit of a saved slip.
            bool isNew = h.CACTION == "I" || h.CACTION == "Add";
            List<Dictionary<string, object>> lines = (h.INTERDEPOSITORYDETAILS ?? new List<modInterDepositoryInstructionsDetail>()).Select(l =>
            {
                decimal quantity;
                // Parsing uses the invariant culture and allows thousands separators, so "1,000.5"
                // gives 1000.5. A quantity that cannot be parsed becomes 0 here rather than an
                // error.
                decimal.TryParse(l.QUANTITY, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out quantity);
                // For mode and consideration, a line value of 0 counts as not given, and the slip
                // header's value is used instead. A zero mode, reason or payment mode is stored as
                // null.
                return new Dictionary<string, object>
                {
                    { "NFILETYPE", (short)925 }, { "CISINCODE", dalPayInInstruction.Code(l.CISINCODE) }, { "NQUANTITY", quantity },
                    { "CMARKETCODE", dalPayInInstruction.Code(l.CMARKETCODE) }, { "CCCID", dalPayInInstruction.Code(l.CCCID) },
                    { "CSETTLEMENTNO", dalPayInInstruction.Text(l.SETTELMENTNO) }, { "COTHERSETTLEMENT", dalPayInInstruction.Text(l.COTHERSETTLEMENT) },
                    { "CTARGETCLIENTID", dalPayInInstruction.Code(l.CLIENTID) }, { "CINSTRUCTIONREFERENCENO", dalPayInInstruction.Text(l.CINSTRUCTIONREFERENCENO) },
                    { "DDATEOFISSUE", dalPayInInstruction.Date(h.ISSUEDATE, h.ISSUEDATE) }, { "DEXECUTIONDATE", dalPayInInstruction.Date(h.EXECUTIONDATE, h.EXECUTIONDATE) },
                    { "NINSTRUCTIONMODE", l.NINSTRUCTIONMODE != 0 ? (int)l.NINSTRUCTIONMODE : h.INSTRUCTIONMODEID != 0 ? (object)h.INSTRUCTIONMODEID : null },
                    { "NTRANSFERREASONCODE", l.NTRANSFERREASONCODE != 0 ? (object)l.NTRANSFERREASONCODE : null },
                    { "NCONSIDERATION", dalPayInInstruction.Number(l.CONSIDARATIONAMOUNT != 0 ? l.CONSIDARATIONAMOUNT : h.CONSIDARATIONAMOUNT) },
                    { "NMODEOFPAYMENT", l.NMODEOFPAYMENT != 0 ? (object)l.NMODEOFPAYMENT : null }, { "DPAYMENTINSTRUMENTDATE", dalPayInInstruction.Date(l.DPAYMENTINSTRUMENTDATE) },
                    { "CBUYERSNAMES", dalPayInInstruction.Text(l.CBUYERSNAMES) }, { "CBUYERSBANKNAME", dalPayInInstruction.Text(l.CBUYERSBANKNAME) },
                    { "CBUYERSBANKACCOUNTNUMBER", dalPayInInstruction.Text(l.CBUYERSBANKACCOUNTNUMBER) },
                    { "CPAYMENTTRANSACTIONREFNO", dalPayInInstruction.Text(l.CPAYMENTTRANSACTIONREFNO) }
                };
            }).ToList();
            // Checked after every line is built and before SaveSlip is called. A single line
            // without a target client stops the whole save with code 15.
            if (lines.Any(l => l["CTARGETCLIENTID"] == null))
                return "15Enter the target client on every line.";
            // SaveSlip receives the lines with the file type and dates already set, along with the
            // slip key and whether the slip is new.
            return new dalPayInInstruction(CurModUser).SaveSlip(h.SLIPNO, Tag, h.CSERIALNOPFX, isNew, lines);
        }
    }
}
