/*
 * Lists the batch numbers of instructions, shows a batch's instructions, and saves a batch
 * re-initialisation, all through dalReInitializeBatchNumber for one instruction type and execution
 * date. getBatchNo turns the batch numbers into combo-box items. getInstructionDetail loads one
 * batch and uses the numeric instruction type to choose one of ten row mappings, each producing a
 * different model list. Every mapping ends with the same branch-hit log and Server.Serialize call.
 * SaveBatchReInitial sends type, date and batch number to the data layer and returns its message
 * once HasError reports no error. No state is shared between calls apart from the current user.
 */
namespace BusinessLogicLayer.Utility
{
    using DataAccessLayer.Utility;
    using Model;
    using Model.Files;
    using Model.Helper;
    using Model.Masters;
    using Model.Settings;
    using Model.Transactions;
    using Model.Transactions.Remat;
    using Model.User;
    using Model.Utility;
    using Serialization;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reflection;

    public class bllReInitializeBatchNumber
    {
        #region Properties
        /// <summary>
        /// Backing field for CurModUser, set in the constructor. Every method builds a new
        /// data-access object from it and checks its IsBranchLogin before logging.
        /// </summary>
        private modUsers _CurrUser;

        public modUsers CurModUser
        {
            get { return _CurrUser; }
            set { _CurrUser = value; }

        }
        #endregion

        #region Constructor
        /// <summary>
        /// Only stores the user; nothing is loaded here, so each method queries the data layer
        /// afresh.
        /// </summary>
        public bllReInitializeBatchNumber(modUsers oUser)
        {
            this.CurModUser = oUser;
        }
        #endregion

        #region
        /// <summary>
        /// Returns the batches available for one instruction type and execution date as serialized
        /// combo-box items.
        /// </summary>
        public modZipClass getBatchNo(int vInstructionType, DateTime ExecutionDate)
        {
            DataTable dt = new dalReInitializeBatchNumber(CurModUser).getBatchNo(vInstructionType, ExecutionDate);
            // A null table and an empty table are each reported as 'Record not Found' through
            // ExceptionFormating.SendMessage. The null check comes first because Rows cannot be
            // read from a null table.
            if (dt == null)
                ExceptionFormating.SendMessage("Record not Found");
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record not Found");

            // Each row becomes one combo item whose text and value both come from the Nbatchno
            // column. The column is read once as a string for DISPLAYMEMBER and once as an integer
            // for VALUEMEMBER.
            List<FillAllComboBox> objList = dt.Rows.Cast<DataRow>()
                .Select(dr => new FillAllComboBox()
                {
                    DISPLAYMEMBER = dr.GetString("Nbatchno"),
                    VALUEMEMBER = dr.GetInt32("Nbatchno"),
                }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                // The branch log has three lines: method name, list type full name and item count.
                // For example, four batches give 'getBatchNo', then the List type name, then '4'.
                string stackLogin = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, objList.GetType().FullName, objList.Count);
                bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, stackLogin);
            }

            return Server.Serialize(objList);
        }

        /// <summary>
        /// Loads the instructions of one batch and maps them according to vInstructionType. The
        /// data layer receives the same three arguments for every type, and the switch below
        /// decides which columns are read and which model list is serialized.
        /// </summary>
        public modZipClass getInstructionDetail(int vInstructionType,DateTime ExecutionDate, int Batchno)
        {
             DataTable dt = new dalReInitializeBatchNumber(CurModUser).getInstructionDetail(vInstructionType, ExecutionDate, Batchno);
             // Missing and empty results are both reported as 'Record not Found' through
             // SendMessage, with null checked before Rows is touched.
             if (dt == null)
                 ExceptionFormating.SendMessage("Record not Found");
             if (dt.Rows.Count == 0)
                 ExceptionFormating.SendMessage("Record not Found");
             // Case labels stacked together share one mapping. For example, types 0, 3 and 4 all
             // produce modPayInInterDepoPool lists. Types 0 through 22 each have a mapping;
             // anything else reaches default.
             switch (vInstructionType)
             {
                 case 0:
                 case 3:
                 case 4:
                     {
                         // Columns guarded by Columns.Contains may be absent from the result and
                         // then become String.Empty. NSERIALNO, CCLIENTBOID, CLNAME and NQUANTITY
                         // are read unconditionally. CISINNAME is filled from a column named
                         // ISINNAME, not CISINNAME. The lambda captures dt, so the column test
                         // runs once per row.
                         List<modPayInInterDepoPool> objList = dt.Rows.Cast<DataRow>()
                                                             .Select(dr => new modPayInInterDepoPool()
                                                             {
                                                                 NSERIALNO = dr.GetString("NSERIALNO"),
                                                                 CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                                                 CLNAME = dr.GetString("CLNAME"),
                                                                 CISINCODE = (dt.Columns.Contains("CISINCODE")) ? dr.GetString("CISINCODE") : String.Empty,
                                                                 CISINNAME = (dt.Columns.Contains("ISINNAME")) ? dr.GetString("ISINNAME") : String.Empty,
                                                                 CMARKETCODE = (dt.Columns.Contains("CMARKETCODE")) ? dr.GetString("CMARKETCODE") : String.Empty,
                                                                 CSETTLEMENTNO = (dt.Columns.Contains("CSETTLEMENTNO")) ? dr.GetString("CSETTLEMENTNO") : String.Empty,
                                                                 NQUANTITY = dr.GetNullableDouble("NQUANTITY", 2),
                                                             }).ToList();

                         if (CurModUser.IsBranchLogin)
                         {
                             // The recorded method name is getInstructionDetail, because
                             // GetCurrentMethod is called here in the method body and not inside a
                             // lambda.
                             string stackLogin = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, objList.GetType().FullName, objList.Count);
                             bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, stackLogin);
                         }

                         return Server.Serialize(objList);
                     }
                 case 1:
                 case 5:
                     {
                         // Types 1 and 5 read the same columns as types 0, 3 and 4, plus
                         // COTHERDPID, which is also optional and defaults to String.Empty.
                         List<modPayoutCLientInst> objList = dt.Rows.Cast<DataRow>()
                                                             .Select(dr => new modPayoutCLientInst()
                                                             {
                                                                 NSERIALNO = dr.GetString("NSERIALNO"),
                                                                 CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                                                 CLNAME = dr.GetString("CLNAME"),
                                                                 CISINCODE = (dt.Columns.Contains("CISINCODE")) ? dr.GetString("CISINCODE") : String.Empty,
                                                                 CISINNAME = (dt.Columns.Contains("ISINNAME")) ? dr.GetString("ISINNAME") : String.Empty,
                                                                 CMARKETCODE = (dt.Columns.Contains("CMARKETCODE")) ? dr.GetString("CMARKETCODE") : String.Empty,
                                                                 CSETTLEMENTNO = (dt.Columns.Contains("CSETTLEMENTNO")) ? dr.GetString("CSETTLEMENTNO") : String.Empty,
                                                                 COTHERDPID = (dt.Columns.Contains("COTHERDPID")) ? dr.GetString("COTHERDPID") : String.Empty,
                                                                 NQUANTITY = dr.GetNullableDouble("NQUANTITY", 2),
                                                             }).ToList();

                         if (CurModUser.IsBranchLogin)
                         {
                             string stackLogin = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, objList.GetType().FullName, objList.Count);
                             bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, stackLogin);
                         }

                         return Server.Serialize(objList);
                     }
                 case 2:
                     {
                         // Type 2 fills CCLIENTBOID from the Cpoolaccountno column rather than a
                         // client column. It reads no market or settlement fields; only the ISIN
                         // fields are optional.
                         List<modInterSettle> objList = dt.Rows.Cast<DataRow>()
                                                             .Select(dr => new modInterSettle()
                                                             {
                                                                 NSERIALNO = dr.GetString("NSERIALNO"),
                                                                 CCLIENTBOID = dr.GetString("Cpoolaccountno"),
                                                                 CLNAME = dr.GetString("CLNAME"),
                                                                 CISINCODE = (dt.Columns.Contains("CISINCODE")) ? dr.GetString("CISINCODE") : String.Empty,
                                                                 CISINNAME = (dt.Columns.Contains("ISINNAME")) ? dr.GetString("ISINNAME") : String.Empty,
                                                                 NQUANTITY = dr.GetNullableDouble("NQUANTITY", 2),
                                                             }).ToList();

                         if (CurModUser.IsBranchLogin)
                         {
                             string stackLogin = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, objList.GetType().FullName, objList.Count);
                             bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, stackLogin);
                         }

                         return Server.Serialize(objList);
                     }
                 case 6:
                 case 7:
                 case 8:
                     {
                         // CRRFNUMBER tries Crrfnumber first, then CDRFNUMBER, then falls back to
                         // String.Empty, so a table holding both columns gives the Crrfnumber
                         // value. The certificate count comes from nnoofcertificates, and the
                         // remaining fields are read unconditionally.
                         List<modRematEntry> objList = dt.Rows.Cast<DataRow>()
                                                         .Select(dr => new modRematEntry()
                                                         {
                                                             CRRFNUMBER = (dt.Columns.Contains("Crrfnumber")) ? dr.GetString("Crrfnumber") : (dt.Columns.Contains("CDRFNUMBER")) ? dr.GetString("CDRFNUMBER") : String.Empty,
                                                             NNOOFCERTIFICATE = dr.GetInt32("nnoofcertificates"),
                                                             CCLIENTBOID = dr.GetString("Cclientboid"),
                                                             CCLIENTNAME = dr.GetString("Clname"),
                                                             CISINCODE = dr.GetString("Cisincode"),
                                                             CISINNAME = dr.GetString("Isinname"),
                                                             NQUANTITY = dr.GetNullableDouble("Nquantity", 2),
                                                         }).ToList();

                         if (CurModUser.IsBranchLogin)
                         {
                             string stackLogin = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, objList.GetType().FullName, objList.Count);
                             bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, stackLogin);
                         }

                         return Server.Serialize(objList);
                     }
                 case 9:
                 case 10:
                 case 11:
                 case 12:
                 case 13:
                 case 14:
                     {
                         // Types 9 to 14 read the slip number as a 64-bit integer from Nserialno.
                         // CPLEDGORCLIENT is filled from CPLEDGOName and CPLEDGORCLIENTNAME from
                         // CPLEDGEEName. None of these columns is treated as optional.
                         List<modPledgeConfirmation> objList = dt.Rows.Cast<DataRow>()
                                                         .Select(dr => new modPledgeConfirmation()
                                                         {
                                                             NSLIPNO = dr.GetInt64("Nserialno"),
                                                             CPLEDGORCLIENT = dr.GetString("CPLEDGOName"),
                                                             CPLEDGORCLIENTNAME = dr.GetString("CPLEDGEEName"),
                                                             CISINCODE = dr.GetString("Cisincode"),
                                                             CISINNAME = dr.GetString("Isinname"),
                                                             NQUANTITY = dr.GetNullableDouble("Nquantity", 2),
                                                         }).ToList();

                         if (CurModUser.IsBranchLogin)
                         {
                             string stackLogin = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, objList.GetType().FullName, objList.Count);
                             bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, stackLogin);
                         }

                         return Server.Serialize(objList);
                     }
                 case 15:
                 case 16:
                     {
                         // Types 15 and 16 need only client identity. cdpinternalreferenceno is
                         // optional and defaults to String.Empty, while cclientboid and
                         // cclientname must be present.
                         List<modCustomerBOID> objList = dt.Rows.Cast<DataRow>()
                                                     .Select(dr => new modCustomerBOID()
                                                     {
                                                         CDPINTERNALREFERENCENO = (dt.Columns.Contains("cdpinternalreferenceno")) ? dr.GetString("cdpinternalreferenceno") : String.Empty,
                                                         CCLIENTBOID = dr.GetString("cclientboid"),
                                                         CCLIENTNAME = dr.GetString("cclientname"),
                                                     }).ToList();

                         if (CurModUser.IsBranchLogin)
                         {
                             string stackLogin = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, objList.GetType().FullName, objList.Count);
                             bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, stackLogin);
                         }

                         return Server.Serialize(objList);
                     }
                 case 17:
                     {
                         // Type 17 reads the slip book range as 64-bit integers (book number,
                         // start and end cheque number). The serial prefix and the slip-book tag
                         // are read as text.
                         List<modDISMaster> objList = dt.Rows.Cast<DataRow>()
                                                  .Select(dr => new modDISMaster()
                                                  {
                                                      CCLIENTBOID = dr.GetString("cclientboid"),
                                                      CLNAME = dr.GetString("Clname"),
                                                      CSLIPBOOKTAG = dr.GetString("cslipbooktag"),
                                                      NBOOKNUMBER = dr.GetInt64("nbooknumber"),
                                                      CSERIALNOPFX = dr.GetString("cserialnopfx"),
                                                      NSTARTCHEQUENO = dr.GetInt64("nstartchequeno"),
                                                      NENDCHEQUENO = dr.GetInt64("nendchequeno"),
                                                  }).ToList();

                         if (CurModUser.IsBranchLogin)
                         {
                             string stackLogin = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, objList.GetType().FullName, objList.Count);
                             bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, stackLogin);
                         }

                         return Server.Serialize(objList);
                     }
                 case 18:
                 case 19:
                     {
                         // Types 18 and 19 read every column unconditionally. NSERIALNO is taken
                         // as a string from Nserialno, and CTRANSREASON comes from
                         // ctransferreason.
                         List<modAccountClosureTransmission> objList = dt.Rows.Cast<DataRow>()
                                                     .Select(dr => new modAccountClosureTransmission()
                                                     {
                                                         NSERIALNO = dr.GetString("Nserialno"),
                                                         CCLIENTBOID = dr.GetString("Cclientboid"),
                                                         CLNAME = dr.GetString("Clname"),
                                                         COTHERDPID = dr.GetString("Cotherdpid"),
                                                         COTHERCLIENTBOID = dr.GetString("cotherclientboid"),
                                                         CTRANSREASON = dr.GetString("ctransferreason"),
                                                     }).ToList();

                         if (CurModUser.IsBranchLogin)
                         {
                             string stackLogin = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, objList.GetType().FullName, objList.Count);
                             bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, stackLogin);
                         }

                         return Server.Serialize(objList);
                     }
                 case 20:
                 case 21:
                     {
                         // Types 20 and 21 read nquantity with GetDouble rather than the
                         // GetNullableDouble used by the other quantity mappings. cremarks maps to
                         // CFREEZEREMARK, and cfreezereferenceno maps to CBPINSTID.
                         List<modFreezeUnFreeze> objList = dt.Rows.Cast<DataRow>()
                                                     .Select(dr => new modFreezeUnFreeze()
                                                     {
                                                         CCLIENTBOID = dr.GetString("cclientboid"),
                                                         CCLIENTNAME = dr.GetString("Cclientname"),
                                                         CISINCODE = dr.GetString("cisincode"),
                                                         CCOMPANYNAME = dr.GetString("Ccompanyname"),
                                                         NQUANTITY = dr.GetDouble("nquantity"),
                                                         CFREEZEDESC = dr.GetString("freezedesc"),
                                                         CREASONDESCRIPTION = dr.GetString("creasondescription"),
                                                         CLEVELDESCRIPTION = dr.GetString("cleveldescription"),
                                                         CFREEZEREMARK = dr.GetString("cremarks"),
                                                         CBPINSTID = dr.GetString("cfreezereferenceno"),
                                                     }).ToList();

                         if (CurModUser.IsBranchLogin)
                         {
                             string stackLogin = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, objList.GetType().FullName, objList.Count);
                             bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, stackLogin);
                         }

                         return Server.Serialize(objList);
                     }
                 case 22:
                     // This section has no braces, so the list lives in the switch block's own
                     // scope. C# does not allow it to share the name objList with the locals
                     // declared in the nested braced sections, which is why it is called objList1.
                     // Type 22 maps cclientboid to CBOID, along with ccmbpid and cpoaid.
                     List<modSpicePOAReg> objList1 = dt.Rows.Cast<DataRow>()
                                                     .Select(dr => new modSpicePOAReg()
                                                     {
                                                         CBOID=dr.GetString("cclientboid"),
                                                         CCMBPID = dr.GetString("ccmbpid"),
                                                         CPOAID = dr.GetString("cpoaid"),
                                                     }).ToList();

                     if (CurModUser.IsBranchLogin)
                     {
                         string stackLogin = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, objList1.GetType().FullName, objList1.Count);
                         bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, stackLogin);
                     }

                     return Server.Serialize(objList1);

                 // Any other instruction type, such as 23 or a negative value, returns null with
                 // no serialization and no branch log.
                 default:
                     return null;



             }
        }

        /// <summary>
        /// Forwards type, execution date and batch number to the data layer's SaveBatchReInitial. A
        /// message flagged by ExceptionFormating.HasError is passed to SendException.
        /// </summary>
        public string SaveBatchReInitial(int vInstructionType, DateTime ExeDate, int Batchno)
        {
            string strMessage = String.Empty;
            dalReInitializeBatchNumber objdalReInitializeBatchNumber = new dalReInitializeBatchNumber(CurModUser);
            strMessage = objdalReInitializeBatchNumber.SaveBatchReInitial(vInstructionType, ExeDate, Batchno);
            if (ExceptionFormating.HasError(strMessage))
                ExceptionFormating.SendException(strMessage);
            // The first two characters of the message are dropped before returning. A message
            // shorter than two characters would make Substring throw ArgumentOutOfRangeException.
            return strMessage.Substring(2);
        }
        #endregion

    }

}
