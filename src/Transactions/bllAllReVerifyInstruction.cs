/*
 * Loads pending instructions that await re-verification, turns them into one flat list of display
 * rows, and saves re-verification results back. getReVerifyDetails starts one background task per
 * requested instruction type. Each task stores its DataTable in a shared concurrent dictionary
 * keyed by type. The method then waits for all of them, maps every row of every table into a
 * modAllVerifyInstruction by checking which columns exist, resolves payment-mode codes through
 * ModeOfpayment, and returns the result packed and zipped. SaveReVerifyAllDetails takes the edited
 * rows and instruction types out of a ListContainer and hands them to the data layer. Both methods
 * work under the user given to the constructor, and every data-layer object here is built with
 * that user.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using BusinessLogicLayer;
using DataAccessLayer;
using DataAccessLayer.Transactions;
using Model;
using Model.Settings;
using Model.Transactions;
using Model.User;

namespace BusinessLogicLayer.Transactions
{
    /// <summary>
    /// Keeps the current user and passes it to every data-layer object it creates and to the branch
    /// hit log.
    /// </summary>
    public class bllAllReVerifyInstruction
    {
        /// <summary>
        /// Backing field for CurModUser, set by the constructor; getReVerifyDetails reads
        /// IsBranchLogin and LoginName from it after the queries run.
        /// </summary>
        private modUsers rp;
        public modUsers CurModUser { get { return rp; } set { rp = value; } }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oUser"></param>
        public bllAllReVerifyInstruction(modUsers oUser)
        {
            // A non-null user is needed, because getReVerifyDetails dereferences CurModUser when
            // it decides whether to write the branch log.
            CurModUser = oUser;
        }
        /// <summary>
        /// Get Client details to verify the Instruction
        /// </summary>
        /// <param name="mInstructionType"></param>
        /// <param name="CurrDPID"></param>
        /// <returns></returns>
        public modZipClass getReVerifyDetails(List<InstructionType> mInstructionType, string CurrDPID)
        {
            // Result container; it receives the row list only when rows were found, and it is
            // serialized and zipped in either case.
            ListContainer mLsitcontainer = new ListContainer();
            // Collects mapped rows from every table; it stays empty when no table has rows, which
            // leads to the No Records message.
            List<modAllVerifyInstruction> modVerificationList = new List<modAllVerifyInstruction>();
            // One task per requested type, except Pledge, which adds two.
            List<Task> taskList = new List<Task>();

            // These two data-layer instances are shared by all tasks, so their methods may run on
            // them at the same time.
            dalReVerifyInstruction _dalReverify = new dalReVerifyInstruction(CurModUser);
            dalPledgeVerify _dalPledge = new dalPledgeVerify(CurModUser);
            // Thread-safe store because the tasks write to it concurrently; its key later decides
            // CURRINSTRUCTIONTYPE, so Pledge results are filed under OffMarketDelivery and
            // ReleasePledge rather than Pledge.
            ConcurrentDictionary<InstructionType, DataTable> dtArray = new ConcurrentDictionary<InstructionType, DataTable>();
            try
            {
                // A type with no case below starts no task and adds nothing. A type listed twice
                // runs its query twice, and whichever write lands last replaces the other table.
                foreach (var item in mInstructionType)
                {
                    switch (item)
                    {
                        // Pledge fans out into two queries, off-market delivery and release
                        // pledge, each stored under its own key; the mapping below folds both back
                        // to Pledge.
                        case InstructionType.Pledge:
                            taskList.Add(Task.Factory.StartNew(() =>
                            {
                                // The update delegate returns the new value, so a fetched table
                                // simply replaces any table already stored for that key.
                                dtArray
                                       .AddOrUpdate(InstructionType.OffMarketDelivery
                                       , _dalReverify.GetReVerifyInstruction
                                        (new modVerifyInstruction()
                                        {
                                            InstructionType = InstructionType.OffMarketDelivery,
                                            IsReVerify = true
                                        })
                                    , (sender, result) => result);
                            }));

                            taskList.Add(Task.Factory.StartNew(() =>
                            {
                                dtArray
                                       .AddOrUpdate(InstructionType.ReleasePledge
                                       , _dalReverify.GetReVerifyInstruction
                                        (new modVerifyInstruction()
                                        {
                                            InstructionType = InstructionType.ReleasePledge,
                                            IsReVerify = true
                                        })
                                    , (sender, result) => result);
                            })); break;
                        case InstructionType.ReceivedTransfer:
                            // This case and the following ones run the same re-verify query with
                            // IsReVerify set, each for its own type.
                            taskList.Add(Task.Factory.StartNew(() =>
                            {
                                dtArray
                                       .AddOrUpdate(InstructionType.ReceivedTransfer
                                       , _dalReverify.GetReVerifyInstruction
                                        (new modVerifyInstruction()
                                        {
                                            InstructionType = InstructionType.ReceivedTransfer,
                                            IsReVerify = true
                                        })
                                    , (sender, result) => result);
                            }));
                            break;
                        case InstructionType.DematRequest:
                            taskList.Add(Task.Factory.StartNew(() =>
                            {
                                dtArray
                                       .AddOrUpdate(InstructionType.DematRequest
                                       , _dalReverify.GetReVerifyInstruction
                                        (new modVerifyInstruction()
                                        {
                                            InstructionType = InstructionType.DematRequest,
                                            IsReVerify = true
                                        })
                                    , (sender, result) => result);
                            }));
                            break;
                        case InstructionType.RematRequest:
                            taskList.Add(Task.Factory.StartNew(() =>
                            {
                                dtArray
                                       .AddOrUpdate(InstructionType.RematRequest
                                       , _dalReverify.GetReVerifyInstruction
                                        (new modVerifyInstruction()
                                        {
                                            InstructionType = InstructionType.RematRequest,
                                            IsReVerify = true
                                        })
                                    , (sender, result) => result);
                            }));
                            break;
                        case InstructionType.PledgeRevoke:
                            taskList.Add(Task.Factory.StartNew(() =>
                            {
                                dtArray
                                       .AddOrUpdate(InstructionType.PledgeRevoke
                                       , _dalReverify.GetReVerifyInstruction
                                        (new modVerifyInstruction()
                                        {
                                            InstructionType = InstructionType.PledgeRevoke,
                                            IsReVerify = true
                                        })
                                    , (sender, result) => result);
                            }));
                            break;
                        case InstructionType.DeclarationProcess:
                            taskList.Add(Task.Factory.StartNew(() =>
                            {
                                dtArray
                                       .AddOrUpdate(InstructionType.DeclarationProcess
                                       , _dalReverify.GetReVerifyInstruction
                                        (new modVerifyInstruction()
                                        {
                                            InstructionType = InstructionType.DeclarationProcess,
                                            IsReVerify = true
                                        })
                                    , (sender, result) => result);
                            }));
                            break;
                        case InstructionType.BenPoolMarking:
                            taskList.Add(Task.Factory.StartNew(() =>
                            {
                                // The request uses the loop variable item, which equals
                                // BenPoolMarking here; C# gives each foreach iteration its own
                                // variable, so the captured value is not changed by later
                                // iterations.
                                dtArray
                                       .AddOrUpdate(InstructionType.BenPoolMarking
                                       , _dalReverify.GetReVerifyInstruction
                                        (new modVerifyInstruction()
                                        {
                                            InstructionType = item,
                                            IsReVerify = true
                                        })
                                    , (sender, result) => result);
                            }));
                            break;
                        case InstructionType.AEPS61PledgeInstruction:
                            taskList.Add(Task.Factory.StartNew(() =>
                            {
                                // This type reads from the pledge data layer instead of the
                                // re-verify query, passing a fixed code, a null argument, the
                                // new-pledge value and the caller's DP ID.
                                dtArray
                                       .AddOrUpdate(InstructionType.AEPS61PledgeInstruction
                                       , _dalPledge.getPledgeList
                                        ("908"
                                        , null
                                        , Pledge.Newpledge, CurrDPID)
                                    , (sender, result) => result);
                            })); 
                            break;

                    }

                }

                // Blocks until every task has finished. If any task failed, WaitAll throws an
                // AggregateException only after all of them complete, and the catch below reports
                // it.
                Task.WaitAll(taskList.ToArray<Task>());

            }
            catch (Exception ex)
            {
                // The exception is reported and execution goes on, so tables already stored by
                // tasks that succeeded are still mapped and returned.
                DataAccessLayer.Helper.SendException(ex);
            }
            dalClientInstruction _dalClientInstruction = new dalClientInstruction(CurModUser);
            // Fetched once and passed to ModeOfpayment for every row instead of being queried per
            // row.
            DataTable dPay = _dalClientInstruction.getModeOfPayment();
            // A typed null, so that the NCONSIDERATION fallback in the mapping yields null rather
            // than zero when the column is absent.
            double? minvalue = null;
            // Rows come out in dictionary enumeration order, which need not match the order of
            // mInstructionType.
            foreach (var item in dtArray)
            {
                // Null or empty tables are skipped, so a type with no pending rows contributes
                // nothing.
                if (item.Value != null && item.Value.Rows.Count > 0)
                {
                    // Tables differ by instruction type, so each field checks Columns.Contains and
                    // falls back to another column or a default. For example, CCLIENTBOID tries
                    // CCLIENTBOID, then CPOOLACCOUNTNO, then CPLEDGORBOID, then empty. Company
                    // names are wrapped in brackets only when not blank, so ABC becomes (ABC).
                    // CREVERIFY Y becomes Yes and any other value No. NMARKETVALUE is quantity
                    // times Nmarketrate: 100 and 12.5 give 1250, and a missing column gives 0.
                    modVerificationList.AddRange(item.Value.Rows.Cast<DataRow>().Select(dr => new modAllVerifyInstruction()
                      {
                          CURRINSTRUCTIONTYPE = InstructionType.ReleasePledge == item.Key || InstructionType.OffMarketDelivery == item.Key ? InstructionType.Pledge : item.Key,
                          NFILETYPE = InstructionType.AEPS61Instruction == item.Key ? 901 : item.Value.Columns.Contains("nfiletype") == true ? dr.GetInt32("nfiletype") : 0,
                          NSERIALNO = item.Value.Columns.Contains("NSERIALNO") ? dr.GetString("NSERIALNO") : string.Empty,
                          CCLIENTBOID = item.Value.Columns.Contains("CCLIENTBOID") ? dr.GetString("CCLIENTBOID") : item.Value.Columns.Contains("CPOOLACCOUNTNO") ? dr.GetString("CPOOLACCOUNTNO") : item.Value.Columns.Contains("CPLEDGORBOID") ? dr.GetString("CPLEDGORBOID") : string.Empty,
                          CCLIENTNAME = item.Value.Columns.Contains("CCLIENTNAME") ? dr.GetString("CCLIENTNAME") : item.Value.Columns.Contains("CLIENTNAME") ? dr.GetString("CLIENTNAME") : string.Empty,
                          DEXECUTIONDATE = item.Value.Columns.Contains("DEXECUTIONDATE") ? dr.GetDateTime("DEXECUTIONDATE") : DefaultValue.Date,
                          CISINCODE = item.Value.Columns.Contains("CISINCODE") ? dr.GetString("CISINCODE") : string.Empty,
                          CCOMPANYNAME = item.Value.Columns.Contains("CCOMPANYNAME") ? string.IsNullOrWhiteSpace(dr.GetString("CCOMPANYNAME")) ? dr.GetString("CCOMPANYNAME") : string.Format("({0})", dr.GetString("CCOMPANYNAME")) : item.Value.Columns.Contains("ISINNAME") ? string.IsNullOrWhiteSpace(dr.GetString("ISINNAME")) ? dr.GetString("ISINNAME") : string.Format("({0})", dr.GetString("ISINNAME")) : string.Empty,
                          NQUANTITY = item.Value.Columns.Contains("NQUANTITY") ? dr.GetString("NQUANTITY") : string.Empty,
                          CMARKETTYPEDESC = item.Value.Columns.Contains("CMARKETTYPEDESC") ? dr.GetString("CMARKETTYPEDESC") : item.Value.Columns.Contains("CFROMMARKETCODE") ? dr.GetString("CFROMMARKETCODE") : string.Empty,
                          CSETTLEMENTNO = item.Value.Columns.Contains("CSETTLEMENTNO") ? dr.GetString("CSETTLEMENTNO") : item.Value.Columns.Contains("CFROMSETTLEMENTNO") ? dr.GetString("CFROMSETTLEMENTNO") : string.Empty,
                          CMAKER = item.Value.Columns.Contains("CMAKER") ? dr.GetString("CMAKER").ToUpper() : string.Empty,
                          NTRANSACTION = item.Value.Columns.Contains("NTRANSACTION") ? dr.GetString("NTRANSACTION") : string.Empty,
                          NSUBTRANSACTION = item.Value.Columns.Contains("NSUBTRANSACTION") ? dr.GetString("NSUBTRANSACTION") : string.Empty,
                          CCHECKER = item.Value.Columns.Contains("CCHECKER") ? dr.GetString("CCHECKER").ToUpper() : string.Empty,
                          LEDGERBAL = item.Value.Columns.Contains("LEDGERBAL") ? dr.GetString("LEDGERBAL") : string.Empty,
                          CREVERIFY = item.Value.Columns.Contains("CREVERIFY") ? dr.GetString("CREVERIFY") == "Y" ? "Yes" : "No" : string.Empty,
                          DPCMNAME = item.Value.Columns.Contains("DPCMNAME") ? dr.GetString("DPCMNAME") : string.Empty,
                          NCONSIDERATION = item.Value.Columns.Contains("NCONSIDERATION") ? (double?)dr.GetDouble("NCONSIDERATION") : minvalue,
                          //Off Market Deliver
                          COTHERDPID = item.Value.Columns.Contains("COTHERDPID") ? dr.GetString("COTHERDPID") : string.Empty,
                          COTHERCLIENTBOID = item.Value.Columns.Contains("COTHERCLIENTBOID") ? dr.GetString("COTHERCLIENTBOID") : string.Empty,
                          CSLIPBOOKTAG = item.Value.Columns.Contains("CSLIPBOOKTAG") ? dr.GetString("CSLIPBOOKTAG") : string.Empty,
                          CTRANSFERREASON = item.Value.Columns.Contains("CTRANSFERREASON") ? dr.GetString("CTRANSFERREASON") : string.Empty,
                          CTOMARKETCODE = item.Value.Columns.Contains("CTOMARKETCODE") ? dr.GetString("CTOMARKETCODE") : item.Value.Columns.Contains("CTARGETCLIENTID") ? dr.GetString("CTARGETCLIENTID") : item.Value.Columns.Contains("COTHERMARKETCODE") ? dr.GetString("COTHERMARKETCODE") : string.Empty,
                          CTOSETTLEMENTNO = item.Value.Columns.Contains("CTOSETTLEMENTNO") ? dr.GetString("CTOSETTLEMENTNO") : item.Value.Columns.Contains("COTHERSETTLEMENT") ? dr.GetString("COTHERSETTLEMENT") : item.Value.Columns.Contains("COTHERSETTLEMENTNO") ? dr.GetString("COTHERSETTLEMENTNO") : string.Empty,
                          CCBMPID = item.Value.Columns.Contains("CCBMPID") ? dr.GetString("CCBMPID") : item.Value.Columns.Contains("CCMID") ? dr.GetString("CCMID") : string.Empty,
                          CINSTRUCTIONREFERENCENO = item.Value.Columns.Contains("CINSTRUCTIONREFERENCENO") ? dr.GetString("CINSTRUCTIONREFERENCENO") : string.Empty,
                          CREASONDESCRIPTION = item.Value.Columns.Contains("CREASONDESCRIPTION") ? dr.GetString("CREASONDESCRIPTION") : string.Empty,
                          CDEMISEINDICATORFLAG = item.Value.Columns.Contains("CDEMISEINDICATORFLAG") ? dr.GetString("CDEMISEINDICATORFLAG") : string.Empty,
                          CACCOUNTCLOSUREFLAG = item.Value.Columns.Contains("CACCOUNTCLOSUREFLAG") ? dr.GetString("CACCOUNTCLOSUREFLAG") : string.Empty,
                          DDATEOFPLEDGE = item.Value.Columns.Contains("DDATEOFPLEDGE") ? dr.GetDateTime("DDATEOFPLEDGE") : DefaultValue.Date,
                          CPLEDGORBOID = item.Value.Columns.Contains("CPLEDGORBOID") ? dr.GetString("CPLEDGORBOID") : string.Empty,
                          CPLEDGEEDPID = item.Value.Columns.Contains("CPLEDGEEDPID") ? dr.GetString("CPLEDGEEDPID") : string.Empty,
                          CPLEDGEECLIENTID = item.Value.Columns.Contains("CPLEDGEECLIENTID") ? dr.GetString("CPLEDGEECLIENTID") : string.Empty,

                          CINSTRUCTIONTYPE = item.Value.Columns.Contains("CINSTRUCTIONTYPE") ? dr.GetString("CINSTRUCTIONTYPE") : string.Empty,
                          CLOCKINDESCRIPTION = item.Value.Columns.Contains("CLOCKINDESCRIPTION") ? dr.GetString("CLOCKINDESCRIPTION") : string.Empty,
                          DPLEDGERELEASEDATE = item.Value.Columns.Contains("DPLEDGERELEASEDATE") ? dr.GetNullableDateTime("DPLEDGERELEASEDATE") : DefaultValue.Date,
                          DLOCKINDATE = item.Value.Columns.Contains("DLOCKINDATE") ? dr.GetNullableDateTime("DLOCKINDATE") : item.Value.Columns.Contains("Dlockinexpirydate") ? dr.GetNullableDateTime("Dlockinexpirydate") : DefaultValue.Date,
                          CAGREEMENTNO = item.Value.Columns.Contains("CAGREEMENTNO") ? dr.GetString("CAGREEMENTNO") : string.Empty,
                          NORDERREFNO = item.Value.Columns.Contains("NORDERREFNO") ? dr.GetInt64("NORDERREFNO") : Int64.MinValue,
                          CROWID = item.Value.Columns.Contains("cRowid") ? dr.GetString("cRowid") : string.Empty,
                          ISVERIFY = false,
                          CDORMANT = item.Value.Columns.Contains("CDORMANT") ? dr.GetString("CDORMANT") == "Y" ? " (Dorment client)" : string.Empty : string.Empty,
                          CCCID = item.Value.Columns.Contains("Cccid") ? dr.GetString("Cccid") : string.Empty,
                          DINSTDATETIME = item.Value.Columns.Contains("dinstdatetime") ? dr.GetCompleteDateTime("dinstdatetime") : DateTime.MinValue,
                          CLOCKINREASON = item.Value.Columns.Contains("clockindescription") ? dr.GetString("clockindescription") : string.Empty,

                          COTHERCLIENTNAME = item.Value.Columns.Contains("COTHERCLIENTNAME") ? dr.GetString("COTHERCLIENTNAME") : string.Empty,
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

                          CMODEOFPAYMENT = ModeOfpayment(dPay, item.Value.Columns.Contains("nmodeofpayment") ? dr.GetNullableInt32("nmodeofpayment") : default(int?))

                      }).ToList());
                }
            }
            // The list is never null at this point; only an empty result triggers the message, and
            // the list is added to the container only when it has rows.
            if (modVerificationList == null || modVerificationList.Count == 0)
                ExceptionFormating.SendMessage("No Records found.");
            else
                mLsitcontainer.Add(modVerificationList);
            // Branch logins get a hit-log entry describing this call and its row count.
            if (CurModUser.IsBranchLogin)
            {
                // Placeholder 0 is the newline, so the text is the method name, the list's full
                // type name and the row count on three lines, for example getReVerifyDetails, the
                // generic List type name, then 5.
                var mLoggingInfo = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, modVerificationList.GetType().FullName, modVerificationList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, mLoggingInfo);
            }
            // The container, holding the list or nothing, is serialized and zipped for the caller.
            return bllBase.ZipWithSerialization(mLsitcontainer);
        }

        /// <summary>
        /// Turns a payment-mode code into its description from the lookup table; a null code, a
        /// null table or a code with no matching NMODECODE row yields an empty string.
        /// </summary>
        private string ModeOfpayment(DataTable dt, int? code)
        {
            if (!code.HasValue) return string.Empty;

            if (dt != null)
            {
                // The filter is built by concatenation, so code 3 gives the expression NMODECODE =
                // 3.
                if (dt.Select("NMODECODE = " + code).Length > 0)
                {
                    // Select runs again to fetch the row, and the length check above ensures index
                    // 0 exists; the first match's CMODEDESCRIPTION is returned.
                    return dt.Select("NMODECODE = " + code)[0]["CMODEDESCRIPTION"].ToString();
                }
            }

            return string.Empty;
        }
        /// <summary>
        /// Save ReVerify Instruction
        /// </summary>
        /// <param name="listcontainer"></param>
        /// <returns></returns>
        public string SaveReVerifyAllDetails(ListContainer listcontainer)
        {
            // The instruction types must be the first item in the container, and the rows must be
            // stored under the key ReverifyList.
            List<InstructionType> InstructionType = listcontainer.GetSourceOfType<List<InstructionType>>(0);
            List<modAllVerifyInstruction> verifylist = listcontainer.GetSourceOfKey<List<modAllVerifyInstruction>>("ReverifyList");
            string mResult = string.Empty;
            // With no rows nothing is saved and an empty string is returned; otherwise the data
            // layer's result string is passed back unchanged.
            if (verifylist != null && verifylist.Count > 0)
            {
                mResult = new dalReVerifyAllInstruction(CurModUser)
                .SaveReVerifyDetails(verifylist,InstructionType);
            }
            return mResult;
        }

    }
}
