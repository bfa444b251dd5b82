/*
 * Reads and saves "LN" slips, which carry on-market and off-market lines (904) and
 * inter-depository lines (925) together. Each read method delegates to a fresh
 * dalClientInstruction with the LN tag and, for lines, a filter on the line kind. Saving first
 * validates input, then in one transaction checks the slip and client and builds one column
 * dictionary per line. While building, it sums quantities per owner and ISIN and checks those sums
 * against holdings, and only then inserts every line with the shared slip values. A failed check
 * returns a coded message before any insert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Combined debit/credit slips (tag "LN"): on-market and off-market lines (file type 904) and
    /// inter-depository lines (925) on one slip of a book issued to the client.
    /// </summary>
    public class dalClientCombinedInstructions : dalBase
    {
        public dalClientCombinedInstructions(modUsers oUser) : base(oUser) { }

        public const string SlipBookTag = "LN";

        /// <summary>
        /// Each access builds a new instance for the current user; nothing is kept between calls.
        /// </summary>
        private dalClientInstruction Slips { get { return new dalClientInstruction(CurModUser); } }

        public DataTable getSerialNo(modClientCombinedInstructions vmodClientCombined)
        {
            return Slips.SerialCount(SlipBookTag, vmodClientCombined.SLIPNO, vmodClientCombined.CSERIALNOPFX);
        }

        /// <summary>
        /// The depository and back-office freeze of the account ('N' when not set).
        /// </summary>
        public DataTable getClientStatus(string vClientBOID)
        {
            // A null BO id is treated as empty.
            return GetDataTable("ClientMaster", @"SELECT COALESCE(CFREEZEACCOUNT, 'N') AS Cfreezeaccount, COALESCE(CFREEZEREASON, '') AS Cfreezereason,
                COALESCE(CBACKOFFICEFREEZE, 'N') AS Cbackofficefreeze, COALESCE(CBACKOFFICEFREEZEREASON, '') AS Cbackofficefreezereason
                FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1", CurModUser.FirmNumber, (vClientBOID ?? string.Empty).Trim());
        }

        public DataTable getSerialIsStop(modClientCombinedInstructions vmodClientCombined)
        {
            return Slips.SerialStop(SlipBookTag, vmodClientCombined.SLIPNO, vmodClientCombined.CSERIALNOPFX);
        }

        public DataTable getSerialnoDetail(modClientCombinedInstructions vmodClientCombined)
        {
            return Slips.SlipDetail(SlipBookTag, vmodClientCombined.SLIPNO, vmodClientCombined.CSERIALNOPFX, vmodClientCombined.CLDCONNECTION);
        }

        public DataTable getOnMarket(modClientCombinedInstructions vmodClientCombined)
        {
            return Slips.SlipLines(SlipBookTag, vmodClientCombined.SLIPNO, vmodClientCombined.CSERIALNOPFX, dalClientInstruction.OnMarketLine);
        }

        public DataTable getOffMarket(modClientCombinedInstructions vmodClientCombined)
        {
            return Slips.SlipLines(SlipBookTag, vmodClientCombined.SLIPNO, vmodClientCombined.CSERIALNOPFX, dalClientInstruction.OffMarketLine);
        }

        public DataTable getInterDepository(modClientCombinedInstructions vmodClientCombined)
        {
            // Inter-depository lines are selected by file type 925, since no shared line filter is
            // used for them.
            return Slips.SlipLines(SlipBookTag, vmodClientCombined.SLIPNO, vmodClientCombined.CSERIALNOPFX, "X.NFILETYPE = 925");
        }

        /// <summary>
        /// The market types; MarketTypeMaster does not tell one depository's from another's, so the
        /// inter-depository list is the same list.
        /// </summary>
        public DataTable getMarketType(bool vinterdepository)
        {
            // Sorted by clearing id, then market code.
            return GetDataTable("MarketTypeMaster", dalClientInstruction.MarketTypeSql + " ORDER BY CCCID, CMARKETCODE");
        }

        public DataTable getsettlement(string MarketCode, string cccid, DateTime executionDate)
        {
            return Slips.Settlement(MarketCode, cccid, executionDate);
        }

        /// <summary>
        /// Saves the three parts of the slip ("I" new, "U" replacing lines still entered) for the
        /// client the book was issued to, after the slip, client and free holding checks. On-market
        /// lines take the on-market reason, consideration and payment details; off-market and
        /// inter-depository lines their own.
        /// </summary>
        public string saveClientCombinedInstruction(modClientCombinedInstructions vmodClientCombined)
        {
            modClientCombinedInstructions m = vmodClientCombined;
            List<modClientCombinedOnMarket> on = m.ONMARKET ?? new List<modClientCombinedOnMarket>();
            List<modClientCombinedOffMarket> off = m.OFFMARKET ?? new List<modClientCombinedOffMarket>();
            List<modClientInterDepository> inter = m.INTERDEPOSITORY ?? new List<modClientInterDepository>();
            // A slip with no lines in any of the three parts is refused with code 09 before a
            // transaction is opened.
            if (on.Count + off.Count + inter.Count == 0)
                return "09Enter at least one instruction.";
            if (m.EXECUTIONDATE == default(DateTime))
                return "10Enter the execution date.";
            return SaveInTransaction((c, t) =>
            {
                // The owner starts as the screen's BO id, and CheckSlip may replace it with the
                // client the book was issued to. Because of ??, CheckClient runs only after
                // CheckSlip passes, and on that possibly replaced owner.
                string owner = m.CCLIENTBOID;
                DateTime? issuedOn;
                string error = dalClientInstruction.CheckSlip(c, t, CurModUser.FirmNumber, SlipBookTag, m.SLIPNO, m.CSERIALNOPFX, m.CACTION, ref owner, out issuedOn)
                    ?? dalPayInInstruction.CheckClient(c, t, CurModUser.FirmNumber, owner);
                if (error != null)
                    return error;
                // Totals are kept across all three parts, so the same ISIN on several lines is
                // checked against holdings as one sum.
                Dictionary<string, decimal> quantities = new Dictionary<string, decimal>();
                List<Dictionary<string, object>> lines = new List<Dictionary<string, object>>();
                foreach (modClientCombinedOnMarket l in on)
                {
                    // An invalid quantity returns code 11 naming the ISIN. Nothing has been
                    // inserted yet, because inserts come after the holding check.
                    decimal? qty = dalClientInstruction.Quantity(l.NQUANTITY);
                    if (qty == null)
                        return string.Format("11Enter a valid quantity for {0}.", l.CISINCODE);
                    dalClientInstruction.AddQuantity(quantities, owner, l.CISINCODE, qty.Value);
                    // Missing buyer details become an empty model. On-market lines take the reason
                    // code and consideration from the slip, not from the line.
                    modBuyersDetails b = l.modbuyersdetailsOn ?? new modBuyersDetails();
                    lines.Add(new Dictionary<string, object> { { "NFILETYPE", 904 }, { "CISINCODE", l.CISINCODE }, { "NQUANTITY", qty.Value },
                        { "CMARKETCODE", dalPayInInstruction.Text(l.CMARKETCODE) }, { "CCCID", dalPayInInstruction.Text(l.CCCID) },
                        { "CSETTLEMENTNO", dalPayInInstruction.Text(l.CSETTLEMENTNO) }, { "COTHERDPID", dalPayInInstruction.Text(l.COTHERDPID) },
                        { "NTRANSFERREASONCODE", m.NONTRANSFERREASONCODE }, { "NCONSIDERATION", m.ONCONSIDARATIONAMOUNT }, { "NMODEOFPAYMENT", b.NMODEOFPAYMENT },
                        { "DPAYMENTINSTRUMENTDATE", dalPayInInstruction.Date(b.DPAYMENTINSTRUMENTDATE) }, { "CBUYERSNAMES", dalPayInInstruction.Text(b.CBUYERSNAMES) },
                        { "CBUYERSBANKNAME", dalPayInInstruction.Text(b.CBUYERSBANKNAME) }, { "CBUYERSBANKACCOUNTNUMBER", dalPayInInstruction.Text(b.CBUYERSBANKACCOUNTNUMBER) },
                        { "CPAYMENTTRANSACTIONREFNO", dalPayInInstruction.Text(b.CPAYMENTTRANSACTIONREFNO) } });
                }
                foreach (modClientCombinedOffMarket l in off)
                {
                    decimal? qty = dalClientInstruction.Quantity(l.NQUANTITY);
                    if (qty == null)
                        return string.Format("11Enter a valid quantity for {0}.", l.CISINCODE);
                    dalClientInstruction.AddQuantity(quantities, owner, l.CISINCODE, qty.Value);
                    // A non-zero line reason or consideration wins over the slip's off-market
                    // value. Example: cnt 0 with NOFFTRANSFERREASONCODE 5 stores 5.
                    lines.Add(new Dictionary<string, object> { { "NFILETYPE", 904 }, { "CISINCODE", l.CISINCODE }, { "NQUANTITY", qty.Value },
                        { "COTHERDPID", dalPayInInstruction.Text(l.COTHERDPID) }, { "COTHERCLIENTBOID", dalPayInInstruction.Text(l.COTHERCLIENTBOID) },
                        { "NTRANSFERREASONCODE", l.cnt != 0 ? l.cnt : m.NOFFTRANSFERREASONCODE }, { "NCONSIDERATION", l.OFFCONSIDARATIONAMOUNT != 0 ? l.OFFCONSIDARATIONAMOUNT : m.OFFCONSIDARATIONAMOUNT },
                        { "NMODEOFPAYMENT", l.NMODEOFPAYMENT }, { "DPAYMENTINSTRUMENTDATE", dalPayInInstruction.Date(l.DPAYMENTINSTRUMENTDATE) },
                        { "CBUYERSNAMES", dalPayInInstruction.Text(l.CBUYERSNAMES) }, { "CBUYERSBANKNAME", dalPayInInstruction.Text(l.CBUYERSBANKNAME) },
                        { "CBUYERSBANKACCOUNTNUMBER", dalPayInInstruction.Text(l.CBUYERSBANKACCOUNTNUMBER) }, { "CPAYMENTTRANSACTIONREFNO", dalPayInInstruction.Text(l.CPAYMENTTRANSACTIONREFNO) } });
                }
                foreach (modClientInterDepository l in inter)
                {
                    decimal? qty = dalClientInstruction.Quantity(l.QUANTITY);
                    if (qty == null)
                        return string.Format("11Enter a valid quantity for {0}.", l.CISINCODE);
                    dalClientInstruction.AddQuantity(quantities, owner, l.CISINCODE, qty.Value);
                    // SETTELMENTNO is stored as CSETTLEMENTNO and CLIENTID as CTARGETCLIENTID.
                    // Reason and consideration fall back to the slip's inter-depository values
                    // when the line gives 0.
                    lines.Add(new Dictionary<string, object> { { "NFILETYPE", 925 }, { "CISINCODE", l.CISINCODE }, { "NQUANTITY", qty.Value },
                        { "CMARKETCODE", dalPayInInstruction.Text(l.CMARKETCODE) }, { "CCCID", dalPayInInstruction.Text(l.CCCID) },
                        { "CSETTLEMENTNO", dalPayInInstruction.Text(l.SETTELMENTNO) }, { "COTHERSETTLEMENT", dalPayInInstruction.Text(l.COTHERSETTLEMENT) },
                        { "CTARGETCLIENTID", dalPayInInstruction.Text(l.CLIENTID) }, { "CINSTRUCTIONREFERENCENO", dalPayInInstruction.Text(l.CINSTRUCTIONREFERENCENO) },
                        { "NTRANSFERREASONCODE", l.cnt != 0 ? l.cnt : m.NIDTRANSFERREASONCODE }, { "NCONSIDERATION", l.CONSIDARATIONAMOUNT != 0 ? l.CONSIDARATIONAMOUNT : m.IDCONSIDARATIONAMOUNT },
                        { "NMODEOFPAYMENT", l.NMODEOFPAYMENT }, { "DPAYMENTINSTRUMENTDATE", dalPayInInstruction.Date(l.DPAYMENTINSTRUMENTDATE) },
                        { "CBUYERSNAMES", dalPayInInstruction.Text(l.CBUYERSNAMES) }, { "CBUYERSBANKNAME", dalPayInInstruction.Text(l.CBUYERSBANKNAME) },
                        { "CBUYERSBANKACCOUNTNUMBER", dalPayInInstruction.Text(l.CBUYERSBANKACCOUNTNUMBER) }, { "CPAYMENTTRANSACTIONREFNO", dalPayInInstruction.Text(l.CPAYMENTTRANSACTIONREFNO) } });
                }
                // The summed quantities are checked against holdings in the same transaction,
                // together with the slip's identity, before any line is written.
                error = dalPayInInstruction.CheckHolding(c, t, CurModUser.FirmNumber, SlipBookTag, m.SLIPNO, m.CSERIALNOPFX, quantities);
                if (error != null)
                    return error;
                // The header values are set here, after all checks, so every line of the slip
                // carries the same slip number, prefix, tag, owner, dates and mode.
                foreach (Dictionary<string, object> line in lines)
                {
                    line["NSERIALNO"] = m.SLIPNO;
                    line["CSERIALNOPFX"] = dalPayInInstruction.Prefix(m.CSERIALNOPFX);
                    line["CSLIPBOOKTAG"] = SlipBookTag;
                    line["CCLIENTBOID"] = owner;
                    // The issue date is the screen's date, else the date the book was issued, else
                    // today.
                    line["DDATEOFISSUE"] = dalPayInInstruction.Date(m.ISSUEDATE) ?? dalPayInInstruction.Date(issuedOn) ?? DateTime.Today;
                    line["DEXECUTIONDATE"] = m.EXECUTIONDATE.Date;
                    line["NINSTRUCTIONMODE"] = m.INSTRUCTIONMODEID;
                    dalClientInstruction.InsertLine(c, t, CurModUser, line);
                }
                return string.Format("99Slip No {0} saved successfully.", m.SLIPNO);
            });
        }
    }
}
