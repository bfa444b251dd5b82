/*
 * Loads and saves combined depository instructions, identified by a serial prefix and a slip
 * number, by turning data-layer tables into model objects. getAllSerialDetail is the main read
 * path. It refuses a duplicate insert and a stopped serial, then loads the slip header through
 * getSerialNoDetail. Next it runs the on-market, off-market and inter-depository loaders and packs
 * their results, the holding detail and a CCID table into one zipped container. The methods pass
 * results to each other through instance fields: the loaders write the instruction mode, both
 * dates and their own reason and consideration fields, and getSerialNoDetail writes _boid, which
 * the later holding and CCID lookups read. The other methods are small lookups for freeze status,
 * market types and settlement numbers, plus a save that also stores the scanned slip image.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
namespace BusinessLogicLayer.Transactions
{

    /// <summary>
    /// The fields are written during a lookup and read later in the same lookup, so two lookups
    /// running on one instance would mix their results, and a reused instance keeps values that a
    /// part with no rows does not overwrite.
    /// </summary>
    public sealed class bllClientCombinedInstructions
    {
        /// <summary>
        /// Shared issue and execution dates of the slip, written by each loader that finds rows and
        /// copied onto the header at the end of getAllSerialDetail.
        /// </summary>
        DateTime issuedate;
        DateTime executiondate;
        /// <summary>
        /// Transfer-reason codes and texts for each part (ON = on-market, ID = inter-depository,
        /// OFF = off-market), each taken from the first row of its own table by its loader and
        /// copied onto the header by getAllSerialDetail.
        /// </summary>
        public int NONTRANSFERREASONCODE;
        public int NIDTRANSFERREASONCODE;
        public int NOFFTRANSFERREASONCODE;
        public string CONTRANSFERREASON;
        public string COFFTRANSFERREASON;
        public string CIDTRANSFERREASON;
        /// <summary>
        /// Consideration amounts from the first row of each part. They are read with
        /// Convert.ToInt32, so a column value outside the Int32 range raises OverflowException,
        /// although the per-row lists read the same column as 64-bit.
        /// </summary>
        public int NONCONSIDERATION;
        public int NOFFCONSIDERATION;
        public int NIDCONSIDERATION;
        Model.User.modUsers _curModUser;
        public Model.User.modUsers CurModUser { get { return _curModUser; } set { _curModUser = value; } }
        /// <summary>
        /// Client BOID of the slip. Only getSerialNoDetail sets it, from the first detail row, and
        /// getAllSerialDetail then passes it to the holding and CCID lookups, so getSerialNoDetail
        /// must run first.
        /// </summary>
        public string _boid = string.Empty;
        /// <summary>
        /// Instruction mode taken from the first row of the last loader that set it, or 0 when the
        /// inter-depository part is empty on a non-update.
        /// </summary>
        int _instructionid = 0;

        #region Constructors
        /// <summary>
        /// The user is handed to every data-layer object the methods create, and its IsBranchLogin
        /// flag decides whether branch hit logging runs.
        /// </summary>
        public bllClientCombinedInstructions(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion

        public Model.Settings.modZipClass getAllSerialDetail(Model.Transactions.modClientCombinedInstructions vClientCombinedInstructions, out string vStatus)
        {
            bllClientInstruction bll_ClientInstruction = new bllClientInstruction(CurModUser);
            Model.ListContainer objList = null;
            var dalclientinst = new DataAccessLayer.Transactions.dalClientCombinedInstructions(CurModUser);
            var dt = dalclientinst.getSerialNo(vClientCombinedInstructions);
            vStatus = string.Empty;
            // The first cell holds a count of existing instructions for this serial. A positive
            // count is refused only for an insert (CACTION "I"), so an update of an existing
            // serial passes.
            if (Convert.ToInt32(dt.Rows[0][0]) > 0 && vClientCombinedInstructions.CACTION == "I")
                Model.ExceptionFormating.SendMessage("Instruction for this Serial No Already Exist");
            // An empty string means the serial is not stopped and the detail load runs; any other
            // text is the stop reason appended to the message in the else branch.
            string serialIsStop = getSerialIsStop(vClientCombinedInstructions);
            if (serialIsStop == string.Empty)
            {
                #region Slip No not exported
                objList = new Model.ListContainer();
                // Besides returning the header, this call sets vStatus and _boid, and the holding
                // and CCID lookups below depend on _boid.
                Model.Transactions.modClientCombinedInstructions oClient = getSerialNoDetail(vClientCombinedInstructions, out vStatus);

                #region Check Freeze
                oClient.CISFREEZE = CheckFreeze(oClient.CCLIENTBOID);
                #endregion

                // These three loaders must run in this order. Each one overwrites _instructionid,
                // executiondate and issuedate from its own first row. getInterDepository runs last
                // and, except on an update, resets both dates to today when it finds no rows, so the
                // dates copied at 127–128 come from the last part with rows or are today's date.
                List<Model.Transactions.modClientCombinedOnMarket> oOnMarket = getOnMarket(vClientCombinedInstructions);
                List<Model.Transactions.modClientCombinedOffMarket> oOffMarket = getOffMarket(vClientCombinedInstructions);
                List<Model.Transactions.modClientInterDepository> oInterDep = getInterDepository(vClientCombinedInstructions);


                if (oClient != null)
                {
                    // Copies the reason codes and considerations the three loaders left in fields.
                    // A part with no rows contributes whatever the field already holds, which is 0
                    // or null on a fresh instance.
                    oClient.NONTRANSFERREASONCODE = NONTRANSFERREASONCODE;
                    oClient.CONTRANSFERREASON = CONTRANSFERREASON;
                    oClient.NOFFTRANSFERREASONCODE = NOFFTRANSFERREASONCODE;
                    oClient.COFFTRANSFERREASON = COFFTRANSFERREASON;
                    oClient.NIDTRANSFERREASONCODE = NIDTRANSFERREASONCODE;
                    oClient.CIDTRANSFERREASON = CIDTRANSFERREASON;

                    oClient.ONCONSIDARATIONAMOUNT = NONCONSIDERATION;
                    oClient.OFFCONSIDARATIONAMOUNT = NOFFCONSIDERATION;
                    oClient.IDCONSIDARATIONAMOUNT = NIDCONSIDERATION;
                }
                // Items are added in a fixed order: header, holding detail, on-market list,
                // off-market list, inter-depository list, CCID table. Any consumer that reads the
                // container by position relies on this order.
                objList.Add(oClient);


                // An update needs rows in at least one of the three parts, while an insert may
                // load with all three lists empty.
                if (oOnMarket.Count == 0 && oOffMarket.Count == 0 && vClientCombinedInstructions.CACTION == "U" && oInterDep.Count == 0)
                    Model.ExceptionFormating.SendMessage("No Entry found for this Slip No. ");

                if (vClientCombinedInstructions.CACTION == "U")
                {
                    if (oOnMarket.Count > 0) oClient.EXECUTIONDATE = oOnMarket[0].DEXECUTIONDATE;
                    else if (oOffMarket.Count > 0) oClient.EXECUTIONDATE = oOffMarket[0].DEXECUTIONDATE;
                    else if (oInterDep.Count > 0)
                    {
                        var s = oInterDep[0].DEXECUTIONDATE;
                        oClient.EXECUTIONDATE = s;
                    }
                }

                // The holding detail is looked up by the BOID that getSerialNoDetail stored in
                // _boid.
                objList.Add(bll_ClientInstruction.getHoldingDetail(_boid));

                objList.Add(oOnMarket);
                objList.Add(oOffMarket);
                objList.Add(oInterDep);
                var dalinter = new DataAccessLayer.Transactions.dalInterDepositoryInstructions(CurModUser);
                // The CCID table comes from the inter-depository data layer, keyed by the same
                // BOID.
                objList.Add(dalinter.getCCID(_boid));

                // Example: on an insert with on-market and off-market rows but no inter-depository
                // rows, the header ends with mode 0 and both dates set to today, because
                // getInterDepository runs last.
                if (oClient != null)
                {
                    oClient.INSTRUCTIONMODEID = _instructionid;
                    oClient.EXECUTIONDATE = executiondate;
                    oClient.ISSUEDATE = issuedate;
                }
                #endregion
            }
            else
                Model.ExceptionFormating.SendMessage("Serial No is Stopped Due to" + serialIsStop);
            // When the serial is stopped, objList is never created, so null is what gets passed
            // for zipping.
            return bllBase.ZipWithSerialization(objList);
        }
        /// <summary>
        /// Reads only the first status row. The result is empty when there is no table, no row, or
        /// neither the client nor the back-office freeze flag is "Y". Otherwise it is "Client is
        /// freezed " followed by the client reason, or by the back-office reason when the client
        /// reason is blank. Example: client flag N, back-office flag Y, blank client reason and
        /// back-office reason R gives "Client is freezed for R".
        /// </summary>
        public string CheckFreeze(string vClientBOID)
        {
            string sFreeze = string.Empty;
            DataTable dtStatus;
            var dalclientinst = new DataAccessLayer.Transactions.dalClientCombinedInstructions(CurModUser);
            dtStatus = dalclientinst.getClientStatus(vClientBOID);
            if (dtStatus != null)
            {
                if (dtStatus.Rows.Count > 0)
                {
                    string Freeze, Reason, BOFreeze;
                    string BOReason = string.Empty;

                    // Each value is read from its own column; a DBNull column becomes empty.
                    Freeze = dtStatus.Rows[0]["Cfreezeaccount"] == DBNull.Value ? string.Empty : Convert.ToString(dtStatus.Rows[0]["Cfreezeaccount"]);
                    Reason = dtStatus.Rows[0]["Cfreezereason"] == DBNull.Value ? string.Empty : Convert.ToString(dtStatus.Rows[0]["Cfreezereason"]);
                    BOFreeze = dtStatus.Rows[0]["Cbackofficefreeze"] == DBNull.Value ? string.Empty : Convert.ToString(dtStatus.Rows[0]["Cbackofficefreeze"]);
                    BOReason = dtStatus.Rows[0]["Cbackofficefreezereason"] == DBNull.Value ? string.Empty : Convert.ToString(dtStatus.Rows[0]["Cbackofficefreezereason"]);
                    if (Freeze == "Y" || BOFreeze == "Y")
                    {
                        sFreeze = "Client is freezed ";
                        if (!string.IsNullOrWhiteSpace(Reason))
                            sFreeze += "for " + Reason;
                        else if (!string.IsNullOrWhiteSpace(BOReason))
                            sFreeze += "for " + BOReason;
                    }
                    else
                        return sFreeze;
                }
            }
            return sFreeze;
        }
        /// <summary>
        /// Returns the first cell of the first row as text. A null table, no rows or DBNull all
        /// give an empty string, which getAllSerialDetail treats as not stopped. objList is never
        /// used.
        /// </summary>
        public string getSerialIsStop(Model.Transactions.modClientCombinedInstructions vmodClientCombinedInstructions)
        {
            List<Model.Transactions.modClientInstruction> objList = new List<Model.Transactions.modClientInstruction>();
            DataTable dtSerialNoDetail;
            string result = string.Empty;
            var dalclientinst = new DataAccessLayer.Transactions.dalClientCombinedInstructions(CurModUser);
            dtSerialNoDetail = dalclientinst.getSerialIsStop(vmodClientCombinedInstructions);
            if (dtSerialNoDetail != null)
            {
                if (dtSerialNoDetail.Rows.Count > 0)
                {
                    result = dtSerialNoDetail.Rows[0][0] == DBNull.Value ? string.Empty : Convert.ToString(dtSerialNoDetail.Rows[0][0]);
                }
            }
            return result;
        }
        public Model.Transactions.modClientCombinedInstructions getSerialNoDetail(Model.Transactions.modClientCombinedInstructions vmodClientCombinedInstructions, out string vStatus)
        {
            List<Model.Transactions.modClientCombinedInstructions> _List = new List<Model.Transactions.modClientCombinedInstructions>();
            DataTable dtSerialNoDetail;
            var dalclientinst = new DataAccessLayer.Transactions.dalClientCombinedInstructions(CurModUser);
            dtSerialNoDetail = dalclientinst.getSerialnoDetail(vmodClientCombinedInstructions);
            var status = string.Empty;
            vStatus = string.Empty;
            if (dtSerialNoDetail.Rows.Count > 0)
            {
                // vStatus is taken from the first row's cstatus, trimmed and upper-cased, before
                // any rows are mapped.
                vStatus = Convert.ToString(dtSerialNoDetail.Rows[0]["cstatus"]).Trim().ToUpper();
                _List = (from DataRow dr in dtSerialNoDetail.Rows
                         select new Model.Transactions.modClientCombinedInstructions()
                         {
                             CSERIALNOPFX = vmodClientCombinedInstructions.CSERIALNOPFX,
                             CCLIENTBOID = dr.GetString("cclientboid"),
                             CCLIENTNAME = dr.GetString("cclientname"),
                             STATUSCODE = dr.GetString("statuscode"),
                             LDFINANCE = dr.GetDouble("ldbalance"),
                             DPFINANCE = dr.GetDouble("dpfinance"),
                             LASTTRAN = dr.GetNullableDateTime("lasttran"),
                             LASTBILL = dr.GetNullableDateTime("lastbill"),
                             CLIENTSTATUS = (status = clientCode(dr.GetString("ClientStatus"))[1]),
                             CLIENTSTATUSCODE = Convert.ToInt32(clientCode(dr.GetString("ClientStatus"))[0]),
                             RESULTMESSAGE = activeCheck(dr.GetString("ClientStatus"), dr.GetString("dormant")),
                             SLIPNO = vmodClientCombinedInstructions.SLIPNO,
                             FINANCIALBALANCELD = checkFinancialBalance(dr.GetDouble("ldbalance")),
                             FINANCIALBALANCEDP = checkFinancialBalance(dr.GetDouble("dpfinance")),
                             DORMANT = dr.GetString("dormant"),
                             CISFREEZE = CheckFreeze(dr.GetString("cclientboid"))
                         }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    // The log text is the method name, the list's type name and the row count,
                    // each on its own line.
                    string sText = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _List.GetType().FullName, _List.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText);

                }
                // _boid and the POA check use only the first row, even when the table has several.
                _boid = Convert.ToString(dtSerialNoDetail.Rows[0]["cclientboid"]);
                // A blank client name or the marker "E" in the name column leads to the POA
                // message.
                if (Convert.ToString(dtSerialNoDetail.Rows[0]["cclientname"]) == string.Empty || Convert.ToString(dtSerialNoDetail.Rows[0]["cclientname"]) == "E")
                    Model.ExceptionFormating.SendMessage("This client is given to POA");
            }
            else
                Model.ExceptionFormating.SendMessage("Slip No does not Exist in the Master");
            // Only the first mapped item is returned. ElementAt(0) raises
            // ArgumentOutOfRangeException if the list is empty.
            return _List.ElementAt(0);
        }
        /// <summary>
        /// Splits on every '-', keeping empty parts, so "01-A-B" gives three items and "01--" gives
        /// three with two empty. Callers read only indexes 0 and 1.
        /// </summary>
        public string[] clientCode(string str)
        {
            string[] words = null;
            char[] chararr = { '-' };
            words = str.Split(chararr);
            return words;
        }
        /// <summary>
        /// Code "05" sends the closed-account message and returns empty. Any other non-"01" code
        /// returns the status text plus a dormancy note: for example "02-X" with dormant "Y" gives
        /// "This Account Status is X\n This is Dormant Account.". Code "01" returns only the
        /// dormancy note, which is empty unless dormant is "Y" or "E".
        /// </summary>
        public string activeCheck(string str, string dormant)
        {
            string[] words = null;
            string dormantmsg = string.Empty;
            string errmsg = string.Empty;
            words = clientCode(str);

            if (words[0] != "01" && words[0] == "05")
            {
                Model.ExceptionFormating.SendMessage("This Account is Closed.");
            }
            else
            {
                if (dormant == "Y")
                    dormantmsg = "This is Dormant Account.";
                if (dormant == "E")
                    dormantmsg = "This is the first Transaction for this Account.";
                if (words[0] != "01")
                    errmsg = "This Account Status is " + words[1] + "\n " + dormantmsg;
                else
                    errmsg = dormantmsg;
            }

            return errmsg;
        }
        /// <summary>
        /// A positive amount gives "Dr", zero gives an empty string and a negative amount gives
        /// "Cr". NaN fails both comparisons and also gives "Cr".
        /// </summary>
        public string checkFinancialBalance(double amt)
        {
            string fianacestatus = string.Empty;
            if (amt > 0)
            {
                fianacestatus = "Dr";
            }
            else if (amt == 0)
            {
                fianacestatus = "";
            }
            else
            {
                fianacestatus = "Cr";
            }
            return fianacestatus;
        }
        /// <summary>
        /// Splits on every '~' and keeps empty parts, so "a~~b" gives three items, the middle one
        /// empty.
        /// </summary>
        public string[] finalInstandTotalqty(string str)
        {
            string[] words = null;
            char[] chararr = { '~' };
            words = str.Split(chararr);
            return words;
        }
        public List<Model.Transactions.modClientCombinedOnMarket> getOnMarket(Model.Transactions.modClientCombinedInstructions vmodClientCombined)
        {
            List<Model.Transactions.modClientCombinedOnMarket> _List = new List<Model.Transactions.modClientCombinedOnMarket>();
            // The table is fetched from the data layer, and each row becomes one on-market item.
            var dt = getOnMarketTable(vmodClientCombined);
            if (dt.Rows.Count > 0)
            {
                _List = (from DataRow dr in dt.Rows
                         select new Model.Transactions.modClientCombinedOnMarket()
                         {
                             NSERIALNO = dr.GetInt32("Nserialno"),
                             CCLIENTBOID = dr.GetString("Cclientboid"),
                             CMARKETCODE = dr.GetString("Cmarketcode"),
                             CMARKETTYPEDESC = dr.GetString("Cmarkettypedesc"),
                             CSETTLEMENTNO = dr.GetString("Csettlementno"),
                             DDATEOFISSUE = dr.GetDateTime("Ddateofissue"),
                             DEXECUTIONDATE = dr.GetDateTime("Dexecutiondate"),
                             CISINCODE = dr.GetString("Cisincode"),
                             CCOMPANYNAME = dr.GetString("Ccompanyname"),
                             NQUANTITY = dr.GetString("Nquantity"),
                             NTRANSACTION = dr.GetDouble("Ntransaction"),
                             COTHERDPID = dr.GetString("Cotherdpid"),
                             CBPNAME = dr.GetString("Cbpname"),
                             CCCID = dr.GetString("Cccid"),
                             CMarketType = dr.GetString("market"),
                             NINSTRUCTIONMODE = dr.GetDouble("NINSTRUCTIONMODE"),
                             ENTRYDATE = dr.GetNullableDateTime("EntryDate"),
                             modbuyersdetailsOn = FillBuyer(new[] { dr })
                         }).ToList();
                // The shared state comes from the first row only. Convert.ToInt32 and
                // Convert.ToDateTime raise InvalidCastException on a DBNull cell, while
                // Convert.ToString turns DBNull into an empty string.
                _instructionid = Convert.ToInt32(dt.Rows[0]["NINSTRUCTIONMODE"]);
                executiondate = Convert.ToDateTime(dt.Rows[0]["Dexecutiondate"]);
                issuedate = Convert.ToDateTime(dt.Rows[0]["Ddateofissue"]);
                NONTRANSFERREASONCODE = Convert.ToInt32(dt.Rows[0]["Ntransferreasoncode"]);
                CONTRANSFERREASON = Convert.ToString(dt.Rows[0]["Ctransferreason"]);
                NONCONSIDERATION = Convert.ToInt32(dt.Rows[0]["nconsideration"]);
                // When the user logged in from a branch, the method name, list type and row count
                // are written to the branch hit log.
                if (CurModUser.IsBranchLogin)
                {
                    string sText = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _List.GetType().FullName, _List.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText);

                }
            }
            return _List;
        }
        /// <summary>
        /// The empty table created first is replaced by whatever the data layer returns for this
        /// instruction.
        /// </summary>
        public DataTable getOnMarketTable(Model.Transactions.modClientCombinedInstructions vmodClientCombined)
        {
            DataTable dtOnMarket = new DataTable();
            var dalclientinst = new DataAccessLayer.Transactions.dalClientCombinedInstructions(CurModUser);
            dtOnMarket = dalclientinst.getOnMarket(vmodClientCombined);
            return dtOnMarket;
        }
        public List<Model.Transactions.modClientCombinedOffMarket> getOffMarket(Model.Transactions.modClientCombinedInstructions vmodClientCombined)
        {
            List<Model.Transactions.modClientCombinedOffMarket> _List = new List<Model.Transactions.modClientCombinedOffMarket>();
            DataTable dtOffMarket = getOffMarketTable(vmodClientCombined);
            if (dtOffMarket.Rows.Count > 0)
            {
                // Each off-market row carries its own payment details and 64-bit consideration,
                // and its cnt field holds that row's transfer reason code.
                _List = (from DataRow dr in dtOffMarket.Rows
                         select new Model.Transactions.modClientCombinedOffMarket()
                         {
                             NSERIALNO = dr.GetInt32("Nserialno"),
                             CCLIENTBOID = dr.GetString("Cclientboid"),
                             DDATEOFISSUE = dr.GetDateTime("Ddateofissue"),
                             DEXECUTIONDATE = dr.GetDateTime("Dexecutiondate"),
                             CISINCODE = dr.GetString("Cisincode"),
                             CCOMPANYNAME = dr.GetString("Ccompanyname"),
                             NQUANTITY = dr.GetString("Nquantity"),
                             NTRANSACTION = dr.GetDouble("Ntransaction"),
                             COTHERDPID = dr.GetString("Cotherdpid"),
                             CBPNAME = dr.GetString("Cbpname"),
                             COTHERCLIENTBOID = dr.GetString("Cotherclientboid"),
                             ENTRYDATE = dr.GetNullableDateTime("EntryDate"),
                             OFFCONSIDARATIONAMOUNT = dr.GetInt64("nconsideration"),

                             CBUYERSBANKACCOUNTNUMBER = dr.GetString("CBUYERSBANKACCOUNTNUMBER"),
                             CBUYERSBANKNAME = dr.GetString("CBUYERSBANKNAME"),
                             CBUYERSNAMES = dr.GetString("CBUYERSNAMES"),
                             DPAYMENTINSTRUMENTDATE = dr.GetNullableDateTime("DPAYMENTINSTRUMENTDATE"),
                             NMODEOFPAYMENT = dr.GetInt32("NMODEOFPAYMENT"),
                             CPAYMENTTRANSACTIONREFNO = dr.GetString("CPAYMENTTRANSACTIONREFNO"),
                             cnt = dr.GetInt32("Ntransferreasoncode"),
                         }).ToList();

                // Runs after getOnMarket, so when both parts have rows the mode and dates from
                // this first off-market row replace the on-market ones. The on-market reason and
                // consideration fields are left untouched.
                _instructionid = Convert.ToInt32(dtOffMarket.Rows[0]["NINSTRUCTIONMODE"]);
                executiondate = Convert.ToDateTime(dtOffMarket.Rows[0]["Dexecutiondate"]);
                issuedate = Convert.ToDateTime(dtOffMarket.Rows[0]["Ddateofissue"]);
                NOFFTRANSFERREASONCODE = Convert.ToInt32(dtOffMarket.Rows[0]["Ntransferreasoncode"]);
                COFFTRANSFERREASON = Convert.ToString(dtOffMarket.Rows[0]["Ctransferreason"]);

                NOFFCONSIDERATION = Convert.ToInt32(dtOffMarket.Rows[0]["nconsideration"]);
                if (CurModUser.IsBranchLogin)
                {
                    string sText = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _List.GetType().FullName, _List.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText);

                }
            }
            return _List;
        }
        public DataTable getOffMarketTable(Model.Transactions.modClientCombinedInstructions vmodClientCombined)
        {
            // The empty table created first is replaced by the data layer's off-market result.
            DataTable dtOffMarket = new DataTable();
            var dalclientinst = new DataAccessLayer.Transactions.dalClientCombinedInstructions(CurModUser);
            dtOffMarket = dalclientinst.getOffMarket(vmodClientCombined);
            return dtOffMarket;
        }

        public List<Model.Transactions.modClientInterDepository> getInterDepository(Model.Transactions.modClientCombinedInstructions vmodClientCombinedInstructions)
        {
            List<Model.Transactions.modClientInterDepository> _List = new List<Model.Transactions.modClientInterDepository>();
            DataTable dtInterDep;
            var status = string.Empty;

            dtInterDep = getInterDepositoryTable(vmodClientCombinedInstructions);
            // The inter-depository part is the last one getAllSerialDetail loads, so its writes to
            // the shared fields are the ones that remain.
            if (dtInterDep.Rows.Count > 0)
            {
                _List = (from DataRow dr in dtInterDep.Rows
                         select new Model.Transactions.modClientInterDepository()
                         {
                             CMARKETCODE = dr.GetString("Cmarketcode"),
                             SETTELMENTNO = dr.GetString("Csettlementno"),
                             CISINCODE = dr.GetString("Cisincode"),
                             CCOMPANYNAME = dr.GetString("Ccompanyname"),
                             QUANTITY = dr.GetString("Nquantity"),
                             CINSTRUCTIONREFERENCENO = dr.GetString("Cinstructionreferenceno"),
                             CMARKETTYPEDESC = dr.GetString("Cmarkettypedesc"),
                             NTRANSACTION = (long)dr.GetInt32("Ntransaction"),
                             CLIENTID = dr.GetString("Ctargetclientid"),
                             NINSTRUCTIONMODE = dr.GetDouble("Ninstructionmode"),
                             CINSTMODEDESCRIPTION = dr.GetString("Cinstmodedescription"),
                             CSTATUSFLAG = dr.GetString("Cstatusflag"),
                             ENTRYDATE = dr.GetNullableDateTime("EntryDate"),
                             COTHERSETTLEMENT = dr.GetString("Cothersettlement"),
                             CCCID = dr.GetString("cccid"),
                             MARKETTYPE = dr.GetString("market"),
                             ISSUEDATE = dr.GetNullableDateTime("ddateofissue"),
                             DEXECUTIONDATE = dr.GetDateTime("Dexecutiondate"),
                             CONSIDARATIONAMOUNT = (double)(dr.GetInt64("nconsideration")),
                             CBUYERSBANKACCOUNTNUMBER = dr.GetString("CBUYERSBANKACCOUNTNUMBER"),
                             CBUYERSBANKNAME = dr.GetString("CBUYERSBANKNAME"),
                             CBUYERSNAMES = dr.GetString("CBUYERSNAMES"),
                             DPAYMENTINSTRUMENTDATE = dr.GetNullableDateTime("DPAYMENTINSTRUMENTDATE"),
                             NMODEOFPAYMENT = dr.GetInt32("NMODEOFPAYMENT"),
                             CPAYMENTTRANSACTIONREFNO = dr.GetString("CPAYMENTTRANSACTIONREFNO"),
                             cnt = dr.GetInt32("Ntransferreasoncode"),
                         }).ToList();


                if (CurModUser.IsBranchLogin)
                {
                    string sText = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _List.GetType().FullName, _List.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText);

                }
                // The dates, mode, reason and consideration are taken from the first row, with the
                // same DBNull and overflow behaviour as in the other loaders.
                issuedate = Convert.ToDateTime(dtInterDep.Rows[0]["Ddateofissue"]);
                executiondate = Convert.ToDateTime(dtInterDep.Rows[0]["Dexecutiondate"]);
                _instructionid = Convert.ToInt32(dtInterDep.Rows[0]["Ninstructionmode"]);
                NIDTRANSFERREASONCODE = Convert.ToInt32(dtInterDep.Rows[0]["Ntransferreasoncode"]);
                CIDTRANSFERREASON = Convert.ToString(dtInterDep.Rows[0]["Ctransferreason"]);
                NIDCONSIDERATION = Convert.ToInt32(dtInterDep.Rows[0]["nconsideration"]);
                // Only the first row's status flag is checked, for any action: any value other
                // than "A" leads to the exported/verified message.
                if (Convert.ToString(dtInterDep.Rows[0]["Cstatusflag"]) != "A")
                {
                    Model.ExceptionFormating.SendMessage("Slip No is Already Exported/Verified.Cannot Edit");
                }
            }
            else if (vmodClientCombinedInstructions.CACTION != "U")
            {
                // When there are no inter-depository rows, the shared dates become today and the
                // mode becomes 0. An update keeps the values the on-market or off-market part set,
                // as getAllSerialDetail refuses an update with no rows in any part.
                issuedate = DateTime.Today;
                executiondate = DateTime.Today;
                _instructionid = 0;
            }
            return _List;
        }

        /// <summary>
        /// For a null or empty array it returns an empty modBuyersDetails. Otherwise the rows are
        /// copied into a new table with the same schema and the first mapped item is returned.
        /// Unlike the off-market and inter-depository mappings, the payment instrument date is read
        /// here with the non-nullable getter.
        /// </summary>
        private Model.Transactions.modBuyersDetails FillBuyer(DataRow[] datarows)
        {
            Model.Transactions.modBuyersDetails obj_modbuyersdetails = new Model.Transactions.modBuyersDetails();
            if (datarows != null && datarows.Length > 0)
            {
                DataTable dttemp = datarows.CopyToDataTable();

                obj_modbuyersdetails = (from DataRow dr in dttemp.Rows
                                        select new Model.Transactions.modBuyersDetails()
                                        {
                                            CBUYERSBANKACCOUNTNUMBER = dr.GetString("CBUYERSBANKACCOUNTNUMBER"),
                                            CBUYERSBANKNAME = dr.GetString("CBUYERSBANKNAME"),
                                            CBUYERSNAMES = dr.GetString("CBUYERSNAMES"),
                                            DPAYMENTINSTRUMENTDATE = dr.GetDateTime("DPAYMENTINSTRUMENTDATE"),
                                            NMODEOFPAYMENT = dr.GetInt32("NMODEOFPAYMENT"),
                                            CPAYMENTTRANSACTIONREFNO = dr.GetString("CPAYMENTTRANSACTIONREFNO")
                                        }).AsParallel().First();
            }

            return obj_modbuyersdetails;
        }

        public DataTable getInterDepositoryTable(Model.Transactions.modClientCombinedInstructions vmodClientCombined)
        {
            // Despite the variable name, this holds the data layer's inter-depository table for
            // the instruction.
            DataTable dtOffMarket = new DataTable();
            var dalclientinst = new DataAccessLayer.Transactions.dalClientCombinedInstructions(CurModUser);
            dtOffMarket = dalclientinst.getInterDepository(vmodClientCombined);
            return dtOffMarket;
        }
        /// <summary>
        /// The flag is passed straight to the data layer. Each row becomes a market type item whose
        /// CMarketType comes from finalMarketCode, and the list is serialized even when it is
        /// empty.
        /// </summary>
        public Model.Settings.modZipClass getMarketType(bool vinterdepository)
        {
            DataTable dt;
            List<Model.Transactions.modInterDepositoryInstructionsMarketType> _List = new List<Model.Transactions.modInterDepositoryInstructionsMarketType>();
            var dalclientinst = new DataAccessLayer.Transactions.dalClientCombinedInstructions(CurModUser);
            dt = dalclientinst.getMarketType(vinterdepository);
            if (dt.Rows.Count > 0)
            {

                _List = (from DataRow dr in dt.Rows
                         select new Model.Transactions.modInterDepositoryInstructionsMarketType()
                         {
                             Cccid = dr.GetString("Cccid"),
                             Cmarketcode = dr.GetString("Cmarketcode"),
                             Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                             CMarketType = dr.GetString("finalMarketCode")
                         }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    string sText = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _List.GetType().FullName, _List.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText);


                }
            }

            return Serialization.Server.Serialize(_List);
        }
        /// <summary>
        /// Returns the first cell of the first row as text. It is empty when there are no rows, and
        /// Convert.ToString also turns DBNull into an empty string.
        /// </summary>
        public string getSettlement(string MarketCode, string cccid, DateTime executionDate)
        {
            DataTable dt;
            string sSettlementNo = string.Empty;
            var dalclientinst = new DataAccessLayer.Transactions.dalClientCombinedInstructions(CurModUser);
            dt = dalclientinst.getsettlement(MarketCode, cccid, executionDate);
            if (dt.Rows.Count > 0)
            {
                sSettlementNo = Convert.ToString(dt.Rows[0][0]);
            }
            return sSettlementNo;
        }
        /// <summary>
        /// The data layer returns a single string checked with HasError. When no error is found,
        /// the scanned image is stored under the firm number, slip number, "LN", the numeric
        /// Combined mode and the serial prefix. The returned text drops the first two characters,
        /// so a string shorter than two characters raises ArgumentOutOfRangeException.
        /// </summary>
        public string saveClientCombinedInstruction(Model.Transactions.modClientCombinedInstructions vmodClientCombined)
        {

            var dalclientinst = new DataAccessLayer.Transactions.dalClientCombinedInstructions(CurModUser);
            var obj_dalPayInInstruction = new DataAccessLayer.Transactions.dalPayInInstruction(CurModUser);
            string slipno = dalclientinst.saveClientCombinedInstruction(vmodClientCombined);
            if (Model.ExceptionFormating.HasError(slipno)) Model.ExceptionFormating.SendException(slipno);
            else obj_dalPayInInstruction.InsertUpdateScannedImage(CurModUser.FirmNumber, vmodClientCombined.SLIPNO, "LN",
                Convert.ToString((int)Model.Enumerations.enmInstructionMode.Combined), vmodClientCombined.ScannedImage, vmodClientCombined.CSERIALNOPFX);

            return slipno.Substring(2);
        }
    }
}
