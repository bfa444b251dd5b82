/*
 * Loads everything needed to show or edit one instruction slip, picked by slip number and serial
 * prefix, and packs it into one zipped container. The entry method first checks the serial. It
 * stops with null when the serial already has an instruction during Add, or when the serial is
 * stopped. Otherwise it branches on the selected instruction type to gather serial details, row
 * lists, holding details and related ids from the data and business layers. The Fill methods turn
 * data tables into instruction lists, and SetParametersValue flattens a type-specific detail
 * object into one common parameter object. Instruction type, action, reason, reason code,
 * consideration amount and BOID live in instance fields, so later calls read whatever the entry
 * method or an earlier Fill call last stored.
 */
using DataAccessLayer.Transactions;
using Model;
using Model.Settings;
using Model.Transactions;
using Model.User;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataAccessLayer;
using System.Data;

namespace BusinessLogicLayer.Transactions
{
    /// <summary>
    /// One instance serves one user. Results pass between methods through instance fields, so calls
    /// on the same instance are not independent of each other.
    /// </summary>
    public class bllCommonInstruction
    {

        /// <summary>
        /// Set at the start of getCommonSerialNoDetail and copied into every row the Fill methods
        /// build and into each parameter object. A Fill method called before that sees the enum's
        /// default value.
        /// </summary>
        private InstructionType _InstructionType;
        /// <summary>
        /// Set alongside _InstructionType. SetParametersValue copies it into CACTION, and the
        /// inter-depository lookup key carries its name as text.
        /// </summary>
        private Model.Settings.Action _Action;
        public modUsers CurModUser { get; set; }
        /// <summary>
        /// Used only in the pay-in and pay-out branch for the holding lookup; the inter-depository
        /// branch builds its own instance for the same user.
        /// </summary>
        private bllInterDepositoryInstructions bllInterDepositoryInstructions = null;

        /// <summary>
        /// Reason and ReasonCode are written only by FillPayOutInstructionDetail, from the first
        /// row of its table. On a fresh instance with no pay-out table filled they are null and 0;
        /// otherwise they keep the values from the last pay-out mapping.
        /// </summary>
        string Reason;
        int ReasonCode;

        /// <summary>
        /// Written by FillPayOutInstructionDetail and by the inter-depository branch, each time
        /// from the first row's consideration column, and read by the pay-in, pay-out and
        /// inter-depository parameter objects.
        /// </summary>
        double NConsiderationAmt;
        /// <summary>
        /// Copied from the request's CLDCONNECTION and set on the pay-in helper before it fetches
        /// serial details.
        /// </summary>
        string LDCONNECTION = string.Empty;
        /// <summary>
        /// Client BOID for the holding and CCID lookups. The inter-depository serial lookup and
        /// FillOnMarketDetail fill it; in the combined branch it is then replaced by the parameter
        /// object's BOID.
        /// </summary>
        string _BOID = string.Empty;

        public bllCommonInstruction(modUsers oUser)
        {
            // The user is stored before the helper is built, because the helper is created from
            // CurModUser.
            CurModUser = oUser;
            bllInterDepositoryInstructions = new bllInterDepositoryInstructions(CurModUser);

        }


        /// <summary>
        /// Returns the zipped container for one slip, or null after a message when the serial
        /// already has an instruction during Add or is stopped. vStatus is filled by whichever
        /// serial-detail lookup the branch runs, and stays empty on the early returns.
        /// vCorrespondingBpId is filled only for pay-in or pay-out slips with book tag T. The
        /// PayOut branch writes values onto vCommonInstructionParam and adds that object to the
        /// container.
        /// </summary>
        public modZipClass getCommonSerialNoDetail(modCommonInstructionParam vCommonInstructionParam, out string vCorrespondingBpId, out string vStatus)
        {
            vStatus = string.Empty;
            DataTable serialOrSlipTable;

            // Built for every request but filled only for combined slips, where the same object is
            // the key for the serial check, the stop check and all combined lookups.
            modClientCombinedInstructions vClientCombinedInstructions = new modClientCombinedInstructions();

            // Both dates start as today and keep that value in any path that finds no rows to read
            // them from.
            DateTime vInstructionDate = DateTime.Today;
            DateTime vExecDate = DateTime.Today;

            // Instruction mode stays 0 unless a branch reads it from data.
            int modeValue = 0;

            // Filled only on the SS book-tag edit path; the PayOut branch later copies dates,
            // market types, settlements and mode from its first element.
            List<modCommonInstruction> List = new List<modCommonInstruction>();

            // These two fields must be set before any Fill or SetParametersValue call, because
            // those methods copy them into their results.
            _Action = vCommonInstructionParam.CACTION;
            _InstructionType = vCommonInstructionParam.SELECTEDINSTRUCTIONTYPE;
            vCorrespondingBpId = string.Empty;
            if (vCommonInstructionParam.SELECTEDINSTRUCTIONTYPE == InstructionType.CombinedDebitCredit)
            {
                vClientCombinedInstructions.SLIPNO = vCommonInstructionParam.NSLIPNO;
                vClientCombinedInstructions.CSERIALNOPFX = vCommonInstructionParam.CSERIALNOPFX;
                vClientCombinedInstructions.CLDCONNECTION = vCommonInstructionParam.CLDCONNECTION;
                serialOrSlipTable = new dalClientCombinedInstructions(CurModUser).getSerialNo(vClientCombinedInstructions);
            }
            else
                serialOrSlipTable = new dalPayInInstruction(CurModUser).getSerialNoList(vCommonInstructionParam.NSLIPNO, vCommonInstructionParam.CSLIPBOOKTAG, vCommonInstructionParam.CSERIALNOPFX);

            ListContainer container = new ListContainer();

            LDCONNECTION = vCommonInstructionParam.CLDCONNECTION;

            // The first cell of the first row is read as a count, so the table needs at least one
            // row. A positive count on Add means an instruction already uses this serial, and
            // nothing is loaded. On Edit a positive count is expected and the method goes on.
            if (Convert.ToInt32(serialOrSlipTable.Rows[0][0]) > 0 && vCommonInstructionParam.CACTION == Model.Settings.Action.Add)
            {
                ExceptionFormating.SendMessage("Instruction for this Serial No Already Exist");
                return null;
            }

            string status = string.Empty;

            if (vCommonInstructionParam.SELECTEDINSTRUCTIONTYPE == InstructionType.CombinedDebitCredit)
                status = new bllClientCombinedInstructions(CurModUser).getSerialIsStop(vClientCombinedInstructions);
            else
                status = bllPayInInstruction.getSerialIsStop(vCommonInstructionParam.NSLIPNO, vCommonInstructionParam.CSLIPBOOKTAG,CurModUser, vCommonInstructionParam.CSERIALNOPFX);

            // An empty status means the serial is not stopped. Any other text is appended to the
            // stop message, and the call ends with null.
            if (status == string.Empty)
            {
                // Pay-in and pay-out share the slip-book lookups. What is loaded on Edit depends
                // on the slip-book tag, not on the instruction type.
                if (vCommonInstructionParam.SELECTEDINSTRUCTIONTYPE == InstructionType.PayIN || vCommonInstructionParam.SELECTEDINSTRUCTIONTYPE == InstructionType.PayOut)
                {
                    DataTable PayInData;
                    
                    // Only Edit loads existing rows; on Add no row list goes into the container
                    // here.
                    if (vCommonInstructionParam.CACTION == Model.Settings.Action.Edit)
                    {
                        PayInData = new DataTable();

                        // Tag S loads pay-in rows, T loads pay-out rows and SS loads
                        // inter-settlement rows. Any other tag adds nothing.
                        if (vCommonInstructionParam.CSLIPBOOKTAG == "S")
                        {
                            PayInData = bllPayInInstruction.getPayInInstructionData(vCommonInstructionParam.NSLIPNO, vCommonInstructionParam.CSERIALNOPFX,CurModUser);
                            container.Add(FillPayInInstructionDetail(PayInData));
                        }
                        else if (vCommonInstructionParam.CSLIPBOOKTAG == "T")
                        {
                            // FillPayOutInstructionDetail also stores the reason, reason code and
                            // consideration in fields, which the parameter values built below pick
                            // up.
                            PayInData = bllPayInInstruction.getPayOutInstructionData(vCommonInstructionParam.NSLIPNO, vCommonInstructionParam.CSERIALNOPFX,CurModUser);
                            container.Add(FillPayOutInstructionDetail(PayInData));
                        }
                        else if (vCommonInstructionParam.CSLIPBOOKTAG == "SS")
                        {
                            PayInData = bllPayInInstruction.getInterSettelmentDetail(vCommonInstructionParam.NSLIPNO, vCommonInstructionParam.CSERIALNOPFX,CurModUser);
                            // Kept in List as well as added, because the PayOut branch below
                            // copies fields from its first element.
                            List = FillInterSettelmentDetail(PayInData);
                            container.Add(List);
                        }
                    }

                    Model.Transactions.modPayInInstruction vPayInInstruction;
                    
                    // The connection must be set on the helper before getSerialDetail runs. A null
                    // result skips both the parameter object and the holding detail.
                    vPayInInstruction = new bllPayInInstruction(CurModUser) { LDCONNECTION = LDCONNECTION }.getSerialDetail(vCommonInstructionParam.NSLIPNO, vCommonInstructionParam.CSLIPBOOKTAG, vCommonInstructionParam.CSERIALNOPFX,out vStatus);
                    if (vPayInInstruction != null)
                    {
                        // PayIN builds a fresh parameter object, while PayOut updates and adds the
                        // request object itself.
                        if (vCommonInstructionParam.SELECTEDINSTRUCTIONTYPE == InstructionType.PayIN)
                            container.Add(SetParametersValue(vPayInInstruction, InstructionType.PayIN));
                        else if (vCommonInstructionParam.SELECTEDINSTRUCTIONTYPE == InstructionType.PayOut)
                        {
                            // List has elements only after an SS edit. For S, T or Add it is
                            // empty, these copies are skipped, and the request keeps its own
                            // dates, markets, settlements and mode.
                            if (List != null)
                                if (List.Count > 0)
                                {
                                    vCommonInstructionParam.DEXECUTIONDATE = List[0].DEXECUTIONDATE;
                                    vCommonInstructionParam.DISSUEDATE = List[0].DDATEOFISSUE;

                                    vCommonInstructionParam.NTRANCTIONNOEDIT = List[0].NTRANSACTION;

                                    vCommonInstructionParam.CFROMMARKETTYPE = List[0].CFROMMARKETTYPE;
                                    vCommonInstructionParam.CTOMARKETTYPE = List[0].CTOMARKETTYPE;
                                    vCommonInstructionParam.CFROMSETTLEMENTNO = List[0].CFROMSETTLEMENTNO;
                                    vCommonInstructionParam.CTOSETTLEMENTNO = List[0].CTOSETTLEMENTNO;

                                    vCommonInstructionParam.INSTRUCTIONMODEID = List[0].NINSTRUCTIONMODE;
                                }

                            // Client fields come from the serial lookup. Reason, reason code and
                            // consideration come from the fields, which a T edit on this call
                            // sets; otherwise they keep earlier values.
                            vCommonInstructionParam.CDORMANT = vPayInInstruction.CDormant;
                            vCommonInstructionParam.CCLIENTBOID = vPayInInstruction.CCLIENTBOID;
                            vCommonInstructionParam.CCLIENTNAME = vPayInInstruction.CCLIENTNAME;
                            vCommonInstructionParam.CTRANSFERREASON = Reason;
                            vCommonInstructionParam.NTRANSFERREASONCODE = ReasonCode;
                            vCommonInstructionParam.ONCONSIDARATIONAMOUNT = NConsiderationAmt;
                            container.Add(vCommonInstructionParam);
                        }
                    }

                    if (vPayInInstruction != null)
                    {
                        // Only tag T looks up the corresponding BP id; for any other tag the out
                        // value stays empty.
                        if(vCommonInstructionParam.CSLIPBOOKTAG=="T")
                            vCorrespondingBpId = new dalPayInInstruction(CurModUser).getCorrespondanceBpID(vPayInInstruction.CCLIENTBOID, vCommonInstructionParam.CSLIPBOOKTAG);

                        // Holding detail is keyed by the client BOID that the serial lookup
                        // returned.
                        container.Add(bllInterDepositoryInstructions.getHoldingDetail(vPayInInstruction.CCLIENTBOID));
                    }
                }
                else if (vCommonInstructionParam.SELECTEDINSTRUCTIONTYPE == InstructionType.InterDepositoryDelivery)
                {
                    bllInterDepositoryInstructions vInterDepositoryInstructions = new bllInterDepositoryInstructions(CurModUser);
                    Model.Transactions.modInterDepositoryInstructions vSerialNoDetail;

                    // The lookup key carries the action name, client BOID, slip number, prefix and
                    // connection taken from the request.
                    modInterDepositoryInstructions vInterDepositoryInstruction = SetParametersValue(vCommonInstructionParam);
                    List<modCommonInstruction> Buyers = new List<modCommonInstruction>();
                    vInstructionDate = DateTime.Today;
                    vExecDate = DateTime.Today;
                    modeValue = 0;

                    // The Edit flag is passed as a bool. The lookup also returns the client BOID
                    // into _BOID, which drives the holding and CCID calls below.
                    vSerialNoDetail = vInterDepositoryInstructions.getSerialNoDetail(vInterDepositoryInstruction, vCommonInstructionParam.CACTION == Model.Settings.Action.Edit ? true : false, out _BOID , out vStatus);


                    // Returns the detail rows, and through out values the issue date, execution
                    // date and mode. These replace the defaults of today and 0.
                    DataTable serialNoTable = vInterDepositoryInstructions.getSerialNoDetailEditTable(vInterDepositoryInstruction, vCommonInstructionParam.CACTION == Model.Settings.Action.Edit ? true : false, out vInstructionDate, out vExecDate, out modeValue);

                    // The consideration is read from the first row only. With no rows,
                    // NConsiderationAmt keeps its previous value and Buyers stays an empty list.
                    if (serialNoTable.Rows.Count > 0)
                    {
                        NConsiderationAmt = Convert.ToDouble(serialNoTable.Rows[0]["NCONSIDERATION"]);
                        Buyers = FillInterDepositoryDetail(serialNoTable);
                    }

                    // Buyers is added even when empty, followed by holding detail and CCID for the
                    // same BOID, then the parameter object.
                    container.Add(Buyers);
                    container.Add(vInterDepositoryInstructions.getHoldingDetail(_BOID));
                    container.Add(new dalInterDepositoryInstructions(CurModUser).getCCID(_BOID));
                    // Dates, mode and consideration are written onto the serial detail before it
                    // is flattened, so the parameter object carries them.
                    if (vSerialNoDetail != null)
                    {
                        vSerialNoDetail.ISSUEDATE = vInstructionDate;
                        vSerialNoDetail.EXECUTIONDATE = vExecDate;
                        vSerialNoDetail.INSTRUCTIONMODEID = modeValue;
                        vSerialNoDetail.CONSIDARATIONAMOUNT = NConsiderationAmt;
                    }
                    // The parameter object also takes Reason and ReasonCode from the fields, which
                    // this branch does not set, so they hold whatever an earlier pay-out mapping
                    // left.
                    container.Add(SetParametersValue((object)vSerialNoDetail, InstructionType.InterDepositoryDelivery));
                }
                else if (vCommonInstructionParam.SELECTEDINSTRUCTIONTYPE == InstructionType.CombinedDebitCredit)
                {
                    // Starts empty so the count check further down works when there is no
                    // on-market table.
                    List<modCommonInstruction> vOnMarketDetail = new List<modCommonInstruction>();

                    bllClientCombinedInstructions vClientCombinedInstruction = new bllClientCombinedInstructions(CurModUser);
                    // Serial detail and on-market rows come from fresh helper instances. The
                    // off-market and inter-depository lists come from vClientCombinedInstruction,
                    // and its reason and consideration properties are read afterwards.
                    modClientCombinedInstructions vSerialNoDetailClientCombined = new bllClientCombinedInstructions(CurModUser).getSerialNoDetail(vClientCombinedInstructions,out  vStatus);

                    DataTable OnMarketDataTable = new bllClientCombinedInstructions(CurModUser).getOnMarketTable(vClientCombinedInstructions);
                    List<modClientCombinedOffMarket> OffMarketList = vClientCombinedInstruction.getOffMarket(vClientCombinedInstructions);
                    List<modClientInterDepository> InterDepositoryDetailsList = vClientCombinedInstruction.getInterDepository(vClientCombinedInstructions);

                    // Mode, dates, and the on-market reason, consideration and transaction number
                    // all come from the first on-market row. FillOnMarketDetail also sets _BOID,
                    // which is replaced further down.
                    if (OnMarketDataTable != null && OnMarketDataTable.Rows.Count > 0)
                    {
                        vOnMarketDetail = FillOnMarketDetail(OnMarketDataTable);

                        modeValue = Convert.ToInt32((OnMarketDataTable.Rows[0]["NINSTRUCTIONMODE"]));
                        vExecDate = Convert.ToDateTime(OnMarketDataTable.Rows[0]["Dexecutiondate"]);
                        vInstructionDate = Convert.ToDateTime(OnMarketDataTable.Rows[0]["Ddateofissue"]);

                        vSerialNoDetailClientCombined.NONTRANSFERREASONCODE = Convert.ToInt32(OnMarketDataTable.Rows[0]["Ntransferreasoncode"]);
                        vSerialNoDetailClientCombined.CONTRANSFERREASON= Convert.ToString(OnMarketDataTable.Rows[0]["Ctransferreason"]);
                        // Convert.ToInt32 rounds a fractional consideration to a whole number
                        // before it is stored.
                        vSerialNoDetailClientCombined.ONCONSIDARATIONAMOUNT = Convert.ToInt32(OnMarketDataTable.Rows[0]["nconsideration"]);
                        vSerialNoDetailClientCombined.NTRANCTIONNOEDIT= Convert.ToInt32(OnMarketDataTable.Rows[0]["ntransaction"]);
                    }

                    // Off-market reason and consideration come from the helper's properties, not
                    // from the list; the transaction number comes from the first list entry.
                    if (OffMarketList != null && OffMarketList.Count > 0)
                    {
                        vSerialNoDetailClientCombined.NOFFTRANSFERREASONCODE = vClientCombinedInstruction.NOFFTRANSFERREASONCODE;
                        vSerialNoDetailClientCombined.COFFTRANSFERREASON = vClientCombinedInstruction.COFFTRANSFERREASON;
                        // The cast to long drops any fractional part of the consideration.
                        vSerialNoDetailClientCombined.OFFCONSIDARATIONAMOUNT = (long)vClientCombinedInstruction.NOFFCONSIDERATION;
                        vSerialNoDetailClientCombined.NTRANCTIONNOEDIT = Convert.ToInt32(OffMarketList[0].NTRANSACTION);
                    }

                    if (InterDepositoryDetailsList != null && InterDepositoryDetailsList.Count > 0)
                    {
                        vSerialNoDetailClientCombined.NIDTRANSFERREASONCODE = vClientCombinedInstruction.NIDTRANSFERREASONCODE;
                        vSerialNoDetailClientCombined.CIDTRANSFERREASON = vClientCombinedInstruction.CIDTRANSFERREASON;
                        vSerialNoDetailClientCombined.IDCONSIDARATIONAMOUNT = (long)vClientCombinedInstruction.NIDCONSIDERATION;
                        // Each block that has rows overwrites NTRANCTIONNOEDIT. Inter-depository
                        // therefore wins over off-market, which wins over on-market: with all
                        // three present, it ends as the first inter-depository entry's transaction
                        // number.
                        vSerialNoDetailClientCombined.NTRANCTIONNOEDIT = Convert.ToInt32(InterDepositoryDetailsList[0].NTRANSACTION);
                    }

                    // These values are written before the parameter object is built, so that
                    // object carries them.
                    if (vSerialNoDetailClientCombined != null)
                    {
                        // When there is no on-market row, these are the default mode 0 and today's
                        // date.
                        vSerialNoDetailClientCombined.INSTRUCTIONMODEID = modeValue;
                        vSerialNoDetailClientCombined.EXECUTIONDATE = vExecDate;
                        vSerialNoDetailClientCombined.ISSUEDATE = vInstructionDate;
                    }

                    modCommonInstructionParam vClientCombinedCommonInstructionParam = SetParametersValue((object)vSerialNoDetailClientCombined, InstructionType.CombinedDebitCredit);
                    // The flattened object's BOID replaces the value FillOnMarketDetail stored,
                    // and drives the holding and CCID lookups below.
                    _BOID = vClientCombinedCommonInstructionParam.CCLIENTBOID;
                    container.Add(vClientCombinedCommonInstructionParam);
                    // On Edit, a slip with no on-market, off-market or inter-depository rows sends
                    // a message. The method still adds the remaining items and returns the
                    // container.
                    if (vOnMarketDetail.Count == 0 && OffMarketList.Count == 0 && vCommonInstructionParam.CACTION == Model.Settings.Action.Edit && InterDepositoryDetailsList.Count == 0)
                        ExceptionFormating.SendMessage("No Entry found for this Slip No. ");

                    // Unlike the other branches, holding detail comes from the client-instruction
                    // helper here. The three row lists and the CCID follow in this order.
                    container.Add(new bllClientInstruction(CurModUser).getHoldingDetail(_BOID));
                    container.Add(vOnMarketDetail);
                    container.Add(OffMarketList);
                    container.Add(InterDepositoryDetailsList);
                    container.Add(new dalInterDepositoryInstructions(CurModUser).getCCID(_BOID));
                }
            }
            else
            {
                ExceptionFormating.SendMessage("Serial No is Stopped Due to" + status);
                return null;
            }

            // Whichever branch ran, the container is serialized and zipped into the returned
            // object. An instruction type that matches no branch returns an empty container.
            return bllBase.ZipWithSerialization(container);
        }

       

        /// <summary>
        /// Maps every pay-in row to an instruction, tagging each with the current instruction type.
        /// No status check is made here, unlike the pay-out and inter-settlement mappers.
        /// </summary>
        public List<modCommonInstruction> FillPayInInstructionDetail(DataTable vDataTable)
        {
            List<modCommonInstruction> vList = null;

            vList = (from DataRow dr in vDataTable.Rows
                     select new modCommonInstruction
                     {
                         // CMARKETTYPE joins the trimmed description, market code and CCID.
                         // Description "Normal ", code "N1" and CCID "C9" give "Normal#N1-C9";
                         // only the description is trimmed.
                         NSERIALNO = dr.GetInt32("NSERIALNO"),
                         CMARKETTYPE = dr.GetString("CMARKETTYPEDESC").Trim() + "#" + dr.GetString("CMARKETCODE") + "-" + dr.GetString("CCCID"),
                         CMARKETCODE = dr.GetString("CMARKETCODE"),
                         CMARKETTYPEDESC = dr.GetString("CMARKETTYPEDESC"),
                         CSETTLEMENTNO = dr.GetString("CSETTLEMENTNO"),
                         DDATEOFISSUE = dr.GetDateTime("DDATEOFISSUE"),
                         DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                         CISINCODE = dr.GetString("CISINCODE"),
                         CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                         NQUANTITY = dr.GetInt32("NQUANTITY"),
                         CINSTRUCTIONREFERENCENO = dr.GetString("CINSTRUCTIONREFERENCENO"),
                         NTRANSACTION = dr.GetInt32("NTRANSACTION"),
                         NINSTRUCTIONMODE = dr.GetInt32("NINSTRUCTIONMODE"),
                         CINSTMODEDESCRIPTION = dr.GetString("CINSTMODEDESCRIPTION"),
                         NFILETYPE = dr.GetInt32("NFILETYPE"),
                         CSTATUSFLAG = dr.GetString("CSTATUSFLAG"),
                         CMAKER = dr.GetString("CMAKER"),
                         DINSTDATETIME = dr.GetDateTime("DINSTDATETIME"),
                         CCCID = dr.GetString("CCCID"),
                         SELECTEDINSTRUCTIONTYPE = _InstructionType
                     }).ToList();

            // Branch logins write a hit log with the method name, the list's type name and the row
            // count, each on its own line, because argument {0} is the newline.
            if (CurModUser.IsBranchLogin)
            {
                string vLogMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vList.GetType().FullName, vList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, vLogMsg);
            }

            return vList;

        }

        /// <summary>
        /// Maps pay-out rows like the pay-in mapper. It adds the other party's BOID and DP id, the
        /// consideration as a long, and buyer and payment fields, where the payment instrument date
        /// may be null. It then stores the reason data and checks status flags.
        /// </summary>
        public List<modCommonInstruction> FillPayOutInstructionDetail(DataTable vDataTable)
        {
            List<modCommonInstruction> List = null;

            List = (from DataRow dr in vDataTable.Rows
                    select new modCommonInstruction
                    {
                        // CMARKETTYPE has the same description#code-CCID shape as in the pay-in
                        // mapper.
                        NSERIALNO = dr.GetInt32("NSERIALNO"),
                        CMARKETTYPE = dr.GetString("CMARKETTYPEDESC").Trim() + "#" + dr.GetString("CMARKETCODE") + "-" + dr.GetString("CCCID"),
                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                        CMARKETCODE = dr.GetString("CMARKETCODE"),
                        CSETTLEMENTNO = dr.GetString("CSETTLEMENTNO"),
                        DDATEOFISSUE = dr.GetDateTime("DDATEOFISSUE"),
                        DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                        CISINCODE = dr.GetString("CISINCODE"),
                        CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                        NQUANTITY = dr.GetInt32("NQUANTITY"),
                        CINSTRUCTIONREFERENCENO = dr.GetString("CINSTRUCTIONREFERENCENO"),
                        CMARKETTYPEDESC = dr.GetString("CMARKETTYPEDESC"),
                        NTRANSACTION = dr.GetInt32("NTRANSACTION"),
                        COTHERCLIENTBOID = dr.GetString("COTHERCLIENTBOID"),
                        NINSTRUCTIONMODE = dr.GetInt32("NINSTRUCTIONMODE"),
                        CINSTMODEDESCRIPTION = dr.GetString("CINSTMODEDESCRIPTION"),
                        COTHERDPID = dr.GetString("COTHERDPID"),
                        CSTATUSFLAG = dr.GetString("CSTATUSFLAG"),
                        CCCID = dr.GetString("CCCID"),
                        SELECTEDINSTRUCTIONTYPE = _InstructionType,

                        OFFCONSIDARATIONAMOUNT = dr.GetInt64("nconsideration"),
                        CBUYERSBANKACCOUNTNUMBER = dr.GetString("CBUYERSBANKACCOUNTNUMBER"),
                        CBUYERSBANKNAME = dr.GetString("CBUYERSBANKNAME"),
                        CBUYERSNAMES = dr.GetString("CBUYERSNAMES"),
                        DPAYMENTINSTRUMENTDATE = dr.GetNullableDateTime("DPAYMENTINSTRUMENTDATE"),
                        NMODEOFPAYMENT = dr.GetInt32("NMODEOFPAYMENT"),
                        CPAYMENTTRANSACTIONREFNO = dr.GetString("CPAYMENTTRANSACTIONREFNO")
                    }).ToList();

            // The reason, reason code and consideration come from the first row and are held in
            // fields for the returned parameters. An empty table makes this line throw.
            Reason = vDataTable.Rows[0]["Ctransferreason"].ToString();
            ReasonCode = Convert.ToInt32(vDataTable.Rows[0]["Ntransferreasoncode"]);
            // Convert.ToInt32 rounds a fractional consideration before it goes into the double
            // field, while each row's OFFCONSIDARATIONAMOUNT reads the same column as a long.
            NConsiderationAmt = Convert.ToInt32(vDataTable.Rows[0]["nconsideration"]);

            // Every row must carry status flag A; one row with any other flag triggers
            // SendException. The check runs after the reason fields are stored and before the
            // branch log.
            if (List.Any(x => x.CSTATUSFLAG != "A"))
                ExceptionFormating.SendException("Slip No is Already Exported or Verified.Cannot Edit");
            
            if (CurModUser.IsBranchLogin)
            {
                string vLogMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, List.GetType().FullName, List.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, vLogMsg);
            }
            return List;

        }

        /// <summary>
        /// Maps inter-depository detail rows. The target client id becomes CCLIENTBOID,
        /// finalMarketCode becomes CMARKETTYPE, and the consideration fills both amount fields. The
        /// starting empty list is replaced by the query result, which is empty for an empty table.
        /// No status check is made.
        /// </summary>
        public List<modCommonInstruction> FillInterDepositoryDetail(DataTable vDataTable)
        {
            List<modCommonInstruction> vList = new List<modCommonInstruction>();

            vList = (from DataRow dr in vDataTable.Rows
                     select new modCommonInstruction
                     {
                         CMARKETCODE = dr.GetString("Cmarketcode"),
                         CSETTLEMENTNO = dr.GetString("CSETTLEMENTNO"),
                         CISINCODE = dr.GetString("Cisincode"),
                         CCOMPANYNAME = dr.GetString("Ccompanyname"),
                         NTRANSFERREASONCODE = dr.GetInt32("NTRANSFERREASONCODE"),
                         CTRANSFERREASON = dr.GetString("CTRANSFERREASON"),
                         NQUANTITY = dr.GetInt64("Nquantity"),

                         CINSTRUCTIONREFERENCENO = dr.GetString("Cinstructionreferenceno"),
                         CMARKETTYPEDESC = dr.GetString("Cmarkettypedesc"),
                         NTRANSACTION = dr.GetInt32("Ntransaction"),
                         CCLIENTBOID = dr.GetString("Ctargetclientid"),
                         NINSTRUCTIONMODE = dr.GetInt32("Ninstructionmode"),
                         CINSTMODEDESCRIPTION = dr.GetString("Cinstmodedescription"),
                         CSTATUSFLAG = dr.GetString("Cstatusflag"),
                         ENTRYDATE = dr.GetNullableDateTime("EntryDate"),
                         COTHERSETTLEMENT = dr.GetString("Cothersettlement"),
                         CCCID = dr.GetString("cccid"),
                         CMARKETTYPE = dr.GetString("finalMarketCode"),
                         SELECTEDINSTRUCTIONTYPE = _InstructionType,
                         CONSIDARATIONAMOUNT = dr.GetInt64("Nconsideration"),
                         OFFCONSIDARATIONAMOUNT = dr.GetInt64("Nconsideration"),
                        CBUYERSBANKACCOUNTNUMBER = dr.GetString("CBUYERSBANKACCOUNTNUMBER"),
                        CBUYERSBANKNAME = dr.GetString("CBUYERSBANKNAME"),
                        CBUYERSNAMES = dr.GetString("CBUYERSNAMES"),
                        DPAYMENTINSTRUMENTDATE = dr.GetNullableDateTime("DPAYMENTINSTRUMENTDATE"),
                        NMODEOFPAYMENT = dr.GetInt32("NMODEOFPAYMENT"),
                        CPAYMENTTRANSACTIONREFNO = dr.GetString("CPAYMENTTRANSACTIONREFNO")
                     }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                string vLogMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vList.GetType().FullName, vList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, vLogMsg);
            }

            return vList;
        }

        /// <summary>
        /// Returns an empty buyer object when the rows are null or empty. Otherwise the rows are
        /// copied into a new table and projected, and a single result is kept. Unlike the mappers,
        /// it reads the payment instrument date as non-nullable.
        /// </summary>
        Model.Transactions.modBuyersDetails FillBuyer(DataRow[] datarows)
        {
            Model.Transactions.modBuyersDetails BuyersDetail = new Model.Transactions.modBuyersDetails();

            if (datarows != null && datarows.Length > 0)
            {
                DataTable DtBuyers = datarows.CopyToDataTable();

                BuyersDetail = (from DataRow dr in DtBuyers.Rows
                     select new Model.Transactions.modBuyersDetails
                     {
                         CBUYERSBANKACCOUNTNUMBER = dr.GetString("CBUYERSBANKACCOUNTNUMBER"),
                         CBUYERSBANKNAME = dr.GetString("CBUYERSBANKNAME"),
                         CBUYERSNAMES = dr.GetString("CBUYERSNAMES"),
                         DPAYMENTINSTRUMENTDATE = dr.GetDateTime("DPAYMENTINSTRUMENTDATE"),
                         NMODEOFPAYMENT = dr.GetInt32("NMODEOFPAYMENT"),
                         CPAYMENTTRANSACTIONREFNO = dr.GetString("CPAYMENTTRANSACTIONREFNO")
                     }).AsParallel().First();

            }

            return BuyersDetail;
        }

        /// <summary>
        /// Returns an empty list for an empty table, and then skips both the _BOID update and the
        /// log.
        /// </summary>
        public List<Model.Transactions.modCommonInstruction> FillOnMarketDetail(DataTable vDataTable)
        {
            List<modCommonInstruction> vList = new List<modCommonInstruction>();

            if (vDataTable.Rows.Count > 0)
            {

                vList = (from DataRow dr in vDataTable.Rows
                         select new modCommonInstruction
                         {
                             // The quantity is read as text and parsed, so a stored "250" becomes
                             // 250.
                             NSERIALNO = dr.GetInt32("Nserialno"),
                             CCLIENTBOID = dr.GetString("Cclientboid"),
                             CMARKETCODE = dr.GetString("Cmarketcode"),
                             CMARKETTYPEDESC = dr.GetString("Cmarkettypedesc"),
                             CSETTLEMENTNO = dr.GetString("Csettlementno"),
                             DDATEOFISSUE = dr.GetDateTime("Ddateofissue"),
                             DEXECUTIONDATE = dr.GetDateTime("Dexecutiondate"),
                             CISINCODE = dr.GetString("Cisincode"),
                             CCOMPANYNAME = dr.GetString("Ccompanyname"),
                             NQUANTITY = Convert.ToInt64(dr.GetString("Nquantity")),
                             NTRANSACTION = dr.GetInt32("Ntransaction"),
                             COTHERDPID = dr.GetString("Cotherdpid"),
                             CBPNAME = dr.GetString("Cbpname"),
                             CCCID = dr.GetString("Cccid"),
                             CMARKETTYPE = dr.GetString("market"),
                             NINSTRUCTIONMODE = dr.GetInt32("NINSTRUCTIONMODE"),
                             ENTRYDATE=dr.GetNullableDateTime("EntryDate"),
                             SELECTEDINSTRUCTIONTYPE = _InstructionType
                         }).ToList();

                // The first row's client BOID is kept for the combined branch's lookups until that
                // branch replaces it.
                _BOID = Convert.ToString(vDataTable.Rows[0]["Cclientboid"]);

                if (CurModUser.IsBranchLogin)
                {
                    string vLogMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vList.GetType().FullName, vList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, vLogMsg);
                }
            }

            return vList;
        }

        /// <summary>
        /// Maps inter-settlement rows for the SS tag and stores the pool account number as
        /// CCLIENTBOID. Each side joins its market code and CCID with "#": from code "A1" with CCID
        /// "C9" gives "A1#C9", and the to side uses the other CCID.
        /// </summary>
        private List<modCommonInstruction> FillInterSettelmentDetail(DataTable vDataTable)
        {
            List<modCommonInstruction> vList = new List<modCommonInstruction>();

            vList = (from DataRow dr in vDataTable.Rows
                     select new modCommonInstruction
                     {
                         CFROMMARKETTYPE = dr.GetString("CFROMMARKETCODE") + "#" + dr.GetString("CCCID"),
                         CTOMARKETTYPE = dr.GetString("CTOMARKETCODE") + "#" + dr.GetString("COTHERCCID"),
                         NSERIALNO = dr.GetInt32("NSERIALNO"),
                         CCLIENTBOID=dr.GetString("CPOOLACCOUNTNO"),
                         DDATEOFISSUE = dr.GetDateTime("DDATEOFISSUE"),
                         DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                         CFROMSETTLEMENTNO = dr.GetString("CFROMSETTLEMENTNO"),
                         CTOSETTLEMENTNO = dr.GetString("CTOSETTLEMENTNO"),
                         CISINCODE = dr.GetString("CISINCODE"),
                         CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                         NQUANTITY = dr.GetInt32("NQUANTITY"),
                         CINSTRUCTIONREFERENCENO = dr.GetString("CINSTRUCTIONREFERENCENO"),
                         NTRANSACTION = dr.GetInt32("NTRANSACTION"),
                         NINSTRUCTIONMODE = dr.GetInt32("NINSTRUCTIONMODE"),
                         CINSTMODEDESCRIPTION = dr.GetString("CINSTMODEDESCRIPTION"),
                         CSTATUSFLAG = dr.GetString("CSTATUSFLAG"),
                         SELECTEDINSTRUCTIONTYPE = _InstructionType
                     }).ToList();

            // Here the log is written before the status check, the reverse of the pay-out mapper.
            if (CurModUser.IsBranchLogin)
            {
                string vLogMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vList.GetType().FullName, vList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, vLogMsg);
            }

            // Any row not flagged A triggers the same exported-or-verified exception as the
            // pay-out edit.
            if (vList.Any(x => x.CSTATUSFLAG != "A"))
                ExceptionFormating.SendException("Slip No is Already Exported or Verified.Cannot Edit");

            return vList;
        }

        /// <summary>
        /// Flattens a pay-in, inter-depository or combined detail object into one parameter object.
        /// The object must be of the type vInstructionType names, or the cast fails. Instruction
        /// type and action come from the fields rather than from the argument, and for PayOut only
        /// these two are set.
        /// </summary>
        private modCommonInstructionParam SetParametersValue(object vInstruction, InstructionType vInstructionType)
        {

            modCommonInstructionParam vCommonParam = new modCommonInstructionParam();

            vCommonParam.SELECTEDINSTRUCTIONTYPE = _InstructionType;
            vCommonParam.CACTION = _Action;

            if (vInstructionType == InstructionType.PayIN)
            {
                Model.Transactions.modPayInInstruction vPayInInstruction = (Model.Transactions.modPayInInstruction)vInstruction;

                vCommonParam.INSTRUCTIONTYPE = vPayInInstruction.INSTRUCTIONTYPE;
                vCommonParam.CSERIALNOPFX = vPayInInstruction.CSERIALNOPFX;

                vCommonParam.NSLIPNO = vPayInInstruction.NSLIPNO;
                vCommonParam.INSTRUCTIONMODEID = vPayInInstruction.INSTRUCTIONMODEID;
                vCommonParam.DISSUEDATE = vPayInInstruction.DISSUEDATE;
                vCommonParam.DEXECUTIONDATE = vPayInInstruction.DEXECUTIONDATE;
                vCommonParam.CCLIENTBOID = vPayInInstruction.CCLIENTBOID;
                vCommonParam.CCLIENTNAME = vPayInInstruction.CCLIENTNAME;
                vCommonParam.CFILENAME = vPayInInstruction.CFILENAME;
                // Reason values come from fields filled by an earlier pay-out mapping, not from
                // the pay-in object.
                vCommonParam.CTRANSFERREASON = Reason;
                vCommonParam.NTRANSFERREASONCODE = ReasonCode;
                vCommonParam.ONCONSIDARATIONAMOUNT = NConsiderationAmt;
                vCommonParam.CDORMANT = vPayInInstruction.CDormant;

            }

            if (vInstructionType == InstructionType.InterDepositoryDelivery)
            {
                modInterDepositoryInstructions vInterDelivery = (modInterDepositoryInstructions)vInstruction;

                vCommonParam.CSERIALNOPFX = vInterDelivery.CSERIALNOPFX;
                vCommonParam.NSLIPNO = vInterDelivery.SLIPNO;
                vCommonParam.INSTRUCTIONMODEID = vInterDelivery.INSTRUCTIONMODEID;
                vCommonParam.DISSUEDATE = vInterDelivery.ISSUEDATE;
                vCommonParam.DEXECUTIONDATE = vInterDelivery.EXECUTIONDATE;
                vCommonParam.CCLIENTBOID = vInterDelivery.CCLIENTBOID;
                vCommonParam.CCLIENTNAME = vInterDelivery.CCLIENTNAME;
                vCommonParam.CFILENAME = vInterDelivery.CFILENAME;
                vCommonParam.RESULTMESSAGE = vInterDelivery.RESULTMESSAGE;
                vCommonParam.CSTATUSCODE = vInterDelivery.STATUSCODE;
                vCommonParam.LASTTRAN = vInterDelivery.LASTTRAN;
                vCommonParam.LASTBILL = vInterDelivery.LASTBILL;
                vCommonParam.CDORMANT = vInterDelivery.DORMANT;

                // NConsiderationAmt was read from the detail table by the inter-depository branch;
                // the reason values keep whatever an earlier pay-out mapping set.
                vCommonParam.CTRANSFERREASON = Reason;
                vCommonParam.NTRANSFERREASONCODE = ReasonCode;
                vCommonParam.ONCONSIDARATIONAMOUNT = NConsiderationAmt;

                vCommonParam.CISFREEZE = vInterDelivery.CISFREEZE;

            }

            if (vInstructionType == InstructionType.CombinedDebitCredit)
            {
                // Combined slips carry separate on-market, off-market and inter-depository reason
                // and consideration sets, all taken from the detail object rather than from the
                // fields.
                modClientCombinedInstructions vClientCombined = (modClientCombinedInstructions)vInstruction;

                vCommonParam.CSERIALNOPFX = vClientCombined.CSERIALNOPFX;
                vCommonParam.NSLIPNO = vClientCombined.SLIPNO;
                vCommonParam.INSTRUCTIONMODEID = vClientCombined.INSTRUCTIONMODEID;
                vCommonParam.DISSUEDATE = vClientCombined.ISSUEDATE;
                vCommonParam.DEXECUTIONDATE = vClientCombined.EXECUTIONDATE;
                vCommonParam.CCLIENTBOID = vClientCombined.CCLIENTBOID;
                vCommonParam.CCLIENTNAME = vClientCombined.CCLIENTNAME;
                vCommonParam.RESULTMESSAGE = vClientCombined.RESULTMESSAGE;
                vCommonParam.CSTATUSCODE = vClientCombined.STATUSCODE;
                vCommonParam.LASTTRAN = vClientCombined.LASTTRAN;
                vCommonParam.LASTBILL = vClientCombined.LASTBILL;
                vCommonParam.CDORMANT = vClientCombined.DORMANT;
                vCommonParam.CLIENTSTATUS = vClientCombined.CLIENTSTATUS;
                vCommonParam.CLIENTSTATUSCODE = vClientCombined.CLIENTSTATUSCODE;
                vCommonParam.NONTRANSFERREASONCODE = vClientCombined.NONTRANSFERREASONCODE;
                // The on-market reason fills the general CTRANSFERREASON field.
                vCommonParam.CTRANSFERREASON = vClientCombined.CONTRANSFERREASON;
                vCommonParam.ONCONSIDARATIONAMOUNT = vClientCombined.ONCONSIDARATIONAMOUNT;

                vCommonParam.NOFFTRANSFERREASONCODE = vClientCombined.NOFFTRANSFERREASONCODE;
                vCommonParam.COFFTRANSFERREASON = vClientCombined.COFFTRANSFERREASON;
                vCommonParam.OFFCONSIDARATIONAMOUNT = vClientCombined.OFFCONSIDARATIONAMOUNT;
                // Holds whichever transaction number the combined branch wrote last.
                vCommonParam.NTRANCTIONNOEDIT = vClientCombined.NTRANCTIONNOEDIT;

            //Inter Depo
                vCommonParam.NIDTRANSFERREASONCODE = vClientCombined.NIDTRANSFERREASONCODE;
                vCommonParam.CIDTRANSFERREASON = vClientCombined.CIDTRANSFERREASON;
                vCommonParam.IDCONSIDARATIONAMOUNT = vClientCombined.IDCONSIDARATIONAMOUNT;

                vCommonParam.CISFREEZE = vClientCombined.CISFREEZE;
            }

            if (vInstructionType == InstructionType.PayOut)
            {

            }

            return vCommonParam;
        }

        /// <summary>
        /// Builds the key for the inter-depository serial queries. The action is stored as its enum
        /// name, so Edit becomes "Edit"; only the five fields shown are set.
        /// </summary>
        private modInterDepositoryInstructions SetParametersValue(modCommonInstructionParam vCommonInstructionParam)
        {
            return new modInterDepositoryInstructions
            {
                CACTION = Convert.ToString(_Action),
                CCLIENTBOID = vCommonInstructionParam.CCLIENTBOID,
                SLIPNO = vCommonInstructionParam.NSLIPNO,
                CSERIALNOPFX = vCommonInstructionParam.CSERIALNOPFX,
                CLDCONNECTION= vCommonInstructionParam.CLDCONNECTION
            };
        }
    }
}
