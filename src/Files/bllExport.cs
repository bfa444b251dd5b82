/*
 * Turns export data from DataAccessLayer.Files.dalExport into what the client receives: model
 * lists packed by bllBase.ZipWithSerialization or Serialization.Server.Serialize, or the path of a
 * file the data layer has written. Each public method builds a fresh dalExport bound to CurModUser
 * and calls it once or twice. It then either maps DataTable rows onto a model type or checks the
 * returned path with HasError. CurModUser, set by the constructor, is the only state shared
 * between calls. Empty results go to Model.ExceptionFormating.SendMessage, and the
 * client-modification export also zips the written files through Ionic.Zip loaded at run time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model;
using Model.Settings;
using BLException;

using Model.Files;
using Model.Transactions;
using System.ServiceModel;



using System.IO;
using BusinessLogicLayer.Masters.SetupAccounts.BoAccounts;
using Model.Masters.SetupAccounts.BoAccounts;
using Model.Masters;
using System.Reflection;


namespace BusinessLogicLayer.Files
{
    /// <summary>
    /// Holds no data beyond the current user, so the methods below can be called in any order on
    /// one instance.
    /// </summary>
    public sealed class bllExport
    {


        /// <summary>
        /// The user that every dalExport created here is built with; ExportHoldingODIN also reads
        /// its COUTPUTFOLDERPATH to locate the written file. Because the setter is public, a new
        /// value applies from the next call on.
        /// </summary>
        public Model.User.modUsers CurModUser { get; set; }


        /// <summary>
        /// Stores oUser as CurModUser without checking it; every later data-layer call runs under
        /// this user.
        /// </summary>
        public bllExport(Model.User.modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        #region "Export Instruction"

        //Non/Pending
        public Model.Settings.modZipClass getExportInstructionList(Model.Files.ParametersExportInstruction exportInstruction)
        {

            // Fills one ListContainer in two phases from two queries on the same parameters: first
            // the instruction rows, then the pending rows. Each phase appends at most one list,
            // chosen by instructionType, so the container's length depends on the type and on what
            // each query returned.
            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);
            Model.ListContainer oList = new Model.ListContainer();


            DataTable dt = oDALExport.getInstructionList(exportInstruction);
            // A zero-row instruction table is reported through SendMessage and mapping is skipped;
            // if SendMessage returns, execution still goes on to the pending query below.
            if (dt.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Instruction Not Found.");
            else
            {

                // Each instruction type selects its own row model and column set, and types
                // sharing case labels share a model.
                switch (exportInstruction.instructionType)
                {
                    // PayIn and DeMat both produce TempExportPayIn rows.
                    case Model.Settings.InstructionType.PayIn:
                    case Model.Settings.InstructionType.DeMat:
                        List<TempExportPayIn> payIn = null;
                        // Besides the common client, ISIN, quantity and settlement columns,
                        // NStatus is read from the column whose name is 'N' with the quote
                        // characters included, so the name has to match the query's column heading
                        // exactly.
                        payIn = (from dr in dt.Rows.Cast<DataRow>()
                                 select new TempExportPayIn()

                               {
                                   Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                   Cclientboid = dr.GetString("Cclientboid"),
                                   Cclientname = dr.GetString("Cclientname"),
                                   Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                   Cisincode = dr.GetString("Cisincode"),
                                   Ccompanyname = dr.GetString("Ccompanyname"),
                                   Nquantity = dr.GetString("Nquantity"),
                                   Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                                   Csettlementno = dr.GetString("Csettlementno"),
                                   Verify = dr.GetString("Verify"),
                                   NStatus = dr.GetString("'N'"),
                                   Cmaker = dr.GetString("Cmaker"),
                                   Ntransaction = dr.GetString("Ntransaction"),
                                   Nsubtransaction = dr.GetString("Nsubtransaction")

                               }).ToList();
                        // This becomes the container's first entry, and the pending list, if any,
                        // is appended after it.
                        oList.Add(payIn);
                        break;

                    // PayOut and CloserTransfer use TempExportPayOut, which adds Ctargetclientid
                    // to the PayIn columns and has no NStatus.
                    case Model.Settings.InstructionType.PayOut:
                    case Model.Settings.InstructionType.CloserTransfer:
                        List<TempExportPayOut> payOut = null;
                        payOut = (from dr in dt.Rows.Cast<DataRow>()
                                  select new TempExportPayOut()

                                {
                                    Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                    Cclientboid = dr.GetString("Cclientboid"),
                                    Cclientname = dr.GetString("Cclientname"),
                                    Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                    Cisincode = dr.GetString("Cisincode"),
                                    Ccompanyname = dr.GetString("Ccompanyname"),
                                    Nquantity = dr.GetString("Nquantity"),
                                    Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                                    Csettlementno = dr.GetString("Csettlementno"),
                                    Ctargetclientid = dr.GetString("Ctargetclientid"),
                                    Verify = dr.GetString("Verify"),
                                    Cmaker = dr.GetString("Cmaker"),
                                    Ntransaction = dr.GetString("Ntransaction"),
                                    Nsubtransaction = dr.GetString("Nsubtransaction"),
                                }).ToList();

                        oList.Add(payOut);
                        break;
                    // InterSettlement rows carry from/to settlement numbers, the from market code,
                    // the pool account and an instruction reference instead of a client BO id.
                    case Model.Settings.InstructionType.InterSettlement:
                        List<TempExportInterSettlement> interSettlement = null;
                        interSettlement = (from dr in dt.Rows.Cast<DataRow>()
                                           select new TempExportInterSettlement()
                        {

                            Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                            Cisincode = dr.GetString("Cisincode"),
                            Ccompanyname = dr.GetString("Ccompanyname"),
                            Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                            Cfrommarketcode = dr.GetString("Cfrommarketcode"),
                            Cfromsettlementno = dr.GetString("Cfromsettlementno"),
                            Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                            Ctosettlementno = dr.GetString("Ctosettlementno"),
                            Nquantity = dr.GetString("Nquantity"),
                            Cinstructionreferenceno = dr.GetString("Cinstructionreferenceno"),
                            Verify = dr.GetString("Verify"),
                            Cmaker = dr.GetString("Cmaker"),
                            Ntransaction = dr.GetString("Ntransaction"),
                            Nsubtransaction = dr.GetString("Nsubtransaction"),
                            Cpoolaccountno = dr.GetString("Cpoolaccountno"),
                            Cclientname = dr.GetString("Cclientname"),
                        }).ToList();
                        oList.Add(interSettlement);
                        break;
                    // InterDepository reads the same columns as PayOut, including Ctargetclientid,
                    // into its own TempExportInterDepository type.
                    case Model.Settings.InstructionType.InterDepository:
                        List<TempExportInterDepository> interDepository = null;
                        interDepository = (from dr in dt.Rows.Cast<DataRow>()
                                           select new TempExportInterDepository()

                               {
                                   Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                   Cclientboid = dr.GetString("Cclientboid"),
                                   Cclientname = dr.GetString("Cclientname"),
                                   Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                   Cisincode = dr.GetString("Cisincode"),
                                   Ccompanyname = dr.GetString("Ccompanyname"),
                                   Nquantity = dr.GetString("Nquantity"),
                                   Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                                   Csettlementno = dr.GetString("Csettlementno"),
                                   Ctargetclientid = dr.GetString("Ctargetclientid"),
                                   Verify = dr.GetString("Verify"),
                                   Cmaker = dr.GetString("Cmaker"),
                                   Ntransaction = dr.GetString("Ntransaction"),
                                   Nsubtransaction = dr.GetString("Nsubtransaction"),
                               }).ToList();
                        oList.Add(interDepository);
                        break;


                    // The three pool movements share TempExportPoolToPool, which adds CCMID plus
                    // the other market code and settlement number to the common columns.
                    case Model.Settings.InstructionType.SettlementToPool:
                    case Model.Settings.InstructionType.PoolToSettlement:
                    case Model.Settings.InstructionType.PoolToPool:
                        List<TempExportPoolToPool> poolToPool = null;
                        poolToPool = (from dr in dt.Rows.Cast<DataRow>()
                                      select new TempExportPoolToPool()

                                {
                                    Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                    Cclientboid = dr.GetString("Cclientboid"),
                                    Cclientname = dr.GetString("Cclientname"),
                                    Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                    Cisincode = dr.GetString("Cisincode"),

                                    Ccompanyname = dr.GetString("Ccompanyname"),

                                    Nquantity = dr.GetString("Nquantity"),
                                    Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                                    Csettlementno = dr.GetString("Csettlementno"),

                                    CCMID = dr.GetString("CCMID"),
                                    Verify = dr.GetString("Verify"),
                                    Cmaker = dr.GetString("Cmaker"),
                                    Ntransaction = dr.GetString("Ntransaction"),
                                    Nsubtransaction = dr.GetString("Nsubtransaction"),

                                    Cothermarketcode = dr.GetString("Cothermarketcode"),
                                    Cothersettlementno = dr.GetString("Cothersettlementno"),
                                }).ToList();
                        oList.Add(poolToPool);
                        break;

                    // Account closure and transmission rows use upper-case column names, include
                    // the checker, and read NTRANSACTION and NSUBTRANSACTION as Int64, unlike the
                    // text transaction fields of the instruction types above.
                    case Model.Settings.InstructionType.AccountClosure:
                    case Model.Settings.InstructionType.Transmission:
                        List<modAcClosuerTransmission> modAcClosuerTransmission = null;

                        if (dt.Rows.Count == 0)
                            return null;

                        modAcClosuerTransmission = (from dr in dt.Rows.Cast<DataRow>()
                                                    select new modAcClosuerTransmission()
                                                    {

                                                        NSERIALNO = dr.GetStringWithoutTrim("NSERIALNO"),

                                                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),

                                                        CCLIENTNAME = dr.GetString("CCLIENTNAME"),

                                                        DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),

                                                        COTHERDPID = dr.GetString("COTHERDPID"),

                                                        COTHERCLIENTBOID = dr.GetString("COTHERCLIENTBOID"),

                                                        CREASONDESCRIPTION = dr.GetString("CREASONDESCRIPTION"),

                                                        CDEMISEINDICATORFLAG = dr.GetString("CDEMISEINDICATORFLAG"),

                                                        CACCOUNTCLOSUREFLAG = dr.GetString("CACCOUNTCLOSUREFLAG"),

                                                        CVERIFY = dr.GetString("CVERIFY"),

                                                        CMAKER = dr.GetString("CMAKER"),

                                                        NTRANSACTION = dr.GetInt64("NTRANSACTION"),

                                                        NSUBTRANSACTION = dr.GetInt64("NSUBTRANSACTION"),

                                                        CCHECKER = dr.GetString("CCHECKER"),

                                                    }).ToList();

                        oList.Add(modAcClosuerTransmission);
                        break;


                    case Model.Settings.InstructionType.UnFreeze:
                    case Model.Settings.InstructionType.Freeze:

                        List<modFreezeUnFreeze> lstFreezeUnFreeze = null;
                        if (dt.Rows.Count == 0)
                            return null;


                        // Several properties come from differently named columns: CFREEZEDESC from
                        // freezedesc, CFREEZEREMARK from cremarks, CBPINSTID from
                        // cfreezereferenceno and CROWID from rowid. Quantity is read as a double
                        // and NSUBTRANSACTION as Int32.
                        lstFreezeUnFreeze = (from dr in dt.Rows.Cast<DataRow>()
                                             select new modFreezeUnFreeze()
                                        {

                                            CCLIENTBOID = dr.GetString("cclientboid"),

                                            CCLIENTNAME = dr.GetString("Cclientname"),

                                            CISINCODE = dr.GetString("cisincode"),

                                            CCOMPANYNAME = dr.GetString("Ccompanyname"),

                                            DDATEOFISSUE = dr.GetDateTime("ddateofissue"),

                                            DEXECUTIONDATE = dr.GetDateTime("dexecutiondate"),

                                            NQUANTITY = dr.GetDouble("nquantity"),

                                            CFREEZEDESC = dr.GetString("freezedesc"),

                                            CREASONDESCRIPTION = dr.GetString("creasondescription"),

                                            CLEVELDESCRIPTION = dr.GetString("cleveldescription"),

                                            NTRANSACTION = dr.GetInt64("ntransaction"),

                                            CFREEZEREMARK = dr.GetString("cremarks"),

                                            CBPINSTID = dr.GetString("cfreezereferenceno"),

                                            CMAKER = dr.GetString("cmaker"),

                                            CROWID = dr.GetString("rowid"),

                                            NSUBTRANSACTION = dr.GetInt32("nsubtransaction"),


                                        }).ToList();

                        oList.Add(lstFreezeUnFreeze);
                        break;

                    // These instruction types have no mapping, so this phase adds nothing to the
                    // container for them.
                    case Model.Settings.InstructionType.UpdateBoUcc:
                        break;
                    case Model.Settings.InstructionType.ChangeISIN:
                        break;
                    case Model.Settings.InstructionType.MergeISIN:
                        break;

                    case Model.Settings.InstructionType.SplitISIN:
                        break;
                    case Model.Settings.InstructionType.Remat:
                        break;
                }
            }


            //Pending
            DataTable dtPend = oDALExport.getPendingInstructionList(exportInstruction);

            // With no pending table, the container is zipped with only what the first phase added.
            if (dtPend == null)
                return bllBase.ZipWithSerialization(oList);

            // Zero pending rows is not reported as an error, unlike an empty instruction table.
            if (dtPend.Rows.Count == 0)
            {
                return bllBase.ZipWithSerialization(oList);
            }
            else
            {

                // Pending rows are grouped differently from the first switch; here InterDepository
                // joins PayIn, PayOut, CloserTransfer and DeMat in a single pending model.
                switch (exportInstruction.instructionType)
                {
                    case Model.Settings.InstructionType.PayIn:
                    case Model.Settings.InstructionType.InterDepository:
                    case Model.Settings.InstructionType.CloserTransfer:
                    case Model.Settings.InstructionType.PayOut:
                    case Model.Settings.InstructionType.DeMat:

                        // Pending quantities are read with GetDouble, while the instruction models
                        // above hold Nquantity as text; Creverify is the only status column
                        // carried.
                        List<TempExportPendingInstructionPay> lstPendingPayIn = null;
                        lstPendingPayIn = (from dr in dtPend.Rows.Cast<DataRow>()
                                           select new TempExportPendingInstructionPay()

                        {


                            Cclientboid = dr.GetString("Cclientboid"),
                            Cclientname = dr.GetString("Cclientname"),
                            Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                            Cisincode = dr.GetString("Cisincode"),
                            Ccompanyname = dr.GetString("Ccompanyname"),
                            Nquantity = dr.GetDouble("Nquantity"),

                            Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                            Csettlementno = dr.GetString("Csettlementno"),
                            Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                            Creverify = dr.GetString("Creverify")


                        }).ToList();

                        oList.Add(lstPendingPayIn);
                        break;



                    // Pending inter-settlement rows are keyed by pool account and from-settlement
                    // number, and Creverify is stored in the property named Creverif.
                    case Model.Settings.InstructionType.InterSettlement:


                        List<TempExportPendingSettlement> lstPendingSettlement = null;
                        lstPendingSettlement = (from dr in dtPend.Rows.Cast<DataRow>()
                                                select new TempExportPendingSettlement()
                            {

                                Cpoolaccountno = dr.GetString("Cpoolaccountno"),
                                Cclientname = dr.GetString("Cclientname"),
                                Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                Cisincode = dr.GetString("Cisincode"),
                                Ccompanyname = dr.GetString("Ccompanyname"),
                                Nquantity = dr.GetDouble("Nquantity"),

                                Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                                Cfromsettlementno = dr.GetString("Cfromsettlementno"),
                                Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                Creverif = dr.GetString("Creverify")
                            }).ToList();

                        oList.Add(lstPendingSettlement);
                        break;

                    // Pending pool rows additionally read Cothercmbpid, Cothermarketcode and
                    // Cothersettlementno beside the common columns.
                    case Model.Settings.InstructionType.SettlementToPool:
                    case Model.Settings.InstructionType.PoolToSettlement:
                    case Model.Settings.InstructionType.PoolToPool:

                        List<TempExportPendingPool> lstPendingPool = null;
                        lstPendingPool = (from dr in dtPend.Rows.Cast<DataRow>()
                                          select new TempExportPendingPool()
                            {

                                Cclientboid = dr.GetString("Cclientboid"),
                                Cclientname = dr.GetString("Cclientname"),
                                Dexecutiondate = dr.GetDateTime("Dexecutiondate"),
                                Cisincode = dr.GetString("Cisincode"),
                                Ccompanyname = dr.GetString("Ccompanyname"),
                                Nquantity = dr.GetDouble("Nquantity"),

                                Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                                Csettlementno = dr.GetString("Csettlementno"),
                                Nserialno = dr.GetStringWithoutTrim("Nserialno"),
                                Creverify = dr.GetString("Creverify"),
                                Cothercmbpid = dr.GetString("Cothercmbpid"),
                                Cothermarketcode = dr.GetString("Cothermarketcode"),
                                Cothersettlementno = dr.GetString("Cothersettlementno"),
                            }).ToList();

                        oList.Add(lstPendingPool);
                        break;

                    // Pending rows are not mapped for account closure or transmission; an empty
                    // TempExportPendingPool list is appended instead, so the container still gets
                    // a second entry.
                    case Model.Settings.InstructionType.AccountClosure:
                    case Model.Settings.InstructionType.Transmission:

                        oList.Add(new List<TempExportPendingPool>());
                        break;

                    // Pending freeze rows use the same modFreezeUnFreeze column mapping as the
                    // instruction phase, applied to dtPend.
                    case Model.Settings.InstructionType.UnFreeze:
                    case Model.Settings.InstructionType.Freeze:

                        List<modFreezeUnFreeze> lstPendingFreezeUnFreeze = null;
                        if (dt.Rows.Count == 0)
                            return null;

                        lstPendingFreezeUnFreeze = (from dr in dtPend.Rows.Cast<DataRow>()
                                                    select new modFreezeUnFreeze()
                                               {
                                                   CCLIENTBOID = dr.GetString("cclientboid"),
                                                   CCLIENTNAME = dr.GetString("Cclientname"),
                                                   CISINCODE = dr.GetString("cisincode"),
                                                   CCOMPANYNAME = dr.GetString("Ccompanyname"),
                                                   DDATEOFISSUE = dr.GetDateTime("ddateofissue"),
                                                   DEXECUTIONDATE = dr.GetDateTime("dexecutiondate"),
                                                   NQUANTITY = dr.GetDouble("nquantity"),
                                                   CFREEZEDESC = dr.GetString("freezedesc"),
                                                   CREASONDESCRIPTION = dr.GetString("creasondescription"),
                                                   CLEVELDESCRIPTION = dr.GetString("cleveldescription"),
                                                   NTRANSACTION = dr.GetInt64("ntransaction"),
                                                   CFREEZEREMARK = dr.GetString("cremarks"),
                                                   CBPINSTID = dr.GetString("cfreezereferenceno"),
                                                   CMAKER = dr.GetString("cmaker"),
                                                   CROWID = dr.GetString("rowid"),
                                                   NSUBTRANSACTION = dr.GetInt32("nsubtransaction"),
                                               }).ToList();

                        oList.Add(lstPendingFreezeUnFreeze);
                        break;

                    // No pending list is added for these types.
                    case Model.Settings.InstructionType.UpdateBoUcc:
                        break;
                    case Model.Settings.InstructionType.ChangeISIN:
                        break;
                    case Model.Settings.InstructionType.MergeISIN:
                        break;

                    case Model.Settings.InstructionType.SplitISIN:
                        break;
                    case Model.Settings.InstructionType.Remat:
                        break;


                }



                // Reached only when pending rows exist; the container holds whatever each phase
                // added, in phase order.
                return bllBase.ZipWithSerialization(oList);
            }

        }




        #endregion

        #region Speed-E Flag
        /// <summary>
        /// Reads the company parameter row(s) for the internet transaction and instruction ids.
        /// Returns null when both are non-zero. Otherwise it builds a message naming the ids that
        /// are zero, passes it to SendMessage, and returns that message if SendMessage returns.
        /// </summary>
        public string chkSpeedEFormat(Model.User.modUsers oUser)
        {
            string isInternetFlag = string.Empty;
            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);
            DataTable dt = oDALExport.chkSpeedEFormat();
            if (dt.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Record not found");
            else
            {
                // Every row overwrites isInternetFlag, so only the last row's ids decide the
                // outcome.
                foreach (DataRow dr in dt.Rows)
                {
                    // Both ids zero gives the combined text. A negative value makes
                    // Convert.ToUInt32 throw an OverflowException.
                    isInternetFlag = Convert.ToUInt32(dr["ninternettrnid"]) == 0 && Convert.ToUInt32(dr["ninternetinstid"]) == 0 ? "Transaction and Instruction ID" : string.Empty;
                    if (isInternetFlag == string.Empty)
                    {
                        // From here at most one id is zero: transaction 0 with instruction 7 gives
                        // "Transaction ID", which the next line leaves unchanged.
                        isInternetFlag = Convert.ToUInt32(dr["ninternettrnid"]) == 0 ? "Transaction ID" : string.Empty;
                        // Transaction 7 with instruction 0 formats an empty first part, giving "
                        // Instruction ID" with a leading space; both non-zero leaves the string
                        // empty.
                        isInternetFlag = Convert.ToUInt32(dr["ninternetinstid"]) == 0 ? string.Format("{0} Instruction ID", isInternetFlag) : isInternetFlag;
                    }
                }
                // An empty string means both ids are set, so there is nothing to report and the
                // caller gets null.
                if (string.IsNullOrEmpty(isInternetFlag))
                    return null;

                // Wraps the missing part, e.g. "Internet Transaction ID is Not Set in Company
                // Parameter".
                isInternetFlag = string.Format("Internet {0} is Not Set in Company Parameter", isInternetFlag);
                Model.ExceptionFormating.SendMessage(isInternetFlag);
            }

            // Returns either the formatted message or, when the table was empty and SendMessage
            // returned, the empty string.
            return isInternetFlag;
        }
        #endregion

        /// <summary>
        /// Asks dalExport to write the instruction file and returns its path; a result that
        /// HasError flags is handed to SendException.
        /// </summary>
        public string ExportInstruction(TempExportInstruction exportInstruction)
        {
            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);
            string path = oDALExport.ExportInstruction(exportInstruction);
            if (path.HasError())
                path.SendException();

            // The first two characters of the returned string are dropped. ExportDematRemat,
            // ExportDIS, setBulkExportInstruction and setClientModification strip them the same
            // way, while ExportHolding, ExportTranMiles and ExportHoldingMiles return the string
            // whole.
            return path.Substring(2);
        }




        #region "Export Demat Remat"

        /// <summary>
        /// Returns the maker column of each row for the given instruction type as a list of
        /// strings. A null or empty table gives an empty list, never null.
        /// </summary>
        public Model.Settings.modZipClass getMaker(Model.Settings.InstructionType instructionType)
        {
            List<string> oMaker = new List<string>();
            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);
            DataTable dt = oDALExport.getMaker(instructionType);

            if ((dt != null) && (dt.Rows.Count > 0))
            {
                oMaker = new List<string>();
                foreach (DataRow dr in dt.Rows)
                {
                    // Convert.ToString turns a DBNull maker into an empty string rather than
                    // throwing.
                    oMaker.Add(Convert.ToString(dr["maker"]));
                }
            }
            // Serialized with Serialization.Server.Serialize rather than
            // bllBase.ZipWithSerialization, as GetHoldingDates is.
            return Serialization.Server.Serialize(oMaker);
        }


        /// <summary>
        /// Maps export rows to the model for ExportParameters.ExportType and zips them; a type with
        /// no case below returns null.
        /// </summary>
        public Model.Settings.modZipClass getExportRecords(Model.Files.TempExportDematRemat ExportParameters)
        {
            modZipClass returnGetExportTable = null;
            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);

            DataTable dt = oDALExport.getExportRecords(ExportParameters);
            // There is no else branch: if SendMessage returns, the switch runs on the empty table
            // and the zip holds an empty list.
            if (dt.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Record not found");

            switch (ExportParameters.ExportType)
            {
                // Demat rows read NQUANTITY and NTRANSACTION as Int32 and the distinctive numbers
                // as Int64. N is read from the column named 'N' with its quotes.
                case Model.Files.modTypes.ImportTypes.Demat:

                    List<TempExportDemat> lstDemat = null;
                    lstDemat = (from dr in dt.Rows.Cast<DataRow>()
                                select new TempExportDemat()
                    {

                        DENTRYDATE = dr.GetDateTime("DENTRYDATE"),
                        CDRNNUMBER = dr.GetString("CDRNNUMBER"),
                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                        CISINCODE = dr.GetString("CISINCODE"),
                        cCompanyname = dr.GetString("cCompanyname"),
                        NQUANTITY = dr.GetInt32("NQUANTITY"),
                        DDISPATCHDATE = dr.GetDateTime("DDISPATCHDATE"),
                        NSTARTDISTINCTIVENO = dr.GetInt64("NSTARTDISTINCTIVENO"),
                        NENDDISTINCTIVENO = dr.GetInt64("NENDDISTINCTIVENO"),
                        CFOLIONUMBER = dr.GetString("CFOLIONUMBER"),
                        cclientname = dr.GetString("cclientname"),
                        NTRANSACTION = dr.GetInt32("NTRANSACTION"),
                        N = dr.GetString("'N'"),
                        csecondholdername = dr.GetString("csecondholdername"),
                        cthirdholdername = dr.GetString("cthirdholdername")

                    }).ToList();

                    returnGetExportTable = bllBase.ZipWithSerialization(lstDemat);
                    break;

                // Remat and RematVersion11 share TempExportRemat, where quantity, transaction
                // number and type of securities are kept as strings.
                case Model.Files.modTypes.ImportTypes.Remat:
                case Model.Files.modTypes.ImportTypes.RematVersion11:
                    List<TempExportRemat> lstRemat = null;
                    lstRemat = (from dr in dt.Rows.Cast<DataRow>()
                                select new TempExportRemat()
                    {

                        DENTRYDATE = dr.GetDateTime("DENTRYDATE"),
                        NRRNNUMBER = dr.GetString("NRRNNUMBER"),
                        CRRFNUMBER = dr.GetString("CRRFNUMBER"),
                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                        CISINCODE = dr.GetString("CISINCODE"),
                        ccompanyname = dr.GetString("ccompanyname"),
                        NTYPEOFSECURITIES = dr.GetString("NTYPEOFSECURITIES"),
                        NQUANTITY = dr.GetString("NQUANTITY"),
                        ctypeoflot = dr.GetString("ctypeoflot"),
                        NTRANSACTION = dr.GetString("NTRANSACTION"),
                        N = dr.GetString("'N'"),
                        CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                        csecondholder = dr.GetString("csecondholder"),
                        cthirdholder = dr.GetString("cthirdholder")
                    }).ToList();

                    returnGetExportTable = bllBase.ZipWithSerialization(lstRemat);
                    break;

                // Pledge rows read Nserialno with GetString rather than GetStringWithoutTrim, and
                // carry the pledgee DP and client ids, agreement number, order reference and
                // release date.
                case Model.Files.modTypes.ImportTypes.PledgeInstruction:
                    List<TempExportPledgeInstruction> lstPledgeInstruction = null;
                    lstPledgeInstruction = (from dr in dt.Rows.Cast<DataRow>()
                                            select new TempExportPledgeInstruction()

                              {

                                  Nserialno = dr.GetString("Nserialno"),
                                  Ddateofpledge = dr.GetDateTime("Ddateofpledge"),

                                  Cpledgorboid = dr.GetString("Cpledgorboid"),
                                  Cclientname = dr.GetString("Cclientname"),
                                  Cisinname = dr.GetString("Cisinname"),
                                  Cisincode = dr.GetString("Cisincode"),
                                  Nquantity = dr.GetString("Nquantity"),

                                  Cpledgeedpid = dr.GetString("Cpledgeedpid"),
                                  Cpledgeeclientid = dr.GetString("Cpledgeeclientid"),
                                  Cagreementno = dr.GetString("Cagreementno"),
                                  Norderrefno = dr.GetString("Norderrefno"),

                                  Dpledgereleasedate = dr.GetDateTime("Dpledgereleasedate"),

                                  Cmaker = dr.GetString("Cmaker"),
                                  Ntransaction = dr.GetString("Ntransaction"),
                                  Nsubtransaction = dr.GetString("Nsubtransaction"),
                                  N = dr.GetString("'N'")
                              }).ToList();

                    returnGetExportTable = bllBase.ZipWithSerialization(lstPledgeInstruction);
                    break;
            }

            // Null when ExportType matched no case.
            return returnGetExportTable;
        }

        /// <summary>
        /// Same write-then-check flow as ExportInstruction, for demat and remat files, with the two
        /// leading characters removed from the returned path.
        /// </summary>
        public string ExportDematRemat(Model.Files.TempExportDematRemat exportParameter)
        {
            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);
            string path = oDALExport.ExportDematRemat(exportParameter);
            if (path.HasError())
                path.SendException();

            return path.Substring(2);
        }

        #endregion


        /// <summary>
        /// Returns the remat entry dates as DateCollection items, serialized without compression
        /// through SerializationWithoutZip.
        /// </summary>
        public Model.Settings.modZipClass getRematEntryDate(Model.User.modUsers oUser)
        {
            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);
            DataTable dt = oDALExport.getRematEntryDate();
            List<DateCollection> oEntryDate = new List<DateCollection>();
            // Rows.Count cannot be negative, so the projection always runs; zero rows yield an
            // empty list.
            if (!(dt.Rows.Count < 0))
            {
                oEntryDate = (from dr in dt.Rows.Cast<DataRow>()
                              select new DateCollection()
                              {
                                  EntryDate = dr.GetDateTime("dates")
                              }).ToList();
            }
            return bllBase.SerializationWithoutZip(oEntryDate);
        }



        /// <summary>
        /// Writes the DIS export described by vDisExport; after the HasError check, the path is
        /// returned without its first two characters.
        /// </summary>
        public string ExportDIS(Model.Files.modDisExport vDisExport)
        {


            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);
            string path = oDALExport.ExportDIS(vDisExport);
            if (path.HasError())
                path.SendException();

            return path.Substring(2);
        }

        /// <summary>
        /// Holding export for one date and segment account, passing vIsPOAClient through. Unlike
        /// ExportInstruction, the data-layer string is returned with all its characters.
        /// </summary>
        public string ExportHolding(DateTime vHoldingDate, string vSegmentAc, bool vIsPOAClient)
        {
            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);
            string path = oDALExport.ExportHolding(vHoldingDate, vSegmentAc, vIsPOAClient);
            if (path.HasError())
                path.SendException();

            return path;
        }


        /// <summary>
        /// Delegates date-range resolution to bllHolding.GetDateFrom and serializes the resulting
        /// modFromToDate list.
        /// </summary>
        public Model.Settings.modZipClass GetHoldingDates(DateTime vStartDate, DateTime vEndDate)
        {
            bllHolding oBLLHolding = new bllHolding(CurModUser);
            List<Model.MainReports.modFromToDate> oReportDates = oBLLHolding.GetDateFrom(vStartDate, vEndDate);
            return Serialization.Server.Serialize(oReportDates);
        }

        /// <summary>
        /// Passes group code, date range, transaction type and output file name straight to the
        /// data layer; the returned path keeps all its characters.
        /// </summary>
        public string ExportTranMiles(string vGroupcode, DateTime vStartDate, DateTime vEndDate, string vTranType, string vOutputFileName)
        {


            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);
            string path = oDALExport.ExportTranMiles(vGroupcode, vStartDate, vEndDate, vTranType, vOutputFileName);
            if (path.HasError())
                path.SendException();

            return path;
        }

        /// <summary>
        /// Holding counterpart of ExportTranMiles for a single holding date; the path is also
        /// returned whole.
        /// </summary>
        public string ExportHoldingMiles(string vGroupcode, DateTime vHolding, string vOutputFileName)
        {


            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);
            string path = oDALExport.ExportHoldingMiles(vGroupcode, vHolding, vOutputFileName);
            if (path.HasError())
                path.SendException();

            return path;
        }

        #region "Bulk Instruction"

        /// <summary>
        /// Maps bulk instruction rows through FillExportBulkInst. The zipped payload is the list
        /// itself, not oList, so the client receives a List&lt;modExportBulkInst&gt;.
        /// </summary>
        public Model.Settings.modZipClass getBulkExportInstruction(string vBranchCode, bool IsExportAll)
        {
            ListContainer oList = new ListContainer();
            List<modExportBulkInst> lstBulkExportInstruction = new List<modExportBulkInst>();
            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);
            DataTable dt = oDALExport.getBulkExportInstruction(vBranchCode, IsExportAll);
            // If SendMessage returns on an empty table, the empty list created above is zipped.
            if (dt.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Instruction details not found for Exporting.");
            else
                lstBulkExportInstruction = FillExportBulkInst(dt);

            oList.Add(lstBulkExportInstruction);
            return bllBase.ZipWithSerialization(lstBulkExportInstruction);
        }

        /// <summary>
        /// Zipped form of getListBulkPendingInstruction; an empty pending table gives an empty list
        /// without any message.
        /// </summary>
        public Model.Settings.modZipClass getBulkPendingInstruction(string vBranchCode, bool IsExportAll)
        {
            List<modExportBulkInst> lstBulkExportInstruction = getListBulkPendingInstruction(vBranchCode, IsExportAll);
            return bllBase.ZipWithSerialization(lstBulkExportInstruction);
        }

        /// <summary>
        /// Zipped form of getListBulkExportedFiles, including its empty-history message.
        /// </summary>
        public Model.Settings.modZipClass getBulkExportedFiles()
        {
            List<modExportedFile> listmodExportedFile = getListBulkExportedFiles();
            return bllBase.ZipWithSerialization(listmodExportedFile);
        }

        /// <summary>
        /// Passes the DP id and file name to the data layer, checks the result with HasError and
        /// drops its first two characters.
        /// </summary>
        public string setBulkExportInstruction(string vDpId, string vFileName)
        {
            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);
            string path = oDALExport.setBulkExportInstruction(vDpId, vFileName);
            if (path.HasError())
                path.SendException();

            return path.Substring(2);
        }

        /// <summary>
        /// Public, unzipped reader used by getBulkPendingInstruction. It is the only bulk reader
        /// here that stays silent on zero rows and returns an empty list.
        /// </summary>
        public List<modExportBulkInst> getListBulkPendingInstruction(string vBranchCode, bool IsExportAll)
        {
            List<modExportBulkInst> lstBulkPenInst = new List<modExportBulkInst>();
            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);
            DataTable dt = oDALExport.getBulkPendingInstruction(vBranchCode, IsExportAll);
            if (dt.Rows.Count > 0)
                lstBulkPenInst = FillExportBulkInst(dt);

            return lstBulkPenInst;
        }

        /// <summary>
        /// Reports an empty export history through SendMessage; otherwise it maps each row with
        /// FillmodExportedFile.
        /// </summary>
        private List<modExportedFile> getListBulkExportedFiles()
        {
            List<modExportedFile> listmodExportedFile = new List<modExportedFile>();
            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);
            DataTable dt = oDALExport.getBulkExportedFiles();
            if (dt.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Recent Bulk Instruction Export details not found.");
            else
                listmodExportedFile = FillmodExportedFile(dt);

            return listmodExportedFile;
        }

        /// <summary>
        /// Maps a bulk instruction table whose columns vary by source. The fixed columns are always
        /// read, while pledge, demat and remat columns are read only when the table has them.
        /// Returns null for zero rows; both callers check the count first.
        /// </summary>
        private List<modExportBulkInst> FillExportBulkInst(DataTable vDataTable)
        {
            List<modExportBulkInst> lstBulkExportInstruction;

            lstBulkExportInstruction = null;

            if (vDataTable.Rows.Count == 0)
                return null;

            // Source and target names differ: CTRANTYPE comes from CINTTYPE, CFRMRKT from FRMRKT,
            // CFRSETT from FRSETT, CTOMRKT from TOMRKT, CTOSETT from TOSETT, CTRCLID from TRCLID
            // and CVERIFY from VERIFY. A missing optional column yields string.Empty, 0 for
            // NORDERREFNO, or null for the release date, the distinctive numbers and NRRNNUMBER.
            lstBulkExportInstruction = (from dr in vDataTable.Rows.Cast<DataRow>()
                                        select new modExportBulkInst()
            {
                CTRANTYPE = dr.GetString("CINTTYPE"),
                NSERIALNO = dr.GetStringWithoutTrim("NSERIALNO"),
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                CISINCODE = dr.GetString("CISINCODE"),
                CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                NQUANTITY = dr.GetInt64("NQUANTITY"),
                CFRMRKT = dr.GetString("FRMRKT"),
                CFRSETT = dr.GetString("FRSETT"),
                CTOMRKT = dr.GetString("TOMRKT"),
                CTOSETT = dr.GetString("TOSETT"),
                CTRCLID = dr.GetString("TRCLID"),
                CVERIFY = dr.GetString("VERIFY"),
                CMAKER = dr.GetString("CMAKER"),
                NTRANSACTION = dr.GetInt64("NTRANSACTION"),
                NSUBTRANSACTION = dr.GetInt64("NSUBTRANSACTION"),
                CAGREEMENTNO = vDataTable.Columns.Contains("CAGREEMENTNO") ? dr.GetString("CAGREEMENTNO") : string.Empty,
                CPLEDGEECLIENTID = vDataTable.Columns.Contains("CPLEDGEECLIENTID") ? dr.GetString("CPLEDGEECLIENTID") : string.Empty,
                CPLEDGEEDPID = vDataTable.Columns.Contains("CPLEDGEEDPID") ? dr.GetString("CPLEDGEEDPID") : string.Empty,
                NORDERREFNO = vDataTable.Columns.Contains("NORDERREFNO") ? dr.GetInt64("NORDERREFNO") : 0,
                DPLEDGERELEASEDATE = vDataTable.Columns.Contains("DPLEDGERELEASEDATE") ? dr.GetNullableDateTime("DPLEDGERELEASEDATE") : null,
                CDRNNUMBER = vDataTable.Columns.Contains("CDRNNUMBER") ? dr.GetString("CDRNNUMBER") : string.Empty,
                CRRFNUMBER = vDataTable.Columns.Contains("CRRFNUMBER") ? dr.GetString("CRRFNUMBER") : string.Empty,
                NSTARTDISTINCTIVENO = vDataTable.Columns.Contains("NSTARTDISTINCTIVENO") ? dr.GetNullableInt32("NSTARTDISTINCTIVENO") : null,
                NENDDISTINCTIVENO = vDataTable.Columns.Contains("NENDDISTINCTIVENO") ? dr.GetNullableInt32("NENDDISTINCTIVENO") : null,
                CFOLIONUMBER = vDataTable.Columns.Contains("CFOLIONUMBER") ? dr.GetString("CFOLIONUMBER") : string.Empty,
                CSECONDHOLDERNAME = vDataTable.Columns.Contains("CSECONDHOLDERNAME") ? dr.GetString("CSECONDHOLDERNAME") : string.Empty,
                CTHIRDHOLDERNAME = vDataTable.Columns.Contains("CTHIRDHOLDERNAME") ? dr.GetString("CTHIRDHOLDERNAME") : string.Empty,
                NRRNNUMBER = vDataTable.Columns.Contains("NRRNNUMBER") ? dr.GetNullableInt32("NRRNNUMBER") : null,
                NTYPEOFSECURITIES = vDataTable.Columns.Contains("NTYPEOFSECURITIES") ? dr.GetString("NTYPEOFSECURITIES") : string.Empty,
                CTYPEOFLOT = vDataTable.Columns.Contains("CTYPEOFLOT") ? dr.GetString("CTYPEOFLOT") : string.Empty,
                CREVERIFY = vDataTable.Columns.Contains("Creverify") ? dr.GetString("Creverify") : string.Empty
            }).ToList();

            return lstBulkExportInstruction;
        }

        /// <summary>
        /// Maps exported-file history rows: file name, file date, import/export date, record and
        /// failure counts, user and failure reason. Returns null for zero rows;
        /// getListBulkExportedFiles calls it only when rows exist.
        /// </summary>
        private List<modExportedFile> FillmodExportedFile(DataTable vDataTable)
        {
            List<modExportedFile> listmodExportedFile = null;

            if (vDataTable.Rows.Count == 0)
                return null;

            listmodExportedFile = (from dr in vDataTable.Rows.Cast<DataRow>()
                                   select new modExportedFile()
            {
                CFILENAME = dr.GetString("CFILENAME"),
                DFILEDATE = dr.GetDateTime("DFILEDATE"),
                DIMPEXPDATE = dr.GetDateTime("DIMPEXPDATE"),
                NNOOFRECORDS = dr.GetInt64("NNOOFRECORDS"),
                NFAILURERECORDS = dr.GetInt64("NFAILURERECORDS"),
                CUSERNAME = dr.GetString("CUSERNAME"),
                CFAILUREREASON = dr.GetString("CFAILUREREASON")
            }).ToList();

            return listmodExportedFile;
        }

        #endregion


        #region Holding Export
        /// <summary>
        /// Hands straight to dalExport.ExportDISScannedImage and returns its string as is, with no
        /// HasError check.
        /// </summary>
        public string ExportDISScannedImages(Model.Files.modDisExport vDisExport)
        {
            return new DataAccessLayer.Files.dalExport(CurModUser).ExportDISScannedImage(vDisExport);
        }
        #endregion

        #region "EXTRAORDINARY HOLDING"

        /// <summary>
        /// Writes the ODIN holding file, then reads it back from CurModUser.COUTPUTFOLDERPATH
        /// joined with the returned relative path.
        /// </summary>
        public string ExportHoldingODIN(Model.Files.modDisExport vDisExport)
        {
            string filePath = new DataAccessLayer.Files.dalExport(CurModUser).ExportODINHolding(vDisExport);
            string fileData = bllHelper.DownloadFile(Path.Combine(CurModUser.COUTPUTFOLDERPATH, filePath));
            // Blank or whitespace-only content is reported as "No data found." through
            // SendException; otherwise the relative path, not the content, is returned.
            if (string.IsNullOrWhiteSpace(fileData))
                Model.ExceptionFormating.SendException("No data found.");
            return filePath;
        }

        #endregion

        /// <summary>
        /// Client moodification
        /// </summary>
        /// <returns></returns>
        public Model.Settings.modZipClass getClientModification()
        {
            // Builds a two-entry container: [0] the client modification rows and [1] the POA links
            // from GetClientModificationPOALink("V"). The POA table is fetched up front but mapped
            // only when modification rows exist; otherwise both entries are the empty lists
            // created here.
            ListContainer oList = new ListContainer();
            List<modExportClientModification> lstBulkExportInstruction = new List<modExportClientModification>();
            List<modPOADetails> lstmodPOADetails = new List<modPOADetails>();
            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);
            DataTable dt = oDALExport.getClientModification();
            DataTable dt1 = oDALExport.GetClientModificationPOALink("V");
            // A null table and a zero-row table get the same message.
            if (dt == null)
                Model.ExceptionFormating.SendMessage("Client modification details not found for Exporting.");

            if (dt.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Client modification details not found for Exporting.");
            else
            {
                lstBulkExportInstruction = FillExportClientModification(dt);
                lstmodPOADetails = FillClientPOA(dt1);
            }

            // Both lists are always added, so the container has exactly two entries whenever this
            // point is reached.
            oList.Add(lstBulkExportInstruction);
            oList.Add(lstmodPOADetails);
            return bllBase.ZipWithSerialization(oList);
        }
        #region :update client moodification
        /// <summary>
        /// Loads one client's modification for a transaction and expands it through
        /// bllClientModifyVerifyReject. FillClientModify maps the rows, and FillOtherDetails builds
        /// the detail list from the first mapped record only.
        /// </summary>
        public Model.Settings.modZipClass getClientModificationDetails(string vClientBoid, long vTransactionNo)
        {
            List<modBOModifyVerifyRejectDetails> lstBulkExportInstruction = new List<modBOModifyVerifyRejectDetails>();
            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);
            DataTable dt = oDALExport.getClientModificationDetails(vClientBoid, vTransactionNo);
            if (dt == null)
                Model.ExceptionFormating.SendMessage("Client modification details not found for Exporting.");

            if (dt.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Client modification details not found for Exporting.");
            else
            {
                List<modClientModofication> lstbookclosure = new bllClientModifyVerifyReject(this.CurModUser).FillClientModify(dt);
                lstBulkExportInstruction = new bllClientModifyVerifyReject(this.CurModUser).FillOtherDetails(lstbookclosure[0], vClientBoid, vTransactionNo);
            }
            // On the empty-table path this zips the empty list created at the top.
            return bllBase.ZipWithSerialization(lstBulkExportInstruction);

        }
        #endregion :End

        /// <summary>
        /// Client moodification
        /// </summary>
        /// <returns></returns>
        public string setClientModification(string vFileName, string outputPath, string LocalPath)
        {

            DataAccessLayer.Files.dalExport oDALExport = new DataAccessLayer.Files.dalExport(CurModUser);
            // After its first two characters are removed, the data-layer result is used as a .PRI
            // file name inside LocalPath. Every file sharing its base name is then zipped next to
            // it.
            string path = oDALExport.setClientModification(vFileName, outputPath, LocalPath);

            try
            {
                path = path.Substring(2);
                string fileName = Path.Combine(LocalPath, path);
                // Ionic.Zip is loaded by reflection from the application base directory and driven
                // through dynamic, so a missing DLL throws here and is routed to the catch below.
                Assembly assembly = Assembly.LoadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ionic.Zip.dll"));






                // GetType is called with throwOnError and ignoreCase both true, so a missing type
                // throws rather than returning null.
                Type zipFileType = assembly.GetType("Ionic.Zip.ZipFile", true, true);
                dynamic zipFileObject = Activator.CreateInstance(zipFileType);
                using (zipFileObject)
                {

                    var zip = zipFileObject;
                    // The wildcard is built from the file name: for CLIENT01.PRI the pattern is
                    // CLIENT01.*, so every file with that base name in LocalPath goes into the
                    // archive, whatever its extension.
                    var files = Directory.GetFiles(LocalPath, path.Replace(".PRI", ".*"));
                    var zlibCompressionType = assembly.GetType("Ionic.Zlib.CompressionLevel");

                    var fileEntry = null as dynamic;

                    foreach (string fileStr in files)
                    {
                        // Each file is added at the archive root (empty directory path), and
                        // fileEntry keeps only the last entry returned.
                        fileEntry = zip.AddFile(fileStr, "");


                    }

                    // The BestSpeed level, Compressed attribute and IsText flag are set on that
                    // last entry alone. With no matching files, fileEntry is still null, this
                    // dynamic access throws, and the catch reports it.
                    fileEntry.CompressionLevel = (dynamic)zlibCompressionType.GetField("BestSpeed").GetValue(null);
                    dynamic zipEntry = fileEntry;
                    zipEntry.Attributes = FileAttributes.Compressed;
                    zipEntry.IsText = true;

                    // Both the full local name and the returned relative name switch .PRI to .zip,
                    // so CLIENT01.PRI becomes CLIENT01.zip, saved in LocalPath.
                    fileName = fileName.Replace(".PRI", ".zip");
                    path = path.Replace(".PRI", ".zip");
                    zip.Save(fileName);

                }
            }
            catch (Exception Ex)
            {
                // Any failure in the loading or zipping steps is reported with its message through
                // SendException.
                ExceptionFormating.SendException(Ex.Message);
            }
            // On success this is the .zip name relative to LocalPath.
            return path;
        }



        #region ------------"PRIVATE METHODS"---------
        /// <summary>
        /// Maps POA link rows to display text; a null or empty table gives an empty list.
        /// </summary>
        private List<modPOADetails> FillClientPOA(DataTable dt)
        {
            List<modPOADetails> lstPOADetails = new List<modPOADetails>();
            if (dt != null && dt.Rows.Count > 0)
            {
                // Codes become labels. Holder flag F, S or T maps to 01-First, 02-Second or
                // 03-Third Holder, and any other value to empty. Add/delete flag A is Addition and
                // anything else is Deletion. POA type C is Corporate and anything else is
                // Individual. NTRANSACTIONNO is read as Int32 and widened to long. CPOAID,
                // CPOANAME and cpoastatus fall back to empty when their column is absent.
                lstPOADetails = dt.Rows.Cast<DataRow>().Select(dr => new modPOADetails()
                {
                    NTRANSACTIONNO = (long)dr.GetInt32("NTRANSACTIONNO"),
                    CHOLDERFLAG = dr.GetString("CHOLDERFLAG") == "F" ? "01-First Holder" : (dr.GetString("CHOLDERFLAG") == "S" ? "02-Second Holder" : (dr.GetString("CHOLDERFLAG") == "T" ? "03-Third Holder" : string.Empty)),
                    CADDDELFLAG = dr.GetString("CADDDELFLAG") == "A" ? "Addition" : "Deletion",
                    CPOATYPE = dr.GetString("CPOATYPE") == "C" ? "Corporate" : "Individual",
                    CPOAID = dt.Columns.Contains("CPOAID") ? dr.GetString("CPOAID") : string.Empty,
                    CPOANAME = dt.Columns.Contains("CPOANAME") ? dr.GetString("CPOANAME") : string.Empty,
                    CPOASTATUS = dt.Columns.Contains("cpoastatus") ? dr.GetString("cpoastatus") : string.Empty,
                    DCREATIONDATE = dr.GetNullableDateTime("DCREATIONDATE"),
                    DDEACTIVATIONDATE = dr.GetNullableDateTime("DDEACTIVATIONDATE")
                })
               .ToList();
            }
            return lstPOADetails;
        }



        /// <summary>
        /// Maps the client modification summary rows. Returns null for zero rows, but
        /// getClientModification calls it only after checking for rows.
        /// </summary>
        private List<modExportClientModification> FillExportClientModification(DataTable vDataTable)
        {
            List<modExportClientModification> lstBulkExportInstruction = null;

            if (vDataTable.Rows.Count == 0)
                return null;
            lstBulkExportInstruction = (from dr in vDataTable.Rows.Cast<DataRow>()
                                        select new modExportClientModification()
                {
                    NTRANSACTIONNO = dr.GetInt32("NTRANSACTIONNO"),
                    CREFERENCENO = dr.GetString("CREFERENCENO"),
                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                    CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                    CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                    CSTATUS = dr.GetString("CSTATUS"),
                    DENTRYDATE = dr.GetDateTime("DENTRYDATE"),
                    CENTRYTIME = dr.GetString("CENTRYTIME")
                }).ToList();

            return lstBulkExportInstruction;
        }


        #endregion
    }
}
