/*
 * Turns the data set returned by the global-bill data layer into report objects keyed by name, for
 * the Statement of Charges and global bill reports. getGlobalBillRecords fetches the data and
 * checks that client and bill rows are present. FillClientDetails then builds one client object
 * per clientdetails row and fills each section by calling one Fill method per table. Every section
 * method filters its table by the client's key and returns null when its flag is off or no row
 * matches. ApplyIndex keeps running state in instance fields, and the report notes are pulled from
 * the reportnotes table by note code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DataAccessLayer.MainReports;
using Model.MainReports;
using System.Data;
using System.Linq;
using Model;
using BusinessLogicLayer.Helper;

namespace BusinessLogicLayer.MainReports
{
    /// <summary>
    /// Holds the current user for data access and the report header, plus the counter state that
    /// ApplyIndex uses to number clients.
    /// </summary>
    public class bllGlobalBillX
    {
        #region Variables

        /// <summary>
        /// Key of the client seen on the previous ApplyIndex call. It starts as null, so a null
        /// first key counts as a repeat and gets index 0.
        /// </summary>
        private string _OldBOID;
        /// <summary>
        /// Index handed out for the client in _OldBOID. It moves in step with _CurrentIndex, so it
        /// always holds the last new index returned.
        /// </summary>
        private int _OldIndex = 0;
        /// <summary>
        /// Next index to give a new client key. These counters are never reset, so a second report
        /// built with the same instance goes on counting from where the first one stopped.
        /// </summary>
        private int _CurrentIndex = 1;
        Model.User.modUsers _curModUser;
        /// <summary>
        /// Supplies the user passed to dalGlobalBill and the LoginName returned under the
        /// "UserName" key.
        /// </summary>
        public Model.User.modUsers CurModUser
        { 
         get {return _curModUser;}
         set {_curModUser  = value;} }

        public bllGlobalBillX(Model.User.modUsers oUser)
        {
            this.CurModUser = oUser;
        }


        #region Common

        /// <summary>
        /// Gives rows that share a client key with the row just before them the same index, and any
        /// change of key the next number. For the keys A, A, B, A it returns 1, 1, 2, 3, because a
        /// key is only compared with the one directly before it.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            // Same key as the previous call: reuse its index without moving either counter.
            if (currentBOID == this._OldBOID)
                return this._OldIndex;

            // New key: remember it and advance _OldIndex to the value about to be returned. Both
            // counters then move together, so _OldIndex equals the index just given.
            this._OldBOID = currentBOID;
            this._OldIndex++;
            return this._CurrentIndex++;
        }

        #endregion

        #region Main Report



        /// <summary>
        /// Builds the result under the keys GlobalBill, HoldingNotes, TransactionNotes,
        /// GlobalBillNotes and UserName. The GlobalBill entry is the client list; the three notes
        /// entries are strings taken from the same reportnotes table with different note codes.
        /// </summary>
        public Dictionary<string, object> getGlobalBillRecords(GlobalBillReportParam globalBillReportParam)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dalGlobalBill dalGlobalBill = new dalGlobalBill(this.CurModUser);
            DataSet dataSet = null;
            // Statement of Charges reads through its own data-layer query. Every other report name
            // uses the global bill query, and both return a data set with the same table names.
            if (globalBillReportParam.ReportName == Model.Settings.ReportName.Statement_of_Charges)
                dataSet = dalGlobalBill.getSatementofChargeRecords(globalBillReportParam);
            else
                dataSet = dalGlobalBill.getGlobalBillRecords(globalBillReportParam);
            if (dataSet == null)
                ExceptionFormating.SendException("Record not found");
            // Checks run in order: the data set, then clientdetails, then billdetails. A missing
            // or empty billdetails table is only reported when IsUnBilled is false, so unbilled
            // runs may go on with client rows alone.
            if (dataSet.Tables["clientdetails"] == null || dataSet.Tables["clientdetails"].Rows.Count == 0)
                ExceptionFormating.SendException("Record not Found for given Client");
            else if (!globalBillReportParam.IsUnBilled && dataSet.Tables["billdetails"] == null)
                ExceptionFormating.SendException("Error", "Record not found");
            else if (!globalBillReportParam.IsUnBilled && dataSet.Tables["billdetails"].Rows.Count == 0)
                ExceptionFormating.SendException("Error", "Record not found");

            // Builds the client list first; the notes below read only reportnotes and do not
            // depend on it.
            dictionary.Add("GlobalBill", FillClientDetails(dataSet, globalBillReportParam));
            // Holding notes use note code 1, transaction notes code 2 and global bill notes code
            // 3, as chosen inside FillReportNotes.
            dictionary.Add("HoldingNotes", FillReportNotes(dataSet.Tables["reportnotes"], Model.Settings.ReportName.Holding));
            dictionary.Add("TransactionNotes", FillReportNotes(dataSet.Tables["reportnotes"], Model.Settings.ReportName.Transaction));
            dictionary.Add("GlobalBillNotes", FillReportNotes(dataSet.Tables["reportnotes"], Model.Settings.ReportName.Global_Bill));
            dictionary.Add("UserName", this.CurModUser.LoginName);

            return dictionary;
        }


        /// <summary>
        /// Makes one modClientDetailsX per clientdetails row in table order. Each section is filled
        /// by a Fill method that receives the client key and that section's flag from
        /// globalBillReportParam. Each clientdetails row triggers its own filter pass over every
        /// section table.
        /// </summary>
        private List<modClientDetailsX> FillClientDetails(DataSet ds, GlobalBillReportParam globalBillReportParam)
        {
            List<modClientDetailsX> ClientDetailsList = new List<modClientDetailsX>();
            try
            {
                // ApplyIndex is called in row order as ForEach runs, so consecutive rows with the
                // same key get the same INDEX. BillDetailsList is null without a call to
                // FillBillDetails when the getTable check on billdetails is false. With
                // IsAMCInTransaction set, the transactionstatementall_1 table is passed as the
                // second source to FillTransactionList; otherwise null is passed and only
                // transactionstatementall is used. NSDLFormatList reads the same
                // transactionstatementall table as TransactionAll.
                ds.Tables["clientdetails"].AsEnumerable().ToList()
                    .ForEach(p =>
                        ClientDetailsList.Add(new modClientDetailsX
                        {
                            INDEX = ApplyIndex(p.GetString("CCLIENTBOID")),

                            MobileNo = p.GetString("CCLIENTMOBILENO"),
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

                            CBRANCHNAME = p.GetString("CBRANCHNAME"),
                            CBRANCHCODE = p.GetString("CBRANCHCODE"),
                            CFAMILYNAME = p.GetString("CFAMILYNAME"),
                            CCLIENTFAXNO = p.GetString("CCLIENTFAXNO"),
                            CITPANNUMBER = p.GetString("CITPANNUMBER"),
                            CUSTOMERSUBSTATUS = p.GetString("CUSTOMERSUBSTATUS"),

                            CCUSTOMERSTATUS = p.GetString("CCUSTOMERSTATUS"),
                            CEMAILADDRESS = p.GetString("CEMAILADDRESS"),
                            DDATEOFBIRTH = p.GetNullableDateTime("DDATEOFBIRTH"),



                            BillDetailsList = !ds.Tables["billdetails"].getTable()
                                ? null
                                : FillBillDetails(ds.Tables["billdetails"], p.GetString("CCLIENTBOID")),


                            BillInformation = FillBillInformation(ds.Tables["accountinginformation"], p.GetString("CCLIENTBOID"), globalBillReportParam.IsAccountingInformation),
                            BillSummary = FillBillSummary(ds.Tables["billsummary"], p.GetString("CCLIENTBOID"), globalBillReportParam.IsPrintBillSummary),

                            HoldingList = FillHolding(ds.Tables["holdingstatement"], p.GetString("CCLIENTBOID"), globalBillReportParam.IsHoldingStatement),
                            FinancialList = FillFinancial(ds.Tables["financialstatement"], p.GetString("CCLIENTBOID"), globalBillReportParam.IsPrintFinancialStatement),

                            TransactionCharged = FillTransactionCharged(ds.Tables["transactionstatementcharged"], p.GetString("CCLIENTBOID"), globalBillReportParam.IsTransactionStatementCharged),
                            TransactionAll = globalBillReportParam.IsAMCInTransaction == true ?
                            FillTransactionList(ds.Tables["transactionstatementall"], ds.Tables["transactionstatementall_1"], p.GetString("CCLIENTBOID"), globalBillReportParam.IsTransactionStatementAll) :
                            FillTransactionList(ds.Tables["transactionstatementall"], null, p.GetString("CCLIENTBOID"), globalBillReportParam.IsTransactionStatementAll),
                            NSDLFormatList = FillNSDLFormat(ds.Tables["transactionstatementall"], p.GetString("CCLIENTBOID"), globalBillReportParam.IsNSDLFormat),
                            DSTARTDATE = p.GetString("DSTARTDATE"),
                            DENDDATE = p.GetString("DENDDATE")


                        })
                        );
            }
            catch (Exception ex)
            {
                // Any failure while mapping rows is rethrown as a FaultException that carries only
                // the original message.
                throw new System.ServiceModel.FaultException(ex.Message);
            }
            // INDEX values never decrease in row order, and OrderBy is a stable sort, so this
            // keeps the table's row order.
            return ClientDetailsList.OrderBy(p => p.INDEX).ToList();
        }

        #region TransactionStatementAll List

        /// <summary>
        ///  From More than One Table 1) modTransactionAllX And 2) modTransactionAMC
        /// </summary>
        private List<modTransactionAllX> FillTransactionList(DataTable transactionAll, DataTable transactionAMC, string BOID, bool IsAllTransaction)
        {
            // The flag off means no section at all (null), which is not the same as an empty list.
            if (!IsAllTransaction)
                return null;

            // Stays null unless at least one source has a row for this client.
            List<modTransactionAllX> modTransactionAllX = null;
            // When transactionAll is null, null is returned even if the AMC table holds rows for
            // this client, because both branches sit inside this check.
            if (transactionAll != null)
            {
                if (transactionAll.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                {
                    // Regular rows are converted and sorted first. AMC rows for the same client
                    // are then appended after them, in the AMC table's own order and unsorted.
                    modTransactionAllX = FillTransactinAll(transactionAll.AsEnumerable().Where(t => t.Field<string>("CCLIENTBOID") == BOID).CopyToDataTable());
                    if (transactionAMC != null)
                    {
                        if (transactionAMC.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                            modTransactionAllX = FillAllTransactionAMC(transactionAMC, BOID, modTransactionAllX);
                    }
                }
                else
                {
                    // No regular rows for this client: the result is the AMC rows alone, or null
                    // if there are none.
                    if (transactionAMC != null)
                    {
                        if (transactionAMC.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                            modTransactionAllX = FillAllTransactionAMC(transactionAMC, BOID, modTransactionAllX);
                    }

                }
            }
            return modTransactionAllX;
        }

        /// <summary>
        /// Appends to the list passed in and returns it, or starts a new list when null is passed.
        /// An empty table returns null and drops whatever list was passed.
        /// </summary>
        private List<modTransactionAllX> FillAllTransactionAMC(DataTable vDataTable, string BOID, List<modTransactionAllX> modTransactionAllX)
        {
            if (vDataTable.Rows.Count == 0)
                return null;

            if (modTransactionAllX == null)
                modTransactionAllX = new List<modTransactionAllX>();

            // AMC rows have no security or date of their own. DTRANSACTIONDATE is null, QUANTITY
            // is empty, and the ISIN code and company name get the fixed labels "ISIN" and "ISIN
            // Name". A transaction number of "0" becomes an empty string, as in the other
            // transaction sections.
            vDataTable.AsEnumerable().Where(p => p.Field<string>("CCLIENTBOID") == BOID).ToList().ForEach
                (p =>
                    modTransactionAllX.Add(new modTransactionAllX
                    {
                        CCLIENTBOID = p.GetString("CCLIENTBOID"),
                        DTRANSACTIONDATE = null,
                        NFIRMNUMBER = p.GetInt32("NFIRMNUMBER"), QUANTITY = string.Empty,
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


                    }));
            return modTransactionAllX;
        }

        /// <summary>
        /// Expects rows already filtered to one client. It returns null for an empty table and
        /// otherwise a list sorted by company name, then by transaction date.
        /// </summary>
        private List<modTransactionAllX> FillTransactinAll(DataTable vDataTable)
        {
            // A single CalculateCrDr instance is used for every row. ToList evaluates the rows in
            // table order, so each QUANTITY is computed in table order before the sort below is
            // applied.
            var CalculateCrDr = new CalculateCrDr();
            List<modTransactionAllX> modTransactionAllXList = null;
            if (vDataTable.Rows.Count == 0)
                return null;

            modTransactionAllXList = vDataTable.Rows.Cast<DataRow>().Select(dr => new modTransactionAllX
            {

                QUANTITY = CalculateCrDr.setBalance(
                        dr.GetDouble("DRNQUANTITY"),
                        dr.GetDouble("CRNQUANTITY"),
                        dr.GetString("CCLIENTBOID"),
                        dr.GetString("CISINCODE"),
                        dr.GetString("CTRANTYPEDESCRIPTION")),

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
            // The sort runs after QUANTITY is set, so each row's quantity follows the table's
            // original order, not the displayed order.
            return modTransactionAllXList
            .OrderBy(p => p.CCOMPANYNAME)
                .ThenBy(p => p.DTRANSACTIONDATE).ToList();
        }

        #endregion

        #region TransactionStatementCharged
        /// <summary>
        /// Returns the charged transactions for one client, or null when the flag is off, the table
        /// is null or empty, or no row carries this client's key.
        /// </summary>
        private List<modTransactionChargedX> FillTransactionCharged(DataTable vDataTable, string BOID, bool IstransactionCharged)
        {
            if (!IstransactionCharged)
                return null;
            List<modTransactionChargedX> modTransactionChargedX = null;
            DataTable modTransactionStatementCharged;

            if (vDataTable != null)
            {
                if (vDataTable.Rows.Count == 0)
                    return null;



                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                {
                    modTransactionChargedX = null;
                    // Copies the matching rows into a new table. CopyToDataTable is only reached
                    // after Any found a row, which it needs because it throws on an empty
                    // sequence.
                    modTransactionStatementCharged = vDataTable.AsEnumerable().Where(p => p.Field<string>("CCLIENTBOID") == BOID).CopyToDataTable();

                    // Rows whose CISINCODE equals the twelve-X literal have their security details
                    // blanked. DTRANSACTIONDATE becomes null, CISINCODE "ISIN", CCOMPANYNAME "ISIN
                    // Name", the transaction number empty and NQUANTITY 0. NRATEAPPLIED,
                    // MARKETRATE and VALUE are still copied from the row, so such a row keeps its
                    // charge value.
                    modTransactionChargedX = modTransactionStatementCharged.Rows.Cast<DataRow>().Select(dr => new modTransactionChargedX
                    {
                        NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                        DTRANSACTIONDATE = dr.GetString("CISINCODE") == "XXXXXXXXXXXX" ? null : dr.GetNullableDateTime("DTRANSACTIONDATE"),

                        CISINCODE = dr.GetString("CISINCODE") == "XXXXXXXXXXXX" ? "ISIN" : dr.GetString("CISINCODE"),
                        CCOMPANYNAME = dr.GetString("CISINCODE") == "XXXXXXXXXXXX" ? "ISIN Name" : dr.GetString("CCOMPANYNAME"),

                        NNSDLDPMTRANSACTIONNO = dr.GetString("CISINCODE") == "XXXXXXXXXXXX" || dr.GetString("NNSDLDPMTRANSACTIONNO") == "0" ? string.Empty : dr.GetString("NNSDLDPMTRANSACTIONNO"),
                        NQUANTITY = dr.GetString("CISINCODE") == "XXXXXXXXXXXX" ? 0 : dr.GetDouble("NQUANTITY"),
                        NTRANSACTIONTYPE = dr.GetInt32("NTRANSACTIONTYPE"),
                        CNSDLDESCRIPTION = dr.GetString("CNSDLDESCRIPTION"),

                        NRATEAPPLIED = dr.GetDouble("NRATEAPPLIED"),
                        MARKETRATE = dr.GetDouble("MARKETRATE"),
                        VALUE = dr.GetDouble("VALUE")
                    }
                    ).ToList();
                    return modTransactionChargedX;
                }
            }
            return null;
        }
        #endregion

        #region TransactionStatementAll - NSDLFormat
        /// <summary>
        /// Builds the NSDL-style view of the transactionstatementall rows for one client. It
        /// returns null when the flag is off, the table is null, or no row matches; an empty table
        /// reaches the last case because Any is false.
        /// </summary>
        private List<modTransactionNSDLFormatX> FillNSDLFormat(DataTable vDataTable, string BOID, bool IsNSDLFormat)
        {
            if (!IsNSDLFormat)
                return null;

            List<modTransactionNSDLFormatX> modTransactionNSDLFormatX;

            DataTable modTransactionNSDLFormat;
            if (vDataTable != null)
            {
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                {
                    // BLANCE comes from the four-argument setBalance of one CalculateCrDr shared
                    // by all rows of this client, evaluated in table order.
                    var CalculateCrDr = new CalculateCrDr();
                    modTransactionNSDLFormatX = null;
                    modTransactionNSDLFormat = vDataTable.AsEnumerable().Where(p => p.Field<string>("CCLIENTBOID") == BOID).CopyToDataTable();

                    // No sort is applied here. The ORD column is copied through so the consumer
                    // can order the rows.
                    modTransactionNSDLFormatX = modTransactionNSDLFormat.Rows.Cast<DataRow>().Select(dr => new modTransactionNSDLFormatX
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
                        ORD = dr.GetInt32("ORD")
                    }).ToList();
                    return modTransactionNSDLFormatX;
                }
                else
                    return null;
            }
            return null;
        }
        #endregion

      
        #region Holding Statement
        /// <summary>
        /// Returns the holdings for one client, or null when the flag is off, the table is null or
        /// empty, or no row matches.
        /// </summary>
        public List<modHoldingX> FillHolding(DataTable vDataTable, string BOID, bool IsHolding)
        {
            if (!IsHolding)
                return null;
            List<modHoldingX> modHoldingX = null;
            DataTable modHolding;
            if (vDataTable != null)
            {
                if (vDataTable.Rows.Count == 0)
                    return null;
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                {
                    modHoldingX = null;
                    modHolding = vDataTable.AsEnumerable().Where(p => p.Field<string>("CCLIENTBOID") == BOID).CopyToDataTable();
                    // A non-blank HOLDINGDES gets a label prefix, so "Pledged" becomes "Holding
                    // Description : Pledged". A null, empty or whitespace value becomes an empty
                    // string, so no label is shown.
                    modHoldingX = modHolding.Rows.Cast<DataRow>().Select(dr => new modHoldingX
                    {

                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                        CISINCODE = dr.GetString("CISINCODE"),
                        QTY = dr.GetDouble("QTY"),
                        ISIN = dr.GetString("ISIN"),
                        HOLDINGDES = (!string.IsNullOrWhiteSpace(dr.GetString("HOLDINGDES")))
                            ? "Holding Description : " + dr.GetString("HOLDINGDES")
                        : string.Empty,
                        RATE = dr.GetDouble("RATE"),
                        VALUE = dr.GetDouble("VALUE")

                    }).ToList();

                    return modHoldingX;
                }
            }
            return null;
        }
        #endregion

        #region Financial Statement
        /// <summary>
        /// Unlike the other sections, this one matches the client key against CACCOUNTCODE rather
        /// than CCLIENTBOID. The null rules are the same: flag off, null or empty table, or no
        /// match.
        /// </summary>
        public List<modFinancialX> FillFinancial(DataTable vDataTable, string BOID, bool IsFinancial)
        {
            if (!IsFinancial)
                return null;
            List<modFinancialX> modFinancialX = null;
            DataTable modFinancial;
            if (vDataTable != null)
            {
                if (vDataTable.Rows.Count == 0)
                    return null;
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CACCOUNTCODE") == BOID))
                {
                    // NBALANCE uses the three-argument setBalance of one CalculateCrDr shared by
                    // every ledger row of this account, evaluated in table order.
                    var CalculateCrDr = new CalculateCrDr();
                    modFinancialX = null;
                    modFinancial = vDataTable.AsEnumerable().Where(p => p.Field<string>("CACCOUNTCODE") == BOID).CopyToDataTable();
                    // DFINSTARTDATE arrives as text. Convert.ToDateTime parses it with the current
                    // culture, and it is written back as day/month/year; a value that cannot be
                    // parsed throws, and FillClientDetails turns that into a FaultException.
                    modFinancialX = modFinancial.Rows.Cast<DataRow>().Select(dr => new modFinancialX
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
                        DFINSTARTDATE = Convert.ToDateTime(dr.GetString("DFINSTARTDATE")).ToString("dd/MM/yyyy")
                    }).ToList();
                    return modFinancialX;
                }
            }
            return null;
        }
        #endregion

        #region Bill Summary
        /// <summary>
        /// Returns one client's bill summary rows sorted by bill date, oldest first. It returns
        /// null when the flag is off, the table is null or empty, or no row matches.
        /// </summary>
        public List<modBillSummaryX> FillBillSummary(DataTable vDataTable, string BOID, bool IsBillSummary)
        {
            if (!IsBillSummary)
                return null;

            List<modBillSummaryX> modBillSummaryX = null;
            DataTable modBillSummary;

            if (vDataTable != null)
            {
                if (vDataTable.Rows.Count == 0)
                    return null;
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                {
                    modBillSummaryX = null;
                    modBillSummary = vDataTable.AsEnumerable().Where(p => p.Field<string>("CCLIENTBOID") == BOID).CopyToDataTable();
                    modBillSummaryX = modBillSummary.Rows.Cast<DataRow>().Select(dr => new modBillSummaryX
                    {
                        NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                        NBILLNUMBER = dr.GetString("NBILLNUMBER"),
                        DBILLDATE = dr.GetDateTime("DBILLDATE"),
                        DSTARTTRANSACTIONDATE = dr.GetDateTime("DSTARTTRANSACTIONDATE"),

                        DENDTRANSACTIONDATE = dr.GetDateTime("DENDTRANSACTIONDATE"),
                        NBILLVALUE = dr.GetDouble("NBILLVALUE")
                    }).OrderBy(p => p.DBILLDATE).ToList(); ;
                    return modBillSummaryX;
                }
            }
            return null;
        }
        #endregion

        #region Bill Information
        /// <summary>
        /// Returns one client's accounting lines, or null when the flag is off, the table is null
        /// or empty, or no row matches.
        /// </summary>
        public List<modBillInformationX> FillBillInformation(DataTable vDataTable, string BOID, bool IsInformation)
        {
            if (!IsInformation)
                return null;

            List<modBillInformationX> modBillInformationX = null;
            DataTable modBillInformation;

            if (vDataTable != null)
            {
                if (vDataTable.Rows.Count == 0)
                    return null;
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                {
                    modBillInformationX = null;
                    modBillInformation = vDataTable.AsEnumerable().Where(p => p.Field<string>("CCLIENTBOID") == BOID).CopyToDataTable();
                    // CPREVRCPTDR is PREVBILL minus CURBILLAMT formatted with positive, negative
                    // and zero sections, so a zero shows as one space. Total adds OPENING,
                    // CURBILLAMT and PREVBILL minus CURBILLAMT minus PREVRCPT, so CURBILLAMT
                    // cancels out. For example, OPENING 100, PREVBILL 500, PREVRCPT 450 and
                    // CURBILLAMT 200 give 100 + 200 + (-150) = 150, shown as "150.00 Dr".
                    modBillInformationX = modBillInformation.Rows.Cast<DataRow>().Select(dr => new modBillInformationX
                    {
                        DBILLDATE = dr.GetDateTime("DBILLDATE"),
                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                        OPENING = dr.GetDouble("OPENING"),
                        PREVBILL = dr.GetDouble("PREVBILL"),
                        PREVRCPT = dr.GetDouble("PREVRCPT"),
                        CURBILLAMT = dr.GetDouble("CURBILLAMT"),
                        CPREVRCPTDR = string.Format("{0:0.00;-0.00; }",(dr.GetDouble("PREVBILL") - dr.GetDouble("CURBILLAMT"))),
                        Total = BillInfoTotal(dr.GetDouble("OPENING"), dr.GetDouble("CURBILLAMT"), dr.GetDouble("PREVBILL") - dr.GetDouble("CURBILLAMT") - dr.GetDouble("PREVRCPT"))
                    }
                    ).ToList();
                    return modBillInformationX;
                }
            }
            return null;
        }

        /// <summary>
        /// Shows the sum as a two-decimal magnitude with a side marker. For example, 150 gives
        /// "150.00 Dr", -42.5 gives "42.50 Cr" and exactly 0 gives an empty string. Math.Abs makes
        /// the value non-negative, so only the positive section of the format string is used.
        /// </summary>
        private string BillInfoTotal(double openingBal, double currentBal, double financialstatement)
        {
            double total = openingBal + currentBal + financialstatement;
            if (total > 0)
            return string.Format("{0:0.00;-0.00; } Dr",Math.Abs(total));
            else if (total < 0)
            return string.Format("{0:0.00;-0.00; } Cr",Math.Abs(total));
            else
            return string.Empty;
        }
        #endregion

        #region Bill Details
        /// <summary>
        /// Has no flag of its own; the getTable check in FillClientDetails decides whether it runs.
        /// It returns null for a null or empty table or no matching row, and keeps the table's row
        /// order.
        /// </summary>
        public List<modBillDetailsX> FillBillDetails(DataTable vDataTable, string BOID)
        {
            List<modBillDetailsX> modBillDetailsX = null;
            DataTable modBillDetails;
            if (vDataTable != null)
            {
                if (vDataTable.Rows.Count == 0)
                    return null;
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == BOID))
                {
                    modBillDetailsX = null;
                    modBillDetails = vDataTable.AsEnumerable().Where(p => p.Field<string>("CCLIENTBOID") == BOID).CopyToDataTable();
                    modBillDetailsX = modBillDetails.Rows.Cast<DataRow>().Select(dr => new modBillDetailsX
                    {
                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                        CFEESDESCRIPTION = dr.GetString("CFEESDESCRIPTION"),
                        NFEESCODE = dr.GetInt32("NFEESCODE"),
                        NBILLVALUE = dr.GetDouble("NBILLVALUE"),
                        NBILLNUMBER = dr.GetString("NBILLNUMBER"),
                        DBILLDATE = dr.GetNullableDateTime("DBILLDATE"),
                        DSTARTTRANSACTIONDATE = dr.GetNullableDateTime("DSTARTTRANSACTIONDATE"),
                        DENDTRANSACTIONDATE = dr.GetNullableDateTime("DENDTRANSACTIONDATE"),
                        NORDER = dr.GetInt32("NORDER")
                    }).ToList();

                    return modBillDetailsX;
                }
            }
            return null;
        }

        #endregion


        #region ReportNotes

        /// <summary>
        /// Empty or missing note tables give an empty string. If a requested NCODE has no rows,
        /// an empty string is returned as well. NCODE must be a
        /// short column, or Field&lt;short&gt; throws.
        /// </summary>
        public string FillReportNotes(DataTable dt, Model.Settings.ReportName reportName)
        {
            if(dt == null || dt.Rows.Count == 0)
            {
                return string.Empty;
            }
            // The initial clone is replaced in each branch; only the branch for the report name
            // decides what is returned.
            DataTable dtnote = dt.Clone();
            if (reportName == Model.Settings.ReportName.Holding)
            {
                // Each branch hands getXtraReportsNotes a new table from CopyToDataTable. The
                // noteDetails column that method adds therefore never lands on the shared
                // reportnotes table, which getGlobalBillRecords passes in three times.
                if (!dt.AsEnumerable().Any(p => p.Field<short>("NCODE") == 1))
                    return string.Empty;
                dtnote = dt.AsEnumerable().Where(p => p.Field<short>("NCODE") == 1).CopyToDataTable();
                return FillNotes(getXtraReportsNotes(dtnote));
            }
            else if (reportName == Model.Settings.ReportName.Transaction)
            {
                if (!dt.AsEnumerable().Any(p => p.Field<short>("NCODE") == 2))
                    return string.Empty;
                dtnote = dt.AsEnumerable().Where(p => p.Field<short>("NCODE") == 2).CopyToDataTable();
                return FillNotes(getXtraReportsNotes(dtnote));
            }
            else if (reportName == Model.Settings.ReportName.Global_Bill || reportName == Model.Settings.ReportName.CombinedBill)
            {
                if (!dt.AsEnumerable().Any(p => p.Field<short>("NCODE") == 3))
                    return string.Empty;
                dtnote = dt.AsEnumerable().Where(p => p.Field<short>("NCODE") == 3).CopyToDataTable();
                return FillNotes(getXtraReportsNotes(dtnote));
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Returns only the first row's noteDetails text; later rows are ignored. An empty table
        /// gives null, not an empty string.
        /// </summary>
        public string FillNotes(DataTable vDataTable)
        {
            List<ReportNotes> modNotesList = null;
            if (vDataTable.Rows.Count == 0)
                return null;
            else
            {
                modNotesList = vDataTable.Rows.Cast<DataRow>().Select(dr => new ReportNotes
                {
                    NOTES = dr.GetString("noteDetails")
                }).ToList();
                if (modNotesList != null && modNotesList.Count > 0)
                    return modNotesList.ElementAt(0).NOTES;
            }
            return string.Empty;
        }

        /// <summary>
        /// Adds a noteDetails column to the table passed in and fills it on row 0 only. It changes
        /// the caller's table and returns that same table, or null when it has no rows.
        /// </summary>
        public DataTable getXtraReportsNotes(DataTable dt)
        {
            StringBuilder sb = new StringBuilder();
            if (dt.Rows.Count == 0)
                return null;

            // Every column except NFIRMNUMBER and NCODE is added in column order, each followed by
            // a line break. For columns NFIRMNUMBER, NCODE, NOTE1 and NOTE2 the text is NOTE1, a
            // break, NOTE2 and a break. A DBNull cell formats as an empty string, which leaves a
            // blank line.
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.ColumnName != "NFIRMNUMBER" && dc.ColumnName != "NCODE")
                {
                    var strValue = string.Format("{0}", dt.Rows[0][dc.ColumnName]);
                    sb.AppendLine(strValue);
                }

            }
            // The column is added after the loop, so the new noteDetails column is not folded into
            // its own text.
            DataColumn sbTable = new DataColumn("noteDetails");
            dt.Columns.Add(sbTable);
            dt.Rows[0]["noteDetails"] = sb;

            return dt;
        }
        #endregion

        #endregion

        #endregion
    }
}
