/*
 * Gathers pending instructions of many kinds into one verification list, and saves the verify and
 * reject choices made on that list. getVerifyDetails maps each requested instruction type to a
 * loader and runs the loaders as parallel tasks, each filling its own slot in a shared concurrent
 * dictionary. Once all loaders have finished, it flattens every returned table into
 * modAllVerifyInstruction rows by probing which columns that table has. The flattened list is
 * wrapped in a ListContainer and returned zipped and serialized. SaveAllDetails takes a container
 * sent back, pulls out the instruction types and the verify and reject lists, and hands them to
 * the data layer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace BusinessLogicLayer.Transactions
{

    /// <summary>
    /// Holds the current user and passes it to every data-access object it creates, so the user set
    /// by the constructor is in force for both public methods.
    /// </summary>
    public class bllAllVerifyInstruction
    {
        /// <summary>
        /// Backing store for CurModUser. getVerifyDetails also reads its IsBranchLogin and
        /// LoginName, not only when building data-access objects.
        /// </summary>
        private Model.User.modUsers _CurrModUser;
        public Model.User.modUsers CurModUser
        {
            get { return _CurrModUser; }
            set { _CurrModUser = value; }
        }

        /// <summary>
        /// Stores the given user as is; no check is made here, and the user is first used when
        /// getVerifyDetails or SaveAllDetails runs.
        /// </summary>
        public bllAllVerifyInstruction(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Returns the zipped, serialized ListContainer holding one combined list for the requested
        /// types, or an empty container when no row was mapped. CurrDPID reaches only the
        /// pledge-list loaders; the other loaders do not use it. Load failures are caught and
        /// reported, so the caller can get a partial list instead of an exception.
        /// </summary>
        public Model.Settings.modZipClass getVerifyDetails(List<Model.Settings.InstructionType> mInstructionType, string CurrDPID)
        {

            // _objList is what gets zipped; it receives _objAllList only when at least one row was
            // mapped.
            Model.ListContainer _objList = new Model.ListContainer();
            List<Model.Transactions.modAllVerifyInstruction> _objAllList = new List<Model.Transactions.modAllVerifyInstruction>();
            // Collects every started loader task so that all of them can be awaited together.
            List<Task> _objTaskList = new List<Task>();

            // These four data-access objects are built once and shared by all loader tasks that
            // run at the same time.
            DataAccessLayer.dalVerifyInstruction _dalVerifyInstruction = new DataAccessLayer.dalVerifyInstruction(CurModUser);
            DataAccessLayer.Transactions.dalPledgeVerify _dalPledge = new DataAccessLayer.Transactions.dalPledgeVerify(CurModUser);
            // Each loader writes its table under its own instruction type. A concurrent dictionary
            // is used because the loaders finish on different threads. The update delegate keeps
            // the newest table, so a type requested twice runs its loader twice, and the later
            // finisher wins.
            System.Collections.Concurrent.ConcurrentDictionary<Model.Settings.InstructionType, System.Data.DataTable> _dtArray = new System.Collections.Concurrent.ConcurrentDictionary<Model.Settings.InstructionType, System.Data.DataTable>();
            DataAccessLayer.Transactions.Demat.dalDematVerifyUnverifyReject mdalDematVerifyUnverifyReject = new DataAccessLayer.Transactions.Demat.dalDematVerifyUnverifyReject(CurModUser);
            DataAccessLayer.Transactions.Remat.dalRematVerifyUnverifyReject mdalRematVerifyUnverifyReject = new DataAccessLayer.Transactions.Remat.dalRematVerifyUnverifyReject(CurModUser);

            // Each of these is a deferred call that does nothing until it is started as a task
            // below. This group calls GetVerifyInstruction with IsAllVerify set and a second
            // argument of 0, one loader per instruction type.
            Action loadSafeKeepingIn = () => { _dtArray.AddOrUpdate(Model.Settings.InstructionType.SafeKeeping_In, _dalVerifyInstruction.GetVerifyInstruction(new Model.Transactions.modVerifyInstruction() { InstructionType = Model.Settings.InstructionType.SafeKeeping_In, IsAllVerify = true }, 0), (sender, result) => { return result; }); };
            Action loadSafeKeepingOut = () => { _dtArray.AddOrUpdate(Model.Settings.InstructionType.SafeKeeping_Out, _dalVerifyInstruction.GetVerifyInstruction(new Model.Transactions.modVerifyInstruction() { InstructionType = Model.Settings.InstructionType.SafeKeeping_Out, IsAllVerify = true }, 0), (sender, result) => { return result; }); };
            Action loadTransfer = () => { _dtArray.AddOrUpdate(Model.Settings.InstructionType.Transfer, _dalVerifyInstruction.GetVerifyInstruction(new Model.Transactions.modVerifyInstruction() { InstructionType = Model.Settings.InstructionType.Transfer, IsAllVerify = true }, 0), (sender, result) => { return result; }); };
            Action loadPledgeDemat = () => { _dtArray.AddOrUpdate(Model.Settings.InstructionType.Pledge_Demat, _dalVerifyInstruction.GetVerifyInstruction(new Model.Transactions.modVerifyInstruction() { InstructionType = Model.Settings.InstructionType.Pledge_Demat, IsAllVerify = true }, 0), (sender, result) => { return result; }); };
            Action loadPledgeRemat = () => { _dtArray.AddOrUpdate(Model.Settings.InstructionType.Pledge_Remat, _dalVerifyInstruction.GetVerifyInstruction(new Model.Transactions.modVerifyInstruction() { InstructionType = Model.Settings.InstructionType.Pledge_Remat, IsAllVerify = true }, 0), (sender, result) => { return result; }); };
            Action loadCloseOutIn = () => { _dtArray.AddOrUpdate(Model.Settings.InstructionType.Close_Out_In, _dalVerifyInstruction.GetVerifyInstruction(new Model.Transactions.modVerifyInstruction() { InstructionType = Model.Settings.InstructionType.Close_Out_In, IsAllVerify = true }, 0), (sender, result) => { return result; }); };
            Action loadAuction = () => { _dtArray.AddOrUpdate(Model.Settings.InstructionType.Auction, _dalVerifyInstruction.GetVerifyInstruction(new Model.Transactions.modVerifyInstruction() { InstructionType = Model.Settings.InstructionType.Auction, IsAllVerify = true }, 0), (sender, result) => { return result; }); };
            Action loadAuctionSuccess = () => { _dtArray.AddOrUpdate(Model.Settings.InstructionType.Auction_Success, _dalVerifyInstruction.GetVerifyInstruction(new Model.Transactions.modVerifyInstruction() { InstructionType = Model.Settings.InstructionType.Auction_Success, IsAllVerify = true }, 0), (sender, result) => { return result; }); };
            // These loaders read pledge lists by a fixed code string, with no date and a default
            // Pledge value, filtered by CurrDPID. Only the code string differs from one
            // instruction type to the next.
            Action loadAuctionWithdrawal = () => { _dtArray.AddOrUpdate(Model.Settings.InstructionType.Auction_Withdrawal, _dalPledge.getPledgeList("908", default(DateTime?), default(Model.Settings.Pledge), CurrDPID), (sender, result) => { return result; }); };
            Action loadConversion = () => { _dtArray.AddOrUpdate(Model.Settings.InstructionType.Conversion, _dalPledge.getPledgeList("916", default(DateTime?), default(Model.Settings.Pledge), CurrDPID), (sender, result) => { return result; }); };
            Action loadRePledge = () => { _dtArray.AddOrUpdate(Model.Settings.InstructionType.RePledge, _dalPledge.getPledgeList("911", default(DateTime?), default(Model.Settings.Pledge), CurrDPID), (sender, result) => { return result; }); };
            Action loadCpfMfEtf = () => { _dtArray.AddOrUpdate(Model.Settings.InstructionType.CPF_MF_ETF, _dalPledge.getPledgeList("919", default(DateTime?), default(Model.Settings.Pledge), CurrDPID), (sender, result) => { return result; }); };
            Action loadRematInstruction = () => { _dtArray.AddOrUpdate(Model.Settings.InstructionType.RematInstruction, _dalPledge.getPledgeList("910", default(DateTime?), default(Model.Settings.Pledge), CurrDPID), (sender, result) => { return result; }); };
            Action loadOffMarketTransfer = () => { _dtArray.AddOrUpdate(Model.Settings.InstructionType.OffMarket_Transfer, _dalPledge.getPledgeList("917", default(DateTime?), default(Model.Settings.Pledge), CurrDPID), (sender, result) => { return result; }); };
            // LockIn reads demat approval details with status "A" and the LockIn form type. Its
            // rows later get NFILETYPE set to 901, whatever their columns hold.
            Action loadLockIn = () => { _dtArray.AddOrUpdate(Model.Settings.InstructionType.LockIn, mdalDematVerifyUnverifyReject.getDematApprovalDetails("A", default(DateTime?), Model.Settings.FormType.LockIn), (sender, result) => { return result; }); };
            // Both loan loaders read remat approval details with status "A" and differ only in
            // form type.
            Action loadLoanOfferInitiate = () => { _dtArray.AddOrUpdate(Model.Settings.InstructionType.LoanOfferInitiate, mdalRematVerifyUnverifyReject.getRematApprovalDetails("A", default(DateTime?), Model.Settings.FormType.LoanOfferInitiate), (sender, result) => { return result; }); };
            Action loadLoanRequestInitiate = () => { _dtArray.AddOrUpdate(Model.Settings.InstructionType.LoanRequestInitiate, mdalRematVerifyUnverifyReject.getRematApprovalDetails("A", default(DateTime?), Model.Settings.FormType.LoanRequestInitiate), (sender, result) => { return result; }); };

            try
            {
                // Only the types tested in this chain start a loader. Any other value, including
                // SafeKeeping_In or SafeKeeping_Out passed directly, is skipped without notice. An
                // empty list starts no tasks, so WaitAll returns at once and the result is an
                // empty container.
                foreach (Model.Settings.InstructionType _mInstructionType in mInstructionType)
                {
                    // SafeKeeping has no loader of its own. It fans out into an In task and an Out
                    // task, and the rows from both are labeled SafeKeeping again in
                    // CURRINSTRUCTIONTYPE during mapping.
                    if (_mInstructionType == Model.Settings.InstructionType.SafeKeeping)
                    {
                        _objTaskList.Add(Task.Factory.StartNew(loadSafeKeepingIn));
                        _objTaskList.Add(Task.Factory.StartNew(loadSafeKeepingOut));
                    }

                    else if (_mInstructionType == Model.Settings.InstructionType.Transfer)
                        _objTaskList.Add(Task.Factory.StartNew(loadTransfer));

                    else if (_mInstructionType == Model.Settings.InstructionType.Pledge_Demat)
                        _objTaskList.Add(Task.Factory.StartNew(loadPledgeDemat));

                    else if (_mInstructionType == Model.Settings.InstructionType.Pledge_Remat)
                        _objTaskList.Add(Task.Factory.StartNew(loadPledgeRemat));

                    else if (_mInstructionType == Model.Settings.InstructionType.Close_Out_In)
                        _objTaskList.Add(Task.Factory.StartNew(loadCloseOutIn));

                    else if (_mInstructionType == Model.Settings.InstructionType.Auction)
                        _objTaskList.Add(Task.Factory.StartNew(loadAuction));

                    else if (_mInstructionType == Model.Settings.InstructionType.Auction_Success)
                        _objTaskList.Add(Task.Factory.StartNew(loadAuctionSuccess));

                    else if (_mInstructionType == Model.Settings.InstructionType.Auction_Withdrawal)
                        _objTaskList.Add(Task.Factory.StartNew(loadAuctionWithdrawal));

                    else if (_mInstructionType == Model.Settings.InstructionType.Conversion)
                        _objTaskList.Add(Task.Factory.StartNew(loadConversion));

                    else if (_mInstructionType == Model.Settings.InstructionType.RePledge)
                        _objTaskList.Add(Task.Factory.StartNew(loadRePledge));

                    else if (_mInstructionType == Model.Settings.InstructionType.CPF_MF_ETF)
                        _objTaskList.Add(Task.Factory.StartNew(loadCpfMfEtf));

                    else if (_mInstructionType == Model.Settings.InstructionType.RematInstruction)
                        _objTaskList.Add(Task.Factory.StartNew(loadRematInstruction));

                    else if (_mInstructionType == Model.Settings.InstructionType.OffMarket_Transfer)
                        _objTaskList.Add(Task.Factory.StartNew(loadOffMarketTransfer));

                    else if (_mInstructionType == Model.Settings.InstructionType.LockIn)
                        _objTaskList.Add(Task.Factory.StartNew(loadLockIn));

                    else if (_mInstructionType == Model.Settings.InstructionType.LoanOfferInitiate)
                        _objTaskList.Add(Task.Factory.StartNew(loadLoanOfferInitiate));

                    else if (_mInstructionType == Model.Settings.InstructionType.LoanRequestInitiate)
                        _objTaskList.Add(Task.Factory.StartNew(loadLoanRequestInitiate));

                }
                // Blocks until every started loader has ended. If any loader threw, WaitAll raises
                // an AggregateException only after all tasks are done, and the tables from the
                // loaders that succeeded remain in _dtArray.
                Task.WaitAll(_objTaskList.ToArray());
            }
            catch (Exception ex)
            {
                // The failure text is passed to SendException. If that returns, mapping continues
                // with whatever tables were stored, so a failed type simply adds no rows.
                Model.ExceptionFormating.SendException(ex.ToString());
            }

            DataAccessLayer.Transactions.dalClientInstruction _dalClientInstruction = new DataAccessLayer.Transactions.dalClientInstruction(CurModUser);
            // The mode-of-payment lookup table is read once here and passed to ModeOfpayment for
            // every mapped row, so there is no query per row.
            System.Data.DataTable dPay = _dalClientInstruction.getModeOfPayment();

            // Null fallback for NCONSIDERATION, so rows whose table lacks that column carry no
            // consideration value rather than zero.
            double? minvalue = default(double?);
            // The enumeration order of a ConcurrentDictionary is not defined. The combined list is
            // grouped by instruction type, but the groups need not follow the order of
            // mInstructionType.
            foreach (var item in _dtArray)
            {
                // Null or empty tables add nothing, so a type whose query returned no rows does
                // not appear in the list. Flag columns become display values: CREVERIFY Y gives
                // Yes and any other value No, Cmutualfundindicator M gives Y and
                // Callunitsindicator A gives Y (each other value gives N), and CDORMANT Y gives a
                // dormant-client note that begins with a space.
                if (item.Value != null && item.Value.Rows.Count > 0)
                {
                    // Each row is mapped by probing which columns its table has, because the
                    // loaders' tables need not share columns. Where several source columns feed
                    // one field, the first present one wins: NSERIALNO takes NSERIALNO, then
                    // CDRFNUMBER, then CRRFNUMBER, else empty. Missing columns mostly give empty
                    // strings, Model.DefaultValue.Date, 0, null or long.MinValue. DPCMNAME Error
                    // becomes empty, CMAKER is upper-cased, and a non-blank company name ABC
                    // becomes (ABC). NMARKETVALUE is quantity times Nmarketrate, so 100 at 12.5
                    // gives 1250, and a missing column gives 0.
                    _objAllList.AddRange(item.Value.Rows.Cast<DataRow>().Select(dr => new Model.Transactions.modAllVerifyInstruction()
                    {
                        CURRINSTRUCTIONTYPE = (item.Key == Model.Settings.InstructionType.SafeKeeping_Out || item.Key == Model.Settings.InstructionType.SafeKeeping_In) ? Model.Settings.InstructionType.SafeKeeping : item.Key,
                        NFILETYPE = item.Key == Model.Settings.InstructionType.LockIn ? 901 : item.Value.Columns.Contains("nfiletype") ? dr.GetInt32("nfiletype") : 0,
                        NSERIALNO = item.Value.Columns.Contains("NSERIALNO") ? dr.GetString("NSERIALNO") :
                                    item.Value.Columns.Contains("CDRFNUMBER") ? dr.GetString("CDRFNUMBER") :
                                    item.Value.Columns.Contains("CRRFNUMBER") ? dr.GetString("CRRFNUMBER") : string.Empty,

                        CCLIENTBOID = item.Value.Columns.Contains("CCLIENTBOID") ? dr.GetString("CCLIENTBOID") :
                                    item.Value.Columns.Contains("CPOOLACCOUNTNO") ? dr.GetString("CPOOLACCOUNTNO") :
                                    item.Value.Columns.Contains("CPLEDGORBOID") ? dr.GetString("CPLEDGORBOID") : string.Empty,
                        CCLIENTNAME = item.Value.Columns.Contains("CCLIENTNAME") ? dr.GetString("CCLIENTNAME") :
                                    item.Value.Columns.Contains("CLIENTNAME") ? dr.GetString("CLIENTNAME") : string.Empty,

                        DEXECUTIONDATE = item.Value.Columns.Contains("DEXECUTIONDATE") ? dr.GetDateTime("DEXECUTIONDATE") :
                                        item.Value.Columns.Contains("DENTRYDATE") ? dr.GetDateTime("DENTRYDATE") :
                                        item.Value.Columns.Contains("DDATEOFPLEDGE") ? dr.GetDateTime("DDATEOFPLEDGE") : Model.DefaultValue.Date,

                        CISINCODE = item.Value.Columns.Contains("CISINCODE") ? dr.GetString("CISINCODE") : string.Empty,

                        CCOMPANYNAME = item.Value.Columns.Contains("CCOMPANYNAME") ? string.IsNullOrWhiteSpace(dr.GetString("CCOMPANYNAME")) ? dr.GetString("CCOMPANYNAME") : string.Format("({0})", dr.GetString("CCOMPANYNAME"))
                                        : item.Value.Columns.Contains("ISINNAME") ? string.IsNullOrWhiteSpace(dr.GetString("ISINNAME")) ? dr.GetString("ISINNAME") : string.Format("({0})", dr.GetString("ISINNAME"))
                                        : string.Empty,
                        NQUANTITY = item.Value.Columns.Contains("NQUANTITY") ? dr.GetString("NQUANTITY") : string.Empty,
                        CMARKETTYPEDESC = item.Value.Columns.Contains("CMARKETTYPEDESC") ? dr.GetString("CMARKETTYPEDESC") :
                                        item.Value.Columns.Contains("CFROMMARKETCODE") ? dr.GetString("CFROMMARKETCODE") : string.Empty,

                        CSETTLEMENTNO = item.Value.Columns.Contains("CSETTLEMENTNO") ? dr.GetString("CSETTLEMENTNO") :
                                        item.Value.Columns.Contains("CFROMSETTLEMENTNO") ? dr.GetString("CFROMSETTLEMENTNO") : string.Empty,

                        CMAKER = item.Value.Columns.Contains("CMAKER") ? dr.GetString("CMAKER").ToUpper() : string.Empty,
                        NTRANSACTION = item.Value.Columns.Contains("NTRANSACTION") ? dr.GetString("NTRANSACTION") : string.Empty,
                        NSUBTRANSACTION = item.Value.Columns.Contains("NSUBTRANSACTION") ? dr.GetString("NSUBTRANSACTION") : string.Empty,
                        CCHECKER = item.Value.Columns.Contains("CCHECKER") ? dr.GetString("CCHECKER") : string.Empty,
                        LEDGERBAL = item.Value.Columns.Contains("LEDGERBAL") ? dr.GetString("LEDGERBAL") : string.Empty,
                        CREVERIFY = item.Value.Columns.Contains("CREVERIFY") ? dr.GetString("CREVERIFY") == "Y" ? "Yes" : "No" : string.Empty,
                        DPCMNAME = item.Value.Columns.Contains("DPCMNAME") ? dr.GetString("DPCMNAME") == "Error" ? string.Empty : dr.GetString("DPCMNAME") : string.Empty,
                        NCONSIDERATION = item.Value.Columns.Contains("NCONSIDERATION") ? dr.GetDouble("NCONSIDERATION") : minvalue,
                        COTHERDPID = item.Value.Columns.Contains("COTHERDPID") ? dr.GetString("COTHERDPID") : string.Empty,
                        COTHERCLIENTBOID = item.Value.Columns.Contains("COTHERCLIENTBOID") ? dr.GetString("COTHERCLIENTBOID") : string.Empty,
                        CSLIPBOOKTAG = item.Value.Columns.Contains("CSLIPBOOKTAG") ? dr.GetString("CSLIPBOOKTAG") : string.Empty,
                        CTRANSFERREASON = item.Value.Columns.Contains("CTRANSFERREASON") ? dr.GetString("CTRANSFERREASON") : string.Empty,
                        DENTRYDATE = item.Value.Columns.Contains("DENTRYDATE") ? dr.GetDateTime("DENTRYDATE") : Model.DefaultValue.Date,

                        CTOMARKETCODE = item.Value.Columns.Contains("CTOMARKETCODE") ? dr.GetString("CTOMARKETCODE") :
                                        item.Value.Columns.Contains("CTARGETCLIENTID") ? dr.GetString("CTARGETCLIENTID") :
                                        item.Value.Columns.Contains("COTHERMARKETCODE") ? dr.GetString("COTHERMARKETCODE") : string.Empty,

                        CTOSETTLEMENTNO = item.Value.Columns.Contains("CTOSETTLEMENTNO") ?
                                        dr.GetString("CTOSETTLEMENTNO") :
                                        item.Value.Columns.Contains("COTHERSETTLEMENT") ?
                                        dr.GetString("COTHERSETTLEMENT") :
                                        item.Value.Columns.Contains("COTHERSETTLEMENTNO") ?
                                        dr.GetString("COTHERSETTLEMENTNO") : string.Empty,

                        CSECONDHOLDERNAME = item.Value.Columns.Contains("CSECONDHOLDERNAME") ? dr.GetString("CSECONDHOLDERNAME") :
                                            item.Value.Columns.Contains("CSECONDHOLDER") ? dr.GetString("CSECONDHOLDER") : string.Empty,

                        CTHIRDHOLDERNAME = item.Value.Columns.Contains("CTHIRDHOLDERNAME") ? dr.GetString("CTHIRDHOLDERNAME") :
                                            item.Value.Columns.Contains("CTHIRDHOLDER") ? dr.GetString("CTHIRDHOLDER") : string.Empty,

                        CDRFNUMBER = item.Value.Columns.Contains("CDRFNUMBER") ? dr.GetString("CDRFNUMBER") : 
                                            item.Value.Columns.Contains("CRRFNUMBER") ? dr.GetString("CRRFNUMBER") : string.Empty,

                        CCBMPID = item.Value.Columns.Contains("CCBMPID") ? dr.GetString("CCBMPID") :
                                    item.Value.Columns.Contains("CCMID") ? dr.GetString("CCMID") : string.Empty,

                        CSLIPBOOKTAG1 = item.Value.Columns.Contains("CSLIPBOOKTAG1") ? dr.GetString("CSLIPBOOKTAG1") : string.Empty,
                        CINSTRUCTIONREFERENCENO = item.Value.Columns.Contains("CINSTRUCTIONREFERENCENO") ? dr.GetString("CINSTRUCTIONREFERENCENO") : string.Empty,
                        CREASONDESCRIPTION = item.Value.Columns.Contains("CREASONDESCRIPTION") ? dr.GetString("CREASONDESCRIPTION") : string.Empty,
                        CDEMISEINDICATORFLAG = item.Value.Columns.Contains("CDEMISEINDICATORFLAG") ? dr.GetString("CDEMISEINDICATORFLAG") : string.Empty,
                        CACCOUNTCLOSUREFLAG = item.Value.Columns.Contains("CACCOUNTCLOSUREFLAG") ? dr.GetString("CACCOUNTCLOSUREFLAG") : string.Empty,
                        DDATEOFPLEDGE = item.Value.Columns.Contains("DDATEOFPLEDGE") ? dr.GetDateTime("DDATEOFPLEDGE") : Model.DefaultValue.Date,

                        CPLEDGORBOID = item.Value.Columns.Contains("CPLEDGORBOID") ? dr.GetString("CPLEDGORBOID") : string.Empty,
                        CPLEDGEEDPID = item.Value.Columns.Contains("CPLEDGEEDPID") ? dr.GetString("CPLEDGEEDPID") : string.Empty,
                        CPLEDGEECLIENTID = item.Value.Columns.Contains("CPLEDGEECLIENTID") ? dr.GetString("CPLEDGEECLIENTID") : string.Empty,
                        CINSTRUCTIONTYPE = item.Value.Columns.Contains("CINSTRUCTIONTYPE") ? dr.GetString("CINSTRUCTIONTYPE") : string.Empty,
                        CLOCKINDESCRIPTION = item.Value.Columns.Contains("CLOCKINDESCRIPTION") ? dr.GetString("CLOCKINDESCRIPTION") : string.Empty,
                        DPLEDGERELEASEDATE = item.Value.Columns.Contains("DPLEDGERELEASEDATE") ? dr.GetNullableDateTime("DPLEDGERELEASEDATE") : Model.DefaultValue.Date,

                        DLOCKINDATE = item.Value.Columns.Contains("DLOCKINDATE") ? dr.GetNullableDateTime("DLOCKINDATE") :
                                item.Value.Columns.Contains("Dlockinexpirydate") ? dr.GetNullableDateTime("Dlockinexpirydate") : Model.DefaultValue.Date,
                        CAGREEMENTNO = item.Value.Columns.Contains("CAGREEMENTNO") ? dr.GetString("CAGREEMENTNO") : string.Empty,
                        NORDERREFNO = item.Value.Columns.Contains("NORDERREFNO") ? dr.GetInt64("NORDERREFNO") : long.MinValue,
                        CREFNO = item.Value.Columns.Contains("CREFNO") ? dr.GetString("CREFNO") : string.Empty,
                        DDISPATCHDATE = item.Value.Columns.Contains("DDISPATCHDATE") ? dr.GetDateTime("DDISPATCHDATE") : Model.DefaultValue.Date,
                        NSTARTDISTINCTIVENO = item.Value.Columns.Contains("NSTARTDISTINCTIVENO") ? dr.GetInt64("NSTARTDISTINCTIVENO") : long.MinValue,
                        NENDDISTINCTIVENO = item.Value.Columns.Contains("NENDDISTINCTIVENO") ? dr.GetInt64("NENDDISTINCTIVENO") : long.MinValue,
                        CFOLIONUMBER = item.Value.Columns.Contains("Cmffolionumber") ? dr.GetString("Cmffolionumber") : string.Empty,
                        CCERTIFICATENUMBER = item.Value.Columns.Contains("CCERTIFICATENUMBER") ? dr.GetString("CCERTIFICATENUMBER") : string.Empty,
                        NNOOFCERTIFICATES = item.Value.Columns.Contains("NNOOFCERTIFICATES") ? dr.GetInt32("NNOOFCERTIFICATES") : 0,
                        NFACEVALUE = item.Value.Columns.Contains("NFACEVALUE") ? dr.GetInt32("NFACEVALUE") : 0,
                        CDPSTATUSDESCRIPTION = item.Value.Columns.Contains("CDPSTATUSDESCRIPTION") ? dr.GetString("CDPSTATUSDESCRIPTION") : string.Empty,
                        NRRNNUMBER = item.Value.Columns.Contains("NRRNNUMBER") ? dr.GetInt64("NRRNNUMBER") : long.MinValue,
                        CTYPEOFSECURITIES = item.Value.Columns.Contains("CTYPEOFSECURITIES") ? dr.GetString("CTYPEOFSECURITIES") : string.Empty,
                        CTYPEOFLOT = item.Value.Columns.Contains("CTYPEOFLOT") ? dr.GetString("CTYPEOFLOT") : string.Empty,
                        CROWID = item.Value.Columns.Contains("cRowid") ? dr.GetString("cRowid") : string.Empty,
                        ISVERIFY = false,
                        ISREJECT = false,
                        CDORMANT = item.Value.Columns.Contains("CDORMANT") ? dr.GetString("CDORMANT") == "Y" ? " (Dorment client)" : string.Empty : string.Empty,
                        CNoofSOA = item.Value.Columns.Contains("Cnumberofsoa") ? dr.GetString("Cnumberofsoa") : string.Empty,
                        DDocumentReceivedDate = item.Value.Columns.Contains("Ddocumentreceiveddate") ? dr.GetDateTime("Ddocumentreceiveddate") : Model.DefaultValue.Date,
                        CIsMutualFund = item.Value.Columns.Contains("Cmutualfundindicator") ? dr.GetString("Cmutualfundindicator") == "M" ? "Y" : "N" : string.Empty,
                        CAllUnits = item.Value.Columns.Contains("Callunitsindicator") ? dr.GetString("Callunitsindicator") == "A" ? "Y" : "N" : string.Empty,
                        CCCID = item.Value.Columns.Contains("Cccid") ? dr.GetString("Cccid") : string.Empty,
                        DINSTDATETIME = item.Value.Columns.Contains("dinstdatetime") ? dr.GetCompleteDateTime("dinstdatetime") : DateTime.MinValue,
                        CLOCKINREASON = item.Value.Columns.Contains("clockindescription") ? dr.GetString("clockindescription") : string.Empty,
                        COTHERCLIENTNAME = item.Value.Columns.Contains("COTHERCLIENTNAME") ? dr.GetString("COTHERCLIENTNAME") : string.Empty,
                        CPREFIX = item.Value.Columns.Contains("cserialnopfx") ? dr.GetString("cserialnopfx") : string.Empty,
                        NMARKETVALUE = (item.Value.Columns.Contains("NQUANTITY") ? dr.GetDouble("NQUANTITY") : 0) * (item.Value.Columns.Contains("Nmarketrate") ? dr.GetDouble("Nmarketrate") : 0),
                        CBRANCHCODE = item.Value.Columns.Contains("Cbranchcode") ? dr.GetString("Cbranchcode") : string.Empty,
                        CBRANCHNAME = item.Value.Columns.Contains("Cbranchname") ? dr.GetString("Cbranchname") : string.Empty,
                        CFAMILYCODE = item.Value.Columns.Contains("Cfamilycode") ? dr.GetString("Cfamilycode") : string.Empty,
                        CFAMILYNAME = item.Value.Columns.Contains("Cfamilyname") ? dr.GetString("Cfamilyname") : string.Empty,
                        DPAYMENTINSTRUMENTDATE = item.Value.Columns.Contains("dpaymentinstrumentdate") ? dr.GetString("dpaymentinstrumentdate") : string.Empty,
                        NMODEOFPAYMENT = item.Value.Columns.Contains("nmodeofpayment") ? dr.GetNullableInt32("nmodeofpayment") : default(int?),
                        CBUYERSBANKACCOUNTNUMBER = item.Value.Columns.Contains("cbuyersbankaccountnumber") ? dr.GetString("cbuyersbankaccountnumber") : string.Empty,
                        CBUYERSNAMES = item.Value.Columns.Contains("cbuyersnames") ? dr.GetString("cbuyersnames") : string.Empty,
                        CBUYERSBANKNAME = item.Value.Columns.Contains("cbuyersbankname") ? dr.GetString("cbuyersbankname") : string.Empty,
                        CPAYMENTTRANSACTIONREFNO = item.Value.Columns.Contains("cpaymenttransactionrefno") ? dr.GetString("cpaymenttransactionrefno") : string.Empty,
                        CMODEOFPAYMENT =this.ModeOfpayment(dPay, item.Value.Columns.Contains("nmodeofpayment") ? dr.GetNullableInt32("nmodeofpayment") : default(int?))
                    }).ToList());
                }
            }
            // With no rows at all, a message is sent and the container stays empty, yet it is
            // still zipped and returned below.
            if (_objAllList == null || _objAllList.Count == 0) Model.ExceptionFormating.SendMessage(@"No Records found.");
            else _objList.Add(_objAllList);
            // Branch logins get a hit-log entry of three newline-separated parts: this method's
            // name, the full type name of the list, and the row count.
            if (CurModUser.IsBranchLogin)
            {
                String strMessage = String.Format(@"{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _objAllList.GetType().FullName, _objAllList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strMessage);
            }

            // The container, which holds the combined list once or nothing, is serialized and
            // zipped by bllBase for the caller.
            return bllBase.ZipWithSerialization(_objList);
        }

        /// <summary>
        /// Turns a payment-mode code into the CMODEDESCRIPTION of the first lookup row whose
        /// NMODECODE matches. For code 3 the filter is NMODECODE = 3. A null code, a null table or
        /// no match gives an empty string.
        /// </summary>
        private string ModeOfpayment(System.Data.DataTable dt, int? code)
        {
            if (!code.HasValue)
                return string.Empty;

            if (dt != null)
                if (dt.Select(@"NMODECODE = " + code).Length > 0)
                    return dt.Select(@"NMODECODE = " + code)[0]["CMODEDESCRIPTION"].ToString();

            return string.Empty;

        }

        /// <summary>
        /// Saves the verify and reject choices sent back in a ListContainer. Verifications are
        /// saved before rejections, each through a new data-access object that receives the same
        /// instruction-type list.
        /// </summary>
        public string SaveAllDetails(Model.ListContainer listcontainer)
        {
            // A null container returns "Records not found." without touching the data layer.
            if (listcontainer != null)
            {
                // The instruction-type list is read from position 0 of the container, while the
                // two instruction lists are read by key.
                List<Model.Settings.InstructionType> _mInstructionType = listcontainer.GetSourceOfType<List<Model.Settings.InstructionType>>(0);
                List<Model.Transactions.modAllVerifyInstruction> _VerifyList = listcontainer.GetSourceOfKey<List<Model.Transactions.modAllVerifyInstruction>>(@"VerifyList");
                List<Model.Transactions.modAllVerifyInstruction> _RejectList = listcontainer.GetSourceOfKey<List<Model.Transactions.modAllVerifyInstruction>>(@"RejectList");
                // Starts empty, so it is returned unchanged when both lists are absent or empty.
                string mStrReruturn = string.Empty;
                // An absent or empty verify list skips the verify save.
                if (_VerifyList != null && _VerifyList.Count != 0)
                {
                    mStrReruturn = new DataAccessLayer.Transactions.dalAllInstructionVerify(CurModUser).SaveVerifyDetails(_VerifyList, _mInstructionType);
                }

                if (_RejectList != null && _RejectList.Count != 0)
                {
                    // This result replaces any verify result, so when both lists are present the
                    // caller sees only the string from the rejection save.
                    mStrReruturn = new DataAccessLayer.Transactions.dalAllInstructionVerify(CurModUser).SaveRejectionDetails(_RejectList, _mInstructionType);
                }
                return mStrReruturn;
            }
            else return "Records not found.";
        }
    }
}
