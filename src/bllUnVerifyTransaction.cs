/*
 * Loads one category of instruction records through dalUnVerifyInstruction, turns each row of the
 * returned table into a typed record for that category, and sends the list back as a zipped,
 * serialized container. The user given to the constructor is the only shared state: each method
 * builds its own data-layer object with it, and the load method also checks it for branch logins
 * to write a per-call hit log. A second method gets a result string from the same data layer,
 * passes it to the error handler when it carries an error, and returns it without its first two
 * characters.
 */
using Model;
using System;
using System.Collections.Generic;
using Model.Transactions;
using Model.Settings;
using System.Data;
using DataAccessLayer;
using Model.User;
using System.Linq;
using System.Reflection;
using System.Text;
namespace BusinessLogicLayer
{
    /// <summary>
    /// Keeps no state beyond the current user, so one instance can serve repeated calls for that
    /// user; each call opens its own dalUnVerifyInstruction.
    /// </summary>
    public sealed class bllUnVerifyTransaction
    {
        /// <summary>
        /// Backing field for CurModUser; GetUnVerifyInstruction reads IsBranchLogin and LoginName
        /// from it, so it must hold a user before that method runs.
        /// </summary>
        modUsers bom;
        public modUsers CurModUser
        {
            get { return bom; }
            set { bom = value; }
        }

        /// <summary>
        /// Sets the user through the property, so the field and CurModUser always refer to the same
        /// object.
        /// </summary>
        public bllUnVerifyTransaction(modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        /// <summary>
        /// Queries the table for the requested filter, maps the rows in the branch chosen by
        /// InstructionType, adds that one list to a ListContainer, logs counts for branch users,
        /// and returns the zipped container.
        /// </summary>
        public modZipClass GetUnVerifyInstruction(modVerifyInstruction VerifyInstruction)
        {
            // Gets at most one list, because only one switch branch runs per call.
            ListContainer l = new ListContainer();
            dalUnVerifyInstruction objDalunVerify = new dalUnVerifyInstruction(CurModUser);
            DataTable dt = objDalunVerify.GetUnVerifyInstruction(VerifyInstruction);
            // Every category list starts as null so the hit log below can report 0 for each
            // category this call did not load.
            List<UNInstructionPayIn> oUNPayIn = null;
            List<UNInstructionPayOut> oUNPayOut = null;
            List<UNInstructionInterSettelement> oUNInterSettelement = null;
            List<UNInstructionInterDepository> oUNInterDepository = null;
            List<UNInstructionPool> oUNPool = null;
            List<modAcCloseTransInst> oUnrejModAcClose = null;

            // With no rows, the message goes to ExceptionFormating.SendMessage and no list is
            // added; if that call returns, an empty container is zipped and returned.
            if (dt.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Record not found");
            else
            {
                // An InstructionType with no case here adds nothing, so the container goes out
                // empty as in the no-row case.
                switch (VerifyInstruction.InstructionType)
                {
                    case InstructionType.PayIn:
                    // PayIn and PayInLP read the same columns into the same record shape.
                    case InstructionType.PayInLP:
                        // Unlike the other branches, pay-in records upper-case the maker, take
                        // Verify as a single space and set N to "Y"; the ISIN name comes from the
                        // Ccompanyname column.
                        oUNPayIn = (from DataRow dr in dt.Rows
                                   select new UNInstructionPayIn
                                   {
                                       // The serial number is read without trimming while other
                                       // text columns use GetString, so any padding in Nserialno
                                       // is kept as it is in every branch.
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
                                       cchecker = dr.GetString("cchecker"),
                                       Verify = " ",
                                       N = "Y"
                                   }).ToList();
                        l.Add(oUNPayIn);
                        break;
                    case InstructionType.PayOut:
                    // PayOut and PayOutLP share one mapping, which also brings the counterparty DP
                    // id (cotherdpid), the other client's BO id and the slip book tag.
                    case InstructionType.PayOutLP:
                        // Verify is fixed to "Y" for each pay-out row regardless of the table
                        // contents.
                        oUNPayOut = (from DataRow dr in dt.Rows
                                    select new UNInstructionPayOut
                                        {
                                            Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                            Cclientboid = dr.GetString("Cclientboid"),
                                            cTransferReason = dr.GetString("Ctransferreason"),
                                            Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                            Cisincode = dr.GetString("Cisincode"),
                                            CISINName = dr.GetString("Ccompanyname"),
                                            Nquantity = dr.GetString("Nquantity"),
                                            Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                                            Csettlementno = dr.GetString("Csettlementno"),
                                            DPBPID = dr.GetString("cotherdpid"),
                                            Cclientname = dr.GetString("Cclientname"),
                                            Verify = "Y",
                                            Cmaker = dr.GetString("Cmaker"),
                                            Ntransaction=dr.GetString("Ntransaction"),
                                            Nsubtransaction = dr.GetString("Nsubtransaction"),
                                            cchecker = dr.GetString("cchecker"),
                                            cslipbooktag = dr.GetString("cslipbooktag"),
                                            OtherClient = dr.GetString("cotherclientboid")
                                        }).ToList();
                        l.Add(oUNPayOut);
                        break;
                    case InstructionType.InterSettelement:
                        // Both cccid and Cpoolaccountno are filled from the same Cpoolaccountno
                        // column, so the two fields always match in these records.
                        oUNInterSettelement = (from DataRow dr in dt.Rows
                                              select new UNInstructionInterSettelement
                                              {
                                                  Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                                  Cisincode = dr.GetString("Cisincode"),
                                                  Ccompanyname = dr.GetString("Ccompanyname"),
                                                  Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                                  Cfrommarketcode =dr.GetString("Cfrommarketcode"),
                                                  Cfromsettlementno = dr.GetString("Cfromsettlementno"),
                                                  ctomarketcode =dr.GetString("ctomarketcode"),
                                                  Ctosettlementno = dr.GetString("Ctosettlementno"),
                                                  Nquantity = dr.GetString("Nquantity"),
                                                  Cmaker = dr.GetString("Cmaker"),
                                                  cccid = dr.GetString("Cpoolaccountno"),
                                                  Cclientname = dr.GetString("Cclientname"),
                                                  Cinstructionreferenceno = dr.GetString("Cinstructionreferenceno"),
                                                  Cpoolaccountno = dr.GetString("Cpoolaccountno"),
                                                  cchecker = dr.GetString("cchecker"),
                                                  Verify = "Y",
                                                  Ntransaction = dr.GetString("Ntransaction"),
                                                  Nsubtransaction = dr.GetString("Nsubtransaction"),
                                              }).ToList();
                        l.Add(oUNInterSettelement);
                        break;
                    case InstructionType.InterDepository:
                        // Inter-depository rows add the transfer reason and the target client id
                        // to the common columns.
                        oUNInterDepository = (from DataRow dr in dt.Rows
                                             select new UNInstructionInterDepository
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
                                                 Cmaker = dr.GetString("Cmaker"),
                                                 Cclientname = dr.GetString("Cclientname"),
                                                 Verify = "Y",
                                                 Ntransaction = dr.GetString("Ntransaction"),
                                                 Nsubtransaction = dr.GetString("Nsubtransaction"),
                                                 cchecker = dr.GetString("cchecker")
                                             }).ToList();
                        l.Add(oUNInterDepository);
                        break;
                    case InstructionType.Pool:
                        // Pool rows carry the CCMID plus the other market code and settlement
                        // number; maker comes from the lower-case cmaker column.
                        oUNPool = (from DataRow dr in dt.Rows
                                          select new UNInstructionPool
                                          {
                                              Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                              Cclientboid = dr.GetString("Cclientboid"),
                                              Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                              Cisincode =dr.GetString("Cisincode"),
                                              Ccompanyname = dr.GetString("Ccompanyname"),
                                              Nquantity = dr.GetString("Nquantity"),
                                              Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                                              Csettlementno = dr.GetString("Csettlementno"),
                                              CCMID = dr.GetString("CCMID"),
                                              cmaker = dr.GetString("cmaker"),
                                              cothermarketcode = dr.GetString("cothermarketcode"),
                                              cothersettlementno = dr.GetString("cothersettlementno"),
                                              Cclientname = dr.GetString("Cclientname"),
                                              Verify = "Y",
                                              Ntransaction = dr.GetString("Ntransaction"),
                                              Nsubtransaction = dr.GetString("Nsubtransaction"),
                                              cchecker = dr.GetString("cchecker")
                                          }).ToList();
                        l.Add(oUNPool);
                        break;
                    case InstructionType.AccCloseTransIn:
                    // Both account-closure directions map into modAcCloseTransInst with upper-case
                    // column names.
                    case InstructionType.AccCloseTransOut:
                        if (dt.Rows.Count == 0) return null;
                        // Here the transaction and sub-transaction numbers are read as Int32,
                        // while the other branches keep them as strings, and CVERIFY comes from
                        // the table's VERIFY column instead of being fixed.
                        oUnrejModAcClose = (from DataRow dr in dt.Rows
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
                                                Cmaker = dr.GetString("CMAKER"),
                                                NTRANSACTION = dr.GetInt32("NTRANSACTION"),
                                                NSUBTRANSACTION = dr.GetInt32("NSUBTRANSACTION"),
                                                CCHECKER = dr.GetString("CCHECKER")
                                            }).ToList();

                        l.Add(oUnrejModAcClose);
                        break;
                }
            }
            // The hit log is written only for branch logins; other users get the same result with
            // no log.
            if(CurModUser.IsBranchLogin)
            {
                // Builds six blocks, one per category, each "method name, newline, list type full
                // name, newline, row count, newline"; the last block has no trailing newline. For
                // a PayIn call returning 3 rows, the first block reads "GetUnVerifyInstruction",
                // the List of UNInstructionPayIn type name and "3", and the other five blocks
                // report 0.
                string strHitLog = string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, typeof(List<UNInstructionPayIn>).FullName, oUNPayIn == null ? 0 : oUNPayIn.Count) +
                                   string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, typeof(List<UNInstructionPayOut>).FullName, oUNPayOut == null ? 0 : oUNPayOut.Count)+
                                   string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, typeof(List<UNInstructionInterSettelement>).FullName, oUNInterSettelement == null ? 0 : oUNInterSettelement.Count)+
                                   string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, typeof(List<UNInstructionInterDepository>).FullName, oUNInterDepository == null ? 0 : oUNInterDepository.Count) +
                                   string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, typeof(List<UNInstructionPool>).FullName, oUNPool == null ? 0 : oUNPool.Count) +
                                   string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, typeof(List<modAcCloseTransInst>).FullName, oUnrejModAcClose == null ? 0 : oUnrejModAcClose.Count);
                // Stores the log text under the current user's login name.
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strHitLog);
            }
            // The container, holding one list or none, is handed to bllBase.ZipWithSerialization,
            // whose output is the method's result.
            return bllBase.ZipWithSerialization(l);
        }

        /// <summary>
        /// Returns the data layer's result text for the given instruction filter, minus its first
        /// two characters.
        /// </summary>
        public string UnVInstructionResult(modVerifyInstruction VerifyInstruction)
        {
            // Uses a fresh data-layer object built with the current user, as
            // GetUnVerifyInstruction does.
            dalUnVerifyInstruction objdalunVerify = new dalUnVerifyInstruction(CurModUser);
            string Result = objdalunVerify.GetUnVerifyInstructionResult(VerifyInstruction);
            // When HasError finds an error in the string, the whole string, prefix included, is
            // passed to SendException.
            if (Model.ExceptionFormating.HasError(Result))
                Model.ExceptionFormating.SendException(Result);
            // Drops the first two characters, so "XYdone" becomes "done"; a result shorter than
            // two characters makes Substring throw ArgumentOutOfRangeException.
            return Result.Substring(2);
        }
    }
}
