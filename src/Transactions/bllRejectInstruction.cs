/*
 * Reads instruction rows through the verification data layer, maps them into a row model chosen by
 * instruction type and returns them as a zipped container. GetRejInstructionResult passes a
 * request to the reject data layer and returns its reply minus the first two characters.
 * GetHoldingDetails returns a client's free balance per ISIN code. Each method builds its own
 * data-layer object from CurModUser. When the user logged in from a branch, the methods that build
 * lists write a hit log with the method name, list type and row count before zipping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Data;

using Model;
using Model.User;
using Model.Transactions;
using DataAccessLayer;
using Model.Settings;

namespace BusinessLogicLayer.Transactions
{
    public sealed class bllRejectInstruction
    {
        #region Declaration Section

        /// <summary>
        /// User context passed to each data-layer object; IsBranchLogin and LoginName decide
        /// whether and under which name hit logs are written.
        /// </summary>
        private Model.User.modUsers m_CurModUser;
        public Model.User.modUsers CurModUser
        {
            get { return m_CurModUser; }
            set { m_CurModUser = value; }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// The user must be set here because the methods read CurModUser.IsBranchLogin without a
        /// null check.
        /// </summary>
        public bllRejectInstruction(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion

        #region Methods
        /// <summary>
        /// VerifyInstruction serves both as the filter sent to the data layer with entryMethod and
        /// as the source of InstructionType, which picks the mapping. The container ends up with at
        /// most one list, whose row type matches that instruction type.
        /// </summary>
        public modZipClass GetRejectInstruction(modVerifyInstruction VerifyInstruction, int entryMethod)
        {
            ListContainer _lst = new ListContainer();
            dalVerifyInstruction objdal = new dalVerifyInstruction(CurModUser);
            // Every mapping below reads from this one table, so it must carry each column the
            // chosen branch names.
            DataTable objDT = objdal.GetVerifyInstruction(VerifyInstruction, entryMethod);
            // All five lists start null and at most one of them is filled. The branch log below
            // reports 0 for every list left null.
            List<REJInstructionPayIn> objlstPayIn = null;
            List<REJInstructionPayOut> objlstPayout = null;
            List<REJInstructionInterSettelement> objlstInterSettelment = null;
            List<REJInstructionInterDepository> objlstInterDeposi = null;
            List<REJInstructionPool> objlstPool = null;
            // With no rows a message is sent and no list is added. Execution still reaches the log
            // and returns a zipped empty container rather than null.
            if (objDT.Rows.Count == 0) ExceptionFormating.SendMessage("Record not found");
            else
            {
                // PayIn and DISInstruction share one mapping, and PayOut and DISDebitInstruction
                // share another. An instruction type without a case adds nothing, so the caller
                // gets an empty container.
                switch (VerifyInstruction.InstructionType)
                {
                    case (InstructionType.PayIn):
                    case (InstructionType.DISInstruction):
                        // A DPCMName value of exactly "Error" becomes an empty string, and any
                        // other name is kept. Verify is a single space and N is "Y" only in this
                        // branch; every other branch sets Verify to "Y" and leaves N unset.
                        objlstPayIn = (from DataRow dr in objDT.Rows
                                       select new REJInstructionPayIn
                                       {
                                           // Nserialno is read through GetStringWithoutTrim, while
                                           // the other text columns use GetString. The same split
                                           // holds in every branch.
                                           Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                           Cclientboid = dr.GetString("Cclientboid"),
                                           Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                           Cisincode = dr.GetString("Cisincode"),
                                           CisinName = dr.GetString("Ccompanyname"),
                                           Nquantity = dr.GetString("Nquantity"),
                                           Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                                           Csettlementno = dr.GetString("Csettlementno"),
                                           Cmaker = dr.GetString("Cmaker"),
                                           CBMPId = dr.GetString("ccbmpid"),
                                           Cclientname = dr.GetString("Cclientname"),
                                            LedgerBal =dr.GetString("LedgerBal"),
                                            DPCMName = dr.GetString("DPCMName") == "Error" ? string.Empty : dr.GetString("DPCMName"),
                                           Ntransaction = dr.GetString("Ntransaction"),
                                           Nsubtransaction = dr.GetString("Nsubtransaction"),
                                           cchecker = dr.GetString("cchecker"),
                                           creverify=dr.GetString("creverify"),
                                           Verify = " ",
                                           N = "Y"
                                       }).ToList();
                        _lst.Add(objlstPayIn);
                        break;
                    case (InstructionType.PayOut):
                    case (InstructionType.DISDebitInstruction):
                        // Pay-out rows carry the transfer reason and the counter-party columns.
                        // DPBPID comes from cotherdpid, while Ctargetclientid, cotherclientboid
                        // and OtherClient are all read from the other-client BOID column.
                        objlstPayout = (from DataRow dr in objDT.Rows
                                        select new REJInstructionPayOut
                                        {
                                            // DPCMName gets the same "Error" blanking as the
                                            // pay-in branch. cslipbooktag is read only here, and
                                            // Verify is "Y".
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
                                            Ctargetclientid = dr.GetString("cotherclientboid"),
                                            cotherclientboid = dr.GetString("cotherclientboid"),
                                            LedgerBal =dr.GetString("LedgerBal"),
                                            DPCMName = dr.GetString("DPCMName") == "Error" ? string.Empty : dr.GetString("DPCMName"),
                                            Cclientname = dr.GetString("Cclientname"),
                                            Verify = "Y",
                                            Cmaker = dr.GetString("Cmaker"),
                                            Ntransaction = dr.GetString("Ntransaction"),
                                            Nsubtransaction = dr.GetString("Nsubtransaction"),
                                            cchecker = dr.GetString("cchecker"),
                                            cslipbooktag=dr.GetString("cslipbooktag"),
                                            creverify=dr.GetString("creverify"),
                                            OtherClient = dr.GetString("Cotherclientboid")
                                        }).ToList();
                        _lst.Add(objlstPayout);
                        break;
                    case (InstructionType.InterSettelment):
                        // Inter-settlement rows have no client BOID or DPCMName. They read from/to
                        // market and settlement pairs instead, and both cccid and Cpoolaccountno
                        // are filled from the Cpoolaccountno column.
                        objlstInterSettelment = (from DataRow dr in objDT.Rows
                                                 select new REJInstructionInterSettelement
                                                 {
                                                     // The execution date is read with GetDateTime, while
                                                     // quantity, serial and transaction codes stay text,
                                                     // as in the other branches.
                                                     Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                                     Cisincode = dr.GetString("Cisincode"),
                                                     Ccompanyname = dr.GetString("Ccompanyname"),
                                                     Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                                     Cfrommarketcode = dr.GetString("Cfrommarketcode"),
                                                     Cfromsettlementno = dr.GetString("Cfromsettlementno"),
                                                     ctomarketcode = dr.GetString("ctomarketcode"),
                                                     Ctosettlementno = dr.GetString("Ctosettlementno"),
                                                     Nquantity = dr.GetString("Nquantity"),
                                                     Cmaker = dr.GetString("Cmaker"),
                                                     cccid = dr.GetString("Cpoolaccountno"),
                                                     LedgerBal = dr.GetString("LedgerBal"),
                                                     Cclientname = dr.GetString("Cclientname"),
                                                     Cinstructionreferenceno = dr.GetString("Cinstructionreferenceno"),
                                                     Cpoolaccountno = dr.GetString("Cpoolaccountno"),
                                                     cchecker = dr.GetString("cchecker"),
                                                     creverify=dr.GetString("creverify"),
                                                     Verify = "Y",
                                                     Ntransaction = dr.GetString("Ntransaction"),
                                                     Nsubtransaction = dr.GetString("Nsubtransaction")
                                                 }).ToList();
                        _lst.Add(objlstInterSettelment);
                        break;
                    case (InstructionType.InterDeposistory):
                        // Unlike the pay-out branch, Ctargetclientid here comes from its own
                        // Ctargetclientid column. Cothersettlement is read next to Csettlementno.
                        objlstInterDeposi = (from DataRow dr in objDT.Rows
                                             select new REJInstructionInterDepository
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
                                                 Cmaker = dr.GetString("Cmaker"),
                                                 LedgerBal = dr.GetString("LedgerBal"),
                                                 Cclientname = dr.GetString("Cclientname"),
                                                 Verify = "Y",
                                                 Ntransaction = dr.GetString("Ntransaction"),
                                                 Nsubtransaction = dr.GetString("Nsubtransaction"),
                                                 creverify = dr.GetString("creverify"),
                                                 cchecker = dr.GetString("cchecker")
                                             }).ToList();
                        _lst.Add(objlstInterDeposi);
                        break;
                    case (InstructionType.Pool):
                        // Pool rows add CCMID and the other market code and settlement number
                        // columns. Cmaker is looked up under the lowercase name "cmaker".
                        objlstPool = (from DataRow dr in objDT.Rows
                                      select new REJInstructionPool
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
                                          Cmaker = dr.GetString("cmaker"),
                                          cothermarketcode = dr.GetString("cothermarketcode"),
                                          cothersettlementno = dr.GetString("cothersettlementno"),
                                          LedgerBal = dr.GetString("LedgerBal"),
                                          Cclientname = dr.GetString("Cclientname"),
                                          Verify = "Y",
                                          creverify=dr.GetString("creverify"),
                                          Ntransaction = dr.GetString("Ntransaction"),
                                          Nsubtransaction = dr.GetString("Nsubtransaction"),
                                          cchecker = dr.GetString("cchecker")
                                      }).ToList();
                        _lst.Add(objlstPool);
                        break;
                }
            }

            // Runs only for branch logins, after the switch, so it also runs when no rows were
            // found.
            if (CurModUser.IsBranchLogin)
            {
                // Five blocks are written, one per row type, each with the method name, the list
                // type name and its count. For a pay-out result with 4 rows the entry shows 0 for
                // pay-in, 4 for pay-out and 0 for inter-settlement, inter-depository and pool.
                // Only the last block has no trailing newline.
                string sbuilder = string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, typeof(List<REJInstructionPayIn>).FullName, objlstPayIn == null ? 0 : objlstPayIn.Count) +
                 string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, typeof(List<REJInstructionPayOut>).FullName, objlstPayout == null ? 0 : objlstPayout.Count) +
                 string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, typeof(List<REJInstructionInterSettelement>).FullName, objlstInterSettelment == null ? 0 : objlstInterSettelment.Count) +
                 string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, typeof(List<REJInstructionInterDepository>).FullName, objlstInterDeposi == null ? 0 : objlstInterDeposi.Count) +
                 string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, typeof(List<REJInstructionPool>).FullName, objlstPool == null ? 0 : objlstPool.Count);

                bllHelper.WriteBranchHitLog(CurModUser.LoginName, sbuilder);
            }
            // The container is zipped even when it holds no list, so callers get a container, not
            // null.
            return bllBase.ZipWithSerialization(_lst);
        }

        public string GetRejInstructionResult(modVerifyInstruction modVerifyInstruction)
        {
            dalRejectInstruction objdal = new dalRejectInstruction(CurModUser);
            // The data layer answers with a status message, and HasError decides whether
            // SendException is called with it.
            string strMsg = objdal.GetRejInstructionResult(modVerifyInstruction);
            if (ExceptionFormating.HasError(strMsg))
                ExceptionFormating.SendException(strMsg);
            // The first two characters are dropped, so a 10-character reply returns its last 8.
            // The reply must have at least two characters, or Substring throws
            // ArgumentOutOfRangeException.
            return strMsg.Substring(2);
        }

        public modZipClass GetHoldingDetails(string ClientBOID, string isincode)
        {
            dalVerifyInstruction objdal = new dalVerifyInstruction(CurModUser);
            // A null table returns null without zipping, while a table with no rows yields a
            // zipped empty list and, for branch logins, a log count of 0.
            DataTable objDT = objdal.GetHoldingDetails(ClientBOID, isincode);
            if (objDT == null) return null;

            List<modHoldingDetail> boid = null;
            // ISINCODE comes from Cisincode, SRCIPNAME from Ccompanyname, and HOLDING from
            // Nfreebalance as a double.
            boid = (from DataRow dr in objDT.Rows
                    select new modHoldingDetail()
                     {
                         ISINCODE = dr.GetString("Cisincode"),
                         SRCIPNAME = dr.GetString("Ccompanyname"),
                         HOLDING = dr.GetDouble("Nfreebalance")
                     }).ToList<modHoldingDetail>();
            // The hit-log entry is method name, list type name and row count, separated by
            // newlines.
            if (CurModUser.IsBranchLogin)
            {
                string strLogMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, boid.GetType().FullName, boid.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLogMessage);
            }
            return bllBase.ZipWithSerialization(boid);

        }
        #endregion
    }
}
