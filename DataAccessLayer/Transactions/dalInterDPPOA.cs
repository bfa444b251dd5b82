using System;
using System.Collections.Generic;
using System.Data;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Inter-depository slips (tag "N", file type 925) of a book issued to a POA: each line
    /// delivers from a client the POA acts for (POADetails) to the POA's target client (a CDSL
    /// client code of POATargetClientMapping, CTARGETCLIENTID); CPOAID is the POA.
    /// </summary>
    public class dalInterDPPOA : dalBase
    {
        public dalInterDPPOA(modUsers oUser) : base(oUser) { }

        public const string SlipBookTag = "N";

        /// <summary>
        /// The POA the book of the slip was issued to and the issue date.
        /// </summary>
        public DataTable getSerialnoDetail(modInterDepositoryInstructions mmodInterDepositoryInstructions)
        {
            return GetDataTable("SlipBookIssue", @"SELECT I.CCLIENTBOID AS Cclientboid, P.CPOANAME AS Cclientname, I.DISSUEDON AS Dissuedon
                FROM SlipBookIssue I JOIN POAMaster P ON P.CPOAID = I.CCLIENTBOID
                WHERE I.NFIRMNUMBER = @p0 AND I.CSLIPBOOKTAG = @p1 AND I.CSERIALNOPFX = @p2 AND @p3 BETWEEN I.NSTARTCHEQUENO AND I.NENDCHEQUENO",
                CurModUser.FirmNumber, SlipBookTag, dalPayInInstruction.Prefix(mmodInterDepositoryInstructions.CSERIALNOPFX), mmodInterDepositoryInstructions.SLIPNO);
        }

        /// <summary>
        /// The lines of the slip entered under a POA.
        /// </summary>
        public DataTable getSerailDetailEdit(modInterDepositoryInstructions mmodInterDepositoryInstructions)
        {
            return new dalClientInstruction(CurModUser).SlipLines(SlipBookTag, mmodInterDepositoryInstructions.SLIPNO, mmodInterDepositoryInstructions.CSERIALNOPFX,
                "X.NFILETYPE = 925 AND X.CPOAID IS NOT NULL");
        }

        /// <summary>
        /// Saves the slip's lines ("I"/"Add" new, "U"/"Edit" replacing lines still entered) for the
        /// POA of the book: every client must be given to the POA on the execution date, deliverable
        /// and hold the quantity free; the target client must be mapped to the POA and active.
        /// </summary>
        public string ConfigInterDPPOA(modInterDepositoryInstructions mmodInterDepositoryInstructions)
        {
            modInterDepositoryInstructions m = mmodInterDepositoryInstructions;
            List<modInterDepositoryInstructionsDetail> details = m.INTERDEPOSITORYDETAILS ?? new List<modInterDepositoryInstructionsDetail>();
            if (details.Count == 0)
                return "09Enter at least one instruction.";
            if (m.EXECUTIONDATE == default(DateTime))
                return "10Enter the execution date.";
            string target = (m.CCDSLCLIENTID ?? string.Empty).Trim();
            return SaveInTransaction((c, t) =>
            {
                string poa = m.CCLIENTBOID;
                DateTime? issuedOn;
                string error = dalClientInstruction.CheckSlip(c, t, CurModUser.FirmNumber, SlipBookTag, m.SLIPNO, m.CSERIALNOPFX, m.CACTION, ref poa, out issuedOn);
                if (error != null)
                    return error;
                if (GetDataTable(c, t, "POATargetClientMapping", @"SELECT 1 FROM POATargetClientMapping WHERE CPOAID = @p0 AND CCDSLCLIENTCODE = @p1 AND CACTIVEINACTIVE = 'A'",
                    poa, target).Rows.Count == 0)
                    return string.Format("12Target client {0} is not mapped to POA {1}.", target, poa);
                Dictionary<string, decimal> quantities = new Dictionary<string, decimal>();
                List<Dictionary<string, object>> lines = new List<Dictionary<string, object>>();
                foreach (modInterDepositoryInstructionsDetail l in details)
                {
                    string boid = (l.CBOID ?? string.Empty).Trim();
                    if (GetDataTable(c, t, "POADetails", string.Format(dalPOAInstructionDetails.POALink, "@p0", "@p1", "@p2"), boid, poa, m.EXECUTIONDATE.Date).Rows.Count == 0)
                        return string.Format("13Client {0} is not given to POA {1}.", boid, poa);
                    error = dalPayInInstruction.CheckClient(c, t, CurModUser.FirmNumber, boid);
                    if (error != null)
                        return error;
                    decimal? qty = dalClientInstruction.Quantity(l.QUANTITY);
                    if (qty == null)
                        return string.Format("11Enter a valid quantity for {0}.", l.CISINCODE);
                    dalClientInstruction.AddQuantity(quantities, boid, l.CISINCODE, qty.Value);
                    lines.Add(new Dictionary<string, object> { { "CCLIENTBOID", boid }, { "CISINCODE", l.CISINCODE }, { "NQUANTITY", qty.Value },
                        { "CMARKETCODE", dalPayInInstruction.Text(l.CMARKETCODE) }, { "CCCID", dalPayInInstruction.Text(l.CCCID) },
                        { "CSETTLEMENTNO", dalPayInInstruction.Text(l.SETTELMENTNO) }, { "COTHERSETTLEMENT", dalPayInInstruction.Text(l.COTHERSETTLEMENT) },
                        { "CINSTRUCTIONREFERENCENO", dalPayInInstruction.Text(l.CINSTRUCTIONREFERENCENO) }, { "NTRANSFERREASONCODE", l.NTRANSFERREASONCODE } });
                }
                error = dalPayInInstruction.CheckHolding(c, t, CurModUser.FirmNumber, SlipBookTag, m.SLIPNO, m.CSERIALNOPFX, quantities);
                if (error != null)
                    return error;
                foreach (Dictionary<string, object> line in lines)
                {
                    line["NSERIALNO"] = m.SLIPNO;
                    line["CSERIALNOPFX"] = dalPayInInstruction.Prefix(m.CSERIALNOPFX);
                    line["CSLIPBOOKTAG"] = SlipBookTag;
                    line["NFILETYPE"] = 925;
                    line["CPOAID"] = poa;
                    line["CTARGETCLIENTID"] = target;
                    line["NCONSIDERATION"] = m.CONSIDARATIONAMOUNT;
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
