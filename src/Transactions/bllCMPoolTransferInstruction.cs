/*
 * Loads, saves and looks up data for pool transfer slips, using the serial type "ST".
 * getSerialNoDetail checks an insert against existing and stopped serials, then gathers slip rows,
 * client holdings and, for updates, the existing instruction rows into one list that is serialized
 * and zipped. SaveCMPoolTransferInstruction writes the instruction and, only on success, stores
 * the scanned image under the same slip, prefix and "ST" type. The two private fill helpers turn
 * data tables into model lists and write a branch hit log for branch logins. The user given to the
 * constructor is handed to every data-layer and helper object the class creates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataAccessLayer.Transactions;
using Model;
using Model.Settings;
using Model.Transactions;
using Model.User;
using Serialization;



namespace BusinessLogicLayer.Transactions
{
    public sealed class bllCMPoolTransferInstruction
    {
        public string _boid = string.Empty;
        /// <summary>
        /// The user set here is passed to each data-layer object and helper call, so it must be set
        /// before any method runs.
        /// </summary>
        public bllCMPoolTransferInstruction(modUsers oUser)
        {

            CurModUser = oUser;
        }
        #region Properties
        private modUsers _CurModUser;
        public modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }

        #endregion

        /// <summary>
        /// Returns null after sending a message when the serial already has an instruction, is
        /// stopped, or the slip is not in the master. On success the list holds, in this order, the
        /// slip rows, the holding details and, for "U" only, the existing instruction rows. vStatus
        /// receives the slip's cstatus, trimmed and upper-cased.
        /// </summary>
        public modZipClass getSerialNoDetail(modCMPoolTransferInstruction vModCMPoolTransferInstruction, out string vStatus)
        {
            List<modPayInInstruction> modInstruction = new List<modPayInInstruction>();
            dalCMPoolTransferInstruction DalCMPoolTransfer = new dalCMPoolTransferInstruction(CurModUser);
            vStatus = string.Empty;
            DataTable InstructionCount = null;
            string SerialIsStop = string.Empty;
            ListContainer Mylst = new ListContainer();
            // Only insert mode runs the duplicate and stop checks; for any other action
            // SerialIsStop stays empty, so the slip is loaded directly.
            if (vModCMPoolTransferInstruction.CACTION == "I")
            {
                InstructionCount = new dalPayInInstruction(CurModUser).getSerialNoList(vModCMPoolTransferInstruction.SLIPNO, "ST", vModCMPoolTransferInstruction.CSERIALNOPFX);
                // The first cell of the first row holds the count of instructions already recorded
                // for this serial; any value above zero blocks a second insert.
                if (InstructionCount != null && Convert.ToInt32(InstructionCount.Rows[0][0]) > 0)
                {
                    ExceptionFormating.SendMessage("Instruction for this Serial No Already Exist");
                    return null;
                }
                SerialIsStop = bllPayInInstruction.getSerialIsStop(vModCMPoolTransferInstruction.SLIPNO, "ST", CurModUser, vModCMPoolTransferInstruction.CSERIALNOPFX);
            }
            // An empty string means the serial is not stopped; otherwise the returned text is the
            // reason appended to the message below.
            if (SerialIsStop == string.Empty)
            {
                DataTable FetchSlipDetail = DalCMPoolTransfer.getSerialNoDetail(vModCMPoolTransferInstruction);
                // Slip rows are added before the existence check; with no rows the helper returns
                // null, and the else branch below discards the whole list.
                Mylst.Add(FillmodCMPoolTransferInstruction(FetchSlipDetail, Convert.ToInt32(vModCMPoolTransferInstruction.SLIPNO), vModCMPoolTransferInstruction.CSERIALNOPFX));
                // The slip counts as existing only when the first column of the first row is
                // positive, not merely when rows are returned.
                if (FetchSlipDetail != null && FetchSlipDetail.Rows.Count > 0 && Convert.ToInt32(FetchSlipDetail.Rows[0][0]) > 0)
                {
                    vStatus = Convert.ToString(FetchSlipDetail.Rows[0]["cstatus"]).Trim().ToUpper();
                    // Holdings are looked up by the client BO ID of the first slip row only.
                    Mylst.Add(new bllInterDepositoryInstructions(CurModUser).getHoldingDetail(Convert.ToString(FetchSlipDetail.Rows[0]["CCLIENTBOID"])));
                }
                else
                {
                    ExceptionFormating.SendException("Slip No does not Exist in the Master");
                    return null;
                }
                if (vModCMPoolTransferInstruction.CACTION == "U")
                {
                    // Update mode also loads the saved instruction rows; the fill helper raises an
                    // exception if any of them is no longer in status "A".
                    DataTable Result = DalCMPoolTransfer.getCMPoolInstDetail(vModCMPoolTransferInstruction);
                    Mylst.Add(FillmodCMPoolTransfInst(Result));
                }
            }
            else
            {
                ExceptionFormating.SendMessage("Serial No is Stopped Due to" + SerialIsStop);
                return null;
            }
            return bllBase.ZipWithSerialization(Mylst);
        }

        /// <summary>
        /// The data layer's status string carries a two-character prefix that is dropped before
        /// returning, so callers get only the text after it.
        /// </summary>
        public string SaveCMPoolTransferInstruction(modCMPoolTransferInstruction vModCMPoolTransferInstruction)
        {
            dalCMPoolTransferInstruction dalCMPoolTransfer = new dalCMPoolTransferInstruction(CurModUser);
            dalPayInInstruction dalInstruction = new dalPayInInstruction(CurModUser);
            string ResultStatus = dalCMPoolTransfer.SaveCMPoolTransferInstruction(vModCMPoolTransferInstruction);
            // The scanned image is stored only when the save reports no error, keyed by firm, slip
            // number, "ST", the pool transfer document type and the serial prefix.
            if (ExceptionFormating.HasError(ResultStatus))
                ExceptionFormating.SendException(ResultStatus);
            else
                dalInstruction.InsertUpdateScannedImage(CurModUser.FirmNumber, vModCMPoolTransferInstruction.SLIPNO, "ST", Convert.ToString((int)DocumentType.PoolTransferInstruction), vModCMPoolTransferInstruction.ScannedImage, vModCMPoolTransferInstruction.CSERIALNOPFX);
            return ResultStatus.Substring(2);
        }

        /// <summary>
        /// Returns null for an empty table. The slip number and prefix passed in are copied onto
        /// every row rather than read from the table.
        /// </summary>
        private List<modCMPoolTransferInstruction> FillmodCMPoolTransferInstruction(DataTable vDataTable, long vSlipNo, string vPerfix)
        {
            List<modCMPoolTransferInstruction> List;
            string status = null;
            if (vDataTable.Rows.Count == 0)
                return null;
            List = vDataTable.Rows.Cast<DataRow>().Select(dr => new modCMPoolTransferInstruction
            {
                SLIPNO = vSlipNo,
                CSERIALNOPFX = vPerfix,
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                CLIENTSTATUSCODE = Convert.ToInt32(dr.GetString("NCUSTOMERSTATUSCODE")),
                NOOFINSTRUCTION = Convert.ToInt32(new bllInterDepositoryInstructions(CurModUser).finalInstandTotalqty(Convert.ToString(dr["CTOTALQUANTITY"]))[0]),
                TOTALQUANTITY = Convert.ToInt32(new bllInterDepositoryInstructions(CurModUser).finalInstandTotalqty(Convert.ToString(dr["CTOTALQUANTITY"]))[1]),
                DORMANT = dr.GetString("CDORMANT"),
                STATUSCODE = dr.GetString("CCLSTATUS"),
                LASTTRAN = dr.GetString("CLASTTRAN"),
                LASTBILL = dr.GetString("CLASTBILL")

            }).ToList();
            // For branch logins the log text is the method name, the list's full type name and the
            // row count, each on its own line.
            if (CurModUser.IsBranchLogin)
            {
                status = System.Reflection.MethodBase.GetCurrentMethod().Name +
                  System.Environment.NewLine + List.GetType().FullName
                  + System.Environment.NewLine + List.Count;
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, status);
            }
            return List;
        }

        /// <summary>
        /// Returns null for an empty table; otherwise maps every row before checking that each one
        /// can still be edited.
        /// </summary>
        private List<modCMPoolTransInst> FillmodCMPoolTransfInst(DataTable vDataTable)
        {
            List<modCMPoolTransInst> List = null;

            if (vDataTable.Rows.Count == 0)
                return null;
            List = vDataTable.Rows.Cast<DataRow>().Select(dr => new modCMPoolTransInst
            {
                NSERIALNO = dr.GetInt32("NSERIALNO"),
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CMARKETCODE = dr.GetString("Marketcode"),
                CSETTLEMENTNO = dr.GetString("CSETTLEMENTNO"),
                DDATEOFISSUE = dr.GetDateTime("DDATEOFISSUE"),
                DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                CISINCODE = dr.GetString("CISINCODE"),
                CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                NQUANTITY = dr.GetDouble("NQUANTITY"),
                CINSTRUCTIONREFERENCENO = dr.GetString("CINSTRUCTIONREFERENCENO"),
                CMARKETTYPEDESC = dr.GetString("CMARKETTYPEDESC"),
                NTRANSACTION = dr.GetInt32("NTRANSACTION"),
                CCCMID = dr.GetString("CCCMID"),
                NINSTRUCTIONMODE = dr.GetInt32("NINSTRUCTIONMODE"),
                CINSTMODEDESCRIPTION = dr.GetString("CINSTMODEDESCRIPTION"),
                CSTATUSFLAG = dr.GetString("CSTATUSFLAG"),
                COTHERCMBPID = dr.GetString("COTHERCMBPID"),
                COTHERMARKETCODE = dr.GetString("OtherMarketCode"),
                COTHERSETTLEMENTNO = dr.GetString("COTHERSETTLEMENTNO"),
                CMARKETTYPEDESCTO = dr.GetString("CMARKETTYPEDESCTO"),
                CCCID = dr.GetString("CCCID"),
                COTHERCCID = dr.GetString("COTHERCCID")
            }).ToList();
            // One row with a flag other than "A" is enough to report the slip as already exported
            // or verified.
            if (List.Any(x => x.CSTATUSFLAG != "A"))
                ExceptionFormating.SendException("Slip No is Already Exported or Verified.Cannot Edit");
            if (CurModUser.IsBranchLogin)
            {
                string status = System.Reflection.MethodBase.GetCurrentMethod().Name +
                    System.Environment.NewLine + List.GetType().FullName
                    + System.Environment.NewLine + List.Count;
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, status);
            }
            return List;
        }
        /// <summary>
        /// Unlike getSerialNoDetail, the result is serialized without zipping. Any exception during
        /// the lookup is sent as a message and null is returned.
        /// </summary>
        public modZipClass getCMPoolInstDetailBPId(string vBpID, string vString)
        {
            DataTable dt = null;
            dalCMPoolTransferInstruction dalCMPoolTransfer = new dalCMPoolTransferInstruction(CurModUser);
            List<modBPIDDetail> List = new List<modBPIDDetail>();
            try
            {
                dt = dalCMPoolTransfer.getCMPoolInstDetailBPId(vBpID, vString);
                // With no rows, the empty list created above is serialized instead of returning
                // null, and no branch log is written.
                if (dt.Rows.Count > 0)
                {
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modBPIDDetail
                    {
                        Cbpid = dr.GetString("Cbpid"),
                        Cbpname = dr.GetString("Cbpname")

                    }).ToList();

                    if (CurModUser.IsBranchLogin)
                    {
                        string status = System.Reflection.MethodBase.GetCurrentMethod().Name +
                           System.Environment.NewLine + List.GetType().FullName
                           + System.Environment.NewLine + List.Count;
                        bllHelper.WriteBranchHitLog(CurModUser.LoginName, status);
                    }
                }
            }
            catch (System.Exception ex)
            {
                ExceptionFormating.SendMessage(ex.Message.ToString());
                return null;
            }
            return Server.Serialize(List);
        }

    }
}
