/*
 * Looks up verification instructions and holding details through dalVerifyInstruction, maps the
 * returned DataTable rows into typed model lists, and returns them compressed with
 * bllBase.ZipWithSerialization. GetVerifyInstruction picks one row shape from the instruction
 * type: pay-in, pay-out, inter-settlement, inter-depository, pool or account close.
 * GetHoldingDetails maps a client's holdings for one ISIN. GetVInstructionResult passes the data
 * layer's result string back with its first two characters cut off. Each call builds a fresh
 * data-access object from the shared CurModUser, and branch logins also get a hit log listing
 * method name, list type and row count.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Linq;
using Model.Settings;
using Model.User;
using DataAccessLayer;
using Model;
using Model.Transactions;

#endregion // NameSpaces

namespace BusinessLogicLayer.Transactions
{
    /// <summary>
    /// Holds no state beyond the current user, so one instance can serve any number of calls for
    /// that user.
    /// </summary>
    public sealed class bllVerifyInstruction
    {
        #region Constructor


        /// <summary>
        /// The given user is stored as is and later passed to every dalVerifyInstruction this class
        /// creates; nothing here checks it for null, so a null user only fails once a method reads
        /// IsBranchLogin or LoginName.
        /// </summary>
        public bllVerifyInstruction(modUsers oUser)
        {
            this.CurModUser = oUser;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Read by all three methods, both for building the data-access object and for the
        /// branch-login check, so replacing it changes whose context later calls run under.
        /// </summary>
        public modUsers CurModUser { get; set; }



        #endregion

        #region Methods

        /// <summary>
        /// GetVerifyInstruction
        /// </summary>
        public Model.Settings.modZipClass GetVerifyInstruction(modVerifyInstruction VerifyInstruction,int entryMethod)
        {

            // Collects the one mapped list that the switch produces; if no case matches or no rows
            // come back, it stays empty and is still zipped and returned.
            ListContainer objList = new ListContainer();
            // A new data-access object is built per call from CurModUser, and the instruction plus
            // entryMethod go to it unchanged; the rows that come back decide which columns the
            // mapping below can read.
            dalVerifyInstruction objdal = new dalVerifyInstruction(CurModUser);
            DataTable dt = objdal.GetVerifyInstruction(VerifyInstruction, entryMethod);

            /*
             CASE 2 THEN PAY IN 
             CASE 7 THEN PAY IN Normal SHEET
             CASE 13 THEN PAY IN Internal SHEET
             */

            List<modAcCloseTransInst> lstPayAcCloseVInstruction = null;
            // Only the list matching the instruction type is ever filled; the others stay null
            // until the branch-login block swaps them for empty lists so they can be counted.
            List<VInstructionPayIn> lstPayInVInstruction = null;
            List<VInstructionPayOut> lstPayOutVInstruction = null;
            List<VInstructionInterSettelement> lstVInstructionInterSettelement = null;
            List<VInstructionInterDepository> lstVInstructionInterDepository = null;
            List<VInstructionPool> lstVInstructionPool = null;


            // With zero rows the method reports "Record not found" through
            // ExceptionFormating.SendMessage; if that call returns, no list is added and the
            // method goes on to log and zip an empty container.
            if (dt.Rows.Count ==0)
                ExceptionFormating.SendMessage("Record not found");
            else
            {


                #region Find Pay Type

                // The instruction type alone picks the row shape, so the DataTable must carry the
                // columns of that shape; a type with no case here adds nothing to objList.
                switch (VerifyInstruction.InstructionType)
                {
                    #region PAY IN

                    case InstructionType.PAY_IN:
                    case InstructionType.PAY_IN_NORMALSHEET:
                    case InstructionType.PAY_IN_INTERNALSHEET:
                        // All three pay-in variants share one model. A DPCMName of "Error" becomes
                        // an empty string, the maker name is upper-cased, Verify is a single space
                        // rather than "Y", and N is always "Y". For example, a row with DPCMName
                        // "Error" and Cmaker "abc" yields DPCMName "" and Cmaker "ABC".
                        lstPayInVInstruction = (from DataRow dr in dt.Rows
                                                select new VInstructionPayIn
                                                {
                                                    // Nserialno is read with GetStringWithoutTrim in
                                                    // every case of this switch, while every other text
                                                    // column goes through GetString.
                                                    Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                                    Cclientboid = dr.GetString("Cclientboid"),
                                                    Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                                    Cisincode = dr.GetString("Cisincode"),
                                                    CisinName = dr.GetString("Ccompanyname"),
                                                    Nquantity = dr.GetString("Nquantity"),
                                                    Cmarkettypedesc =dr.GetString("Cmarkettypedesc"),
                                                    Csettlementno = dr.GetString("Csettlementno"),
                                                    Cmaker = dr.GetString("Cmaker").ToUpper(),
                                                    CBMPId = dr.GetString("ccbmpid"),
                                                    Cclientname = dr.GetString("Cclientname"),
                                                    LedgerBal = dr.GetString("LedgerBal"),
                                                    DPCMName = dr.GetString("DPCMName") == "Error" ? string.Empty : dr.GetString("DPCMName"),
                                                    Ntransaction = dr.GetString("Ntransaction"),
                                                    Nsubtransaction = dr.GetString("Nsubtransaction"),
                                                    cchecker = dr.GetString("cchecker"),
                                                    creverify = dr.GetString("creverify"),
                                                    Verify = " ",
                                                    N = "Y"
                                                }).ToList();


                        // The container receives the list itself as one item, not its rows one by
                        // one.
                        objList.Add(lstPayInVInstruction);

                        break;

                    #endregion

                    #region PAY OUT

                    case InstructionType.PAY_OUT:
                    case InstructionType.PAY_OUT_TARGET_TRANSFER:
                            // Pay-out and target-transfer rows share one model. Ctargetclientid,
                            // cotherclientboid and OtherClient are all filled from the same
                            // column. DPCMName "Error" is blanked as for pay-in, Verify is set to
                            // "Y", and the payment date and mode are read as nullable values.
                            lstPayOutVInstruction = (from DataRow dr in dt.Rows select new VInstructionPayOut
                                                    { Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                                    Cclientboid = dr.GetString("Cclientboid"),
                                                    cTransferReason = dr.GetString("Ctransferreason"),
                                                    Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                                    Cisincode = dr.GetString("Cisincode"),
                                                    CISINName = dr.GetString("Ccompanyname"),
                                                    Nquantity = dr.GetString("Nquantity"),
                                                    Cmarkettypedesc =dr.GetString("Cmarkettypedesc"),
                                                    Csettlementno = dr.GetString("Csettlementno"),
                                                    DPBPID = dr.GetString("cotherdpid"),
                                                    Ctargetclientid = dr.GetString("cotherclientboid"),
                                                    cotherclientboid = dr.GetString("cotherclientboid"),
                                                    nConsideration = dr.GetDouble("NCONSIDERATION"),
                                                    LedgerBal = dr.GetString("LedgerBal"),
                                                    DPCMName = dr.GetString("DPCMName") == "Error" ? string.Empty : dr.GetString("DPCMName"),
                                                    Cclientname = dr.GetString("Cclientname"),
                                                    Verify = "Y",
                                                    Cmaker = dr.GetString("Cmaker"),
                                                    Ntransaction = dr.GetString("Ntransaction"),
                                                    Nsubtransaction = dr.GetString("Nsubtransaction"),
                                                    cchecker = dr.GetString("cchecker"),
                                                    cslipbooktag = dr.GetString("cslipbooktag"),
                                                    creverify = dr.GetString("creverify"),
                                                    OtherClient = dr.GetString("Cotherclientboid"),                                                    
                                                    CBUYERSBANKACCOUNTNUMBER = dr.GetString("cbuyersbankaccountnumber"),
                                                    CBUYERSBANKNAME = dr.GetString("cbuyersbankname"),
                                                    CBUYERSNAMES = dr.GetString("cbuyersnames"),
                                                    DPAYMENTINSTRUMENTDATE = dr.GetNullableDateTime("dpaymentinstrumentdate"),
                                                    CPAYMENTTRANSACTIONREFNO = dr.GetString("cpaymenttransactionrefno"),
                                                    NMODEOFPAYMENT = dr.GetNullableInt32("nmodeofpayment"),
                                                   }).ToList();

                        // Only this list goes into the container for pay-out types; the pay-in
                        // list stays null.
                        objList.Add(lstPayOutVInstruction);
                        break;

                    #endregion

                    #region INTER SETTLEMENT

                    case InstructionType.INTER_SETTLEMENT:

                          // Both cccid and Cpoolaccountno take the Cpoolaccountno column, and
                          // Verify is set to "Y". Unlike the other cases, no client BO id column
                          // is read here.
                          lstVInstructionInterSettelement = (from DataRow dr in dt.Rows select new VInstructionInterSettelement {   
                                                    Dexecutiondate =  dr.GetDateTime("Dexecutiondate"), 
                                                    Cisincode = dr.GetString("Cisincode"),
                                                    Ccompanyname = dr.GetString("Ccompanyname"), 
                                                    Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                                    Cfrommarketcode = dr.GetString("Cfrommarketcode"),
                                                    Cfromsettlementno = dr.GetString("Cfromsettlementno"),
                                                    ctomarketcode = dr.GetString("ctomarketcode"),
                                                    Ctosettlementno = dr.GetString("Ctosettlementno"), 
                                                    Nquantity = dr.GetString("Nquantity"),
                                                    Cmaker = dr.GetString("Cmaker"),
                                                    cccid =dr.GetString("Cpoolaccountno"),
                                                    LedgerBal = dr.GetString("LedgerBal"),
                                                    Cclientname=dr.GetString("Cclientname"),
                                                    Cinstructionreferenceno = dr.GetString("Cinstructionreferenceno"),
                                                    Cpoolaccountno = dr.GetString("Cpoolaccountno"),
                                                    cchecker = dr.GetString("cchecker"),
                                                    creverify = dr.GetString("creverify"),
                                                    Verify="Y",
                                                      Ntransaction = dr.GetString("Ntransaction"),
                                                    Nsubtransaction = dr.GetString("Nsubtransaction"),
                                                }).ToList();
                          objList.Add(lstVInstructionInterSettelement);
                        break;


                    #endregion

                    #region INTER DEPOSITORY


                    case InstructionType.INTER_DEPOSITORY_TRANSFER:
                          // Maps inter-depository rows, copying the slip book tag into SlipBookTag
                          // and the payment columns into the same fields the pay-out model uses.
                          lstVInstructionInterDepository = (from DataRow dr in dt.Rows select new VInstructionInterDepository { 
                                                    // AcSerialNo depends on a substring test of the
                                                    // serial number. If it contains "-1" and the
                                                    // transfer reason code is "9", the value is
                                                    // "CL9999999999". If it contains "-1" with any other
                                                    // reason code, it is "TR9999999999". Otherwise it is
                                                    // empty. For example, serial "42-1" with reason "9"
                                                    // gives "CL9999999999", and serial "42" gives "".
                                                    // Because Contains matches anywhere, a serial such
                                                    // as "42-15" also takes one of the two fixed values.
                                                    Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                                    AcSerialNo = dr.GetStringWithoutTrim("Nserialno").Contains("-1") ? dr.GetString("ntransferreasoncode") == "9" ? "CL9999999999" : "TR9999999999" : string.Empty,
                                                    Cclientboid = dr.GetString("Cclientboid"),
                                                    cTransferReason = dr.GetString("Ctransferreason"),
                                                    Dexecutiondate =  dr.GetDateTime("Dexecutiondate"), 
                                                    Cisincode = dr.GetString("Cisincode"),
                                                    Ccompanyname = dr.GetString("Ccompanyname"),
                                                    Nquantity = dr.GetString("Nquantity"),
                                                    Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                                                    Csettlementno = dr.GetString("Csettlementno"), 
                                                    Ctargetclientid=dr.GetString("Ctargetclientid"),
                                                    Cothersettlement=dr.GetString("Cothersettlement"),
                                                    Nconsideration = dr.GetDouble("NCONSIDERATION"),
                                                    Cmaker = dr.GetString("Cmaker"),
                                                    LedgerBal = dr.GetString("LedgerBal"),
                                                    Cclientname = dr.GetString("Cclientname"), 
                                                    Verify = "Y",
                                                    Ntransaction = dr.GetString("Ntransaction"),
                                                    Nsubtransaction = dr.GetString("Nsubtransaction"),
                                                    creverify = dr.GetString("creverify"),
                                                    cchecker = dr.GetString("cchecker"),
                                                    SlipBookTag = dr.GetString("cslipbooktag"),
                                                    CBUYERSBANKACCOUNTNUMBER = dr.GetString("cbuyersbankaccountnumber"),
                                                    CBUYERSBANKNAME = dr.GetString("cbuyersbankname"),
                                                    CBUYERSNAMES = dr.GetString("cbuyersnames"),
                                                    DPAYMENTINSTRUMENTDATE = dr.GetNullableDateTime("dpaymentinstrumentdate"),
                                                    CPAYMENTTRANSACTIONREFNO = dr.GetString("cpaymenttransactionrefno"),
                                                    NMODEOFPAYMENT = dr.GetNullableInt32("nmodeofpayment"),
                                                  }).ToList();

                          // One list per call, added as a single container item like the other
                          // cases.
                          objList.Add(lstVInstructionInterDepository);
                        break;


                    #endregion

                    #region POOL



                    case InstructionType.POOL:
                          // Pool rows carry the other market code and settlement number next to
                          // the CCMID column, and Verify is fixed to "Y".
                          lstVInstructionPool = (from DataRow dr in dt.Rows select new VInstructionPool {
                                                    Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                                    Cclientboid = dr.GetString("Cclientboid"),
                                                    Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                                    Cisincode = dr.GetString("Cisincode"),
                                                    Ccompanyname = dr.GetString("Ccompanyname"),
                                                    Nquantity = dr.GetString("Nquantity"),
                                                    Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                                                    Csettlementno = dr.GetString("Csettlementno"),
                                                    CCMID = dr.GetString("CCMID"),
                                                    Cmaker = dr.GetString("cmaker"), 
                                                    cothermarketcode =dr.GetString("cothermarketcode"),
                                                    cothersettlementno =dr.GetString("cothersettlementno"),
                                                    LedgerBal = dr.GetString("LedgerBal"),
                                                    Cclientname = dr.GetString("Cclientname"),
                                                    Verify = "Y",
                                                    creverify = dr.GetString("creverify"),
                                                    Ntransaction = dr.GetString("Ntransaction"),
                                                    Nsubtransaction = dr.GetString("Nsubtransaction"),
                                                    cchecker = dr.GetString("cchecker"),
                                                }).ToList();
                          // As with the other cases, this list is the container's only entry.
                          objList.Add(lstVInstructionPool);
                        break;


                    #endregion

                    #region A/C CLOSE

                    case InstructionType.AC_RECEIVING:
                    case InstructionType.AC_CLOSING_PAYOUT:

                        if (dt.Rows.Count == 0)
                            return null;

                        // Account-close rows use a separate model. A literal "null" string in
                        // COTHERDPID or COTHERCLIENTBOID becomes an empty string, and CVERIFY
                        // comes from the VERIFY column instead of being fixed. NTRANSACTION and
                        // NSUBTRANSACTION are read as Int32 here, where the other cases keep them
                        // as strings.
                        lstPayAcCloseVInstruction = (from DataRow dr in dt.Rows
                                               select new modAcCloseTransInst
                                               {
                                                   // The upper-case column names here are the ones this
                                                   // shape expects; DataRow lookups by name ignore case
                                                   // when no two columns differ only by case.
                                                   NSERIALNO = dr.GetStringWithoutTrim("NSERIALNO"),
                                                   Cclientboid = dr.GetString("CCLIENTBOID"),
                                                   CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                                   DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                                                   COTHERDPID = dr.GetString("COTHERDPID") == "null" ? string.Empty : dr.GetString("COTHERDPID"),
                                                   CTRANSFERREASON = dr.GetString("Ctransferreason"),
                                                   COTHERCLIENTBOID = dr.GetString("COTHERCLIENTBOID") == "null" ? string.Empty : dr.GetString("COTHERCLIENTBOID"),
                                                   CREASONDESCRIPTION = dr.GetString("CREASONDESCRIPTION"),
                                                   CDEMISEINDICATORFLAG = dr.GetString("CDEMISEINDICATORFLAG"),
                                                   CACCOUNTCLOSUREFLAG = dr.GetString("CACCOUNTCLOSUREFLAG"),
                                                   CVERIFY = dr.GetString("VERIFY"),
                                                   Cmaker = dr.GetString("CMAKER"),
                                                    NTRANSACTION=dr.GetInt32("NTRANSACTION"),
                                                     NSUBTRANSACTION=dr.GetInt32("NSUBTRANSACTION"),
                                                     CCHECKER = dr.GetString("CCHECKER"),
                                               }).ToList();
                        // Added the same way as the other five lists, so callers read the
                        // container's first item for this type too.
                        objList.Add(lstPayAcCloseVInstruction);
                        break;


                    #endregion



                }
                #endregion // Find Pay Type

            }

            // The branch hit log is written whether or not rows were found or a case matched.
            if (CurModUser.IsBranchLogin)
            {
                // Unfilled lists are swapped for empty ones so the message below can read GetType
                // and Count on all six without a null check.
                lstPayInVInstruction = lstPayInVInstruction ?? new List<VInstructionPayIn>();
                lstPayOutVInstruction = lstPayOutVInstruction ?? new List<VInstructionPayOut>();
                lstVInstructionInterSettelement = lstVInstructionInterSettelement ?? new List<VInstructionInterSettelement>();
                lstVInstructionInterDepository = lstVInstructionInterDepository ?? new List<VInstructionInterDepository>();
                lstVInstructionPool = lstVInstructionPool ?? new List<VInstructionPool>();
                lstPayAcCloseVInstruction = lstPayAcCloseVInstruction ?? new List<modAcCloseTransInst>();

                // Six blocks are joined, one per list. Each holds the method name, the list's full
                // type name and its row count, separated by newlines. All six but the last end
                // with a newline. With three pay-in rows, the pay-in block shows 3 and the other
                // five show 0.
                string strMessage = string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstPayInVInstruction.GetType().FullName, lstPayInVInstruction.Count) +
                                        string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstPayOutVInstruction.GetType().FullName, lstPayOutVInstruction.Count) +
                                        string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstVInstructionInterSettelement.GetType().FullName, lstVInstructionInterSettelement.Count) +
                                        string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstVInstructionInterDepository.GetType().FullName, lstVInstructionInterDepository.Count) +
                                        string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstVInstructionPool.GetType().FullName, lstVInstructionPool.Count) +
                                        string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstPayAcCloseVInstruction.GetType().FullName, lstPayAcCloseVInstruction.Count);

                // The message goes to the branch hit log under the current user's login name.
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strMessage);
            }

            // Whatever the container holds, possibly nothing, is serialized and compressed for the
            // caller.
            return bllBase.ZipWithSerialization(objList);
           
           
           
            
        }

        /// <summary>
        /// GetVInstructionResult
        /// </summary>
        public string GetVInstructionResult(modVerifyInstruction modVerifyInstruction)
        {

            // A fresh data-access object per call, like the other methods, built from the current
            // user.
            dalVerifyInstruction objdal = new dalVerifyInstruction(CurModUser);

            // The data layer returns a plain string that carries either an error marker or a
            // result value.
            string result = objdal.GetVInstructionResult(modVerifyInstruction);

            // Strings that ExceptionFormating flags as errors are handed to SendException; if that
            // call returns, the same string still reaches the Substring below.
            if (ExceptionFormating.HasError(result))
               ExceptionFormating.SendException(result);

            // The first two characters of the result are dropped, so "OKDone" becomes "Done". A
            // result shorter than two characters makes Substring throw
            // ArgumentOutOfRangeException.
            return result.Substring(2);
        
        }


        /// <summary>
        /// GetHoldingDetails
        /// </summary>
        public modZipClass GetHoldingDetails(string ClientBOID,string isincode)
        {
            // Built from CurModUser so the holding lookup runs in the same user context as the
            // instruction lookups.
            dalVerifyInstruction objdal = new dalVerifyInstruction(CurModUser);

                // Holdings are fetched for one client BO id and one ISIN code, both passed through
                // unchecked.
                DataTable dataTable = objdal.GetHoldingDetails(ClientBOID, isincode);

                // Only a null table returns null; an empty table goes on and is zipped as an empty
                // list.
                if (dataTable == null)
                return null;


                List<modHoldingDetail> lstHoldingDetail = null;

                // Each row keeps just the ISIN, the company name and the free balance, read as a
                // double into HOLDING.
                lstHoldingDetail = (from DataRow dr in dataTable.Rows
                                    select new modHoldingDetail
                                    {
                                        ISINCODE = dr.GetString("Cisincode"),
                                        SRCIPNAME = dr.GetString("Ccompanyname"),
                                        HOLDING = dr.GetDouble("Nfreebalance"),
                                    }).ToList();

                // Branch logins get one log block for this call, unlike the six blocks
                // GetVerifyInstruction writes.
                if (CurModUser.IsBranchLogin)
                {
                    // Method name, list type name and row count on separate lines, with no
                    // trailing newline.
                    string strMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstHoldingDetail.GetType().FullName, lstHoldingDetail.Count);

                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strMessage);
                }

                // The list is returned directly as the zipped payload, not wrapped in a
                // ListContainer as GetVerifyInstruction does.
                return bllBase.ZipWithSerialization(lstHoldingDetail);


        }
        #endregion

    }



}
