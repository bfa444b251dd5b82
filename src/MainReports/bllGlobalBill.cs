/*
 * Builds the data behind a billing statement for one or more clients: the dates for which bills
 * exist, and the full statement with client details, bill lines, accounting balances, charged and
 * all transactions, NSDL-format transactions, financial ledger, holdings, bill summary and report
 * notes. Each public entry point asks dalGlobalBill for a DataTable or DataSet, turns its named
 * tables into model lists through the private Fill methods, and packs the result with bllBase's
 * zip helpers. getGlobalBillRecord picks one of two shapes. The Excel shape holds flat lists under
 * named keys. The other shape nests each client's sections inside one modClientDetailsX per
 * client. Instance state is shared between calls: the ApplyIndex counters keep growing for the
 * life of the object, and several Fill methods read the instance-level transactionReportParam
 * rather than the request parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using DataAccessLayer;
using System.Data;
using System.Reflection;
using Model.MainReports;
using BusinessLogicLayer.Helper;
using DataAccessLayer.MainReports;
using Model.Settings;
using Model.User;
namespace BusinessLogicLayer.MainReports
{
    /// <summary>
    /// Holds the user context and the client-numbering counters, so one instance serves one user.
    /// Because the counters are never reset, a fresh instance gives numbering that starts at 1.
    /// </summary>
    public sealed class bllGlobalBill
    {

        /// <summary>
        /// User context passed to every data-access and helper object created here. It also
        /// supplies IsBranchLogin, LoginName and the GSTPREFIX put in front of GST bill numbers.
        /// </summary>
        public modUsers CurModUser { get; set; }
        /// <summary>
        /// Last client BOID seen by ApplyIndex. It starts as null, so the first BOID never matches
        /// it.
        /// </summary>
        private string _OldBOID;
        /// <summary>
        /// Index handed to the most recent new BOID. ApplyIndex keeps it equal to the value it just
        /// returned from _CurrentIndex.
        /// </summary>
        private int _OldIndex;
        /// <summary>
        /// Created once with default values, and nothing in this class reassigns it. Its
        /// IsNSDLFormat and ReportType decide chunk sizes and description formatting in the methods
        /// that read it, independent of the GlobalBillReportParam of the request.
        /// </summary>
        private TransactionReportParam transactionReportParam = new TransactionReportParam();
        /// <summary>
        /// Next index to give out. It starts at 1 and only ApplyIndex advances it.
        /// </summary>
        private int _CurrentIndex = 1;

        public bllGlobalBill(modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        /// <summary>
        /// Public entry for the bill-date list. It serialises and zips the list from
        /// GetGlobalBillDate; the query itself runs under CurModUser.
        /// </summary>
        public modZipClass getGlobalBillDate(modUsers oUser, DateTime StartDate, DateTime EndDate)
        {
            return bllBase.ZipWithSerialization(this.GetGlobalBillDate(CurModUser, StartDate,EndDate));
        }

        /// <summary>
        /// Turns the billDate column of each returned row into a modFromToDate. The list is
        /// returned in the row order of the data layer. The method returns null when the table is
        /// empty, after passing "Record Not Found" to ExceptionFormating.
        /// </summary>
        private List<modFromToDate> GetGlobalBillDate(modUsers oUser, DateTime StartDate, DateTime EndDate)
        {
            List<modFromToDate> modFromToDateClass = null;
            dalGlobalBill oGlobalBill = new dalGlobalBill(this.CurModUser);
            var oTable = oGlobalBill.getGlobalBillDate(StartDate,EndDate);
            // A null table and an empty table are both reported with the same "Record Not Found"
            // message.
            if (oTable == null) 
                Model.ExceptionFormating.SendMessage("Record Not Found");
            if (oTable.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Record Not Found");
            else
            {
                modFromToDateClass = new List<modFromToDate>();
                // Projects each row to a modFromToDate that carries only the billDate value.
                modFromToDateClass = (from dr in oTable.Rows.Cast<DataRow>()
                                      select new modFromToDate
                                        {
                                            Date = dr.GetDateTime("billDate")
                                        }).ToList();
                // For branch logins, each successful fetch is logged under the login name. The log
                // holds the method name, the list's type name and the row count, each on its own
                // line.
                if (this.CurModUser.IsBranchLogin)
                {
                    var RLog =
                        $"{MethodBase.GetCurrentMethod().Name}{Environment.NewLine}{modFromToDateClass.GetType().FullName}{Environment.NewLine}{modFromToDateClass.Count}";
                    bllHelper.WriteBranchHitLog(this.CurModUser.LoginName,RLog);
                }
            }
            return modFromToDateClass;
        }
       
        /// <summary>
        /// Produces the zipped report container in one of two shapes. When ReportType is Excel, it
        /// fills flat per-section lists keyed by section name. For any other type, it fills one
        /// nested modClientDetailsX per client plus three note strings. Which sections appear
        /// depends on the flags in globalBillReportParam and on which named tables hold rows.
        /// </summary>
        public modZipClass getGlobalBillRecord(GlobalBillReportParam globalBillReportParam)
        {
            dalGlobalBill oGlobalBill = new dalGlobalBill(CurModUser);
            ListContainer oListContainer = new ListContainer();
            oListContainer.AllowIndexing = true;
            DataSet oDataSet = null;
            // Statement-of-charges requests use a separate data-layer query. Every other report
            // name uses the global bill query, and both return a DataSet with the same named
            // tables.
            if (globalBillReportParam.ReportName == ReportName.StatementofChargesRequest)
                oDataSet = oGlobalBill.getSatementofChargeRecords(globalBillReportParam);
            else
                oDataSet = oGlobalBill.getGlobalBillRecords(globalBillReportParam);

            if (oDataSet == null)
                Model.ExceptionFormating.SendMessage("Record not found");
            // Each nested condition runs only when every earlier table is also missing or empty.
            // So "Record not found" is sent only when all ten named tables are missing or have no
            // rows; a single populated table is enough to go on. DataSet.Tables looks names up
            // case-insensitively when only one table matches, so mixed-case names such as
            // "TransactionStatementAll" find the lower-case tables used below.
            if (oDataSet.Tables["clientdetails"] == null || oDataSet.Tables["clientdetails"].Rows.Count == 0)
                if (oDataSet.Tables["billdetails"] == null || oDataSet.Tables["billdetails"].Rows.Count == 0)
                    if (oDataSet.Tables["accountinginformation"] == null || oDataSet.Tables["accountinginformation"].Rows.Count == 0)
                        if (oDataSet.Tables["transactionstatementcharged"] == null || oDataSet.Tables["transactionstatementcharged"].Rows.Count == 0)
                            if (oDataSet.Tables["TransactionStatementAll"] == null || oDataSet.Tables["TransactionStatementAll"].Rows.Count == 0)
                                if (oDataSet.Tables["TransactionStatementNSDLFormat"] == null || oDataSet.Tables["TransactionStatementNSDLFormat"].Rows.Count == 0)
                                    if (oDataSet.Tables["transactionstatementall_1"] == null || oDataSet.Tables["transactionstatementall_1"].Rows.Count == 0)
                                        if (oDataSet.Tables["financialstatement"] == null || oDataSet.Tables["financialstatement"].Rows.Count == 0)
                                            if (oDataSet.Tables["holdingstatement"] == null || oDataSet.Tables["holdingstatement"].Rows.Count == 0)
                                                    if (oDataSet.Tables["billsummary"] == null || oDataSet.Tables["billsummary"].Rows.Count == 0)
                                                        ExceptionFormating.SendMessage("Record not found");
            // Excel shape. Every list added here covers all clients at once, and the
            // client-details table must have rows before any other section is built.
            if (globalBillReportParam.ReportType == ReportType.Excel)
            {
                if (oDataSet.Tables["clientdetails"] != null && oDataSet.Tables["clientdetails"].Rows.Count > 0)
                {

                    // Client rows come back sorted by BOID, and bill details become the second
                    // required section for Excel.
                    var oClientDetails = FillGlobalClientDetails(oDataSet.Tables["clientdetails"]);
                    List<modGlobalBillDetails> oBillDetails = new List<modGlobalBillDetails>();

                    oListContainer.Add("ClientDetails", oClientDetails);

                    if (oDataSet.Tables["billdetails"] != null && oDataSet.Tables["billdetails"].Rows.Count > 0)
                    {
                        // The GST flag chooses between the full tax columns and the plain bill
                        // columns. Zero-value fee-code-900 groups are then stripped per client
                        // inside FillGlobalBillDetails.
                        oBillDetails = FillGlobalBillDetails(oDataSet.Tables["billdetails"], globalBillReportParam.IsGSTBill);
                        oListContainer.Add("BillDetails", oBillDetails);
                    }
                    else
                        ExceptionFormating.SendException("Record Not Found for given client");

                    if(oClientDetails !=null && oClientDetails.Count >0)
                    {
                        // Copies the GST number, place of service and service state from the first
                        // bill row of each BOID onto the first client row with that BOID, because
                        // the client table has no such columns. For example, if client A has three
                        // bill rows, only the first row's GST values are used. BOIDs with no bill
                        // rows keep whatever the client row already had.
                        foreach(var item in oClientDetails.Select(x=>x.CCLIENTBOID).Distinct())
                        {
                            if (oBillDetails.Any(x => x.CCLIENTBOID == item))
                            {
                                // ElementAtOrDefault(0) on the client side cannot be null here,
                                // since item was taken from oClientDetails itself. The bill side
                                // was checked by the Any call just above.
                                oClientDetails.Where(x => x.CCLIENTBOID == item).ElementAtOrDefault(0).CGSTNUMBER = oBillDetails.Where(x => x.CCLIENTBOID == item).ElementAtOrDefault(0).CGSTNUMBER;
                                oClientDetails.Where(x => x.CCLIENTBOID == item).ElementAtOrDefault(0).CPLACEOFSERVICE = oBillDetails.Where(x => x.CCLIENTBOID == item).ElementAtOrDefault(0).CPLACEOFSERVICE;
                                oClientDetails.Where(x => x.CCLIENTBOID == item).ElementAtOrDefault(0).CCORPERSERVICESTATE = oBillDetails.Where(x => x.CCLIENTBOID == item).ElementAtOrDefault(0).CCORPERSERVICESTATE;
                            }
                        }
                    }

                    if (oDataSet.Tables["accountinginformation"] != null && oDataSet.Tables["accountinginformation"].Rows.Count > 0)
                        oListContainer.Add("AccountingInformation", FillGlobalBillAccountingInfo(oDataSet.Tables["accountinginformation"]));

                    if (oDataSet.Tables["transactionstatementcharged"] != null && oDataSet.Tables["transactionstatementcharged"].Rows.Count > 0)
                        oListContainer.Add("TransactionStatementCharged", FillGlobalBillTransactionStatementCharge(oDataSet.Tables["transactionstatementcharged"]));

                    // The transaction section is exclusive. AMC mode merges the main rows with the
                    // AMC rows from transactionstatementall_1 and depends on
                    // IsTransactionStatementAll. NSDL mode without AMC fills the NSDL-format key
                    // instead. Otherwise the plain list is built when either IsNSDLFormat or
                    // IsTransactionStatementAll is set.
                    if (globalBillReportParam.IsAMCInTransaction)
                        oListContainer.Add("TransactionStatementAll", FillTransactionList(oDataSet.Tables["transactionstatementall"], oDataSet.Tables["transactionstatementall_1"], globalBillReportParam.IsTransactionStatementAll));

                    else if (globalBillReportParam.IsNSDLFormat)
                        oListContainer.Add("TransactionStatementNSDLFormat", FillGlobalBillTransactionStatementNSDLFormat(oDataSet.Tables["transactionstatementall"]));

                    else
                        oListContainer.Add("TransactionStatementAll", FillTransactionList(oDataSet.Tables["transactionstatementall"], null, globalBillReportParam.IsNSDLFormat || globalBillReportParam.IsTransactionStatementAll));

                    if (oDataSet.Tables["financialstatement"] != null && oDataSet.Tables["financialstatement"].Rows.Count > 0)
                        oListContainer.Add("FinancialStatement", FillGlobalBillFinancialStatement(oDataSet.Tables["financialstatement"]));

                    if (oDataSet.Tables["holdingstatement"] != null && oDataSet.Tables["holdingstatement"].Rows.Count > 0)
                        oListContainer.Add("HoldingStatement", FillGlobalBillHoldingStatement(oDataSet.Tables["holdingstatement"]));

                    if (oDataSet.Tables["billsummary"] != null && oDataSet.Tables["billsummary"].Rows.Count > 0)
                        oListContainer.Add("BillSummary", FillGlobalBillSummary(oDataSet.Tables["billsummary"]));


                    // Notes are added without a key. FillGlobalBillNote always includes the global
                    // bill note and adds section notes according to the request flags.
                    oListContainer.Add(FillGlobalBillNote(globalBillReportParam));

                    if (globalBillReportParam.IsNSDLFormat)
                    {
                        // When IsNSDLFormat is set and IsAMCInTransaction is not, the key
                        // "TransactionStatementNSDLFormat" was already used above with
                        // FillGlobalBillTransactionStatementNSDLFormat. This call adds a second
                        // list under the same key, built by FillNSDLFormatNew from the same
                        // transaction table.
                        oListContainer.Add("TransactionStatementNSDLFormat", FillNSDLFormatNew(oDataSet.Tables["TransactionStatementAll"],globalBillReportParam.ReportType));
                    }
                }
                else
                    ExceptionFormating.SendMessage("Record Not Found for given client");

                return bllBase.ZipListContainer(oListContainer);
            }
            else
            {
                // Nested shape. Client details are always required, but missing or empty bill
                // details are tolerated when IsUnBilled is set, so unbilled clients can still be
                // listed.
                if (oDataSet.Tables["clientdetails"] == null || oDataSet.Tables["clientdetails"].Rows.Count == 0)
                    ExceptionFormating.SendException("Record not Found for given Client");
                else if (!globalBillReportParam.IsUnBilled && oDataSet.Tables["billdetails"] == null)
                    ExceptionFormating.SendException("Error", "Record not found");
                else if (!globalBillReportParam.IsUnBilled && oDataSet.Tables["billdetails"].Rows.Count == 0)
                    ExceptionFormating.SendException("Error", "Record not found");

                // FillClientDetails drops any client whose eight sections are all null, and sends
                // "Record not found" if that leaves no clients.
                oListContainer.Add("GlobalBill", FillClientDetails(oDataSet, globalBillReportParam));
                // The three note strings come from the same reportnotes table, filtered by NCODE
                // 1, 2 and 3 inside FillReportNotes. A missing table gives empty strings.
                oListContainer.Add("HoldingNotes", FillReportNotes(oDataSet.Tables["reportnotes"], ReportName.HoldingStatement));
                oListContainer.Add("TransactionNotes", FillReportNotes(oDataSet.Tables["reportnotes"], ReportName.TransactionStatement));
                oListContainer.Add("GlobalBillNotes", FillReportNotes(oDataSet.Tables["reportnotes"], ReportName.GlobalBill));
                return bllBase.ZipListContainer(oListContainer);
            }

        }

        /// <summary>
        /// Returns the note text for one report section. It keeps only the reportnotes rows whose
        /// NCODE matches the section (1 for holding, 2 for transaction, 3 for global bill), joins
        /// the first matching row's columns into text, and returns it. Any other report name, or a
        /// null or empty table, returns an empty string. Field&lt;short&gt; needs NCODE to be
        /// stored as Int16; another column type makes it throw InvalidCastException.
        /// </summary>
        public string FillReportNotes(DataTable dt, ReportName reportName)
        {
            if (dt == null || dt.Rows.Count == 0) return string.Empty;

            // The schema-only clone is replaced in every branch that uses it, so it never reaches
            // FillNotes.
            DataTable tbl = dt.Clone();
            if (reportName == ReportName.HoldingStatement)
            {
                // A notes table that lacks this NCODE gives an empty string.
                if (!dt.AsEnumerable().Any(p => p.Field<short>("NCODE") == 1)) return string.Empty;
                // CopyToDataTable gives a new table, so the column that getXtraReportsNotes adds
                // goes onto this copy and the caller's reportnotes table is left unchanged. That
                // matters because the same table is passed three times in a row.
                tbl = dt.AsEnumerable().Where(p => p.Field<short>("NCODE") == 1).CopyToDataTable();
                return this.FillNotes(this.getXtraReportsNotes(tbl));
            }
            else if (reportName == ReportName.TransactionStatement)
            {
                if (!dt.AsEnumerable().Any(p => p.Field<short>("NCODE") == 2)) return string.Empty;
                tbl = dt.AsEnumerable().Where(p => p.Field<short>("NCODE") == 2).CopyToDataTable();
                return this.FillNotes(this.getXtraReportsNotes(tbl));
            }
            else if (reportName == ReportName.GlobalBill)
            {
                if (!dt.AsEnumerable().Any(p => p.Field<short>("NCODE") == 3)) return string.Empty;
                tbl = dt.AsEnumerable().Where(p => p.Field<short>("NCODE") == 3).CopyToDataTable();
                return this.FillNotes(this.getXtraReportsNotes(tbl));
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads noteDetails from the rows and returns the first one. An empty table gives null,
        /// while a list that turns out empty gives an empty string. So only the first row's note is
        /// ever returned, even when several rows are passed.
        /// </summary>
        public string FillNotes(DataTable vDataTable)
        {
            List<ReportNotes> tradingNotes = null;
            if (vDataTable.Rows.Count == 0) return null;
            tradingNotes = (from dr in vDataTable.Rows.Cast<DataRow>()
                            select new ReportNotes
                            {
                                NOTES = dr.GetString("noteDetails"),
                            }).ToList<ReportNotes>();
            // The query always yields one ReportNotes per row, so with at least one row this
            // returns the first row's text.
            if (tradingNotes != null && tradingNotes.Count != 0)
                return tradingNotes.ElementAt(0).NOTES;
            return string.Empty;
        }

        /// <summary>
        /// Builds one note text from the first row only. It takes the value of every column except
        /// NFIRMNUMBER and NCODE, in column order, each followed by a line break. The text is
        /// stored in a new noteDetails column on that same row. For example, columns NCODE, NOTE1,
        /// NOTE2 with values 1, "a", "b" give "a", then "b", each ending in a line break. The
        /// method changes the table it is given. Calling it twice on one table throws, because the
        /// noteDetails column would then already exist.
        /// </summary>
        public DataTable getXtraReportsNotes(DataTable dt)
        {
            StringBuilder sb = new StringBuilder();
            if (dt.Rows.Count == 0) return null;
            foreach (DataColumn dc in dt.Columns)
            {
                // These two columns identify the note row, so they are left out of the printed
                // text.
                if (dc.ColumnName != "NFIRMNUMBER" && dc.ColumnName != "NCODE")
                {
                    string strEr = string.Format("{0}", dt.Rows[0][dc.ColumnName]);
                    sb.AppendLine(strEr);
                }
            }
            DataColumn newDataColumn = new DataColumn("noteDetails");
            // The new column has the default DataColumn type of string. Rows after the first keep
            // a null value in it.
            dt.Columns.Add(newDataColumn);
            dt.Rows[0]["noteDetails"] = sb;
            return dt;
        }

        /// <summary>
        /// Gives each new run of equal BOIDs the next number and repeats the number while the BOID
        /// stays the same. Trace: A, A, B, A gives 1, 1, 2, 3, because only the last BOID is
        /// remembered. The counters live on the instance, so a second FillClientDetails call on the
        /// same object goes on from the last number.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID)
                return _OldIndex;
            _OldBOID = currentBOID;
            _OldIndex += 1;
            return _CurrentIndex++;
        }

        /// <summary>
        /// Builds one nested client record per clientdetails row. Each record gets a display index,
        /// masked contact data and the eight report sections, each filtered to the client's BOID
        /// and switched on by its own flag. Clients whose sections all come back null are left out.
        /// The rest are ordered by index.
        /// </summary>
        private List<modClientDetailsX> FillClientDetails(DataSet ds, GlobalBillReportParam globalBillReportParam)
        {
            List<modClientDetailsX> ClientDetailsList = new List<modClientDetailsX>();

            ds.Tables["clientdetails"].AsEnumerable().ToList().ForEach(p =>
            {
                modClientDetailsX oClientDetails = null;
                // The mobile number is masked in every report type. PAN and email are shown in
                // full only for Print. BillDetailsList is built only when the getTable() extension
                // returns true for the billdetails table. In AMC mode, TransactionAll also merges
                // the transactionstatementall_1 rows for the client.
                oClientDetails = new modClientDetailsX
                {
                    INDEX = ApplyIndex(p.GetString("CCLIENTBOID")),
                    MobileNo = bllHelper.MaskMobileNumber(p.GetString("CCLIENTMOBILENO"), 1, 2),
                    CCLIENTBOID = p.GetString("CCLIENTBOID"),
                    CCLIENTNAME = p.GetString("CCLIENTNAME"),
                    CCLIENTADDRESS1 = p.GetString("CCLIENTADDRESS1"),
                    CCLIENTADDRESS2 = p.GetString("CCLIENTADDRESS2"),
                    CCLIENTADDRESS3 = p.GetString("CCLIENTADDRESS3"),
                    CCLIENTADDRESS4 = p.GetString("CCLIENTADDRESS4"),
                    CCLIENTPINCODE = p.GetString("CCLIENTPINCODE"),
                    CCLIENTTELEPHONENO = p.GetString("CCLIENTTELEPHONENO"),
                    CCUSTOMERCATEGORY = p.GetString("CCUSTOMERCATEGORY"),
                    CDPSTATUSDESCRIPTION = p.GetString("CDPSTATUSDESCRIPTION"),
                    CSECONDHOLDERNAME = p.GetString("CSECONDHOLDERNAME"),
                    CTHIRDHOLDERNAME = p.GetString("CTHIRDHOLDERNAME"),
                    CBRANCHNAME = p.GetString("CBRANCHNAME"),
                    CBRANCHCODE = p.GetString("CBRANCHCODE"),
                    CFAMILYNAME = p.GetString("CFAMILYNAME"),
                    CFAMILYCODE = p.GetString("CFAMILYCODE"),
                    CCLIENTFAXNO = p.GetString("CCLIENTFAXNO"),
                    CITPANNUMBER = globalBillReportParam.ReportType == ReportType.Print ? p.GetString("CITPANNUMBER") : bllHelper.MaskPANNumber(p.GetString("CITPANNUMBER"), 2, 3),
                    CUSTOMERSUBSTATUS = p.GetString("CUSTOMERSUBSTATUS"),
                    CCUSTOMERSTATUS = p.GetString("CCUSTOMERSTATUS"),
                    CEMAILADDRESS = globalBillReportParam.ReportType == ReportType.Print ? p.GetString("CEMAILADDRESS") : bllHelper.MaskEmailId(p.GetString("CEMAILADDRESS"), 1, 1),
                    DDATEOFBIRTH = p.GetNullableDateTime("DDATEOFBIRTH"),
                    BillDetailsList = !ds.Tables["billdetails"].getTable() ? null : FillBillDetails(ds.Tables["billdetails"], p.GetString("CCLIENTBOID"),globalBillReportParam.IsGSTBill),
                    BillInformation = FillBillInformation(ds.Tables["accountinginformation"], p.GetString("CCLIENTBOID"), globalBillReportParam.IsAccountingInformation),
                    BillSummary = FillBillSummary(ds.Tables["billsummary"], p.GetString("CCLIENTBOID"), globalBillReportParam.IsPrintBillSummary),
                    HoldingList = FillHolding(ds.Tables["holdingstatement"], p.GetString("CCLIENTBOID"), globalBillReportParam.IsHoldingStatement),
                    FinancialList = FillFinancial(ds.Tables["financialstatement"], p.GetString("CCLIENTBOID"), globalBillReportParam.IsPrintFinancialStatement),
                    TransactionCharged = FillTransactionCharged(ds.Tables["transactionstatementcharged"], p.GetString("CCLIENTBOID"), globalBillReportParam.IsTransactionStatementCharged),
                    TransactionAll = globalBillReportParam.IsAMCInTransaction ? FillTransactionList(ds.Tables["transactionstatementall"], ds.Tables["transactionstatementall_1"], p.GetString("CCLIENTBOID"), globalBillReportParam.IsTransactionStatementAll) : FillTransactionList(ds.Tables["transactionstatementall"], null, p.GetString("CCLIENTBOID"), globalBillReportParam.IsTransactionStatementAll),
                    NSDLFormatList = FillNSDLFormat(ds.Tables["transactionstatementall"], p.GetString("CCLIENTBOID"), globalBillReportParam.IsNSDLFormat),
                    DSTARTDATE = p.GetString("DSTARTDATE"),
                    DENDDATE = p.GetString("DENDDATE"),
                    CCLIENTGSTNO = p.GetString("Cclientgstno"),
                    CNOMINEENAME = p.GetString("CNOMINEENAME"),
                    C2NDNOMINEENAME = p.GetString("C2NDNOMINEENAME"),
                    C3RDNOMINEENAME = p.GetString("C3RDNOMINEENAME"),
                    CGUARDIANNAME = p.GetString("CGUARDIANNAME"),
                    C2ndminornomineeguardianname = p.GetString("C2NDMINORNOMINEEGUARDIANNAME"),
                    C3rdminornomineeguardianname = p.GetString("C3RDMINORNOMINEEGUARDIANNAME"),
                };



                // A client is kept if any one section is non-null, and an empty list counts as
                // non-null. Bill details can end as an empty list after the fee-code-900 removal,
                // so such a client is still kept.
                if (oClientDetails != null)
                    if (oClientDetails.BillDetailsList == null && oClientDetails.BillInformation == null && oClientDetails.BillSummary == null && oClientDetails.HoldingList == null
                        && oClientDetails.FinancialList == null && oClientDetails.TransactionCharged == null && oClientDetails.TransactionAll == null && oClientDetails.NSDLFormatList == null)
                        return;

                ClientDetailsList.Add(oClientDetails);

            });

            if (ClientDetailsList.Count == 0)
                ExceptionFormating.SendException("Record not found");

            // OrderBy is stable, so rows with the same index keep their table order. Repeated rows
            // for one BOID therefore stay together.
            return ClientDetailsList.OrderBy(p => p.INDEX).ToList();
        }

        /// <summary>
        /// Returns the bill lines for one BOID, or null when the table is null or empty or the BOID
        /// has no rows. With IsGSTBill, each line also carries the GST number, service-state
        /// labels, the tax amounts and percentages, and the GST total, and the bill number gets
        /// CurModUser.GSTPREFIX in front.
        /// </summary>
        public List<modBillDetailsX> FillBillDetails(DataTable vDataTable,string BOID, bool IsGSTBill)
        {
            List<modBillDetailsX> BillDetailsList = null;
            if (vDataTable != null)
            {
                if (vDataTable.Rows.Count == 0) return null;
                // The Any check keeps CopyToDataTable from being reached with no rows, since it
                // throws on an empty sequence.
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                {
                    BillDetailsList = null;
                    DataTable modBillDetails = vDataTable.AsEnumerable().Where(p => p.Field<string>("CCLIENTBOID") == BOID).CopyToDataTable();
                    if(IsGSTBill)
                    {
                        // CCORPERSERVICESTATE becomes "state (code)". CPLACEOFSERVICE is the
                        // service state, a space, then the first two characters of the GST number
                        // in brackets. For example, "X" with GST number "AB123" gives "X (AB)",
                        // and a blank GST number gives "X " with only the trailing space. A
                        // non-blank GST number must have at least two characters for Substring.
                        // NGSTTOTAL adds the bill value and the four tax values: 100 + 9 + 9 + 0 +
                        // 0 = 118.
                        BillDetailsList = (from dr in modBillDetails.Rows.Cast<DataRow>()
                                           select new Model.MainReports.modBillDetailsX
                                           {
                                               CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                               CFEESDESCRIPTION = dr.GetString("CFEESDESCRIPTION"),
                                               NFEESCODE = dr.GetInt32("NFEESCODE"),
                                               CGSTNUMBER = dr.GetString("CGSTNUMBER"),
                                               CCORPERSERVICESTATE = dr.GetString("ccorperservicestate") + " (" + dr.GetString("cgststatecode") + ")",
                                               CPLACEOFSERVICE = dr.GetString("CCLBRSERVICESTATE") + " "+ (string.IsNullOrWhiteSpace(dr.GetString("CGSTNUMBER")) ? string.Empty : "(" + dr.GetString("CGSTNUMBER").Substring(0, 2) + ")"),
                                               NBILLVALUE = dr.GetDouble("NBILLVALUE"),
                                               NBILLNUMBER = CurModUser.GSTPREFIX + dr.GetString("NBILLNUMBER"),
                                               DBILLDATE = dr.GetNullableDateTime("DBILLDATE"),
                                               DSTARTTRANSACTIONDATE = dr.GetNullableDateTime("DSTARTTRANSACTIONDATE"),
                                               DENDTRANSACTIONDATE = dr.GetNullableDateTime("DENDTRANSACTIONDATE"),
                                               NCGSTAMT = dr.GetNullableDouble("NCGSTVALUE",2),
                                               NCGSTPERCENT = dr.GetNullableDouble("NCGSTPERCENT", 2),
                                               NSGSTAMT = dr.GetNullableDouble("NSGSTVALUE", 2),
                                               NSGSTPERCENT = dr.GetNullableDouble("NSGSTPERCENT", 2),
                                               NUGSTAMT = dr.GetNullableDouble("NUGSTVALUE", 2),
                                               NUGSTPERCENT = dr.GetNullableDouble("NUGSTPERCENT", 2),
                                               NIGSTAMT = dr.GetNullableDouble("NIGSTVALUE", 2),
                                               NIGSTPERCENT = dr.GetNullableDouble("NIGSTPERCENT", 2),
                                               NGSTTOTAL = Convert.ToDouble (dr.GetDouble("NBILLVALUE")+ dr.GetDouble("NCGSTVALUE")+ dr.GetDouble("NSGSTVALUE")+ dr.GetDouble("NUGSTVALUE")+ dr.GetDouble("NIGSTVALUE"))
                                           }).ToList();
                        
                    } else
                    {
                        // Without GST, only the fee, value, number and dates are filled, and the
                        // bill number is used as stored.
                        BillDetailsList = (from dr in modBillDetails.Rows.Cast<DataRow>()
                                           select new Model.MainReports.modBillDetailsX
                                           {
                                               CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                               CFEESDESCRIPTION = dr.GetString("CFEESDESCRIPTION"),
                                               NFEESCODE = dr.GetInt32("NFEESCODE"),
                                               NBILLVALUE = dr.GetDouble("NBILLVALUE"),
                                               NBILLNUMBER = dr.GetString("NBILLNUMBER"),
                                               DBILLDATE = dr.GetNullableDateTime("DBILLDATE"),
                                               DSTARTTRANSACTIONDATE = dr.GetNullableDateTime("DSTARTTRANSACTIONDATE"),
                                               DENDTRANSACTIONDATE = dr.GetNullableDateTime("DENDTRANSACTIONDATE"),
                                           }).ToList();
                    }
                   
                    if (BillDetailsList.Any(x => x.NFEESCODE == 900 && x.NBILLVALUE == 0.0))
                    {
                        BillDetailsList.RemoveAll(x => x.NFEESCODE == 900 || x.NFEESCODE == 901 || x.NFEESCODE == 902 || x.NFEESCODE == 903 || x.NFEESCODE == 904);
                    }
                    return BillDetailsList;
                }
                else
                    return null;
            }
            else return null;
        }

        /// <summary>
        /// Adds the three amounts and labels the size of the sum by its sign: more than zero gives
        /// "Dr" and less than zero gives "Cr". Example: 100 + 200 + 50 = 350 gives "350.00 Dr", and
        /// -20 gives "20.00 Cr". An exact zero gives an empty string. A tiny positive sum such as
        /// 0.001 still gives "0.00 Dr".
        /// </summary>
        private string BillInfoTotal(double openingBal, double currentBal, double financialstatement)
        {
            double bal = (openingBal + currentBal + financialstatement);
            // Math.Abs always gives a non-negative value, so of the three format sections only the
            // positive one ("0.00") and the zero one (a blank) can apply.
            if (bal > 0)
                return $"{Math.Abs(bal).ToString("0.00;-0.00; ")} Dr";
            else if (bal < 0)
                return $"{Math.Abs(bal).ToString("0.00;-0.00; ")} Cr";
            else
                return string.Empty;
        }

        /// <summary>
        /// Returns the accounting lines for one BOID when IsInformation is set, and null when the
        /// flag is off, the table is null or empty, or the BOID has no rows.
        /// </summary>
        public List<modBillInformationX> FillBillInformation(DataTable vDataTable, string BOID, bool IsInformation)
        {
            List<modBillInformationX> BillInformationList = null;
            if (!IsInformation) return null;
            if (vDataTable != null)
            {
                if (vDataTable.Rows.Count == 0) return null;
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                {
                    BillInformationList = null;
                    DataTable modBillInfo = vDataTable.AsEnumerable().Where(p => p.Field<string>("CCLIENTBOID") == BOID).CopyToDataTable();

                    // CPREVRCPTDR is PREVBILL minus CURBILLAMT, and a difference of zero prints as
                    // a single space. Total passes OPENING, CURBILLAMT and (PREVBILL − CURBILLAMT
                    // − PREVRCPT) to BillInfoTotal. Trace: OPENING 100, PREVBILL 300, CURBILLAMT
                    // 200, PREVRCPT 50 give CPREVRCPTDR "100.00", a third term of 50, and Total
                    // "350.00 Dr".
                    BillInformationList = (from dr in modBillInfo.Rows.Cast<DataRow>()
                                           select new Model.MainReports.modBillInformationX
                                           {
                                               DBILLDATE = dr.GetDateTime("DBILLDATE"),
                                               CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                               OPENING = dr.GetDouble("OPENING"),
                                               PREVBILL = dr.GetDouble("PREVBILL"),
                                               PREVRCPT = dr.GetDouble("PREVRCPT"),
                                               CURBILLAMT = dr.GetDouble("CURBILLAMT"),
                                               CPREVRCPTDR = $"{(dr.GetDouble("PREVBILL") - dr.GetDouble("CURBILLAMT")).ToString("0.00;-0.00; ")}",
                                               Total = BillInfoTotal(dr.GetDouble("OPENING"), dr.GetDouble("CURBILLAMT"),
                                                            (dr.GetDouble("PREVBILL") - dr.GetDouble("CURBILLAMT")) - dr.GetDouble("PREVRCPT")),
                                           }).ToList();
                    return BillInformationList;
                }
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Returns the bill summary rows for one BOID, oldest bill first, when IsBillSummary is
        /// set. It returns null when the flag is off, the table is null or empty, or the BOID has
        /// no rows.
        /// </summary>
        public List<modBillSummaryX> FillBillSummary(DataTable vDataTable, string BOID, bool IsBillSummary)
        {
            List<modBillSummaryX> BillSummaryList = null;
            if (!IsBillSummary) return null;
            if (vDataTable != null)
            {
                if (vDataTable.Rows.Count == 0) return null;
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                {
                    BillSummaryList = null;
                    DataTable billSummary = vDataTable.AsEnumerable().Where(p => p.Field<string>("CCLIENTBOID") == BOID).CopyToDataTable();

                    // The three dates are read with GetDateTime rather than the nullable reader,
                    // unlike in FillBillDetails.
                    BillSummaryList = (from dr in billSummary.Rows.Cast<DataRow>()
                                       select new modBillSummaryX
                                       {
                                           NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                                           CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                           NBILLNUMBER = dr.GetString("NBILLNUMBER"),
                                           DBILLDATE = dr.GetDateTime("DBILLDATE"),
                                           DSTARTTRANSACTIONDATE = dr.GetDateTime("DSTARTTRANSACTIONDATE"),
                                           DENDTRANSACTIONDATE = dr.GetDateTime("DENDTRANSACTIONDATE"),
                                           NBILLVALUE = dr.GetDouble("NBILLVALUE"),
                                       }).ToList().OrderBy(p => p.DBILLDATE).ToList();
                    return BillSummaryList;
                }
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Returns the holdings for one BOID when IsHolding is set, and null when the flag is off,
        /// the table is null or empty, or the BOID has no rows.
        /// </summary>
        public List<Model.MainReports.modHoldingX> FillHolding(DataTable vDataTable, string BOID, bool IsHolding)
        {
            List<Model.MainReports.modHoldingX> holdingList = null;

            if (!IsHolding) return null;
            if (vDataTable != null)
            {
                if (vDataTable.Rows.Count == 0) return null;
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                {

                    holdingList = null;
                    DataTable modHolding = vDataTable.AsEnumerable().Where(p => p.Field<string>("CCLIENTBOID") == BOID).CopyToDataTable();

                    // A non-blank HOLDINGDES gets the "Holding Description : " label in front. A
                    // blank one becomes an empty string, so the label never prints alone.
                    holdingList = (from dr in modHolding.Rows.Cast<DataRow>()
                                   select new Model.MainReports.modHoldingX
                                   {
                                       CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                       CISINCODE = dr.GetString("CISINCODE"),
                                       QTY = dr.GetDouble("QTY"),
                                       ISIN = dr.GetString("ISIN"),
                                       HOLDINGDES = (!string.IsNullOrWhiteSpace(dr.GetString("HOLDINGDES"))) ? "Holding Description : " + dr.GetString("HOLDINGDES") : string.Empty,
                                       RATE = dr.GetDouble("RATE"),
                                       VALUE = dr.GetDouble("VALUE")
                                   }).ToList();
                    return holdingList;
                }
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Returns the ledger lines for one client when IsFinancial is set. The financial table is
        /// keyed by CACCOUNTCODE, and that code is compared with the client's BOID. The method
        /// returns null when the flag is off, the table is null or empty, or no row matches.
        /// </summary>
        public List<modFinancialX> FillFinancial(DataTable vDataTable, string BOID, bool IsFinancial)
        {
            List<modFinancialX> financialList = null;

            if (!IsFinancial) return null;
            if (vDataTable != null)
            {
                if (vDataTable.Rows.Count == 0) return null;
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CACCOUNTCODE") == BOID))
                {
                    var CalculateCrDr = new CalculateCrDr();

                    financialList = null;
                    DataTable modHolding = vDataTable.AsEnumerable().Where(p => p.Field<string>("CACCOUNTCODE") == BOID).CopyToDataTable();

                    // One CalculateCrDr instance is created per call and used for every row of
                    // this client, in table row order. DFINSTARTDATE comes as text, is parsed with
                    // Convert.ToDateTime under the current culture, and is written back as
                    // dd/MM/yyyy.
                    financialList = (from dr in modHolding.Rows.Cast<DataRow>()
                                     select new modFinancialX
                                     {
                                         NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                                         CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                                         LDATE = dr.GetDateTime("LDATE"),
                                         CBANKCHEQUENO = dr.GetString("CBANKCHEQUENO"),
                                         LVOUCHERNUMBER = dr.GetString("LVOUCHERNUMBER"),
                                         LNARRATION = dr.GetString("LNARRATION"),
                                         DEBIT = dr.GetDouble("DEBIT"),
                                         CREDIT = dr.GetDouble("CREDIT"),
                                         NBALANCE = CalculateCrDr.setBalance(dr.GetDouble("DEBIT"), dr.GetDouble("CREDIT"), dr.GetString("CACCOUNTCODE")),
                                         DFINSTARTDATE = Convert.ToDateTime(dr.GetString("DFINSTARTDATE")).ToString("dd/MM/yyyy"),
                                     }).ToList();
                    return financialList;
                }
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Builds one client's list of all transactions when IsAllTransaction is set. The client's
        /// main rows come first, sorted, and then the client's AMC rows when an AMC table is given.
        /// The result is null when the flag is off or the main table is null. AMC rows are never
        /// read without a main table.
        /// </summary>
        private List<modTransactionAllX> FillTransactionList(DataTable transactionAll, DataTable transactionAMC, string BOID, bool IsAllTransaction)
        {
            if (!IsAllTransaction) return null;
            List<modTransactionAllX> modTransactionAllX = null;
            if (transactionAll != null)
            {
                // If the client has main rows, they are converted first and the AMC rows are
                // appended after them, so AMC rows always end up after the sorted main rows.
                if (transactionAll.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                {
                    modTransactionAllX = FillTransactinAllReport(transactionAll.AsEnumerable().Where(t => t.Field<string>("CCLIENTBOID") == BOID).CopyToDataTable());
                    if (transactionAMC != null)
                        if (transactionAMC.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                        {
                            modTransactionAllX = FillAllTransactionAMC(transactionAMC, BOID, modTransactionAllX);
                        }
                }
                else
                {
                    // A client with no main rows can still get a list made only of AMC rows.
                    // FillAllTransactionAMC creates the list when it receives null.
                    if (transactionAMC != null)
                        if (transactionAMC.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                        {
                            modTransactionAllX = FillAllTransactionAMC(transactionAMC, BOID, modTransactionAllX);
                        }
                }
            }
            return modTransactionAllX;
        }

        /// <summary>
        /// Appends the AMC rows of one BOID to the given list and returns that same list, creating
        /// it when it is null. The caller's list object is therefore changed in place. A table with
        /// no rows returns null, which would replace any list passed in; the callers only reach
        /// this method after an Any check has found rows.
        /// </summary>
        private List<modTransactionAllX> FillAllTransactionAMC(DataTable vDataTable, string BOID, List<modTransactionAllX> modTransactionAllX)
        {
            if (vDataTable.Rows.Count == 0) return null;
            if (modTransactionAllX == null) modTransactionAllX = new List<modTransactionAllX>();
            vDataTable.AsEnumerable().Where(p => p.Field<string>("CCLIENTBOID") == BOID).ToList().ForEach(p =>
            {

                // AMC rows have no date, security or quantity text. They get a null date, an empty
                // QUANTITY and the fixed labels "ISIN" and "ISIN Name" in the security columns. A
                // transaction number of "0" is shown as blank.
                modTransactionAllX.Add(
                            new modTransactionAllX
                            {
                                CCLIENTBOID = p.GetString("CCLIENTBOID"),
                                DTRANSACTIONDATE = default(DateTime?),
                                NFIRMNUMBER = p.GetInt32("NFIRMNUMBER"),
                                QUANTITY = string.Empty,
                                NTRANSACTIONTYPE = p.GetInt32("NTRANSACTIONTYPE"),
                                CTRANTYPEDESCRIPTION = p.GetString("CTRANTYPEDESCRIPTION"),
                                CISINCODE = "ISIN",
                                CCOMPANYNAME = "ISIN Name",
                                NNSDLDPMTRANSACTIONNO = p.GetString("NNSDLDPMTRANSACTIONNO") == "0" ? string.Empty : p.GetString("NNSDLDPMTRANSACTIONNO"),
                                CNSDLDESCRIPTION = p.GetString("CNSDLDESCRIPTION"),
                                CRNQUANTITY = p.GetDouble("CRNQUANTITY"),
                                NRATEAPPLIED = p.GetDouble("NRATEAPPLIED"),
                                DRNQUANTITY = p.GetDouble("DRNQUANTITY"),
                                MARKETRATE = p.GetDouble("MARKETRATE")
                            });
            });

            return modTransactionAllX;
        }

        /// <summary>
        /// Converts one client's main transaction rows and sorts them by company name, then by
        /// date. It returns null for an empty table.
        /// </summary>
        private List<modTransactionAllX> FillTransactinAllReport(DataTable vDataTable)
        {
            var CalculateCrDr = new CalculateCrDr();
            List<modTransactionAllX> transactionAllList = null;

            if (vDataTable.Rows.Count == 0) return null;
            // setBalance runs in the table's row order while the list is built, before the sort at
            // the end. Reordering the rows first would change the order in which it is called.
            transactionAllList = (from dr in vDataTable.Rows.Cast<DataRow>()
                                  select new modTransactionAllX
                                  {
                                      QUANTITY = CalculateCrDr.setBalance(dr.GetDouble("DRNQUANTITY"), dr.GetDouble("CRNQUANTITY"), dr.GetString("CCLIENTBOID"), dr.GetString("CISINCODE"), dr.GetString("CTRANTYPEDESCRIPTION")),
                                      NTRANSACTIONTYPE = dr.GetInt32("NTRANSACTIONTYPE"),
                                      CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                      CTRANTYPEDESCRIPTION = dr.GetString("CTRANTYPEDESCRIPTION"),
                                      CISINCODE = dr.GetString("CISINCODE"),
                                      CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                      NNSDLDPMTRANSACTIONNO = dr.GetString("NNSDLDPMTRANSACTIONNO") == "0" ? string.Empty : dr.GetString("NNSDLDPMTRANSACTIONNO"),
                                      DTRANSACTIONDATE = dr.GetDateTime("DTRANSACTIONDATE"),
                                      NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                                      CNSDLDESCRIPTION = dr.GetString("CNSDLDESCRIPTION"),
                                      CRNQUANTITY = dr.GetDouble("CRNQUANTITY"),
                                      NRATEAPPLIED = dr.GetDouble("NRATEAPPLIED"),
                                      DRNQUANTITY = dr.GetDouble("DRNQUANTITY"),
                                      MARKETRATE = dr.GetDouble("MARKETRATE")
                                  }).ToList();

            // Rows with the same company name stay in date order. Null dates cannot occur here,
            // because GetDateTime fills every row.
            return transactionAllList.OrderBy(p => p.CCOMPANYNAME).ThenBy(p => p.DTRANSACTIONDATE).ToList();
        }

        /// <summary>
        /// Returns one client's charged transactions when IstransactionCharged is set. It returns
        /// null when the flag is off, the table is null or empty, or the BOID has no rows.
        /// </summary>
        private List<modTransactionChargedX> FillTransactionCharged(DataTable vDataTable, string BOID, bool IstransactionCharged)
        {

            if (!IstransactionCharged) return null;
            List<modTransactionChargedX> transactionChargedList = null;
            if (vDataTable != null)
            {
                if (vDataTable.Rows.Count == 0) return null;
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                {
                    transactionChargedList = null;
                    DataTable modTranChaged = vDataTable.AsEnumerable().Where(t => t.Field<string>("CCLIENTBOID") == BOID).CopyToDataTable();
                    // Rows whose CISINCODE is the twelve-X marker are treated as placeholders.
                    // They get a null date, the labels "ISIN" and "ISIN Name", a blank transaction
                    // number and a quantity of 0, while rate, market rate and value are still
                    // read. Other rows show a transaction number of "0" as blank.
                    transactionChargedList = (from dr in modTranChaged.Rows.Cast<DataRow>()
                                              select new Model.MainReports.modTransactionChargedX
                                              {
                                                  NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                                                  CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                                  DTRANSACTIONDATE = dr.GetString("CISINCODE") == "XXXXXXXXXXXX" ? default(Nullable<DateTime>) : dr.GetNullableDateTime("DTRANSACTIONDATE"),
                                                  CISINCODE = dr.GetString("CISINCODE") == "XXXXXXXXXXXX" ? "ISIN" : dr.GetString("CISINCODE"),
                                                  CCOMPANYNAME = dr.GetString("CISINCODE") == "XXXXXXXXXXXX" ? "ISIN Name" : dr.GetString("CCOMPANYNAME"),
                                                  NNSDLDPMTRANSACTIONNO = dr.GetString("CISINCODE") == "XXXXXXXXXXXX" || dr.GetString("NNSDLDPMTRANSACTIONNO") == "0" ? string.Empty : dr.GetString("NNSDLDPMTRANSACTIONNO"),
                                                  NQUANTITY = dr.GetString("CISINCODE") == "XXXXXXXXXXXX" ? 0 : dr.GetDouble("NQUANTITY"),
                                                  NTRANSACTIONTYPE = dr.GetInt32("NTRANSACTIONTYPE"),
                                                  CNSDLDESCRIPTION = dr.GetString("CNSDLDESCRIPTION"),
                                                  NRATEAPPLIED = dr.GetDouble("NRATEAPPLIED"),
                                                  MARKETRATE = dr.GetDouble("MARKETRATE"),
                                                  VALUE = dr.GetDouble("VALUE")
                                              }).ToList();
                    return transactionChargedList;
                }
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Builds one client's transactions in the NSDL layout when IsNSDLFormat is set. It returns
        /// null when the flag is off, the table is null, or the BOID has no rows. It has no
        /// empty-table check because the Any test already covers it.
        /// </summary>
        private List<modTransactionNSDLFormatX> FillNSDLFormat(DataTable vDataTable, string BOID, bool IsNSDLFormat)
        {

            if (!IsNSDLFormat) return null;
            var CalculateCrDr = new CalculateCrDr();
            List<modTransactionNSDLFormatX> NSDLFormatList = null;
            if (vDataTable != null)
            {
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                {
                    NSDLFormatList = null;
                    DataTable modTranNSDL = vDataTable.AsEnumerable().Where(t => t.Field<string>("CCLIENTBOID") == BOID).CopyToDataTable();


                    // Opening balance rows (ORD 0 with the description "Opening Balance") get a
                    // market rate and a market value of 0. Every other row uses Marketrate, and
                    // NQUANTITY × Marketrate for the value. For example, ORD 1 with quantity 10 at
                    // 5.5 gives 55. BLANCE comes from one CalculateCrDr instance, called in table
                    // row order.
                    NSDLFormatList = (from dr in modTranNSDL.Rows.Cast<DataRow>()
                                      select new modTransactionNSDLFormatX
                                      {
                                          NTRANSACTIONTYPE = dr.GetInt32("NTRANSACTIONTYPE"),
                                          CISINCODE = dr.GetString("CISINCODE"),
                                          CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                          DTRANSACTIONDATE = dr.GetNullableDateTime("DTRANSACTIONDATE"),
                                          NNSDLDPMTRANSACTIONNO = dr.GetString("NNSDLDPMTRANSACTIONNO") == "0" ? string.Empty : dr.GetString("NNSDLDPMTRANSACTIONNO"),
                                          CNSDLDESCRIPTION = dr.GetString("CNSDLDESCRIPTION"),
                                          CRNQUANTITY = dr.GetDouble("CRNQUANTITY"),
                                          DRNQUANTITY = dr.GetDouble("DRNQUANTITY"),
                                          NQUANTITY = dr.GetDouble("NQUANTITY"),
                                          BLANCE = CalculateCrDr.setBalance(dr.GetDouble("DRNQUANTITY"), dr.GetDouble("CRNQUANTITY"), dr.GetString("CCLIENTBOID"), dr.GetString("CISINCODE")),
                                          CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                          CTRANTYPEDESCRIPTION = dr.GetString("CTRANTYPEDESCRIPTION"),
                                          NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                                          ORD = dr.GetInt32("ORD"),
                                          NMARKETRATE = dr.GetInt32("ORD") == 0 ? dr.GetString("CNSDLDESCRIPTION") == "Opening Balance" ? 0.00 : dr.GetDouble("Marketrate") : dr.GetDouble("Marketrate"),
                                          NMARKETVALUE = dr.GetInt32("ORD") == 0 ? dr.GetString("CNSDLDESCRIPTION") == "Opening Balance" ? 0.00 : dr.GetDouble("NQUANTITY") * dr.GetDouble("Marketrate") : dr.GetDouble("NQUANTITY") * dr.GetDouble("Marketrate"),
                                          NRATEAPPLIED = dr.GetDouble("Nrateapplied")
                                      }).ToList();
                    return NSDLFormatList;
                }
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Flat, multi-client form of the transaction list for the Excel output. It takes every row
        /// with no BOID filter, converts the main rows, then appends every AMC row when the AMC
        /// table has rows. It returns null when IsAllTransaction is off or the main table is null.
        /// </summary>
        private List<modGlobalBillTransactionStatementCharge> FillTransactionList(DataTable transactionAll, DataTable transactionAMC, bool IsAllTransaction)
        {
            if (!IsAllTransaction) return null;
            List<modGlobalBillTransactionStatementCharge> transactionAllList = null;
            if (transactionAll != null)
            {
                transactionAllList = FillTransactinAll(transactionAll);
                // When the main table is empty, FillTransactinAll returns null, and
                // FillAllTransactionAMC then starts a new list holding only the AMC rows.
                if (transactionAMC != null && transactionAMC.Rows.Count != 0)
                    transactionAllList = FillAllTransactionAMC(transactionAMC, transactionAllList);
            }
            return transactionAllList;
        }

        /// <summary>
        /// Appends every AMC row, for all clients, to the given list and returns it, creating the
        /// list when it is null. An empty table returns null. Errors while reading a row are passed
        /// to ExceptionFormating with the full exception text, and the list as built so far is then
        /// returned.
        /// </summary>
        private List<modGlobalBillTransactionStatementCharge> FillAllTransactionAMC(DataTable vDataTable, List<modGlobalBillTransactionStatementCharge> modTransactionAllX)
        {
            if (vDataTable.Rows.Count == 0) return null;
            if (modTransactionAllX == null) modTransactionAllX = new List<modGlobalBillTransactionStatementCharge>();
            try
            {
                // Same placeholder values as the per-client AMC rows: no date, "ISIN" and "ISIN
                // Name" in the security columns, and a blank transaction number in place of "0".
                vDataTable.AsEnumerable().ToList().ForEach(p =>
                {
                    modTransactionAllX.Add(
                                new modGlobalBillTransactionStatementCharge
                                {
                                    CCLIENTBOID = p.GetString("CCLIENTBOID"),
                                    DTRANSACTIONDATE = default(DateTime?),
                                    NTRANSACTIONTYPE = p.GetInt32("NTRANSACTIONTYPE"),
                                    CTRANTYPEDESCRIPTION = p.GetString("CTRANTYPEDESCRIPTION"),
                                    CISINCODE = "ISIN",
                                    CCOMPANYNAME = "ISIN Name",
                                    NNSDLDPMTRANSACTIONNO = p.GetString("NNSDLDPMTRANSACTIONNO") == "0" ? string.Empty : p.GetString("NNSDLDPMTRANSACTIONNO"),
                                    CNSDLDESCRIPTION = p.GetString("CNSDLDESCRIPTION"),
                                    CRNQUANTITY = p.GetDouble("CRNQUANTITY"),
                                    NRATEAPPLIED = p.GetDouble("NRATEAPPLIED"),
                                    DRNQUANTITY = p.GetDouble("DRNQUANTITY"),
                                    MARKETRATE = p.GetDouble("MARKETRATE")
                                });
                });
            }
            catch (Exception ex)
            {
                Model.ExceptionFormating.SendException(ex.ToString());
            }

            return modTransactionAllX;
        }

        /// <summary>
        /// Converts the main transaction rows of all clients, keeping table order with no sort. An
        /// empty table returns null. A conversion error is passed to ExceptionFormating, and the
        /// list, still null, is returned.
        /// </summary>
        private List<modGlobalBillTransactionStatementCharge> FillTransactinAll(DataTable vDataTable)
        {
            var CalculateCrDr = new CalculateCrDr();
            var oHoldingBLL = new bllHolding(this.CurModUser);
            List<modGlobalBillTransactionStatementCharge> transactionAllList = null;
            try
            {
                if (vDataTable.Rows.Count == 0) return null;
                // Descriptions go through bllHolding.FormateISIN with width 20. NRATEAPPLIED and
                // MARKETRATE are both read only when an NRATEAPPLIED column exists; otherwise both
                // are set to 0, even if MARKETRATE is present.
                transactionAllList = (from dr in vDataTable.Rows.Cast<DataRow>()
                                      select new modGlobalBillTransactionStatementCharge
                                      {
                                          NTRANSACTIONTYPE = dr.GetInt32("NTRANSACTIONTYPE"),
                                          CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                          CTRANTYPEDESCRIPTION = dr.GetString("CTRANTYPEDESCRIPTION"),
                                          CISINCODE = dr.GetString("CISINCODE"),
                                          CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                          NNSDLDPMTRANSACTIONNO = dr.GetString("NNSDLDPMTRANSACTIONNO") == "0" ? string.Empty : dr.GetString("NNSDLDPMTRANSACTIONNO"),
                                          DTRANSACTIONDATE = dr.GetDateTime("DTRANSACTIONDATE"),
                                          CNSDLDESCRIPTION = bllHolding.FormateISIN(dr.GetString("CNSDLDESCRIPTION"), 20),
                                          CRNQUANTITY = dr.GetDouble("CRNQUANTITY"),
                                          NRATEAPPLIED = vDataTable.Columns.Contains("NRATEAPPLIED") ? dr.GetDouble("NRATEAPPLIED") : 0,
                                          DRNQUANTITY = dr.GetDouble("DRNQUANTITY"),
                                          MARKETRATE = vDataTable.Columns.Contains("NRATEAPPLIED") ? dr.GetDouble("MARKETRATE") : 0
                                      }).ToList();
            }
            catch (Exception ex)
            {
                Model.ExceptionFormating.SendException(ex.ToString());
            }
            return transactionAllList;
        }

        /// <summary>
        /// Converts the NSDL-layout transaction rows of all clients. A null table returns null, and
        /// a conversion error is passed to ExceptionFormating before null is returned.
        /// </summary>
        private List<modGlobalBillTransactionStatementCharge> FillNSDLFormatNew(DataTable vDataTable, ReportType reportType)
        {
            if (vDataTable == null) return null;
            List<modGlobalBillTransactionStatementCharge> NSDLFormatList = null;
            try
            {
                // Text reports keep the description as stored. Other types pass it through
                // FormateISIN with width 34. CCLIENTNAME is filled only when the table has that
                // column, and is otherwise an empty string.
                NSDLFormatList = (from dr in vDataTable.Rows.Cast<DataRow>()
                                  select new modGlobalBillTransactionStatementCharge
                                  {
                                      NTRANSACTIONTYPE = dr.GetInt32("NTRANSACTIONTYPE"),
                                      CISINCODE = dr.GetString("CISINCODE"),
                                      CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                      DTRANSACTIONDATE = dr.GetNullableDateTime("DTRANSACTIONDATE"),
                                      NNSDLDPMTRANSACTIONNO = dr.GetString("NNSDLDPMTRANSACTIONNO") == "0" ? string.Empty : dr.GetString("NNSDLDPMTRANSACTIONNO"),
                                      CNSDLDESCRIPTION = reportType == ReportType.Text ? dr.GetString("CNSDLDESCRIPTION") : bllHolding.FormateISIN(dr.GetString("CNSDLDESCRIPTION"), 34),
                                      CRNQUANTITY = dr.GetDouble("CRNQUANTITY"),
                                      DRNQUANTITY = dr.GetDouble("DRNQUANTITY"),
                                      NQUANTITY = dr.GetDouble("NQUANTITY"),
                                      CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                      CCLIENTNAME = vDataTable.Columns.Contains("CCLIENTNAME") ? dr.GetString("CCLIENTNAME") : "",
                                      CTRANTYPEDESCRIPTION = dr.GetString("CTRANTYPEDESCRIPTION"),
                                      ORD = dr.GetInt32("ORD"),
                                  }).ToList();
                return NSDLFormatList;
            }
            catch (Exception ex)
            {
                Model.ExceptionFormating.SendException(ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Same conversion as FillNSDLFormatNew, except that the report type comes from the
        /// instance-level transactionReportParam and CCLIENTNAME is read without checking that the
        /// column exists.
        /// </summary>
        private List<modGlobalBillTransactionStatementCharge> FillNSDLFormat(DataTable vDataTable)
        {
            if (vDataTable == null) return null;
            var CalculateCrDr = new CalculateCrDr();
            List<modGlobalBillTransactionStatementCharge> NSDLFormatList = null;
            // Rows are kept in table order, and a transaction number of "0" is shown as blank.
            NSDLFormatList = (from dr in vDataTable.Rows.Cast<DataRow>()
                              select new modGlobalBillTransactionStatementCharge
                              {
                                  NTRANSACTIONTYPE = dr.GetInt32("NTRANSACTIONTYPE"),
                                  CISINCODE = dr.GetString("CISINCODE"),
                                  CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                  DTRANSACTIONDATE = dr.GetNullableDateTime("DTRANSACTIONDATE"),
                                  NNSDLDPMTRANSACTIONNO = dr.GetString("NNSDLDPMTRANSACTIONNO") == "0" ? string.Empty : dr.GetString("NNSDLDPMTRANSACTIONNO"),
                                  CNSDLDESCRIPTION = transactionReportParam.ReportType == ReportType.Text ? dr.GetString("CNSDLDESCRIPTION") : bllHolding.FormateISIN(dr.GetString("CNSDLDESCRIPTION"), 34),
                                  CRNQUANTITY = dr.GetDouble("CRNQUANTITY"),
                                  DRNQUANTITY = dr.GetDouble("DRNQUANTITY"),
                                  NQUANTITY = dr.GetDouble("NQUANTITY"),
                                  CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                  CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                  CTRANTYPEDESCRIPTION = dr.GetString("CTRANTYPEDESCRIPTION"),
                                  ORD = dr.GetInt32("ORD"),
                              }).ToList();
            return NSDLFormatList;
        }

        /// <summary>
        /// Builds the Excel notes list. The global bill note is always first. The holding,
        /// transaction and financial notes follow, each only when its request flags ask for that
        /// section. The transaction and financial entries use the same getReportsNotes arguments,
        /// so they carry the same text under different report names.
        /// </summary>
        private List<modGlobalBillNotes> FillGlobalBillNote(GlobalBillReportParam globalBillReportParam)
        {
            List<modGlobalBillNotes> FillGlobalBillNote = null;
            bllHolding OHolding = new bllHolding(this.CurModUser);
            FillGlobalBillNote = new List<modGlobalBillNotes>();
            // The note text is fetched through bllHolding for the current user at the moment it is
            // needed, not taken from the DataSet's reportnotes table.
            FillGlobalBillNote.Add(new modGlobalBillNotes()
            {
                GlobalReportType = ReportName.GlobalBill,
                Notes = OHolding.getReportsNotes(3, 101, true)
            });
            if (globalBillReportParam.IsHoldingStatement)
                FillGlobalBillNote.Add(new modGlobalBillNotes() { GlobalReportType = ReportName.HoldingStatement, Notes = OHolding.getReportsNotes(1, 101, true) });

            // Any of the four transaction-related flags is enough to add the transaction note.
            if (globalBillReportParam.IsPrintAccountTransaction || globalBillReportParam.IsTransactionStatementAll || globalBillReportParam.IsTransactionStatementCharged || globalBillReportParam.IsNSDLFormat)
                FillGlobalBillNote.Add(new modGlobalBillNotes() { GlobalReportType = ReportName.TransactionStatement, Notes = OHolding.getReportsNotes(2, 130, true) });

            if (globalBillReportParam.IsPrintFinancialStatement)
                FillGlobalBillNote.Add(new modGlobalBillNotes() { GlobalReportType = ReportName.FinancialStatement, Notes = OHolding.getReportsNotes(2, 130, true) });

            return FillGlobalBillNote;
        }

        /// <summary>
        /// Converts all client rows for the Excel output and returns them sorted by BOID. An empty
        /// table is reported with "Record Not Found"; a conversion error is passed to
        /// ExceptionFormating with its message.
        /// </summary>
        private List<modGlobalClientDetails> FillGlobalClientDetails(DataTable vDataTable)
        {
            List<modGlobalClientDetails> oClientDetails = null;
            try
            {
                if (vDataTable.Rows.Count == 0)
                    ExceptionFormating.SendMessage("Record Not Found");
                oClientDetails = (from dr in vDataTable.Rows.Cast<DataRow>()
                                  select new modGlobalClientDetails
                                  {
                                      CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                      CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                      CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                                      CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                                      CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                                      CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                                      CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                                      CCLIENTTELEPHONENO = dr.GetString("CCLIENTTELEPHONENO"),
                                      CCUSTOMERCATEGORY = dr.GetString("CCUSTOMERCATEGORY"),
                                      CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION"),
                                      CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                                      CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                                      CCLIENTFAXNO = dr.GetString("CCLIENTFAXNO"),
                                      CITPANNUMBER = dr.GetString("CITPANNUMBER"),
                                      CUSTOMERSUBSTATUS = dr.GetString("CUSTOMERSUBSTATUS"),
                                      CCUSTOMERSTATUS = dr.GetString("CCUSTOMERSTATUS"),
                                      CEMAILADDRESS = dr.GetString("CEMAILADDRESS"),
                                      DDATEOFBIRTH = dr.GetNullableDateTime("DDATEOFBIRTH"),
                                  }).ToList();
            }
            catch (Exception ex)
            {
                Model.ExceptionFormating.SendException(ex.Message);
            }

            // The sort by BOID gives the order in which getGlobalBillRecord copies GST fields onto
            // the first client row of each BOID.
            List<modGlobalClientDetails> clientDetails = oClientDetails.OrderBy(p => p.CCLIENTBOID).ToList();
            return clientDetails;
        }

        /// <summary>
        /// Converts the bill lines of all clients for the Excel output, with the same two layouts
        /// as FillBillDetails, and applies the fee-code-900 rule per client. Errors are passed to
        /// ExceptionFormating with their message, and the list as built, possibly null, is
        /// returned.
        /// </summary>
        private List<modGlobalBillDetails> FillGlobalBillDetails(DataTable vDataTable, bool IsGSTBill)
        {
            List<modGlobalBillDetails> modGlobalBillDetails = null;
            try
            {
                if (vDataTable == null || vDataTable.Rows.Count == 0)
                    ExceptionFormating.SendMessage("Record Not Found");

                if (IsGSTBill)
                {
                    // Unlike FillBillDetails, the service state here carries no bracketed state
                    // code. The tax amounts and percentages are read as plain doubles rather than
                    // the two-place nullable form. CPLACEOFSERVICE and NGSTTOTAL are built the
                    // same way: the state, a space and the first two GST characters in brackets,
                    // and the bill value plus the four taxes.
                    modGlobalBillDetails = (from dr in vDataTable.Rows.Cast<DataRow>()
                                            select new modGlobalBillDetails
                                            {
                                                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                                CFEESDESCRIPTION = dr.GetString("CFEESDESCRIPTION"),
                                                CGSTNUMBER = dr.GetString("CGSTNUMBER"),
                                                CCORPERSERVICESTATE = dr.GetString("ccorperservicestate"),
                                                NFEESCODE = dr.GetInt32("NFEESCODE"),
                                                CPLACEOFSERVICE = dr.GetString("CCLBRSERVICESTATE") + " " + (string.IsNullOrWhiteSpace(dr.GetString("CGSTNUMBER")) ? string.Empty : "(" + dr.GetString("CGSTNUMBER").Substring(0, 2) + ")"),
                                                NBILLVALUE = dr.GetDouble("NBILLVALUE"),
                                                NBILLNUMBER = CurModUser.GSTPREFIX + dr.GetString("NBILLNUMBER"),
                                                DBILLDATE = dr.GetNullableDateTime("DBILLDATE"),
                                                DSTARTTRANSACTIONDATE = dr.GetNullableDateTime("DSTARTTRANSACTIONDATE"),
                                                DENDTRANSACTIONDATE = dr.GetNullableDateTime("DENDTRANSACTIONDATE"),
                                                NCGSTAMT = dr.GetDouble("NCGSTVALUE"),
                                                NCGSTPERCENT = dr.GetDouble("NCGSTPERCENT"),
                                                NSGSTAMT = dr.GetDouble("NSGSTVALUE"),
                                                NSGSTPERCENT = dr.GetDouble("NSGSTPERCENT"),
                                                NUGSTAMT = dr.GetDouble("NUGSTVALUE"),
                                                NUGSTPERCENT = dr.GetDouble("NUGSTPERCENT"),
                                                NIGSTAMT = dr.GetDouble("NIGSTVALUE"),
                                                NIGSTPERCENT = dr.GetDouble("NIGSTPERCENT"),
                                                NGSTTOTAL = Convert.ToDouble(dr.GetDouble("NBILLVALUE") + dr.GetDouble("NCGSTVALUE") + dr.GetDouble("NSGSTVALUE") + dr.GetDouble("NUGSTVALUE") + dr.GetDouble("NIGSTVALUE")),
                                            }).ToList();
                } else
                {
                    // The non-GST layout keeps the stored bill number without the user's GST
                    // prefix.
                    modGlobalBillDetails = (from dr in vDataTable.Rows.Cast<DataRow>()
                                            select new modGlobalBillDetails
                                            {
                                                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                                CFEESDESCRIPTION = dr.GetString("CFEESDESCRIPTION"),
                                                NFEESCODE = dr.GetInt32("NFEESCODE"),
                                                NBILLVALUE = dr.GetDouble("NBILLVALUE"),
                                                NBILLNUMBER = dr.GetString("NBILLNUMBER"),
                                                DBILLDATE = dr.GetNullableDateTime("DBILLDATE"),
                                                DSTARTTRANSACTIONDATE = dr.GetNullableDateTime("DSTARTTRANSACTIONDATE"),
                                                DENDTRANSACTIONDATE = dr.GetNullableDateTime("DENDTRANSACTIONDATE"),
                                            }).ToList();
                }
               

                // Applies the same rule as the per-client bill details to each client in the
                // list. A zero-value 900 row removes codes 900 to 904 for that client only.
                var zeroFeeBoids = new HashSet<string>(modGlobalBillDetails.Where(x => x.NFEESCODE == 900 && x.NBILLVALUE == 0.0).Select(x => x.CCLIENTBOID));
                modGlobalBillDetails.RemoveAll(x => zeroFeeBoids.Contains(x.CCLIENTBOID) && (x.NFEESCODE == 900 || x.NFEESCODE == 901 || x.NFEESCODE == 902 || x.NFEESCODE == 903 || x.NFEESCODE == 904));
            }
            catch (Exception ex)
            {
                Model.ExceptionFormating.SendException(ex.Message);
            }

            return modGlobalBillDetails;
        }

        /// <summary>
        /// Converts the accounting rows of all clients for the Excel output, with the same
        /// CPREVRCPTDR and Total rules as FillBillInformation. An empty table returns null.
        /// </summary>
        private List<modGlobalBillAccountingInfo> FillGlobalBillAccountingInfo(DataTable vDataTable)
        {
            List<modGlobalBillAccountingInfo> GlobalBillAccountingInfo = null;

            if (vDataTable.Rows.Count == 0) return null;


            // Trace: OPENING 0, PREVBILL 80, CURBILLAMT 100, PREVRCPT 30 give CPREVRCPTDR
            // "-20.00", a third term of -50, and Total 0 + 100 − 50 = 50, shown as "50.00 Dr".
            GlobalBillAccountingInfo = (from dr in vDataTable.Rows.Cast<DataRow>()
                                        select new modGlobalBillAccountingInfo
                                        {
                                            DBILLDATE = dr.GetDateTime("DBILLDATE"),
                                            CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                            OPENING = dr.GetDouble("OPENING"),
                                            PREVBILL = dr.GetDouble("PREVBILL"),
                                            PREVRCPT = dr.GetDouble("PREVRCPT"),
                                            CURBILLAMT = dr.GetDouble("CURBILLAMT"),
                                            CPREVRCPTDR = $"{(dr.GetDouble("PREVBILL") - dr.GetDouble("CURBILLAMT")).ToString("0.00;-0.00; ")}",
                                            Total = BillInfoTotal(dr.GetDouble("OPENING"), dr.GetDouble("CURBILLAMT"),
                                                        (dr.GetDouble("PREVBILL") - dr.GetDouble("CURBILLAMT")) - dr.GetDouble("PREVRCPT")),
                                        }).ToList();
            return GlobalBillAccountingInfo;

        }

        /// <summary>
        /// Converts the charged transactions of all clients for the Excel output. An empty table
        /// returns null. Unlike the per-client version, it has no placeholder-marker handling, and
        /// a transaction number of "0" is kept as it is.
        /// </summary>
        private List<modGlobalBillTransactionStatementCharge> FillGlobalBillTransactionStatementCharge(DataTable vDataTable)
        {
            List<modGlobalBillTransactionStatementCharge> GlobalTransactionChargedList = null;

            if (vDataTable.Rows.Count == 0) return null;

            var oHoldingBLL = new bllHolding(this.CurModUser);
            // Descriptions are formatted with FormateISIN at width 34. NQUANTITY and NRATEAPPLIED
            // are read through GetInt32, while MARKETRATE and VALUE are read as doubles.
            GlobalTransactionChargedList = (from dr in vDataTable.Rows.Cast<DataRow>()
                                            select new modGlobalBillTransactionStatementCharge
                                            {
                                                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                                DTRANSACTIONDATE = dr.GetDateTime("DTRANSACTIONDATE"),
                                                CISINCODE = dr.GetString("CISINCODE"),
                                                CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                                CNSDLDESCRIPTION = bllHolding.FormateISIN(dr.GetString("CNSDLDESCRIPTION"), 34),
                                                NNSDLDPMTRANSACTIONNO = dr.GetString("NNSDLDPMTRANSACTIONNO"),
                                                NQUANTITY = dr.GetInt32("NQUANTITY"),
                                                NRATEAPPLIED = dr.GetInt32("NRATEAPPLIED"),
                                                MARKETRATE = dr.GetDouble("MARKETRATE"),
                                                NTRANSACTIONTYPE = dr.GetInt32("NTRANSACTIONTYPE"),
                                                VALUE = dr.GetDouble("VALUE"),

                                            }).ToList();
            return GlobalTransactionChargedList;
        }

        /// <summary>
        /// Converts all transaction rows, formatting descriptions at a width that depends on the
        /// instance-level transactionReportParam. An empty table returns null.
        /// </summary>
        private List<modGlobalBillTransactionStatementCharge> FillGlobalBillTransactionStatementAll(DataTable vDataTable)
        {
            var oHoldingBLL = new bllHolding(this.CurModUser);
            List<modGlobalBillTransactionStatementCharge> GlobalBillTransactionStatementAll = null;

            if (vDataTable.Rows.Count == 0) return null;
            int ChunkSize;
            // Width 34 for the NSDL layout and 20 otherwise. The flag is read from the instance
            // field, not from the request.
            if (transactionReportParam.IsNSDLFormat)
                ChunkSize = 34;
            else
                ChunkSize = 20;
            GlobalBillTransactionStatementAll = (from dr in vDataTable.Rows.Cast<DataRow>()
                                                 select new modGlobalBillTransactionStatementCharge
                                                 {
                                                     NTRANSACTIONTYPE = dr.GetInt32("NTRANSACTIONTYPE"),
                                                     CISINCODE = dr.GetString("CISINCODE"),
                                                     DTRANSACTIONDATE = dr.GetDateTime("DTRANSACTIONDATE"),
                                                     CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                                     NNSDLDPMTRANSACTIONNO = dr.GetString("NNSDLDPMTRANSACTIONNO"),
                                                     CNSDLDESCRIPTION = bllHolding.FormateISIN(dr.GetString("CNSDLDESCRIPTION"),ChunkSize),
                                                     CRNQUANTITY = dr.GetDouble("CRNQUANTITY"),
                                                     NRATEAPPLIED = dr.GetInt32("NRATEAPPLIED"),
                                                     DRNQUANTITY = dr.GetDouble("DRNQUANTITY"),
                                                     CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                                     CTRANTYPEDESCRIPTION = dr.GetString("CTRANTYPEDESCRIPTION"),
                                                     MARKETRATE = dr.GetDouble("MARKETRATE"),
                                                 }).ToList();
            return GlobalBillTransactionStatementAll;
        }

        /// <summary>
        /// Unlike the other converters, this one queries its own data. It calls
        /// dalTransaction.GetTransactionRecords with the given parameters and reads the
        /// "clienttransaction" table. Inside this method the parameter hides the instance field, so
        /// the width and the report type come from the caller's parameters.
        /// </summary>
        private List<modGlobalBillTransactionStatementCharge> FillGlobalBillTransactionStatementNSDLFormat(TransactionReportParam transactionReportParam)
        {
            var oHoldingBLL = new bllHolding(this.CurModUser);

            List<modGlobalBillTransactionStatementCharge> GlobalBillTransactionStatementAll = null;
            dalTransaction oTransaction = new dalTransaction(this.CurModUser);
            // The empty check below runs on the fetched table. A table with no rows returns null
            // before any conversion.
            var oDataSet = oTransaction.GetTransactionRecords(transactionReportParam);
            var vDataTable = oDataSet.Tables["clienttransaction"];
            int ChunkSize=0;
            if (vDataTable.Rows.Count == 0) return null;
            if (transactionReportParam.IsNSDLFormat)
                ChunkSize = 34;
            else
                ChunkSize = 20;
            GlobalBillTransactionStatementAll = (from dr in vDataTable.Rows.Cast<DataRow>()
                                                 select new modGlobalBillTransactionStatementCharge
                                                 {
                                                     NTRANSACTIONTYPE = dr.GetInt32("NTRANSACTIONTYPE"),
                                                     CISINCODE = dr.GetString("CISINCODE"),
                                                     CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                                     DTRANSACTIONDATE = dr.GetDateTime("DTRANSACTIONDATE"),
                                                     NNSDLDPMTRANSACTIONNO = dr.GetString("NNSDLDPMTRANSACTIONNO"),
                                                     CNSDLDESCRIPTION = transactionReportParam.ReportType == ReportType.Text ?  dr.GetString("CNSDLDESCRIPTION") : bllHolding.FormateISIN(dr.GetString("CNSDLDESCRIPTION"),ChunkSize),
                                                     CRNQUANTITY = dr.GetDouble("CRNQUANTITY"),
                                                     DRNQUANTITY = dr.GetDouble("DRNQUANTITY"),
                                                     NQUANTITY = dr.GetInt32("NQUANTITY"),
                                                     CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                                     CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                                     CTRANTYPEDESCRIPTION = dr.GetString("CTRANTYPEDESCRIPTION"),
                                                     ORD = dr.GetInt64("ORD"),
                                                 }).ToList();
                                                 
            // Sorted by transaction date only. Rows on the same date keep their order from the
            // query.
            return GlobalBillTransactionStatementAll.OrderBy(p=>p.DTRANSACTIONDATE).ToList(); 
        }

        /// <summary>
        /// Table-based NSDL converter used by the Excel branch when IsNSDLFormat is set without
        /// AMC. Both the width (34 or 20) and the Text-versus-formatted choice come from the
        /// instance-level transactionReportParam. CCLIENTNAME is optional.
        /// </summary>
        private List<modGlobalBillTransactionStatementCharge> FillGlobalBillTransactionStatementNSDLFormat(DataTable vDataTable)
        {
            List<modGlobalBillTransactionStatementCharge> GlobalTransactionStatementAll = null;
            int _chunkSize;
            if (vDataTable.Rows.Count == 0) return null;
            if (transactionReportParam.IsNSDLFormat)
                _chunkSize = 34;
            else
                _chunkSize = 20;
            GlobalTransactionStatementAll = (from dr in vDataTable.Rows.Cast<DataRow>()
                                                 select new modGlobalBillTransactionStatementCharge
                                                 {
                                                     NTRANSACTIONTYPE = dr.GetInt32("NTRANSACTIONTYPE"),
                                                     CISINCODE = dr.GetString("CISINCODE"),
                                                     CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                                     DTRANSACTIONDATE = dr.GetDateTime("DTRANSACTIONDATE"),
                                                     NNSDLDPMTRANSACTIONNO = dr.GetString("NNSDLDPMTRANSACTIONNO"),
                                                     CNSDLDESCRIPTION = transactionReportParam.ReportType == ReportType.Text ? dr.GetString("CNSDLDESCRIPTION") : bllHolding.FormateISIN(dr.GetString("CNSDLDESCRIPTION"),_chunkSize),
                                                     CRNQUANTITY = dr.GetDouble("CRNQUANTITY"),
                                                     DRNQUANTITY = dr.GetDouble("DRNQUANTITY"),
                                                     NQUANTITY = dr.GetInt32("NQUANTITY"),
                                                     CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                                     CCLIENTNAME = vDataTable.Columns.Contains("CCLIENTNAME") ?  dr.GetString("CCLIENTNAME") : "",
                                                     CTRANTYPEDESCRIPTION = dr.GetString("CTRANTYPEDESCRIPTION"),
                                                     ORD = dr.GetInt64("ORD"),
                                                 }).ToList();
                                                 

            // Sorted by company name only, so rows within one company keep their table order.
            return GlobalTransactionStatementAll.OrderBy(p => p.CCOMPANYNAME).ToList();
        }

        /// <summary>
        /// Converts the ledger rows of all clients for the Excel output, wrapping narrations with
        /// FormateISIN at width 44. An empty table returns null. Unlike FillFinancial, it computes
        /// no running balance.
        /// </summary>
        private List<modGlobalBillFinancialStatement> FillGlobalBillFinancialStatement(DataTable vDataTable)
        {
            List<Model.MainReports.modGlobalBillFinancialStatement> GlobalFinancialStatement = null;

            if (vDataTable.Rows.Count == 0) return null;
            var oHoldingBLL = new bllHolding(this.CurModUser);

            GlobalFinancialStatement = (from dr in vDataTable.Rows.Cast<DataRow>()
                                        select new Model.MainReports.modGlobalBillFinancialStatement
                                        {
                                            CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                                            LDATE = dr.GetDateTime("LDATE"),
                                            CBANKCHEQUENO = dr.GetString("CBANKCHEQUENO"),
                                            LVOUCHERNUMBER = dr.GetString("LVOUCHERNUMBER"),
                                            LNARRATION = bllHolding.FormateISIN(dr.GetString("LNARRATION"),44),
                                            DEBIT = dr.GetDouble("DEBIT"),
                                            CREDIT = dr.GetDouble("CREDIT"),
                                        }).ToList();
            return GlobalFinancialStatement;
        }

        /// <summary>
        /// Converts the holdings of all clients for the Excel output, passing the ISIN text through
        /// FormateISIN at width 52. The description is kept as stored, without the label that
        /// FillHolding puts in front. An empty table returns null.
        /// </summary>
        private List<modGlobalBillHoldingStatement> FillGlobalBillHoldingStatement(DataTable vDataTable)
        {
            List<modGlobalBillHoldingStatement> GlobalBillHoldingStatement = null;



            if (vDataTable.Rows.Count == 0) return null;
            var oHoldingBLL = new bllHolding(this.CurModUser);
            GlobalBillHoldingStatement = (from dr in vDataTable.Rows.Cast<DataRow>()
                                          select new modGlobalBillHoldingStatement
                                          {
                                              CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                              CISINCODE = dr.GetString("CISINCODE"),
                                              QTY = dr.GetDouble("QTY"),
                                              ISIN = bllHolding.FormateISIN(dr.GetString("ISIN"), 52),
                                              HOLDINGDES = dr.GetString("holdingdes"),
                                              RATE = dr.GetDouble("rate"),
                                              VALUE = dr.GetDouble("value")
                                          }).ToList();
            return GlobalBillHoldingStatement;
        }

        /// <summary>
        /// Converts the bill summary rows of all clients as stored, with no per-client filter and
        /// no sort, unlike FillBillSummary, which sorts by bill date. An empty table returns null.
        /// </summary>
        private List<modGlobalBillSummary> FillGlobalBillSummary(DataTable vDataTable)
        {
            List<modGlobalBillSummary> GlobalBillSummary = null;

            if (vDataTable.Rows.Count == 0) return null;
            GlobalBillSummary = (from dr in vDataTable.Rows.Cast<DataRow>()
                                 select new modGlobalBillSummary
                                 {
                                     CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                     NBILLNUMBER = dr.GetString("NBILLNUMBER"),
                                     DBILLDATE = dr.GetDateTime("DBILLDATE"),
                                     DSTARTTRANSACTIONDATE = dr.GetDateTime("DSTARTTRANSACTIONDATE"),
                                     DENDTRANSACTIONDATE = dr.GetDateTime("DENDTRANSACTIONDATE"),
                                     NBILLVALUE = dr.GetDouble("NBILLVALUE"),
                                 }).ToList();
            return GlobalBillSummary;
        }
    }
}
