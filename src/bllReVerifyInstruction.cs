/*
 * Loads instructions for re-verification through dalReVerifyInstruction and shapes the rows
 * according to the instruction type. The one matching list is returned inside a zipped
 * ListContainer. A second method forwards the re-verification result to the data layer and returns
 * its reply without a two-character prefix. The switch on InstructionType decides both the row
 * model and which DataTable columns are read, and several types share one shape. For branch
 * logins, a hit log covering all six list kinds is written whether or not each list was filled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model;
using Model.Settings;
using Model.Transactions;
using Model.User;
using DataAccessLayer;
using System.Reflection;

namespace BusinessLogicLayer
{
    public sealed class bllReVerifyInstruction
    {
        #region Property
        /// <summary>
        /// Login context handed to every dalReVerifyInstruction and read for IsBranchLogin and
        /// LoginName when logging. It is settable, so a new user applies to later calls.
        /// </summary>
        public modUsers CurModUser { get; set; }
        #endregion

        public bllReVerifyInstruction(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Runs one query for the given instruction, maps the rows into one of six lists chosen by
        /// InstructionType, and adds only that list to the container. The other five stay empty, so
        /// the branch log can report a count for each. A type with no matching case adds nothing,
        /// and the caller gets an empty zipped container.
        /// </summary>
        public modZipClass GetReVerifyInstruction(modVerifyInstruction VerifyInstruction)
        {
            ListContainer oListContainer = new ListContainer();
            dalReVerifyInstruction objdalReVerifyInstruction = new dalReVerifyInstruction(CurModUser);



            var dtInstruction = objdalReVerifyInstruction.GetReVerifyInstruction(VerifyInstruction);
            // All six lists start empty rather than null because the log block at the end reads
            // GetType and Count on each of them, whichever case ran.
            List<modAcCloseTransInst> AccountClose = new List<modAcCloseTransInst>();
            List<REInstructionPayIn> PayIn = new List<REInstructionPayIn>();
            List<REInstructionPayOut> PayOut = new List<REInstructionPayOut>();
            List<REInstructionInterSettelement> InterSettlement = new List<REInstructionInterSettelement>();
            List<REInstructionInterDepository> InterDepository = new List<REInstructionInterDepository>();
            List<REInstructionPool> pool = new List<REInstructionPool>();


            // Assigned and used only inside the branch-login block near the end.
            string dblog;
            // The not-found message is raised only for a table that exists and has no rows.
            if (dtInstruction != null && dtInstruction.Rows.Count == 0) ExceptionFormating.SendMessage("Record not found");

            switch (VerifyInstruction.InstructionType)
            {
                #region PayIn
                // InterDPTransfer shares the PayIn shape, so both types map into
                // REInstructionPayIn from the same columns.
                case InstructionType.PayIn:
                case InstructionType.InterDPTransfer:

                    // Each PayIn row gets fixed values: creverify "Y", N "Y" and a single space in
                    // Verify, while the other shapes set Verify to "Y". CisinName comes from
                    // Ccompanyname and CBMPId from ccbmpid. Cmaker and cchecker are stored
                    // upper-case.
                    PayIn = (from DataRow dr in dtInstruction.Rows
                             select new REInstructionPayIn
                             {
                                 Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                 Cclientboid = dr.GetString("Cclientboid"),
                                 Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                 Cisincode = dr.GetString("Cisincode"),
                                 CisinName = dr.GetString("Ccompanyname"),
                                 Nquantity = dr.GetString("Nquantity"),
                                 Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                                 Csettlementno = dr.GetString("Csettlementno"),
                                 Cmaker = dr.GetString("Cmaker").ToUpper(),
                                 CBMPId = dr.GetString("ccbmpid"),
                                 Cclientname = dr.GetString("Cclientname"),
                                 Ntransaction = dr.GetString("Ntransaction"),
                                 Nsubtransaction = dr.GetString("Nsubtransaction"),
                                 cchecker = dr.GetString("Cchecker").ToUpper(),
                                 creverify = "Y",
                                 Verify = " ",
                                 N = "Y"
                             }).ToList();

                    oListContainer.Add(PayIn);
                    break;
                #endregion

                #region PayOut
                // IntraDPTransfer shares the PayOut shape and reads the same columns.
                case InstructionType.PayOut:
                case InstructionType.IntraDPTransfer:

                    // Ctargetclientid and cotherclientboid are both filled from the other-client
                    // BOID column, written in two casings, and DPBPID comes from cotherdpid. A
                    // DPCMName of exactly "Error" becomes an empty string; any other value is
                    // kept. The payment instrument date and mode of payment go through the
                    // nullable getters.
                    PayOut = (from DataRow dr in dtInstruction.Rows
                              select new REInstructionPayOut
                              {
                                  Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                  Cclientboid = dr.GetString("Cclientboid"),
                                  Cclientname = dr.GetString("Cclientname"),
                                  cTransferReason = dr.GetString("Ctransferreason"),
                                  Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                  Cisincode = dr.GetString("Cisincode"),
                                  CISINName = dr.GetString("Ccompanyname"),
                                  Nquantity = dr.GetString("Nquantity"),
                                  Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                                  Csettlementno = dr.GetString("Csettlementno"),
                                  DPBPID = dr.GetString("cotherdpid"),
                                  Verify = "Y",
                                  cchecker = dr.GetString("Cchecker").ToUpper(),
                                  Ntransaction = dr.GetString("Ntransaction"),
                                  Nsubtransaction = dr.GetString("Nsubtransaction"),
                                  Ctargetclientid = dr.GetString("Cotherclientboid"),
                                  cotherclientboid = dr.GetString("COTHERCLIENTBOID"),
                                  Nconsideration = dr.GetDouble("NCONSIDERATION"),
                                  Cmaker = dr.GetString("Cmaker").ToUpper(),
                                  cslipbooktag = dr.GetString("cslipbooktag"),
                                  DPCMName = dr.GetString("DPCMName")== "Error"? string.Empty : dr.GetString("DPCMName"),
                                  CBUYERSBANKACCOUNTNUMBER = dr.GetString("cbuyersbankaccountnumber"),
                                  CBUYERSBANKNAME = dr.GetString("cbuyersbankname"),
                                  CBUYERSNAMES = dr.GetString("cbuyersnames"),
                                  DPAYMENTINSTRUMENTDATE = dr.GetNullableDateTime("dpaymentinstrumentdate"),
                                  CPAYMENTTRANSACTIONREFNO = dr.GetString("cpaymenttransactionrefno"),
                                  NMODEOFPAYMENT = dr.GetNullableInt32("nmodeofpayment")
                              }).ToList();

                    oListContainer.Add(PayOut);
                    break;
                #endregion

                #region InterSettelement
                // Inter-settlement rows carry both sides of the move: from and to market code, and
                // from and to settlement number. They also carry the pool account number and
                // instruction reference, with Verify fixed to "Y".
                case InstructionType.InterSettelement:

                    InterSettlement = (from DataRow dr in dtInstruction.Rows
                                       select new REInstructionInterSettelement
                                       {
                                           Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                           Cisincode = dr.GetString("Cisincode"),
                                           Ccompanyname = dr.GetString("Ccompanyname"),
                                           Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                           Cfrommarketcode = dr.GetString("Cfrommarketcode"),
                                           Cfromsettlementno = dr.GetString("Cfromsettlementno"),
                                           ctomarketcode = dr.GetString("Ctomarketcode"),
                                           Ctosettlementno = dr.GetString("Ctosettlementno"),
                                           Nquantity = dr.GetString("Nquantity"),
                                           Cmaker = dr.GetString("Cmaker").ToUpper(),
                                           Cclientname = dr.GetString("Cclientname"),
                                           Cinstructionreferenceno = dr.GetString("Cinstructionreferenceno"),
                                           Cpoolaccountno = dr.GetString("Cpoolaccountno"),
                                           cchecker = dr.GetString("cchecker").ToUpper(), Verify = "Y"
                                       }).ToList();

                    oListContainer.Add(InterSettlement);
                    break;
                #endregion

                #region Dr. Cr. Transfer/InterDepository
                // DrCrTransfer maps to the InterDepository shape. Unlike PayOut, it takes the
                // target client from Ctargetclientid and adds Cothersettlement, while keeping the
                // same buyer bank and payment fields.
                case InstructionType.DrCrTransfer:

                    InterDepository = (from DataRow dr in dtInstruction.Rows
                                       select new REInstructionInterDepository
                                       {
                                           Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                           Cclientboid = dr.GetString("Cclientboid"),
                                           cTransferReason = dr.GetString("Ctransferreason"),
                                           Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                           Cisincode = dr.GetString("Cisincode"),
                                           Ccompanyname = dr.GetString("Ccompanyname"),
                                           Nquantity = dr.GetString("Nquantity"),
                                           Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                                           Csettlementno = dr.GetString("Csettlementno"),
                                           Ctargetclientid = dr.GetString("Ctargetclientid"),
                                           Cothersettlement = dr.GetString("Cothersettlement"),
                                           Cmaker = dr.GetString("Cmaker").ToUpper(),
                                           Nconsideration = dr.GetDouble("NCONSIDERATION"),
                                           Cclientname = dr.GetString("Cclientname"),
                                           Verify = "Y",
                                           Ntransaction = dr.GetString("Ntransaction"),
                                           Nsubtransaction = dr.GetString("Nsubtransaction"),
                                           cchecker = dr.GetString("cchecker").ToUpper(),
                                           CBUYERSBANKACCOUNTNUMBER = dr.GetString("cbuyersbankaccountnumber"),
                                           CBUYERSBANKNAME = dr.GetString("cbuyersbankname"),
                                           CBUYERSNAMES = dr.GetString("cbuyersnames"),
                                           DPAYMENTINSTRUMENTDATE = dr.GetNullableDateTime("dpaymentinstrumentdate"),
                                           CPAYMENTTRANSACTIONREFNO = dr.GetString("cpaymenttransactionrefno"),
                                           NMODEOFPAYMENT = dr.GetNullableInt32("nmodeofpayment")
                                       }).ToList();

                    oListContainer.Add(InterDepository);
                    break;
                #endregion

                #region Pool
                case InstructionType.Pool:

                    // LedgerBal and creverify are read only when the table has those columns;
                    // otherwise each is an empty string, so a query without them still maps. The
                    // market type, settlement and CCMID columns are read as text.
                    pool = dtInstruction.Rows.Cast<DataRow>().Select(dr => new REInstructionPool
                    {
                        Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                        Cclientboid = dr.GetString("Cclientboid"),
                        Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                        Cisincode = dr.GetString("Cisincode"),
                        Ccompanyname = dr.GetString("Ccompanyname"),
                        Nquantity = dr.GetString("Nquantity"),
                        Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                        Csettlementno = dr.GetString("Csettlementno"),
                        CCMID = dr.GetString("CCMID"),
                        Cmaker = dr.GetString("cmaker").ToUpper(),
                        cothermarketcode = dr.GetString("cothermarketcode"),
                        cothersettlementno = dr.GetString("cothersettlementno"),
                        LedgerBal = (dtInstruction.Columns.Contains("LedgerBal") ? dr.GetString("LedgerBal") : ""),
                        Cclientname = dr.GetString("Cclientname"),
                        Verify = "Y",
                        creverify = (dtInstruction.Columns.Contains("creverify") ? dr.GetString("creverify") : ""),
                        Ntransaction = dr.GetString("Ntransaction"),
                        Nsubtransaction = dr.GetString("Nsubtransaction"),
                        cchecker = dr.GetString("cchecker").ToUpper()
                    }).ToList();

                    oListContainer.Add(pool);
                    break;
                #endregion

                #region Account Close, Account Close Rename
                case InstructionType.AccountClose:
                case InstructionType.AccountCloseRename:
                    // For the two account-close types, an empty table makes the method return null
                    // instead of a zipped container, and the branch log below is not written.
                    if (dtInstruction.Rows.Count == 0) return null;


                    // Here NTRANSACTION and NSUBTRANSACTION are read as Int32, while the other
                    // shapes keep them as text. CVERIFY is read from the VERIFY column instead of
                    // being fixed.
                    AccountClose = (from DataRow dr in dtInstruction.Rows
                                    select new modAcCloseTransInst
                                    {
                                        NSERIALNO = dr.GetStringWithoutTrim("NSERIALNO"),
                                        Cclientboid = dr.GetString("CCLIENTBOID"),
                                        CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                        CTRANSFERREASON = dr.GetString("Ctransferreason"),
                                        DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                                        COTHERDPID = dr.GetString("COTHERDPID"),
                                        COTHERCLIENTBOID = dr.GetString("COTHERCLIENTBOID"),
                                        CREASONDESCRIPTION = dr.GetString("CREASONDESCRIPTION"),
                                        CDEMISEINDICATORFLAG = dr.GetString("CDEMISEINDICATORFLAG"),
                                        CACCOUNTCLOSUREFLAG = dr.GetString("CACCOUNTCLOSUREFLAG"),
                                        CVERIFY = dr.GetString("VERIFY"),
                                        Cmaker = dr.GetString("CMAKER").ToUpper(),
                                        NTRANSACTION = dr.GetInt32("NTRANSACTION"),
                                        NSUBTRANSACTION = dr.GetInt32("NSUBTRANSACTION"),
                                        CCHECKER = dr.GetString("CCHECKER").ToUpper()
                                    }).ToList();

                    oListContainer.Add(AccountClose);
                    break;
                #endregion

                // Any other InstructionType leaves the container empty, and the log reports zero
                // for every list.
                default:
                    break;
            }

            

            // The log always lists six blocks in the same order: PayIn, PayOut, InterSettlement,
            // InterDepository, Pool, AccountClose. Each block holds the method name, the list's
            // full type name and its count on separate lines. For a PayOut request returning 4
            // rows, the PayOut block ends in 4 and the other five end in 0.
            if (CurModUser.IsBranchLogin)
            {
                dblog = string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, PayIn.GetType().FullName, PayIn.Count);
                dblog += string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, PayOut.GetType().FullName, PayOut.Count);
                dblog += string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, InterSettlement.GetType().FullName, InterSettlement.Count);
                dblog += string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, InterDepository.GetType().FullName, InterDepository.Count);
                dblog += string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, pool.GetType().FullName, pool.Count);
                // The last block has no trailing newline, so the log text ends with the
                // AccountClose count.
                dblog += string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, AccountClose.GetType().FullName, AccountClose.Count);
                
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, dblog);
            }
            // Zips the container, which holds at most the one list chosen by the switch.
            return oListContainer.ZipWithSerialization();
        }

        /// <summary>
        /// Submits the re-verification result to the data layer and checks the reply with
        /// ExceptionFormating.HasError, calling SendException when it reports an error. Otherwise
        /// the reply is returned without its first two characters, so "AB7" becomes "7". A reply
        /// shorter than two characters makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public string GetReInstructionResult(modVerifyInstruction modVerifyInstruction)
        {
            dalReVerifyInstruction objdalReVerifyInstruction = new dalReVerifyInstruction(CurModUser);
            string result = objdalReVerifyInstruction.GetREInstructionResult(modVerifyInstruction);
            if (ExceptionFormating.HasError(result)) ExceptionFormating.SendException(result);

            return result.Substring(2);
        }
    }
}
