/*
 * Builds transaction, client and notes report data for the current user. Each public report method
 * fetches a DataTable or DataSet through dalTransaction or dalHolding, maps its rows into model
 * lists and returns them zipped, inside a ListContainer, in a dictionary or as the DataSet itself.
 * Email and PAN values are masked unless the report type is Unmasked. The joined transaction
 * reports first copy the transaction table row by row through getNewRows, which puts an "Opening
 * Balance" row ahead of each new ISIN run, and then join that copy to the client table on
 * CCLIENTBOID, with ApplyIndex giving each client a running number. getNewRows, ApplyIndex,
 * FillClientDetails and the join projections read instance fields, so the calling report method
 * must set _ReportParam and data before they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using Model.MainReports;
using System.Data;
using DataAccessLayer;
using System.Reflection;
using System.ServiceModel;
using Model.Settings;
using Model.User;
namespace BusinessLogicLayer
{
    /// <summary>
    /// The tracking fields below are shared by every method of an instance and none is ever reset,
    /// so ISIN tracking and client numbering carry on from one report to the next on the same
    /// instance.
    /// </summary>
    public sealed class bllTransaction
    {
        /// <summary>
        /// The user is kept in CurModUser, and every data access object this class creates is built
        /// from it.
        /// </summary>
        public bllTransaction(modUsers oUser)
        {
            CurModUser = oUser;
        }
        private string _CurrentISIN = string.Empty;
        /// <summary>
        /// ISIN of the last row passed to getNewRows. A row whose ISIN differs from it starts a new
        /// run and may get an Opening Balance row ahead of it. It starts empty, so the first row
        /// counts as a change unless its own ISIN is empty.
        /// </summary>
        private string _OldISIN = string.Empty;
        /// <summary>
        /// Set by each report method before any mapping. getNewRows takes the Opening Balance date
        /// from its FromDate, and the projections and FillClientDetails read its ReportType to
        /// choose masking, description width and quantity format.
        /// </summary>
        private TransactionReportParam _ReportParam = null;
        /// <summary>
        /// Last client id seen by ApplyIndex. Together with _OldIndex, it lets adjacent rows of one
        /// client reuse the number already given.
        /// </summary>
        private string _OldBOID = null;
        /// <summary>
        /// Number ApplyIndex returned for _OldBOID. It advances in step with _CurrentIndex, so it
        /// always equals the last new number handed out.
        /// </summary>
        private int _OldIndex = 0;
        /// <summary>
        /// Result of the last joined transaction report. GetTransactionRecords and
        /// getXtraTransactionReport both overwrite it.
        /// </summary>
        private List<modTransXMain> TransactionList = new List<modTransXMain>();

        /// <summary>
        /// Replacing the user after construction changes the user for every later data call, since
        /// each method builds its data objects from this property.
        /// </summary>
        public modUsers CurModUser { get; set; }

        /// <summary>
        /// Working copy of the transaction table. Callers replace it with a Clone() of the source
        /// table (same columns, no rows) before calling getNewRows, which appends to it.
        /// </summary>
        DataTable data = new DataTable();
        /// <summary>
        /// Returns the transaction dates between StartDate and EndDate as a zipped list of
        /// modFromToDate. When no row comes back, SendMessage is called and the zipped value is
        /// built from a null list.
        /// </summary>
        public modZipClass GetTransactionDate(modUsers oUser, DateTime StartDate, DateTime EndDate)
        {
            List<modFromToDate> Resultdata = null;
            dalTransaction dalTransaction = new dalTransaction(CurModUser);
            DataTable dt = dalTransaction.GetTransactionDate(StartDate, EndDate);

            // Both checks report through ExceptionFormating.SendMessage. The mapping runs only
            // when the table has rows.
            if (dt == null)
                ExceptionFormating.SendMessage("Client Record Not Found");

            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found");

            else
            {
                Resultdata = new List<modFromToDate>();
                Resultdata = (from DataRow dr in dt.Rows
                              select new modFromToDate
                              {

                                  Date = dr.GetDateTime("TransactionDate")

                              }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    // Branch logins get a three-line hit-log entry: the method name, the full type
                    // name of the result list and its count, with Environment.NewLine as the {0}
                    // separator, e.g. "GetTransactionDate", the List type name, then "12".
                    string logDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, Resultdata.GetType().FullName, Resultdata.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, logDetails);
                }
            }
            return bllBase.ZipWithSerialization(Resultdata);
        }
        /// <summary>
        /// Next new client number ApplyIndex will hand out. It starts at 1, so the first client in
        /// the first report on this instance is numbered 1.
        /// </summary>
        int _CurrentIndex = 1;

        /// <summary>
        /// All and AllTransactions return the client list and the joined transaction list built by
        /// the Fill methods. Every other type builds a joined modTransXMain list here, plus notes
        /// text. All also gets the holding notes collection.
        /// </summary>
        public modZipClass GetTransactionRecords(TransactionReportParam transactionReportParam)
        {
            dalTransaction dalTransaction = new dalTransaction(CurModUser);
            ListContainer lstContainer = new ListContainer() { AllowIndexing = true };
            DataSet ds = dalTransaction.GetTransactionRecords(transactionReportParam);
            // Stored before any mapping, because FillClientDetails, FillClientTransactionList,
            // getNewRows and the join below all read _ReportParam.
            _ReportParam = transactionReportParam;
            if (ds != null && ds.Tables.Count > 0)
            {

                // These two types read the dataset's tables by name. The other branch reads table
                // 0 as the client table and table 1 as the transaction table.
                if (_ReportParam.ReportType == ReportType.All ||
                    _ReportParam.ReportType == ReportType.AllTransactions)
                {

                    // Each table is checked on its own. A list is added to the container only when
                    // its table exists and has rows.
                    if (ds.Tables["clientdetails"] != null && ds.Tables["clientdetails"].Rows.Count > 0)
                        lstContainer.Add(FillClientDetails(ds.Tables["clientdetails"]));
                    else
                        ExceptionFormating.SendMessage("Record not Found");

                    if (ds.Tables["clienttransaction"] != null && ds.Tables["clienttransaction"].Rows.Count > 0)
                        lstContainer.Add(FillClientTransactionList(ds, transactionReportParam));
                    else
                        ExceptionFormating.SendMessage("Record not Found");
                }
                else
                {
                    string OldISIN = string.Empty;
                    try
                    {
                        // Clone copies columns only, so data starts empty and then receives the
                        // source rows, in source order, with any inserted Opening Balance rows.
                        data = ds.Tables[1].Clone();
                        data.TableName = "NewDataTable";
                        foreach (DataRow dr in ds.Tables[1].Rows)
                        {
                            getNewRows(dr);
                        }
                        // A LINQ join keeps the client table's order and, within each client, the
                        // order of data. All rows of one client therefore come out together and
                        // ApplyIndex gives them one number. Being an inner join, it drops clients
                        // without transactions and transactions without a client.
                        TransactionList = (from main in ds.Tables[0].AsEnumerable()
                                           join detail in data.AsEnumerable() on main.Field<string>("CCLIENTBOID") equals detail.Field<string>("CCLIENTBOID")

                                           select new modTransXMain
                                           {
                                               // A null email becomes a single space. Otherwise
                                               // Unmasked keeps email and PAN as stored, and any
                                               // other type masks email with (1, 1) and PAN with
                                               // (2, 3). The mobile number is masked whatever the
                                               // type. This branch never runs for All or
                                               // AllTransactions, so descriptions always go through
                                               // FormateNotes at width 34 and quantities through
                                               // getValue's three-decimal format.
                                               INDEX = ApplyIndex(main.Field<string>("CCLIENTBOID")),
                                               CCLIENTBOID = main.Field<string>("CCLIENTBOID"),
                                               CCLIENTADDRESS1 = main.Field<string>("CCLIENTADDRESS1"),
                                               CCLIENTADDRESS2 = main.Field<string>("CCLIENTADDRESS2"),
                                               CCLIENTADDRESS3 = main.Field<string>("CCLIENTADDRESS3"),
                                               CCLIENTADDRESS4 = main.Field<string>("CCLIENTADDRESS4"),
                                               CCLIENTPINCODE = main.Field<string>("CCLIENTPINCODE"),
                                               CCLIENTNAME = main.Field<string>("CCLIENTNAME"),
                                               CBRANCHNAME = main.Field<string>("CBRANCHNAME"),
                                               CFAMILYNAME = main.Field<string>("CFAMILYNAME"),
                                               CBRANCHCODE = main.Field<string>("CBRANCHCODE"),
                                               CFAMILYCODE = main.Field<string>("CFAMILYCODE"),
                                               DDATEOFBIRTH = !main.Field<DateTime?>("DDATEOFBIRTH").HasValue ? DateTime.MinValue : main.Field<DateTime>("DDATEOFBIRTH"),
                                               CCUSTOMERSTATUS = main.Field<string>("CCUSTOMERSTATUS"),
                                               CUSTOMERSUBSTATUS = main.Field<string>("CUSTOMERSUBSTATUS"),
                                               CDPSTATUSDESCRIPTION = main.Field<string>("CDPSTATUSDESCRIPTION"),
                                               CSECONDHOLDERNAME = main.Field<string>("CSECONDHOLDERNAME"),
                                               CTHIRDHOLDERNAME = main.Field<string>("CTHIRDHOLDERNAME"),
                                               CCUSTOMERCATEGORY = main.Field<string>("CCUSTOMERCATEGORY"),
                                               CEMAILADDRESS = main.Field<string>("CEMAILADDRESS") == null ? " " : _ReportParam.ReportType == ReportType.Unmasked ? main.Field<string>("CEMAILADDRESS") : bllHelper.MaskEmailId(main.Field<string>("CEMAILADDRESS"), 1, 1),
                                               CLDCLIENTCODE = main.Field<string>("CLDCLIENTCODE"),
                                               NBAL = Convert.ToDouble(main.Field<decimal>("BAL")),
                                               CITPANNUMBER = ds.Tables[0].Columns.Contains("CITPANNUMBER") ? _ReportParam.ReportType == ReportType.Unmasked ? main.Field<string>("CITPANNUMBER") : bllHelper.MaskPANNumber(main.Field<string>("CITPANNUMBER"), 2, 3) : string.Empty,

                                               CCLIENTMOBILENO = ds.Tables[0].Columns.Contains("CCLIENTMOBILENO") ? bllHelper.MaskMobileNumber(main.Field<string>("CCLIENTMOBILENO"), 1, 2) : string.Empty,
                                               CNOMINEENAME = main.Field<string>("CNOMINEENAME"),
                                               CGUARDIANNAME = main.Field<string>("CGUARDIANNAME"),
                                               C2ndminornomineeguardianname = main.Field<string>("C2ndminornomineeguardianname"),
                                               C3rdminornomineeguardianname = main.Field<string>("C3rdminornomineeguardianname"),
                                               C2NDNOMINEENAME = main.Field<string>("C2ndnomineename"),
                                               C3RDNOMINEENAME = main.Field<string>("C3rdnomineename"),
                                               NTRANSACTIONTYPE = Convert.ToInt32(detail["NTRANSACTIONTYPE"]),
                                               CISINCODE = detail.Field<string>("CISINCODE"),
                                               CCOMPANYNAME = detail.Field<string>("CCOMPANYNAME"),
                                               DTRANSACTIONDATE = detail.Field<DateTime>("DTRANSACTIONDATE"),
                                               NNSDLDPMTRANSACTIONNO = detail.Field<decimal>("NNSDLDPMTRANSACTIONNO") == 0 ? string.Empty : Convert.ToString(detail.Field<decimal>("NNSDLDPMTRANSACTIONNO")),
                                               CNSDLDESCRIPTION = (_ReportParam.ReportType == ReportType.AllTransactions) ? detail.Field<string>("CNSDLDESCRIPTION") : bllHolding.FormateNotes(detail.Field<string>("CNSDLDESCRIPTION"), 34),
                                               CRNQUANTITY = getValue(detail.Field<decimal>("CRNQUANTITY"), transactionReportParam),
                                               DRNQUANTITY = getValue(detail.Field<decimal>("DRNQUANTITY"), transactionReportParam),
                                               NQUANTITY = getValue(detail.Field<decimal>("NQUANTITY"), transactionReportParam),
                                               CTRANTYPEDESCRIPTION = detail.Field<string>("CTRANTYPEDESCRIPTION"),
                                               ORD = Convert.ToInt32(detail.Field<decimal>("ORD"))


                                           }).ToList();

                    }
                    catch (Exception ex)
                    {
                        // Any failure while copying rows or joining is rethrown as a
                        // FaultException. Only the message text goes into the fault.
                        throw new FaultException(ex.Message);
                    }


                    if (TransactionList == null || TransactionList.Count == 0)
                        ExceptionFormating.SendMessage("Record not Found");

                    // Keep the key spelled exactly as it is; getXtraTransactionReport uses the
                    // same string.
                    lstContainer.Add("Tranaction", TransactionList);
                    // getXtraReportsNotes returns null when report 2 has no notes row, and
                    // FillNotes then returns null for the "Notes" entry.
                    DataTable dtNotes = getXtraReportsNotes(2);
                    lstContainer.Add("Notes", FillNotes(dtNotes));
                }
                // Only the All type adds the holding notes collection, taken from bllHolding with
                // arguments 2, 107 and true.
                if (transactionReportParam.ReportType == ReportType.All)
                {
                    bllHolding objbllHolding = new bllHolding(CurModUser);
                    lstContainer.AddCollection(objbllHolding.getReportsNotes(2, 107, true));
                }
            }
            // A null dataset or one with no tables skips everything above, so an empty container
            // is zipped.
            var rtnResult = bllBase.ZipListContainer(lstContainer);
            return rtnResult;
        }


        /// <summary>
        /// Single-client lookup for a screen. It zips the seven-field list from
        /// FillClientDetailsScreen, or a null list when the table has no rows.
        /// </summary>
        public modZipClass getClientRecords(TransactionReportParam transactionReportParam)
        {

            List<modReportClients> Resultdata = null;
            dalTransaction dalTransaction = new dalTransaction(CurModUser);
            DataTable dt = dalTransaction.getSingleClientRecords(transactionReportParam);
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record not Found");
            else
            {
                Resultdata = FillClientDetailsScreen(dt);

            }
            return bllBase.ZipWithSerialization(Resultdata);
        }

        /// <summary>
        /// Maps only identity, branch and family fields, with no masking, so it does not depend on
        /// _ReportParam. Its branch-login hit log names this method, not the caller.
        /// </summary>
        public List<modReportClients> FillClientDetailsScreen(DataTable vDataTable)
        {
            List<modReportClients> Resultdata = null;
            if (vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found");
            Resultdata = (from DataRow dr in vDataTable.Rows
                          select new modReportClients
                          {
                              CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                              CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                              CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                              CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                              CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                              CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                              CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE")

                          }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                string logDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, Resultdata.GetType().FullName, Resultdata.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, logDetails);
            }
            return Resultdata;
        }
        /// <summary>
        /// Each field is read only when the table has its column, and is otherwise empty (0 for
        /// BAL), so one mapper serves client tables of different shapes. When CEMAILADDRESS or
        /// CITPANNUMBER is present, _ReportParam must already be set. Unmasked keeps those values;
        /// any other type masks email with (1, 1) and PAN with (2, 3). The PAN lands in CPANCARD,
        /// and the nominee and guardian columns map to differently named properties.
        /// </summary>
        public List<modReportClients> FillClientDetails(DataTable vDataTable)
        {
            List<modReportClients> Resultdata = null;
            // With no rows, the query below still yields an empty list rather than null.
            if (vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found");
            Resultdata = (from DataRow dr in vDataTable.Rows
                          select new modReportClients
                          {

                              CCLIENTBOID = vDataTable.Columns.Contains("CCLIENTBOID") ? dr.GetString("CCLIENTBOID") : string.Empty,
                              CCLIENTADDRESS1 = vDataTable.Columns.Contains("CCLIENTADDRESS1") ? dr.GetString("CCLIENTADDRESS1") : string.Empty,
                              CCLIENTADDRESS2 = vDataTable.Columns.Contains("CCLIENTADDRESS2") ? dr.GetString("CCLIENTADDRESS2") : string.Empty,
                              CCLIENTADDRESS3 = vDataTable.Columns.Contains("CCLIENTADDRESS3") ? dr.GetString("CCLIENTADDRESS3") : string.Empty,
                              CCLIENTADDRESS4 = vDataTable.Columns.Contains("CCLIENTADDRESS4") ? dr.GetString("CCLIENTADDRESS4") : string.Empty,
                              CCLIENTPINCODE = vDataTable.Columns.Contains("CCLIENTPINCODE") ? dr.GetString("CCLIENTPINCODE") : string.Empty,
                              CCLIENTNAME = vDataTable.Columns.Contains("CCLIENTNAME") ? dr.GetString("CCLIENTNAME") : string.Empty,
                              CBRANCHNAME = vDataTable.Columns.Contains("CBRANCHNAME") ? dr.GetString("CBRANCHNAME") : string.Empty,
                              CFAMILYNAME = vDataTable.Columns.Contains("CFAMILYNAME") ? dr.GetString("CFAMILYNAME") : string.Empty,
                              CBRANCHCODE = vDataTable.Columns.Contains("CBRANCHCODE") ? dr.GetString("CBRANCHCODE") : string.Empty,
                              CFAMILYCODE = vDataTable.Columns.Contains("CFAMILYCODE") ? dr.GetString("CFAMILYCODE") : string.Empty,
                              CCUSTOMERSTATUS = vDataTable.Columns.Contains("CCUSTOMERSTATUS") ? dr.GetString("CCUSTOMERSTATUS") : string.Empty,
                              CUSTOMERSUBSTATUS = vDataTable.Columns.Contains("CUSTOMERSUBSTATUS") ? dr.GetString("CUSTOMERSUBSTATUS") : string.Empty,
                              CDPSTATUSDESCRIPTION = vDataTable.Columns.Contains("CDPSTATUSDESCRIPTION") ? dr.GetString("CDPSTATUSDESCRIPTION") : string.Empty,
                              CSECONDHOLDERNAME = vDataTable.Columns.Contains("CSECONDHOLDERNAME") ? dr.GetString("CSECONDHOLDERNAME") : string.Empty,
                              CTHIRDHOLDERNAME = vDataTable.Columns.Contains("CTHIRDHOLDERNAME") ? dr.GetString("CTHIRDHOLDERNAME") : string.Empty,
                              CCUSTOMERCATEGORY = vDataTable.Columns.Contains("CCUSTOMERCATEGORY") ? dr.GetString("CCUSTOMERCATEGORY") : string.Empty,
                              CEMAILADDRESS = vDataTable.Columns.Contains("CEMAILADDRESS") ? _ReportParam.ReportType == ReportType.Unmasked ? dr.GetString("CEMAILADDRESS") : bllHelper.MaskEmailId(dr.GetString("CEMAILADDRESS"), 1, 1) : string.Empty,
                              CLDCLIENTCODE = vDataTable.Columns.Contains("CLDCLIENTCODE") ? dr.GetString("CLDCLIENTCODE") : string.Empty,
                              CPANCARD = vDataTable.Columns.Contains("CITPANNUMBER") ? _ReportParam.ReportType == ReportType.Unmasked ? dr.GetString("CITPANNUMBER") : bllHelper.MaskPANNumber(dr.GetString("CITPANNUMBER"), 2, 3) : string.Empty,
                              NBAL = vDataTable.Columns.Contains("BAL") ? dr.GetDouble("BAL") : 0,

                              CNOMINEENAME = vDataTable.Columns.Contains("CNOMINEENAME") ? dr.GetString("CNOMINEENAME") : string.Empty,
                              CGUARDIANNAME = vDataTable.Columns.Contains("CGUARDIANNAME") ? dr.GetString("CGUARDIANNAME") : string.Empty,
                              C2ndGUARDIANNAME = vDataTable.Columns.Contains("C2ndminornomineeguardianname") ? dr.GetString("C2ndminornomineeguardianname") : string.Empty,
                              C3rdGUARDIANNAME = vDataTable.Columns.Contains("C3rdminornomineeguardianname") ? dr.GetString("C3rdminornomineeguardianname") : string.Empty,
                              C2ndNOMINEENAME = vDataTable.Columns.Contains("C2ndnomineename") ? dr.GetString("C2ndnomineename") : string.Empty,
                              C3rdNOMINEENAME = vDataTable.Columns.Contains("C3rdnomineename") ? dr.GetString("C3rdnomineename") : string.Empty,

                          }).ToList();

            return Resultdata;
        }

        /// <summary>
        /// Builds the same Opening Balance copy and client join as the non-All branch of
        /// GetTransactionRecords, but produces modTransaction. It reads transactions by the name
        /// "clienttransaction" and clients from table 0. It is only reached for All and
        /// AllTransactions, so getValue returns quantities as raw text. Descriptions stay whole for
        /// AllTransactions and are formatted to width 34 for All.
        /// </summary>
        private List<modTransaction> FillClientTransactionList(DataSet ds, TransactionReportParam transactionReportParam)
        {
            List<modTransaction> Resultdata = new List<modTransaction>();
            try
            {
                // data is replaced here, so any copy left by an earlier report on this instance is
                // discarded. _OldISIN, however, keeps the last report's value.
                data = ds.Tables["clienttransaction"].Clone();
                data.TableName = "NewDataTable";
                foreach (DataRow dr in ds.Tables["clienttransaction"].Rows)
                {
                    getNewRows(dr);
                }

                Resultdata = (from main in ds.Tables[0].AsEnumerable()
                              join detail in data.AsEnumerable() on main.Field<string>("CCLIENTBOID") equals detail.Field<string>("CCLIENTBOID")

                              select new modTransaction
                              {
                                  INDEX = ApplyIndex(main.Field<string>("CCLIENTBOID")),
                                  CCLIENTBOID = main.Field<string>("CCLIENTBOID"),
                                  CCLIENTADDRESS1 = main.Field<string>("CCLIENTADDRESS1"),
                                  CCLIENTADDRESS2 = main.Field<string>("CCLIENTADDRESS2"),
                                  CCLIENTADDRESS3 = main.Field<string>("CCLIENTADDRESS3"),
                                  CCLIENTADDRESS4 = main.Field<string>("CCLIENTADDRESS4"),
                                  CCLIENTPINCODE = main.Field<string>("CCLIENTPINCODE"),
                                  CCLIENTNAME = main.Field<string>("CCLIENTNAME"),
                                  CBRANCHNAME = main.Field<string>("CBRANCHNAME"),
                                  CFAMILYNAME = main.Field<string>("CFAMILYNAME"),
                                  CBRANCHCODE = main.Field<string>("CBRANCHCODE"),
                                  CFAMILYCODE = main.Field<string>("CFAMILYCODE"),
                                  DDATEOFBIRTH = !main.Field<DateTime?>("DDATEOFBIRTH").HasValue ? DateTime.MinValue : main.Field<DateTime>("DDATEOFBIRTH"),
                                  CCUSTOMERSTATUS = main.Field<string>("CCUSTOMERSTATUS"),
                                  CUSTOMERSUBSTATUS = main.Field<string>("CUSTOMERSUBSTATUS"),
                                  CDPSTATUSDESCRIPTION = main.Field<string>("CDPSTATUSDESCRIPTION"),
                                  CSECONDHOLDERNAME = main.Field<string>("CSECONDHOLDERNAME"),
                                  CTHIRDHOLDERNAME = main.Field<string>("CTHIRDHOLDERNAME"),
                                  CCUSTOMERCATEGORY = main.Field<string>("CCUSTOMERCATEGORY"),
                                  CEMAILADDRESS = _ReportParam.ReportType == ReportType.Unmasked ? main.Field<string>("CEMAILADDRESS") : bllHelper.MaskEmailId(main.Field<string>("CEMAILADDRESS"), 1, 1),
                                  CLDCLIENTCODE = main.Field<string>("CLDCLIENTCODE"),

                                  NBAL = Convert.ToDouble(main.Field<decimal>("BAL")),
                                  CITPANNUMBER = ds.Tables[0].Columns.Contains("CITPANNUMBER") ? _ReportParam.ReportType == ReportType.Unmasked ? main.Field<string>("CITPANNUMBER") : bllHelper.MaskPANNumber(main.Field<string>("CITPANNUMBER"), 2, 3) : string.Empty,

                                  CCLIENTMOBILENO = ds.Tables[0].Columns.Contains("CCLIENTMOBILENO") ? bllHelper.MaskMobileNumber(main.Field<string>("CCLIENTMOBILENO"), 1, 2) : string.Empty,
                                  CNOMINEENAME = main.Field<string>("CNOMINEENAME"),
                                  CGUARDIANNAME = main.Field<string>("CGUARDIANNAME"),
                                  C2ndminornomineeguardianname = main.Field<string>("C2ndminornomineeguardianname"),
                                  C3rdminornomineeguardianname = main.Field<string>("C3rdminornomineeguardianname"),
                                  C2NDNOMINEENAME = main.Field<string>("C2ndnomineename"),
                                  C3RDNOMINEENAME = main.Field<string>("C3rdnomineename"),


                                  NTRANSACTIONTYPE = Convert.ToInt32(detail["NTRANSACTIONTYPE"]),
                                  CISINCODE = detail.Field<string>("CISINCODE"),
                                  CCOMPANYNAME = detail.Field<string>("CCOMPANYNAME"),
                                  DTRANSACTIONDATE = detail.Field<DateTime>("DTRANSACTIONDATE"),
                                  NNSDLDPMTRANSACTIONNO = detail.Field<decimal>("NNSDLDPMTRANSACTIONNO") == 0 ? string.Empty : Convert.ToString(detail.Field<decimal>("NNSDLDPMTRANSACTIONNO")),
                                  CNSDLDESCRIPTION = (_ReportParam.ReportType == ReportType.AllTransactions) ? detail.Field<string>("CNSDLDESCRIPTION") : bllHolding.FormateNotes(detail.Field<string>("CNSDLDESCRIPTION"), 34),
                                  CRNQUANTITY = getValue(detail.Field<decimal>("CRNQUANTITY"), transactionReportParam),
                                  DRNQUANTITY = getValue(detail.Field<decimal>("DRNQUANTITY"), transactionReportParam),
                                  NQUANTITY = getValue(detail.Field<decimal>("NQUANTITY"), transactionReportParam),
                                  CTRANTYPEDESCRIPTION = detail.Field<string>("CTRANTYPEDESCRIPTION"),
                                  ORD = Convert.ToInt32(detail.Field<decimal>("ORD"))

                              }).ToList();
            }
            catch (Exception ex)
            {
                // The full exception text, with its stack trace, is passed on. If SendException
                // returns, the empty list created above is returned.
                ExceptionFormating.SendException(ex.ToString());
            }
            return Resultdata;
        }

        /// <summary>
        /// Maps a flat transaction table without the Opening Balance step or client join, then
        /// sorts by transaction number as text. String order puts empty numbers first and "100"
        /// before "99". OrderBy is stable, so equal numbers keep table order.
        /// </summary>
        public List<modTransaction> FillTransactionList(DataTable vDataTable, TransactionReportParam transactionReportParam)
        {

            List<modTransaction> Resultdata = null;
            if (vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("Transaction Not Found");

            // A transaction number that converts to 0 becomes an empty string, and any other value
            // is read as text, as in FillTransactionXList.
            Resultdata = (from DataRow dr in vDataTable.Rows
                          select new modTransaction
                          {
                              NTRANSACTIONTYPE = dr.GetInt32("NTRANSACTIONTYPE"),
                              CISINCODE = dr.GetString("CISINCODE"),
                              CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                              DTRANSACTIONDATE = dr.GetDateTime("DTRANSACTIONDATE"),
                              NNSDLDPMTRANSACTIONNO = Convert.ToInt64(dr["NNSDLDPMTRANSACTIONNO"]) == 0 ? string.Empty : dr.GetString("NNSDLDPMTRANSACTIONNO"),
                              CNSDLDESCRIPTION = (transactionReportParam.ReportType == ReportType.AllTransactions) ? dr.GetString("CNSDLDESCRIPTION") : bllHolding.FormateNotes(dr.GetString("CNSDLDESCRIPTION"), 34),
                              CRNQUANTITY = getValue(dr["CRNQUANTITY"], transactionReportParam),
                              DRNQUANTITY = getValue(dr["DRNQUANTITY"], transactionReportParam),
                              NQUANTITY = getValue(dr["NQUANTITY"], transactionReportParam),
                              CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                              CTRANTYPEDESCRIPTION = dr.GetString("CTRANTYPEDESCRIPTION"),
                              ORD = dr.GetInt32("ORD")
                          }).OrderBy(p => p.NNSDLDPMTRANSACTIONNO).ToList();

            return Resultdata;
        }
        /// <summary>
        /// Turns a quantity into display text. For All, the value's own text is returned unchanged.
        /// Otherwise empty or "0" gives an empty string, and anything else gets three decimals,
        /// e.g. 12.5 gives "12.500". null and DBNull both convert to "". Only text exactly "0"
        /// counts as zero, so a decimal stored with scale, such as 0.000, takes the formatting
        /// branch and shows "0.000".
        /// </summary>
        private string getValue(object value, TransactionReportParam transactionReportParam)
        {
            if (string.IsNullOrEmpty(Convert.ToString(value)) || Convert.ToString(value) == "0")
            {
                if (transactionReportParam.ReportType == ReportType.All)
                    return Convert.ToString(value);
                else
                    return string.Empty;
            }
            else
            {
                if (transactionReportParam.ReportType == ReportType.All)
                    return Convert.ToString(value);
                else
                    return string.Format("{0:0.000}", Convert.ToDouble(value));
            }
        }

        // ***** PRIVATE FUNCTION *****

        private List<modHoldingLadger> FillClientLadger(DataTable dt)
        {
            // Returns null, not an empty list, when the table has no rows.
            List<modHoldingLadger> Resultdata = null;
            if (dt.Rows.Count > 0)
                Resultdata = (from DataRow dr in dt.Rows
                              select new modHoldingLadger
                              {
                                  CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                                  BAL = dr.GetDouble("BAL")

                              }).ToList();
            return Resultdata;
        }

        /// <summary>
        /// Returns the data layer's dataset with a copy of the holding notes table added under the
        /// name "Notes". FillClientMain runs over the dataset first, which advances the shared
        /// client numbering and reports an empty "clientdetails" table through SendMessage.
        /// </summary>
        public DataSet GetTransationXtraReport(TransactionReportParam transactionReportParam)
        {
            bllHolding objbllHolding = new bllHolding(CurModUser);
            dalTransaction dalTransaction = new dalTransaction(CurModUser);
            DataSet xtraReportTransactionDS = dalTransaction.GetTransactionRecords(transactionReportParam);
            _ReportParam = transactionReportParam;
            List<modTransXMain> Resultdata = FillClientMain(xtraReportTransactionDS, transactionReportParam);

            DataTable NotesData = new DataTable();
            DataTable NotesDT = objbllHolding.getXtraReportsNotes(2);
            // A DataTable can belong to only one DataSet at a time, so a copy is added rather than
            // the table bllHolding returned.
            NotesData = NotesDT.Copy();

            NotesData.TableName = "Notes";
            xtraReportTransactionDS.Tables.Add(NotesData);
            return xtraReportTransactionDS;
        }
        /// <summary>
        /// Word-wraps notes at about chunkSize characters by splitting on single spaces and
        /// counting each word plus one space. For chunkSize 10 and "aaaa bbbb cccc", the count
        /// reaches 5, then 10 (both kept on the line), then 15, so "cccc" starts a new line. The
        /// result is "aaaa bbbb ", a newline, then "cccc ". After a wrap the count restarts at 0
        /// rather than at the wrapped word's length.
        /// </summary>
        private string FormateScript(string notes, int chunkSize)
        {
            StringBuilder sb = new StringBuilder();
            int presentChar = 0;
            var words = notes.Split(' ');

            foreach (var word in words)
            {
                presentChar += (word.Length + 1);
                if (presentChar <= chunkSize)
                {
                    sb.Append(word + " ");
                }
                else
                {
                    sb.AppendLine();
                    sb.Append(word + " ");
                    presentChar = 0;
                }

            }
            return Convert.ToString(sb);

        }

        /// <summary>
        /// Copies one source row into data. When the row starts a new ISIN run and is not itself an
        /// Opening Balance, a synthetic Opening Balance row is added ahead of it. data must be a
        /// clone of the source table and _ReportParam must be set. Failures are passed to
        /// SendException with the full exception text.
        /// </summary>
        public void getNewRows(DataRow dr)
        {
            try
            {
                if (dr != null)
                {
                    // Only a change from the previous row's ISIN counts, whatever the client. Rows
                    // must arrive grouped by ISIN to get one Opening Balance per ISIN, and an ISIN
                    // that reappears later gets another.
                    if (dr.Field<string>("CISINCODE") != _OldISIN)
                    {
                        // When the run already starts with an Opening Balance row, it is copied as
                        // is and no second one is added.
                        if (dr.Field<string>("CNSDLDESCRIPTION") != "Opening Balance")
                        {
                            // The inserted row copies client, ISIN, company, type and ORD from the
                            // current row, is dated at FromDate, and has transaction number and
                            // all quantities set to 0. Columns not set stay null. The projections
                            // later show the 0 number as empty text, and outside All the 0
                            // quantities as empty text too.
                            DataRow drNewRow = data.NewRow();
                            drNewRow.SetField<string>("CCLIENTBOID", dr.Field<string>("CCLIENTBOID"));
                            drNewRow.SetField<string>("CNSDLDESCRIPTION", "Opening Balance");
                            drNewRow.SetField<string>("CISINCODE", dr.Field<string>("CISINCODE"));
                            drNewRow.SetField<int>("NTRANSACTIONTYPE", dr.GetInt32("NTRANSACTIONTYPE"));
                            drNewRow.SetField<DateTime>("DTRANSACTIONDATE", Convert.ToDateTime(_ReportParam.FromDate));
                            drNewRow.SetField<int>("NNSDLDPMTRANSACTIONNO", 0);
                            drNewRow.SetField<decimal>("ORD", dr.Field<decimal>("ORD"));
                            drNewRow.SetField<decimal>("DRNQUANTITY", 0);
                            drNewRow.SetField<decimal>("CRNQUANTITY", 0);
                            drNewRow.SetField<decimal>("NQUANTITY", 0);
                            drNewRow.SetField<string>("CCOMPANYNAME", dr.Field<string>("CCOMPANYNAME"));
                            data.Rows.Add(drNewRow);
                        }
                        else
                        {
                            // The return keeps the shared import below from copying this row a
                            // second time.
                            _OldISIN = dr.Field<string>("CISINCODE");
                            data.ImportRow(dr);
                            return;
                        }
                    }
                    // Reached for each row that does not open a run with its own Opening Balance,
                    // including a row that was just preceded by an inserted one.
                    _OldISIN = dr.Field<string>("CISINCODE");
                    data.ImportRow(dr);
                }
            }
            catch (Exception Ex)
            {
                ExceptionFormating.SendException(Ex.ToString());
            }
        }
        /// <summary>
        /// Builds the same joined list with Opening Balance rows as the non-All branch of
        /// GetTransactionRecords, returned with the notes text in a plain dictionary. Email and PAN
        /// are left unmasked (a null email still becomes a single space) and no mobile number is
        /// set. Any report type can arrive here, so the description width and getValue's format
        /// follow the type.
        /// </summary>
        public Dictionary<string, object> getXtraTransactionReport(TransactionReportParam transactionReportParam)
        {
            Dictionary<string, object> container = new Dictionary<string, object>();

            dalTransaction dalTransaction = new dalTransaction(CurModUser);
            DataSet ds = dalTransaction.GetTransactionRecords(transactionReportParam);
            string OldISIN = string.Empty;
            _ReportParam = transactionReportParam;

            try
            {
                data = ds.Tables[1].Clone();
                data.TableName = "NewDataTable";
                foreach (DataRow dr in ds.Tables[1].Rows)
                {
                    getNewRows(dr);
                }
                TransactionList = (from main in ds.Tables[0].AsEnumerable()
                                   join detail in data.AsEnumerable() on main.Field<string>("CCLIENTBOID") equals detail.Field<string>("CCLIENTBOID")

                                   select new modTransXMain
                                   {
                                       INDEX = ApplyIndex(main.Field<string>("CCLIENTBOID")),
                                       CCLIENTBOID = main.Field<string>("CCLIENTBOID"),
                                       CCLIENTADDRESS1 = main.Field<string>("CCLIENTADDRESS1"),
                                       CCLIENTADDRESS2 = main.Field<string>("CCLIENTADDRESS2"),
                                       CCLIENTADDRESS3 = main.Field<string>("CCLIENTADDRESS3"),
                                       CCLIENTADDRESS4 = main.Field<string>("CCLIENTADDRESS4"),
                                       CCLIENTPINCODE = main.Field<string>("CCLIENTPINCODE"),
                                       CCLIENTNAME = main.Field<string>("CCLIENTNAME"),
                                       CBRANCHNAME = main.Field<string>("CBRANCHNAME"),
                                       CFAMILYNAME = main.Field<string>("CFAMILYNAME"),
                                       CBRANCHCODE = main.Field<string>("CBRANCHCODE"),
                                       CFAMILYCODE = main.Field<string>("CFAMILYCODE"),
                                       DDATEOFBIRTH = !main.Field<DateTime?>("DDATEOFBIRTH").HasValue ? DateTime.MinValue : main.Field<DateTime>("DDATEOFBIRTH"),
                                       CCUSTOMERSTATUS = main.Field<string>("CCUSTOMERSTATUS"),
                                       CUSTOMERSUBSTATUS = main.Field<string>("CUSTOMERSUBSTATUS"),
                                       CDPSTATUSDESCRIPTION = main.Field<string>("CDPSTATUSDESCRIPTION"),
                                       CSECONDHOLDERNAME = main.Field<string>("CSECONDHOLDERNAME"),
                                       CTHIRDHOLDERNAME = main.Field<string>("CTHIRDHOLDERNAME"),
                                       CCUSTOMERCATEGORY = main.Field<string>("CCUSTOMERCATEGORY"),
                                       CEMAILADDRESS = main.Field<string>("CEMAILADDRESS") == null ? " " : main.Field<string>("CEMAILADDRESS"),
                                       CLDCLIENTCODE = main.Field<string>("CLDCLIENTCODE"),
                                       NBAL = Convert.ToDouble(main.Field<decimal>("BAL")),
                                       CITPANNUMBER = ds.Tables[0].Columns.Contains("CITPANNUMBER") ? main.Field<string>("CITPANNUMBER") : string.Empty,

                                       CNOMINEENAME = main.Field<string>("CNOMINEENAME"),
                                       CGUARDIANNAME = main.Field<string>("CGUARDIANNAME"),
                                       C2ndminornomineeguardianname = main.Field<string>("C2ndminornomineeguardianname"),
                                       C3rdminornomineeguardianname = main.Field<string>("C3rdminornomineeguardianname"),
                                       C2NDNOMINEENAME = main.Field<string>("C2ndnomineename"),
                                       C3RDNOMINEENAME = main.Field<string>("C3rdnomineename"),
                                       NTRANSACTIONTYPE = Convert.ToInt32(detail["NTRANSACTIONTYPE"]),
                                       CISINCODE = detail.Field<string>("CISINCODE"),
                                       CCOMPANYNAME = detail.Field<string>("CCOMPANYNAME"),
                                       DTRANSACTIONDATE = detail.Field<DateTime>("DTRANSACTIONDATE"),
                                       NNSDLDPMTRANSACTIONNO = detail.Field<decimal>("NNSDLDPMTRANSACTIONNO") == 0 ? string.Empty : Convert.ToString(detail.Field<decimal>("NNSDLDPMTRANSACTIONNO")),
                                       CNSDLDESCRIPTION = (_ReportParam.ReportType == ReportType.AllTransactions) ? detail.Field<string>("CNSDLDESCRIPTION") : bllHolding.FormateNotes(detail.Field<string>("CNSDLDESCRIPTION"), 34),
                                       CRNQUANTITY = getValue(detail.Field<decimal>("CRNQUANTITY"), transactionReportParam),
                                       DRNQUANTITY = getValue(detail.Field<decimal>("DRNQUANTITY"), transactionReportParam),
                                       NQUANTITY = getValue(detail.Field<decimal>("NQUANTITY"), transactionReportParam),
                                       CTRANTYPEDESCRIPTION = detail.Field<string>("CTRANTYPEDESCRIPTION"),
                                       ORD = Convert.ToInt32(detail.Field<decimal>("ORD"))


                                   }).ToList();

            }
            catch (Exception ex)
            {
                // As in GetTransactionRecords, only the message text goes into the fault.
                throw new FaultException(ex.Message);
            }

            if (TransactionList == null || TransactionList.Count == 0)
                ExceptionFormating.SendMessage("Record not Found");

            container.Add("Tranaction", TransactionList);
            DataTable dtNotes = getXtraReportsNotes(2);
            container.Add("Notes", FillNotes(dtNotes));

            return container;
        }

        /// <summary>
        /// Joins the text of every column of the first notes row, except NFIRMNUMBER and NCODE,
        /// each followed by a blank line. The result goes into a new "noteDetails" column of that
        /// row only; e.g. columns NCODE, A="x", B="y" give "x", blank, "y", blank. Returns null
        /// when there is no notes row. The column is added after the loop so it is not part of the
        /// text.
        /// </summary>
        public DataTable getXtraReportsNotes(int ReportIdentity)
        {
            StringBuilder sb = new StringBuilder();
            dalHolding dalHolding = new dalHolding(this.CurModUser);
            DataTable dtNotesList = new DataTable("Notes");
            dtNotesList = dalHolding.getReportsNotes(ReportIdentity);
            if (dtNotesList.Rows.Count == 0) return null;
            foreach (DataColumn dc in dtNotesList.Columns)
            {
                if (dc.ColumnName != "NFIRMNUMBER" && dc.ColumnName != "NCODE")
                {
                    string temp = string.Format("{0}", dtNotesList.Rows[0][dc.ColumnName]);
                    sb.AppendLine(temp);
                    sb.AppendLine();
                }
            }
            DataColumn noteData = new DataColumn("noteDetails");
            dtNotesList.Columns.Add(noteData);
            dtNotesList.Rows[0]["noteDetails"] = sb;
            return dtNotesList;
        }

        /// <summary>
        /// Returns the noteDetails text of the first row, or null for a null or empty table. Later
        /// rows are ignored, which matches getXtraReportsNotes filling only row 0.
        /// </summary>
        public string FillNotes(DataTable vDataTable)
        {
            List<ReportNotes> Resultdata = null;
            if (vDataTable == null)
            {
                Resultdata = new List<ReportNotes>();
                return null;

            }
            if (vDataTable.Rows.Count == 0)
                return null;

            Resultdata = (from DataRow dr in vDataTable.Rows
                          select new ReportNotes
                          {
                              NOTES = dr.GetString("noteDetails")
                          }).ToList();
            if (Resultdata != null && Resultdata.Count != 0)
                return Resultdata.ElementAt(0).NOTES;
            return string.Empty;
        }
        /// <summary>
        /// Returns null when the report has no notes row.
        /// </summary>
        public string GetNotes(int ReportIdentity)
        {
            string Resultdata = string.Empty;
            DataTable dtNotesList = null;
            dtNotesList = getXtraReportsNotes(ReportIdentity);
            Resultdata = FillNotes(dtNotesList);
            return Resultdata;
        }
        /// <summary>
        /// Nested alternative to the join: one modTransXMain per "clientdetails" row, each carrying
        /// its own transactions from FillTransactionXList. No Opening Balance rows are inserted and
        /// no masking is applied. The dataset must contain a table named "clientdetails".
        /// </summary>
        public List<modTransXMain> FillClientMain(DataSet ds, TransactionReportParam transactionReportParam)
        {
            List<modTransXMain> Resultdata = null;
            DataTable vDataTable = ds.Tables["clientdetails"];
            if (vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found");
            Resultdata = (from DataRow dr in vDataTable.Rows
                          select new modTransXMain
                          {
                              // ApplyIndex runs once per client row, so numbering continues from
                              // wherever earlier reports on this instance left it.
                              INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                              CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                              CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                              CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                              CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                              CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                              CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                              CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                              CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                              CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                              CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                              CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                              CCUSTOMERSTATUS = dr.GetString("CCUSTOMERSTATUS"),
                              CUSTOMERSUBSTATUS = dr.GetString("CUSTOMERSUBSTATUS"),
                              CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION"),
                              CSECONDHOLDERNAME = dr.GetString("CSECONDHOLDERNAME"),
                              CTHIRDHOLDERNAME = dr.GetString("CTHIRDHOLDERNAME"),
                              CCUSTOMERCATEGORY = dr.GetString("CCUSTOMERCATEGORY"),
                              CEMAILADDRESS = dr.GetString("CEMAILADDRESS"),
                              CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                              NBAL = dr.GetDouble("BAL"),
                              CITPANNUMBER = vDataTable.Columns.Contains("CITPANNUMBER") ? dr.GetString("CITPANNUMBER") : string.Empty,
                              MODTRANSXDETAIL = FillTransactionXList(ds.Tables["clienttransaction"], dr.GetString("CCLIENTBOID"), transactionReportParam)
                          }).ToList();

            return Resultdata;
        }
        /// <summary>
        /// Gives adjacent rows of one client the same number and each change of client the next
        /// one. Starting fresh, "A" sets _OldIndex to 1 and returns 1 (_CurrentIndex becomes 2), a
        /// second "A" returns 1, and "B" returns 2. A client that comes back after another client
        /// gets a new number.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID)
                return _OldIndex;
            _OldBOID = currentBOID;
            _OldIndex++;
            return _CurrentIndex++;

        }
        /// <summary>
        /// Filters the transaction table to one client and maps it, sorted by transaction number as
        /// text. Returns null, not an empty list, when that client has no rows. The Any check comes
        /// first because CopyToDataTable throws InvalidOperationException on an empty sequence.
        /// Each call scans the whole table, so FillClientMain's cost grows with clients times
        /// transaction rows.
        /// </summary>
        public List<modTransXDetail> FillTransactionXList(DataTable vDataTable, string vBoid, TransactionReportParam transactionReportParam)
        {
            List<modTransXDetail> Resultdata = null;
            if (vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("Transaction Not Found");

            if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == vBoid))
            {
                DataTable dtFilteredClientTransaction = vDataTable.AsEnumerable().Where(p => p.Field<string>("CCLIENTBOID") == vBoid).CopyToDataTable();

                Resultdata = (from DataRow dr in dtFilteredClientTransaction.Rows
                              select new modTransXDetail
                              {
                                  NTRANSACTIONTYPE = dr.GetInt32("NTRANSACTIONTYPE"),
                                  CISINCODE = dr.GetString("CISINCODE"),
                                  CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                  DTRANSACTIONDATE = dr.GetDateTime("DTRANSACTIONDATE"),
                                  NNSDLDPMTRANSACTIONNO = Convert.ToInt64(dr["NNSDLDPMTRANSACTIONNO"]) == 0 ? string.Empty : dr.GetString("NNSDLDPMTRANSACTIONNO"),
                                  CNSDLDESCRIPTION = (transactionReportParam.ReportType == ReportType.AllTransactions) ? dr.GetString("CNSDLDESCRIPTION") : bllHolding.FormateNotes(dr.GetString("CNSDLDESCRIPTION"), 34),
                                  CRNQUANTITY = getValue(dr["CRNQUANTITY"], transactionReportParam),
                                  DRNQUANTITY = getValue(dr["DRNQUANTITY"], transactionReportParam),
                                  NQUANTITY = getValue(dr["NQUANTITY"], transactionReportParam),
                                  CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                  CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                  CTRANTYPEDESCRIPTION = dr.GetString("CTRANTYPEDESCRIPTION"),
                                  ORD = dr.GetInt32("ORD")
                              }).OrderBy(p => p.NNSDLDPMTRANSACTIONNO).ToList();
            }
            return Resultdata;
        }
    }

}
