/*
 * Validates a slip serial number for inward instructions, builds its detail model, saves
 * instructions and searches them by date. getSerialDetail runs two count checks and then the stop
 * check, and only then calls FillSerialDetail. FillSerialDetail picks its source by action: slip
 * master data for Add, the stored inward record otherwise. Results are packed with the base
 * class's ZipWithSerialization. All data access is built from the user in CurModUser, whose branch
 * login flag triggers the hit log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataAccessLayer.Transactions;
using System.Data;
using Model.Settings;
using Model.Transactions;

namespace BusinessLogicLayer.Transactions
{
    public class bllInwardInstruction:bllBase
    {
        #region Members

        /// <summary>
        /// Backing field for CurModUser, the user handed to every data-access and helper object
        /// created here.
        /// </summary>
        private Model.User.modUsers bjl;

        public Model.User.modUsers CurModUser
        {
            get { return bjl; }
            set { bjl = value; }
        }

        #endregion

        public bllInwardInstruction(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

        public Model.Settings.modZipClass getSerialDetail(long? SLIPNO, string SlipbookTag,Model.Settings.Action vAction,string vPerfix)
        {
            DataTable dtSerialNo;
            DataTable dtInward;
            DataAccessLayer.Transactions.dalInwardInstruction dalcurrentobj = new dalInwardInstruction(CurModUser);
            // Both queries run before any check. Each returns a count in the first cell of its
            // first row.
            dtSerialNo = dalcurrentobj.getSerialNo(SLIPNO, SlipbookTag,vPerfix);
            dtInward = dalcurrentobj.getFromInward(SLIPNO, SlipbookTag,vPerfix);
            Model.ListContainer _ObjCont = new Model.ListContainer();
            // An already punched instruction is rejected for every action. An existing inward
            // record blocks only Add, so other actions can still load a serial that is already on
            // record.
            if (Convert.ToInt32(dtSerialNo.Rows[0][0]) > 0)
            {
                Model.ExceptionFormating.SendMessage("Instruction already punched for this serial No.");
                return null;
            }
            else if (Convert.ToInt32(dtInward.Rows[0][0]) > 0 && vAction == Model.Settings.Action.Add)
            {
                Model.ExceptionFormating.SendMessage("Instruction for this Serial No Already Exist");
                return null;
            }
            else
            {
                //Get the Serial No from the slip book. If the Page No exists in the slip book then retrievdata will be 
                string strErrorMsg = bllPayInInstruction.getSerialIsStop(SLIPNO, SlipbookTag, CurModUser,vPerfix);
                // Only an exactly empty reason lets the detail load. Any other value, null
                // included, leads to the stopped message and a null return.
                if (strErrorMsg == string.Empty)
                {
                    // The container carries the single detail model into ZipWithSerialization.
                    _ObjCont.Add(FillSerialDetail(SLIPNO, SlipbookTag, vAction, vPerfix));
                }
                else
                {
                    Model.ExceptionFormating.SendMessage("Serial No is Stopped Due to" + strErrorMsg);
                    return null;
                }
                return ZipWithSerialization(_ObjCont);
            }
        }

        public modInwardInstruction FillSerialDetail(long? SLIPNO, string SlipbookTag,Model.Settings.Action vAction,string vPerfix)
        {
            //Statement :Store the Serial Detail of the given Serial No under the Object Model 
            // Define _obj as Generic List 
            List<modInwardInstruction> obj = null;
            // The empty table is replaced in both branches below.
            DataTable dt = new DataTable();
            // Creating the DataAccessObject
            DataAccessLayer.Transactions.dalPayInInstruction _currDal = new dalPayInInstruction(CurModUser);
            // Check the Action
            if (vAction == Model.Settings.Action.Add)
                // Retrieve the Serial Detail 
                dt = _currDal.getSerialDetail(SLIPNO, SlipbookTag,"",vPerfix);
            else
                dt = new dalInwardInstruction(CurModUser).getSlipDetail(SLIPNO, SlipbookTag,vPerfix);
            // The missing slip is reported through SendException. The mapping that follows, and
            // ElementAt(0), need at least one row.
            if (dt == null || dt.Rows.Count == 0)
                Model.ExceptionFormating.SendException("Slip No does not Exist in the Master");
            //Fill the Details under Object
            obj = (from DataRow dr in dt.Rows
                   select new modInwardInstruction
                   {
                       // For Add, the instruction count and total quantity are elements 0 and 1 of
                       // the combined CNOOFINST_TOTQTY value split by getInst_Qty; otherwise they
                       // come from Nnoofinstructions and Nquantity. Missing columns fall back:
                       // issue date to DateTime.Now, transaction and instruction type to 0, book
                       // type to the SlipbookTag parameter, and description to empty. Tag "R" with
                       // instruction type 900 becomes "RP", and "Remat Inst" with 900 becomes
                       // "Repurchase Inst".
                       NSERIALNO = SLIPNO,
                       NNOOFINSTRUCTION = (vAction == Model.Settings.Action.Add ? Convert.ToInt32(getInst_Qty(Convert.ToString(dr["CNOOFINST_TOTQTY"]))[0]) : dr.GetInt32("Nnoofinstructions")),
                       NTOTALQTY = (vAction == Model.Settings.Action.Add ? Convert.ToInt32(getInst_Qty(Convert.ToString(dr["CNOOFINST_TOTQTY"]))[1]) : dr.GetInt32("Nquantity")),
                       CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                       CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                       DDATEOFISSUE = (dt.Columns.Contains("Ddateofissue") ? dr.GetDateTime("Ddateofissue") : System.DateTime.Now),
                       NTRANSACTION = (dt.Columns.Contains("NTRANSACTION") ? dr.GetInt32("NTRANSACTION") : 0),
                       NINSTRUCTIONTYPE = (dt.Columns.Contains("NINSTRUCTIONTYPE") ? dr.GetInt32("NINSTRUCTIONTYPE") : 0),
                       CBOOKTYPE = (dt.Columns.Contains("Cslipbooktag") ? ((dr.GetString("Cslipbooktag") == "R" && dr.GetInt32("ninstructiontype") == 900) ? "RP" : dr.GetString("Cslipbooktag")) : SlipbookTag),
                       CBookTypeDesc = (dt.Columns.Contains("slipbooktag") ? ((dr.GetString("slipbooktag") == "Remat Inst" && dr.GetInt32("ninstructiontype") == 900) ? "Repurchase Inst" : dr.GetString("slipbooktag")) : string.Empty),
                       Action = vAction
                   }).ToList();
            // The prefix is set after mapping because no column supplies it. It goes only on the
            // first element, which is the one returned.
            obj.ElementAt(0).CSERIALNOPFX = vPerfix;
            if (CurModUser.IsBranchLogin)
            {
                string LogMessage = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, obj.GetType().FullName, obj.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, LogMessage);
            }
            return obj.ElementAt(0);
        }

        private string[] getInst_Qty(string Value)
        {
            // Delegates the split to bllInterDepositoryInstructions.finalInstandTotalqty with the
            // same user. FillSerialDetail indexes the result at 0 and 1, so it needs at least two
            // entries.
            bllInterDepositoryInstructions _bllobj=new bllInterDepositoryInstructions(CurModUser);
            string[] Instqty = _bllobj.finalInstandTotalqty(Value);
            return Instqty;
        }


        /// <summary>
        /// Save Inward Instruction
        /// </summary>
        /// <param name="vmodInwardInstruction"></param>
        /// <returns></returns>
        public string SaveInwardInstruction(modInwardInstruction vmodInwardInstruction)
        {
            // Creating a Object of Data Access Layer
            DataAccessLayer.Transactions.dalInwardInstruction objDAL = new DataAccessLayer.Transactions.dalInwardInstruction(CurModUser);
            // Declare a errMessage as String
            string errMessage = null;
            errMessage = objDAL.SaveInwardInstruction(vmodInwardInstruction);
            // HasError judges the DAL's status string. On error, the whole string goes to
            // SendException.
            if (Model.ExceptionFormating.HasError(errMessage))
            {
                Model.ExceptionFormating.SendException(errMessage);
            }
            // The first two characters are dropped from the status string, so it must be at least
            // two characters long.
            return errMessage.Substring(2);
        }


        /// <summary>
        /// Gets the inward Details between the specified date and book type
        /// </summary>
        /// <param name="StartDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public Model.Settings.modZipClass getSearchDetails(DateTime StartDate, DateTime EndDate)
        {
            List<modInwardInstruction> obj = null;
            DataAccessLayer.Transactions.dalInwardInstruction objdalInwardInstruction = new dalInwardInstruction(CurModUser);
            // Filters by date range only. No book type is passed here.
            DataTable dt = objdalInwardInstruction.getSearchDetails(StartDate, EndDate);
            // An empty or null result is reported with the same master message that
            // FillSerialDetail uses.
            if (dt == null || dt.Rows.Count == 0)
                Model.ExceptionFormating.SendException("Slip No does not Exist in the Master");
            //Fill the Details under Object
            obj = (from DataRow dr in dt.Rows
                   select new modInwardInstruction
                   {
                       // Unlike FillSerialDetail, the book-tag columns are read here without a
                       // presence check. Every item is marked with Action.Search, and the same "R"
                       // with 900 rule yields "RP" and "Repurchase Inst".
                       NSERIALNO = dr.GetInt64("Nserialno"),
                       NNOOFINSTRUCTION = dr.GetInt32("Nnoofinstructions"),
                       NTOTALQTY = Convert.ToInt32(dr.GetInt32("Nquantity")),
                       CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                       CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                       DDATEOFISSUE = (dt.Columns.Contains("Ddateofissue") ? dr.GetDateTime("Ddateofissue") : System.DateTime.Now),
                       NTRANSACTION = (dt.Columns.Contains("NTRANSACTION") ? dr.GetInt32("NTRANSACTION") : 0),
                       NINSTRUCTIONTYPE = (dt.Columns.Contains("NINSTRUCTIONTYPE") ? dr.GetInt32("NINSTRUCTIONTYPE") : 0),
                       CBOOKTYPE = (dr.GetString("Cslipbooktag") == "R" && dr.GetInt32("ninstructiontype") == 900) ? "RP" : dr.GetString("Cslipbooktag"),
                       CBookTypeDesc =(dr.GetString("slipbooktag") == "Remat Inst" && dr.GetInt32("ninstructiontype") == 900) ? "Repurchase Inst" : dr.GetString("slipbooktag"),
                       Action = Model.Settings.Action.Search
                   }).ToList();
            if (CurModUser.IsBranchLogin)
            {
                string LogMessage = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, obj.GetType().FullName, obj.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, LogMessage);
            }
            // All matched rows are zipped as one list, not wrapped in a ListContainer as
            // getSerialDetail does.
            return ZipWithSerialization(obj);
        }
    }
}
