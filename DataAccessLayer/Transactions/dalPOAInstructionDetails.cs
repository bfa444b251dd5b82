using System;
using System.Collections.Generic;
using System.Data;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// POA instruction slips: slips of a book issued to a POA (SlipBookIssue.CCLIENTBOID a POA id,
    /// any tag but the inter-depository "N"), each line delivering (file type 904) from a client the
    /// POA acts for; CPOAID is the POA and CREFRENCE the line's POA reference ("POA/transaction").
    /// </summary>
    public class dalPOAInstructionDetails : dalBase
    {
        public dalPOAInstructionDetails(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The POADetails link of client {0} to POA {1} in force on date {2}.
        /// </summary>
        internal const string POALink = @"SELECT 1 FROM POADetails D WHERE D.CCLIENTBOID = {0} AND D.CPOAID = {1} AND COALESCE(D.CADDDELFLAG, 'A') <> 'D'
            AND COALESCE(D.DCREATIONDATE, {2}) <= {2} AND (D.DDEACTIVATIONDATE IS NULL OR D.DDEACTIVATIONDATE > {2})";

        /// <summary>
        /// The books issued to a POA that hold the slip, one row each (a slip number may be in
        /// books of several POAs).
        /// </summary>
        public DataTable getSerialnoDetail(modPOAInstructionParam vmodInstruction)
        {
            return GetDataTable("SlipBookIssue", @"SELECT I.CCLIENTBOID, P.CPOANAME AS CCLIENTNAME, I.CSLIPBOOKTAG, I.DISSUEDON, I.CSERIALNOPFX AS Cserialnopfx
                FROM SlipBookIssue I JOIN POAMaster P ON P.CPOAID = I.CCLIENTBOID
                WHERE I.NFIRMNUMBER = @p0 AND I.CSLIPBOOKTAG <> 'N' AND @p1 BETWEEN I.NSTARTCHEQUENO AND I.NENDCHEQUENO
                ORDER BY I.CCLIENTBOID, I.CSLIPBOOKTAG", CurModUser.FirmNumber, vmodInstruction.SLIPNO);
        }

        public DataTable getSerialData(modPOAInstructionParam vmodInstruction)
        {
            return new dalClientInstruction(CurModUser).SlipLines(vmodInstruction.CSLIPBOOKTAG, vmodInstruction.SLIPNO, vmodInstruction.CSERIALNOPFX,
                "X.CPOAID IS NOT NULL");
        }

        public DataTable getSerialNoCount(modPOAInstructionParam vmodInstruction)
        {
            return new dalClientInstruction(CurModUser).SerialCount(vmodInstruction.CSLIPBOOKTAG, vmodInstruction.SLIPNO, vmodInstruction.CSERIALNOPFX);
        }

        public DataTable getSerialIsStop(modPOAInstructionParam vmodInstruction)
        {
            return new dalClientInstruction(CurModUser).SerialStop(vmodInstruction.CSLIPBOOKTAG, vmodInstruction.SLIPNO, vmodInstruction.CSERIALNOPFX);
        }

        public DataTable verifyBOID(string clientId)
        {
            return GetDataTable("ClientMaster", "SELECT CCLIENTBOID, CCLIENTNAME FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1",
                CurModUser.FirmNumber, (clientId ?? string.Empty).Trim());
        }

        /// <summary>
        /// Saves the slip's lines ("I" new, "U" replacing lines still entered) for the POA of the
        /// book: every client must be given to the POA on the execution date, deliverable and hold
        /// the quantity free.
        /// </summary>
        public string savePOADetails(modPOAInstructionParam vmodpoa)
        {
            modPOAInstructionParam m = vmodpoa;
            List<modPOAInstruction> details = m.POAINSTRUCTIONS ?? new List<modPOAInstruction>();
            if (details.Count == 0)
                return "09Enter at least one instruction.";
            if (m.DEXECUTIONDATE == default(DateTime))
                return "10Enter the execution date.";
            string tag = (m.CSLIPBOOKTAG ?? string.Empty).Trim();
            return SaveInTransaction((c, t) =>
            {
                string poa = m.CCLIENTBOID;
                DateTime? issuedOn;
                string error = dalClientInstruction.CheckSlip(c, t, CurModUser.FirmNumber, tag, m.SLIPNO, m.CSERIALNOPFX, m.CACTION, ref poa, out issuedOn);
                if (error != null)
                    return error;
                Dictionary<string, decimal> quantities = new Dictionary<string, decimal>();
                List<Dictionary<string, object>> lines = new List<Dictionary<string, object>>();
                foreach (modPOAInstruction l in details)
                {
                    string boid = (l.BOID ?? string.Empty).Trim();
                    if (GetDataTable(c, t, "POADetails", string.Format(POALink, "@p0", "@p1", "@p2"), boid, poa, m.DEXECUTIONDATE.Date).Rows.Count == 0)
                        return string.Format("13Client {0} is not given to POA {1}.", boid, poa);
                    error = dalPayInInstruction.CheckClient(c, t, CurModUser.FirmNumber, boid);
                    if (error != null)
                        return error;
                    decimal? qty = dalClientInstruction.Quantity(l.NQUANTITY);
                    if (qty == null)
                        return string.Format("11Enter a valid quantity for {0}.", l.ISINCODE);
                    dalClientInstruction.AddQuantity(quantities, boid, l.ISINCODE, qty.Value);
                    lines.Add(new Dictionary<string, object> { { "CCLIENTBOID", boid }, { "CISINCODE", l.ISINCODE }, { "NQUANTITY", qty.Value },
                        { "COTHERDPID", dalPayInInstruction.Text(l.COTHERDPID) }, { "COTHERCLIENTBOID", dalPayInInstruction.Text(l.COTHERCLIENTBOID) } });
                }
                error = dalPayInInstruction.CheckHolding(c, t, CurModUser.FirmNumber, tag, m.SLIPNO, m.CSERIALNOPFX, quantities);
                if (error != null)
                    return error;
                foreach (Dictionary<string, object> line in lines)
                {
                    line["NSERIALNO"] = m.SLIPNO;
                    line["CSERIALNOPFX"] = dalPayInInstruction.Prefix(m.CSERIALNOPFX);
                    line["CSLIPBOOKTAG"] = tag;
                    line["NFILETYPE"] = 904;
                    line["CPOAID"] = poa;
                    line["CMARKETCODE"] = dalPayInInstruction.Text(m.ICMARKETCODE);
                    line["CCCID"] = dalPayInInstruction.Text(m.CCID);
                    line["CSETTLEMENTNO"] = dalPayInInstruction.Text(m.CSETTLEMENTNO);
                    line["NTRANSFERREASONCODE"] = m.NREASONCODE;
                    line["NCONSIDERATION"] = m.CONSIDARATIONAMOUNT;
                    line["DDATEOFISSUE"] = dalPayInInstruction.Date(m.DISSUEDON) ?? dalPayInInstruction.Date(issuedOn) ?? DateTime.Today;
                    line["DEXECUTIONDATE"] = m.DEXECUTIONDATE.Date;
                    line["NINSTRUCTIONMODE"] = m.INSTRUCTIONMODEID;
                    long transaction = dalClientInstruction.InsertLine(c, t, CurModUser, line);
                    Command(c, t, "UPDATE ClientInstruction SET CREFRENCE = @p0 WHERE NTRANSACTION = @p1",
                        new object[] { string.Format("{0}/{1}", poa, transaction), transaction }).ExecuteNonQuery();
                }
                return string.Format("99Slip No {0} saved successfully.", m.SLIPNO);
            });
        }

        /// <summary>
        /// The lines of the slip as saved, with their POA reference.
        /// </summary>
        public DataTable getclientInstructions(modPOAInstructionParam vmodpoa)
        {
            return new dalClientInstruction(CurModUser).SlipLines(vmodpoa.CSLIPBOOKTAG, vmodpoa.SLIPNO, vmodpoa.CSERIALNOPFX, "X.CPOAID IS NOT NULL");
        }

        /// <summary>
        /// The clients given to the POA on the execution date (only vClientId when given).
        /// </summary>
        public DataTable getBOID(DateTime vExecutionDate, string vPOAID, string vClientId)
        {
            return GetDataTable("ClientMaster", @"SELECT C.CCLIENTBOID, C.CCLIENTNAME FROM ClientMaster C
                WHERE C.NFIRMNUMBER = @p0 AND (@p3 = '' OR C.CCLIENTBOID = @p3) AND EXISTS (" + string.Format(POALink, "C.CCLIENTBOID", "@p1", "@p2") + @")
                ORDER BY C.CCLIENTBOID", CurModUser.FirmNumber, (vPOAID ?? string.Empty).Trim(), vExecutionDate.Date, (vClientId ?? string.Empty).Trim());
        }
    }
}
