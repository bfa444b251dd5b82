/*
 * Backs account closure instructions. It loads transfer reasons as combo box items, saves an
 * instruction, loads a saved instruction for editing and fetches a client's ledger and DP finance
 * balances. Each method builds a dalAccountClosureInstructions from CurModuser and maps the
 * returned DataTable into model objects, serialized with Serialization.Server.Serialize.
 * SetProcedure instead returns a trimmed status string. checkFinancialBalance turns a signed
 * balance into the Dr or Cr label used by both the edit and finance reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model.Transactions;
using Model.Helper;
using DataAccessLayer.Transactions;
namespace BusinessLogicLayer.Transactions
{
    public class bllAccountClosureInstructions
    {
        public Model.User.modUsers CurModuser { get; set; }
        public bllAccountClosureInstructions(Model.User.modUsers oUser)
        {
            CurModuser = oUser;
        }
        public Model.Settings.modZipClass getTransferReasonDetails()
        {
            dalAccountClosureInstructions objdalAccountClosureInstructions = new dalAccountClosureInstructions(CurModuser);
            DataTable objdt = objdalAccountClosureInstructions.getTransferReasonDetails();

            // An empty or null reason table is sent as an exception with its own text, separate
            // from the "Record Not Found" check after mapping.
            if (objdt == null || objdt.Rows.Count == 0)
                Model.ExceptionFormating.SendException("Transfer Reason Details Not Found");
            List<FillAllComboBox> lst = new List<FillAllComboBox>();

            // The reason description becomes each combo item's shown text, and the reason code
            // becomes its string value.
            lst = (from DataRow dr in objdt.Rows
                   select new FillAllComboBox
                       {
                           DISPLAYMEMBER = dr.GetString("CREASONDESCRIPTION"),
                           StringValueMember = dr.GetString("NREASONCODE"),
                       }).ToList();
            if (lst.Count == 0)
                Model.ExceptionFormating.SendException("Record Not Found");

            if (CurModuser.IsBranchLogin)
            {
                string strLog = string.Format(@"{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lst.GetType().FullName, lst.Count);
                bllHelper.WriteBranchHitLog(CurModuser.LoginName, strLog);
            }
            return Serialization.Server.Serialize(lst);

        }

        public string SetProcedure(modAccountClosureInstructions vmodAccountClosureInstructions)
        {
            dalAccountClosureInstructions objdalAccountClosureInstructions = new dalAccountClosureInstructions(CurModuser);

            string result = objdalAccountClosureInstructions.SetProcedure(vmodAccountClosureInstructions);

            // The data layer's string is passed to HasError and, when it reports an error, is sent
            // on as the exception text itself.
            if (Model.ExceptionFormating.HasError(result)) Model.ExceptionFormating.SendException(result);


            // The first two characters of the result are dropped before returning, e.g. a result
            // of "ABC123" comes back as "C123"; a result shorter than two characters makes
            // Substring throw ArgumentOutOfRangeException.
            return result.Substring(2);
        }

        public Model.Settings.modZipClass EditAccDetails(modAccountClosureInstructions vmodAccountClosureInstructions)
        {
            DataTable dt;
            dalAccountClosureInstructions objdalAccountClosureInstructions = new dalAccountClosureInstructions(CurModuser);
            dt = objdalAccountClosureInstructions.EditAccDetails(vmodAccountClosureInstructions);

            if (dt == null || dt.Rows.Count == 0)
                Model.ExceptionFormating.SendException("Record Not Found");
            List<modAccountClosureInstructions> vmodlst = new List<modAccountClosureInstructions>();
            // IMUACT, Slipno1 and InstructionType are copied from the request onto every row,
            // while all other fields come from the saved instruction in the table.
            vmodlst = (from DataRow dr in dt.Rows
                       select new modAccountClosureInstructions
                       {
                           // CDEMISEINDICATORFLAG holds one character per holder. Padding to three
                           // keeps indexes 0 to 2 in range for shorter values, e.g. "Y" becomes
                           // "Y" plus two spaces, giving first holder true and second and third
                           // false. Flags match only uppercase "Y", and the finance amounts keep
                           // their sign here while Dr or Cr is derived from it.
                           IMUACT = vmodAccountClosureInstructions.IMUACT,
                           Slipno1 = vmodAccountClosureInstructions.Slipno1,
                           InstructionType = vmodAccountClosureInstructions.InstructionType,
                           Slipno2 = dr.GetInt64("NSERIALNO"),
                           CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                           IssueDate = dr.GetDateTime("DDATEOFISSUE"),
                           ExecDate = dr.GetDateTime("DEXECUTIONDATE"),
                           OtherDPID = dr.GetString("COTHERDPID"),
                           OtherClientID = dr.GetString("COTHERCLIENTBOID"),
                           TransferReason = dr.GetString("NREASONCODE"),
                           IsLoosSlip = (dr.GetString("CISLOOSESLIP") == "Y" ? true : false),
                           FirstHolder = (dr.GetString("CDEMISEINDICATORFLAG").PadRight(3)[0] == 'Y' ? true : false),
                           SecondHolder = (dr.GetString("CDEMISEINDICATORFLAG").PadRight(3)[1] == 'Y' ? true : false),
                           ThirdHolder = (dr.GetString("CDEMISEINDICATORFLAG").PadRight(3)[2] == 'Y' ? true : false),
                           TransactionNO = dr.GetInt32("NTRANSACTION"),
                           InitialClosure = (dr.GetString("CACCOUNTCLOSUREFLAG") == "Y" ? true : false),
                           LDFINANCE = dr.GetDouble("ldfinance"),
                           DPFINANCE = dr.GetDouble("dpfinance"),
                           FINANCIALBALANCELD = checkFinancialBalance(dr.GetDouble("ldfinance")),
                           FINANCIALBALANCEDP = checkFinancialBalance(dr.GetDouble("dpfinance"))
                       }).ToList();

            if (CurModuser.IsBranchLogin)
            {
                string strLog = string.Format(@"{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vmodlst.GetType().FullName, vmodlst.Count);
                bllHelper.WriteBranchHitLog(CurModuser.LoginName, strLog);
            }
            return Serialization.Server.Serialize(vmodlst);
        }


        /// <summary>
        /// For Checking Balance
        /// </summary>
        /// <param name="amt"> double reveice amt</param>
        /// <returns>string result</returns>
        private string checkFinancialBalance(double amt)
        {
            string result=string.Empty;
            // Positive gives Dr, zero gives an empty label and negative gives Cr, e.g. 250 gives
            // Dr and -40 gives Cr; NaN fails both comparisons and also gives Cr.
            if (amt > 0) result = "Dr"; else if (amt == 0) result = ""; else result = "Cr";
            return result;
        }

        /// <summary>
        /// For Checking Financial Balance
        /// </summary>
        /// <param name="vmodAccountClosureInstructions"></param>
        /// <returns></returns>
        public Model.Settings.modZipClass getFinance(modAccountClosureInstructions vmodAccountClosureInstructions)
        {
            dalAccountClosureInstructions objdalAccountClosureInstructions = new dalAccountClosureInstructions(CurModuser);
            DataTable dt = objdalAccountClosureInstructions.getFinance(vmodAccountClosureInstructions);
            // There is no empty-table check here, so zero rows serialize as an empty list.
            List<modAccountClosureInstructions> vmodlst = new List<modAccountClosureInstructions>();


            vmodlst = (from DataRow dr in dt.Rows
                       select new modAccountClosureInstructions
                       {
                           // Amounts are stored as absolute values with the sign carried by the Dr
                           // or Cr label, e.g. ldfinance of -150.5 becomes LDFINANCE 150.5 with
                           // FINANCIALBALANCELD Cr; the holding value is passed through unchanged.
                           LDFINANCE=Math.Abs(dr.GetDouble("ldfinance")),
                           DPFINANCE =Math.Abs(dr.GetDouble("dpfinance")),
                           FINANCIALBALANCELD = checkFinancialBalance(dr.GetDouble("ldfinance")),
                           FINANCIALBALANCEDP = checkFinancialBalance(dr.GetDouble("dpfinance")),
                           HOLDINGVALUE = dr.GetDouble("holdingvalue")
                       }).ToList();



            if (CurModuser.IsBranchLogin)
            {
                // Log entry of method name, list type and row count, written only for branch
                // logins.
                string strLog = string.Format(@"{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vmodlst.GetType().FullName, vmodlst.Count);
                bllHelper.WriteBranchHitLog(CurModuser.LoginName, strLog);
            }
            return Serialization.Server.Serialize(vmodlst);
        }
    }
}
