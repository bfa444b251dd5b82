/*
 * Reads and saves POA instruction slips for the current user, turning data-access tables into
 * model lists that are serialized for the caller. Each method creates its own
 * dalPOAInstructionDetails bound to CurModUser. Most methods report an empty result through
 * ExceptionFormating.SendException before mapping rows to models. The list-returning reads write a
 * branch hit-log entry naming the method, the list type and its count when the user is a branch
 * login. getSerialIsStop and verifyclient check a slip or a client, and savedetails writes the
 * instruction and then its scanned image. The only state kept between calls is the user and the
 * slip list held in _list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataAccessLayer.Transactions;
using Model;
using Model.Transactions;
using Model.Masters;
using System.Data;
using BusinessLogicLayer;
using Model.User;
using Model.Settings;


namespace BusinessLogicLayer.Transactions
{
    /// <summary>
    /// Business Logic class for POA Instruction Details for Ver4
    /// </summary>
    public class bllPOAInstructionDetails
    {
        /// <summary>
        /// User for this instance; every data-access object below is constructed with it, and its
        /// IsBranchLogin and LoginName drive the hit log.
        /// </summary>
        modUsers mUser;
        public modUsers CurModUser
        {
            get { return mUser; }
            set { mUser = value; }
        }

        /// <summary>
        /// Holds the slip rows from the last getAllSerialDetail call on this instance; no other
        /// method reads or writes it.
        /// </summary>
        List<modPOAInstructionParam> _list = null;

        public bllPOAInstructionDetails(modUsers oUser)
        {
            this.CurModUser = oUser;

        }

        /// <summary>
        /// To get all slip no detail
        /// </summary>
        /// <param name="vmodInstruction"></param>
        /// <returns></returns>
        public modZipClass getAllSerialDetail(modPOAInstructionParam vmodInstruction,out int POACount)
        {
            bllClientInstruction bClient = new bllClientInstruction(CurModUser);
            dalPOAInstructionDetails dPOA = new dalPOAInstructionDetails(CurModUser);
            // One row per slip matching the parameter; the same rows feed both the out count and
            // the serialized list.
            DataTable dtSrNo = dPOA.getSerialnoDetail(vmodInstruction);

            // A null table and a table with no rows are treated alike and reported as a slip that
            // is not in the master.
            if (dtSrNo == null || dtSrNo.Rows.Count == 0)
                ExceptionFormating.SendException("Slip No does not Exist in the Master.");
            // The out count is the raw row count, so three matching rows give POACount = 3 and a
            // three-item list.
            POACount = dtSrNo.Rows.Count;
            // Each row becomes one modPOAInstructionParam. The prefix column is read through
            // GetStringWithoutTrim, unlike the other columns, which use GetString.
            _list = dtSrNo.Rows.Cast<DataRow>().Select(dr => new modPOAInstructionParam
            {
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                CSLIPBOOKTAG = dr.GetString("CSLIPBOOKTAG"),
                DISSUEDON = dr.GetDateTime("DISSUEDON"),
                CSERIALNOPFX = dr.GetStringWithoutTrim("Cserialnopfx")
            }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                // The log text is three lines: the method name, the list's full type name and the
                // item count. For example, getAllSerialDetail, then the List type name, then 3.
                string bLoginString = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                                         _list.GetType().FullName, _list.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, bLoginString);
            }
            // The list is serialized on its own, not inside a ListContainer as the edit method
            // does.
            return Serialization.Server.Serialize(_list);
        }

        /// <summary>
        /// To get the serial wise Details
        /// </summary>
        /// <param name="vmodInstruction"></param>
        /// <returns></returns>
        public modZipClass getSerialDetailsforEdit(modPOAInstructionParam vmodInstruction)
        {
            DataTable dtSrDetail;
            ListContainer _lst = new ListContainer();
            dalPOAInstructionDetails dPOA = new dalPOAInstructionDetails(CurModUser);
            dtSrDetail = dPOA.getSerialData(vmodInstruction);
            if (dtSrDetail == null || dtSrDetail.Rows.Count == 0)
                ExceptionFormating.SendException("Instructions not found for this Serial No.");
            // Each row becomes one instruction line (ISIN, counterparty DP and BOID, quantity) for
            // the serial being edited.
            List<modPOAInstruction> _listPOADetails = dtSrDetail.Rows.Cast<DataRow>().Select(dr => new modPOAInstruction {
                BOID = dr.GetString("Cclientboid"),
                BONAME = dr.GetString("Cclientname"),
                ISINCODE = dr.GetString("Cisincode"),
                CCOMPANYNAME = dr.GetString("Ccompanyname"),
                COTHERDPID = dr.GetString("Cotherdpid"),
                COTHERCLIENTBOID = dr.GetString("Cotherclientboid"),
                NQUANTITY = dr.GetDouble("Nquantity")
            }).ToList();
            // The container holds the line list first and the slip header second; readers must
            // unpack them in that order.
            _lst.Add(_listPOADetails);
            modPOAInstructionParam mModpoa = new modPOAInstructionParam();
            // Header values are taken only from the first row, so these slip-level columns are
            // expected to repeat on every row of the serial. Convert throws on DBNull for the
            // numeric and date fields.
            mModpoa.CTRANSFERREASON = Convert.ToString(dtSrDetail.Rows[0]["Ctransferreason"]);
            mModpoa.NREASONCODE = Convert.ToInt32(dtSrDetail.Rows[0]["Ntransferreasoncode"]);
            mModpoa.SLIPNO = Convert.ToInt32(dtSrDetail.Rows[0]["Nserialno"]);
            mModpoa.MARKETTYPE = Convert.ToString(dtSrDetail.Rows[0]["market"]);
            mModpoa.MARKETDESC = Convert.ToString(dtSrDetail.Rows[0]["Cmarkettypedesc"]);
            mModpoa.ICMARKETCODE = Convert.ToString(dtSrDetail.Rows[0]["Cmarketcode"]);
            mModpoa.CCID = Convert.ToString(dtSrDetail.Rows[0]["cccid"]);
            mModpoa.CSETTLEMENTNO = Convert.ToString(dtSrDetail.Rows[0]["Csettlementno"]);
            mModpoa.DISSUEDON = Convert.ToDateTime(dtSrDetail.Rows[0]["Ddateofissue"]);
            mModpoa.DEXECUTIONDATE = Convert.ToDateTime(dtSrDetail.Rows[0]["Dexecutiondate"]);
            mModpoa.INSTRUCTIONMODEID = Convert.ToInt32(dtSrDetail.Rows[0]["NINSTRUCTIONMODE"]);
            mModpoa.ITRANNO = Convert.ToInt32(dtSrDetail.Rows[0]["Ntransaction"]);
            mModpoa.CONSIDARATIONAMOUNT = Convert.ToDouble(dtSrDetail.Rows[0]["Nconsideration"]);
            _lst.Add(mModpoa);
            if (CurModUser.IsBranchLogin)
            {
                string bLoginString = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                                         _listPOADetails.GetType().FullName, _listPOADetails.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, bLoginString);
            }
            return _lst.ZipWithSerialization();
        }
        /// <summary>
        /// To get the Slip Is Stop or Not
        /// </summary>
        /// <param name="vmodInstruction"></param>
        /// <returns></returns>
        public string getSerialIsStop(modPOAInstructionParam vmodInstruction,out string remark)
        {
            remark = string.Empty;
            DataTable dtStop;
            dalPOAInstructionDetails dPOA = new dalPOAInstructionDetails(CurModUser);
            // The first cell of the first row is read as a count, so the query must always return
            // at least one row.
            DataTable dtCount = dPOA.getSerialNoCount(vmodInstruction);
            // An existing instruction blocks only a new insert (CACTION "I"); any other action
            // passes this check for the same serial.
            if (Convert.ToInt32(dtCount.Rows[0][0]) > 0 && vmodInstruction.CACTION == "I")
                ExceptionFormating.SendException("Instruction for this Serial No Already Exist");
            // The first cell of the stop query is the stop remark. No rows or a DBNull cell leave
            // the remark empty, which callers read as not stopped.
            dtStop = dPOA.getSerialIsStop(vmodInstruction);
            if (dtStop == null || dtStop.Rows.Count == 0) { }
            else
            {
                if (dtStop.Rows.Count > 0)
                {
                    remark = dtStop.Rows[0][0] == DBNull.Value ? string.Empty : Convert.ToString(dtStop.Rows[0][0]);
                }
            }
            // The return value and the out parameter always carry the same remark.
            return remark;
        }
        /// <summary>
        /// To verify the boid details
        /// </summary>
        /// <param name="clientid"></param>
        public void verifyclient(string clientid)
        {
            string remark = string.Empty;
            dalPOAInstructionDetails dal = new dalPOAInstructionDetails(CurModUser);
            // The check rests only on whether any row comes back for the client ID. No column of
            // the result is read.
            DataTable dt = dal.verifyBOID(clientid);
            
            if (dt == null || dt.Rows.Count == 0)
                ExceptionFormating.SendException("Client ID not found. Client ID:" + clientid);
        }
        /// <summary>
        /// To save POA Instruction details
        /// </summary>
        /// <param name="vmodpoa"></param>
        /// <returns></returns>
        public string savedetails(modPOAInstructionParam vmodpoa)
        {
            string output = string.Empty;
            dalPOAInstructionDetails dal = new dalPOAInstructionDetails(CurModUser);
            dalPayInInstruction dPayInImage = new dalPayInInstruction(CurModUser);
            // The data-access result carries a two-character prefix that HasError inspects. The
            // text after it is either the error message or the success text.
            output = dal.savePOADetails(vmodpoa);
            if (ExceptionFormating.HasError(output))
                ExceptionFormating.SendException(output.Substring(2));
            else
                dPayInImage.InsertUpdateScannedImage(CurModUser.FirmNumber, vmodpoa.SLIPNO, vmodpoa.CSLIPBOOKTAG, Convert.ToString(904), vmodpoa.ScannedImage, vmodpoa.CSERIALNOPFX);

            // The returned text drops the first two characters, so output must be at least two
            // characters long or Substring throws.
            return output.Substring(2);
        }

        /// <summary>
        /// to get the client instruction details
        /// </summary>
        /// <param name="vmodpoa">modPOAInstructionParam vmodpoa</param>
        /// <returns>modZipClass</returns>
        public modZipClass instructiondetails(modPOAInstructionParam vmodpoa)
        {
            DataTable dtInstructions = null;
            dalPOAInstructionDetails dal = new dalPOAInstructionDetails(CurModUser);
            List<modAfterSaveInst> _lstDtlToSaveInst = new List<modAfterSaveInst>();

            // Rows are the saved instruction lines of one slip as identified by vmodpoa.
            dtInstructions = dal.getclientInstructions(vmodpoa);

          

            if (dtInstructions == null || dtInstructions.Rows.Count == 0)
                ExceptionFormating.SendException("Instruction Details not found.");

            // NSLIPNO is copied from the request rather than read from the row, so every item
            // carries the requested slip number.
            _lstDtlToSaveInst = dtInstructions.Rows.Cast<DataRow>().Select(dr => new Model.Transactions.modAfterSaveInst
            {
                Cisincode = dr.GetString("Cisincode"),
                Cisinname = dr.GetString("Cisinname"),
                Nquantity = dr.GetDouble("Nquantity"),
                Crefrence = dr.GetString("Crefrence"),
                NSLIPNO = vmodpoa.SLIPNO,
                CBOID = dr.GetString("Cclientboid"),
                CBONAME = dr.GetString("Cclientname"),
                CSTATUSFLAG = dr.GetString("cstatusflag")
            }).ToList();


            // Any line whose status flag is not "A" blocks editing. For example, flags A, A, V
            // lead to the already-exported-or-verified message.
            if (_lstDtlToSaveInst.Any(x => x.CSTATUSFLAG != "A"))
                ExceptionFormating.SendException("Slip No is Already Exported or Verified.Cannot Edit");

            if (CurModUser.IsBranchLogin)
            {
                string bLoginString = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                                         _lstDtlToSaveInst.GetType().FullName, _lstDtlToSaveInst.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, bLoginString);
            }

            return Serialization.Server.Serialize(_lstDtlToSaveInst);

        }
        /// <summary>
        ///  To get the BOID details
        /// </summary>
        /// <param name="ExecutionDate"></param>
        /// <param name="POAID"></param>
        /// <returns></returns>
        public modZipClass getBOIDDetails(DateTime ExecutionDate, string POAID, string Clientid)
        {
            
            List<modCustomerBOID> ListBoIds = null;
            dalPOAInstructionDetails dal = new dalPOAInstructionDetails(CurModUser);
            // Rows are the client BOIDs linked to the POA for the execution date, filtered by the
            // client ID passed in.
            DataTable dtBoIDs = dal.getBOID(ExecutionDate, POAID, Clientid);

            // An empty result is reported as no client being given to the POA.
            if (dtBoIDs == null || dtBoIDs.Rows.Count == 0)
                ExceptionFormating.SendException("No Client is given to POA.");
            // Only the BOID and name columns are mapped; any other columns in the table are
            // ignored.
            ListBoIds = dtBoIDs.Rows.Cast<DataRow>().Select(dr => new modCustomerBOID
            {
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME")
            }).ToList();


            if (CurModUser.IsBranchLogin)
            {
                string bLoginString = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                                         ListBoIds.GetType().FullName, ListBoIds.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, bLoginString);
            }

            return Serialization.Server.Serialize(ListBoIds);
        }
    }
}
