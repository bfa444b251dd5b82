/*
 * Fetches holding data, holding and closing dates, client lists and report notes for the current
 * user through dalHolding. It maps the returned DataTables and DataRows into model lists and packs
 * them with the bllBase zip helpers for screens, mobile PDFs and XtraReports. Email and PAN are
 * masked unless the report type is XtraReport, and mobile numbers are masked on every path that
 * reads them. When the user is a branch login, each fill method writes a hit log. Sequential
 * client numbering is kept in instance fields that ApplyIndex updates, so it carries on across
 * calls made on the same object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model;
using Model.MainReports;
using Model.Settings;
using Model.User;
using DataAccessLayer;
using System.Reflection;

namespace BusinessLogicLayer
{
    /// <summary>
    /// Holds per-instance state (the user and the client numbering counters), so one instance
    /// serves one user, and its index numbering is not reset between calls.
    /// </summary>
    public sealed class bllHolding
    {
        /// <summary>
        /// Passed to every dalHolding created here. Its IsBranchLogin and LoginName decide whether
        /// each fill method writes a branch hit log and under which name.
        /// </summary>
        public modUsers CurModUser { get; set; }
        /// <summary>
        /// Last client BOID seen by ApplyIndex. Rows with the same BOID in a row reuse the index
        /// given to the first of them.
        /// </summary>
        string _OldBOID;
        /// <summary>
        /// _CurrentIndex is the next number to hand out and _OldIndex the last one handed out.
        /// ApplyIndex raises both by one on each new BOID, so _OldIndex stays one below
        /// _CurrentIndex.
        /// </summary>
        int _CurrentIndex = 1, _OldIndex;
        public bllHolding(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Runs two separate data-layer queries and stores their lists under the keys "From" and
        /// "To". AllowIndexing is set on the container so the two lists can be read back by those
        /// keys.
        /// </summary>
        public modZipClass getHoldingFromToDate(DateTime startDate, DateTime EndDate)
        {
            ListContainer LstRes = new ListContainer() { AllowIndexing = true };
            LstRes.Add("From", GetDateFrom(startDate, EndDate));
            LstRes.Add("To", GetDateTo(startDate, EndDate));

            return bllBase.ZipListContainer(LstRes);
        }

        public modZipClass getFromDates(DateTime startDate, DateTime EndDate)
        {
            // Serialises the GetDateFrom list on its own, without the keyed container used by
            // getHoldingFromToDate.
            return bllBase.ZipWithSerialization(GetDateFrom(startDate, EndDate));
        }

        public modZipClass getToDates(DateTime startDate, DateTime EndDate)
        {
            return bllBase.ZipWithSerialization(GetDateTo(startDate, EndDate));
        }

        /// <summary>
        /// Maps the ClosingDate column of each row from GetClosingDate into a modFromToDate. An
        /// empty table is reported through SendMessage and leaves the result null.
        /// </summary>
        public List<modFromToDate> GetDateTo(DateTime startDate, DateTime EndDate)
        {
            List<modFromToDate> HoldingToList = null;
            dalHolding dalHold = new dalHolding(CurModUser);
            DataTable ClosingDateDT = dalHold.GetClosingDate(startDate, EndDate);

            if (ClosingDateDT == null)
                ExceptionFormating.SendMessage("Record Not Found");

            if (ClosingDateDT.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found");
            else
            {
                HoldingToList = new List<modFromToDate>();
                HoldingToList = ClosingDateDT.Rows.Cast<DataRow>().
                Select(dr => new modFromToDate
                {
                    Date = dr.GetDateTime("ClosingDate")
                }).ToList();
                // The branch log holds three lines: the method name, the full type name of the
                // list and its count. For example, five dates give "GetDateTo", the List type name
                // and "5", joined by Environment.NewLine, which fills slot {0} in the format.
                if (CurModUser.IsBranchLogin)
                {
                    string BranchLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, HoldingToList.GetType().FullName, HoldingToList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, BranchLog);
                };
            }

            return HoldingToList;
        }

        /// <summary>
        /// Same shape as GetDateTo, but it reads HOLDINGDATE from GetHoldingDate. A null or empty
        /// table gives a distinct message and a null result.
        /// </summary>
        public List<modFromToDate> GetDateFrom(DateTime startDate, DateTime EndDate)
        {
            List<modFromToDate> HoldingFromList = null;
            dalHolding dalHold = new dalHolding(CurModUser);
            DataTable HoldingFromDT = dalHold.GetHoldingDate(startDate, EndDate);

            if (HoldingFromDT == null || HoldingFromDT.Rows.Count == 0)
                ExceptionFormating.SendMessage("Transaction not found in Login year.");
            else
            {
                HoldingFromList = new List<modFromToDate>();
                HoldingFromList = HoldingFromDT.Rows.Cast<DataRow>().
                Select(dr => new modFromToDate
                {
                    Date = dr.GetDateTime("HOLDINGDATE")
                }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    string BranchLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, HoldingFromList.GetType().FullName, HoldingFromList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, BranchLog);
                };
            };

            return HoldingFromList;
        }

        /// <summary>
        /// Checks for holdings first unless NoHolding is set, then loads the holding DataSet. A
        /// MobilePDF request gets client details, holdings, ledger and notes as separate
        /// collections; every other type gets one flattened report list plus the notes text.
        /// </summary>
        public modZipClass GetClientwiseHolding(HoldingReportParam vHoldingReportParam)
        {
            DataSet DSHolding = null;
            ListContainer LstRes = new ListContainer();
            dalHolding dalHold = new dalHolding(CurModUser);
            if (!vHoldingReportParam.NoHolding)
            {
                string msg = dalHold.CheckHolding(vHoldingReportParam);
                // Any non-blank message from CheckHolding stops the report. If the message
                // contains "-999", its first four characters are dropped and the rest is sent on
                // its own. In every case the full message is then sent behind a "~999~" prefix,
                // and null is returned.
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    if (msg.Contains("-999"))
                    {
                        ExceptionFormating.SendMessage(msg.Substring(4));
                    }
                    ExceptionFormating.SendMessage("~999~" + msg);
                    return null;
                }
            }
            DSHolding = dalHold.ClientwiseHolding(vHoldingReportParam);

            if (vHoldingReportParam.ReportType == ReportType.MobilePDF)
            {
                // Inside this branch ReportType is MobilePDF, so the XtraReport comparison is
                // false and FillClientDetails masks the email address.
                LstRes.AddCollection(FillClientDetails(DSHolding.Tables["clientdetails"], vHoldingReportParam.ReportType == ReportType.XtraReport));
                LstRes.AddCollection(FillClientHoldings(DSHolding, vHoldingReportParam));
                LstRes.AddCollection(FillClientLadger(DSHolding.Tables["clientledger"]));
                // Report identity 1 is read, with a blank line after each note. The 107 argument
                // is passed through as chunkSize.
                LstRes.AddCollection(getReportsNotes(1, 107, true));
            }
            else
            {
                // Reads the first table of the DataSet by position, not by name. XtraReport output
                // keeps email and PAN unmasked.
                List<modHoldingXReport> lstholdingxReport = FillHoldingReport(DSHolding.Tables[0], vHoldingReportParam.ReportType == ReportType.XtraReport);
                // The list is added before the null check, so the container holds a null entry
                // when the table was empty.
                LstRes.Add(lstholdingxReport);
                if (lstholdingxReport == null)
                    ExceptionFormating.SendMessage("Record not Found");
                // Notes pass through getXtraReportsNotes and then FillNotes, which together turn
                // the first notes row into a single text value.
                DataTable note = getXtraReportsNotes(1);
                LstRes.Add(FillNotes(note));
            }
            return bllBase.ZipWithSerialization(LstRes);
        }

        /// <summary>
        /// Skips CheckHolding and always adds details, holdings and ledger. Notes are added only
        /// for MobilePDF.
        /// </summary>
        public modZipClass GetClientwiseHoldingOld(HoldingReportParam vHoldingReportParam)
        {
            DataSet DSHolding = null;
            ListContainer LstRes = new ListContainer();
            dalHolding dalHold = new dalHolding(CurModUser);
            DSHolding = dalHold.ClientwiseHolding(vHoldingReportParam);

            LstRes.AddCollection(FillClientDetails(DSHolding.Tables["clientdetails"], vHoldingReportParam.ReportType == ReportType.XtraReport));
            LstRes.AddCollection(FillClientHoldings(DSHolding, vHoldingReportParam));
            LstRes.AddCollection(FillClientLadger(DSHolding.Tables["clientledger"]));
            if (vHoldingReportParam.ReportType == ReportType.MobilePDF)
                LstRes.AddCollection(getReportsNotes(1, 107));

            return bllBase.ZipWithSerialization(LstRes);
        }

        /// <summary>
        /// Same CheckHolding gate as GetClientwiseHolding, with no NoHolding bypass, followed by
        /// holdings only.
        /// </summary>
        public modZipClass GetClienScreenHolding(HoldingReportParam vHoldingReportParam)
        {
            DataSet DSHolding = null;
            ListContainer LstRes = new ListContainer();
            dalHolding dalHold = new dalHolding(CurModUser);
            string msg = dalHold.CheckHolding(vHoldingReportParam);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                if (msg.Contains("-999"))
                {
                    ExceptionFormating.SendMessage(msg.Substring(4));
                }
                ExceptionFormating.SendMessage("~999~" + msg);
                return null;
            }
            DSHolding = dalHold.ClientwiseHolding(vHoldingReportParam);
            LstRes.AddCollection(FillClientHoldings(DSHolding, vHoldingReportParam));

            return bllBase.ZipWithSerialization(LstRes);
        }

        /// <summary>
        /// When IsListFill is false, it loads the client list, returns it, and passes the same
        /// table on so GetClientHolding narrows the query to the first client. When it is true, the
        /// table stays null and the parameter's own client codes drive the query.
        /// </summary>
        public modZipClass ClientwiseHoldingScreen(HoldingReportParam vHoldingReportParam)
        {
            DataTable DTHolding = null;
            ListContainer LstRes = new ListContainer();
            dalHolding dalHold = new dalHolding(CurModUser);
            if (!vHoldingReportParam.IsListFill)
            {
                DTHolding = dalHold.ClientwiseHoldingScreen(vHoldingReportParam);
                LstRes.AddCollection(FillClientDetailsScreen(DTHolding));
            }
            LstRes.AddCollection(GetClientHolding(vHoldingReportParam, DTHolding));

            return bllBase.ZipWithSerialization(LstRes);
        }
        /// <summary>
        /// Maps the client list used to fill screen pickers. An empty table is reported through
        /// SendMessage and the result stays null.
        /// </summary>
        private List<modReportClients> FillClientDetailsScreen(DataTable dt)
        {
            List<modReportClients> ClientList = null;
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found");
            else
            {
                DateTime begin = DateTime.Now;
                // AsParallel is used without AsOrdered, so the resulting list is not guaranteed to
                // follow the table's row order.
                ClientList = dt.Rows.Cast<DataRow>().AsParallel().
                Select(dr => new modReportClients
                {
                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                    CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                    CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                    CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                    CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                    CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                    CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE")
                }).ToList();
                DateTime end = DateTime.Now;
                TimeSpan SSTime = end - begin;
                if (CurModUser.IsBranchLogin)
                {
                    string BranchLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, ClientList.GetType().FullName, ClientList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, BranchLog);
                };
            };
            return ClientList;
        }

        /// <summary>
        /// Maps full client details for reports. When isdigital is false, the email is masked with
        /// the arguments 1 and 1 through bllHelper.MaskEmailId. Every listed column must exist in
        /// dt.
        /// </summary>
        private List<modReportClients> FillClientDetails(DataTable dt, bool isdigital)
        {
            List<modReportClients> ClientList = null;
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found");
            else
            {
                DateTime begin = DateTime.Now;
                ClientList = dt.Rows.Cast<DataRow>().
                Select(dr => new modReportClients
                {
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
                    CEMAILADDRESS = isdigital ? dr.GetString("CEMAILADDRESS") : bllHelper.MaskEmailId(dr.GetString("CEMAILADDRESS"), 1, 1),
                    CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                    CNOMINEENAME = dr.GetString("CNOMINEENAME"),
                    CGUARDIANNAME = dr.GetString("CGUARDIANNAME"),
                    C2ndNOMINEENAME = dr.GetString("C2ndnomineename"),
                    C2ndGUARDIANNAME = dr.GetString("C2ndminornomineeguardianname"),
                    C3rdNOMINEENAME = dr.GetString("C3rdnomineename"),
                    C3rdGUARDIANNAME = dr.GetString("C3rdminornomineeguardianname")
                }).ToList();
                DateTime end = DateTime.Now;
                TimeSpan SSTime = end - begin;
                if (CurModUser.IsBranchLogin)
                {
                    string BranchLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, ClientList.GetType().FullName, ClientList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, BranchLog);
                };
            };
            return ClientList;
        }

        /// <summary>
        /// Screen version of the holdings mapping. It reads only a few columns from the
        /// "clientholding" table and sorts the result by ISIN.
        /// </summary>
        private List<modClientwiseHoldingDetails> FillScreenHoldings(DataSet ds, HoldingReportParam vHoldingReportParam)
        {
            List<modClientwiseHoldingDetails> ClientHoldingList = null;
            if (ds.Tables["clientholding"].Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found");
            else
            {
                ClientHoldingList = ds.Tables["clientholding"].Rows.Cast<DataRow>()
                .Select(dr => new modClientwiseHoldingDetails
                {
                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                    CISINCODE = dr.GetString("CISINCODE"),
                    ISIN = dr.GetString("ISIN"),
                    HOLDINGDES = dr.GetString("HOLDINGDES"),
                    QTY = Convert.ToDouble(string.Format("{0:0.000}", dr.GetDouble("QTY"))),
                    RATE = vHoldingReportParam.IsShowValue ? 0.00 : dr.GetDouble("RATE"),
                    VALUE = vHoldingReportParam.IsShowValue ? 0.00 : dr.GetDouble("VALUE")
                }).OrderBy(p=>p.ISIN).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    string BranchLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, ClientHoldingList.GetType().FullName, ClientHoldingList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, BranchLog);
                };
            }
            return ClientHoldingList;
        }

        /// <summary>
        /// Report version of the holdings mapping. Rows are sorted by BOID, then account type, then
        /// ISIN before they are mapped, so ApplyIndex sees each client's rows together and gives
        /// them one number.
        /// </summary>
        private List<modClientwiseHoldingDetails> FillClientHoldings(DataSet ds, HoldingReportParam vHoldingReportParam)
        {
            List<modClientwiseHoldingDetails> ClientHoldingList = null;
            if (ds.Tables["clientholding"].Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found");
            else
            {
                ClientHoldingList = ds.Tables["clientholding"].Rows.Cast<DataRow>()
                       .OrderBy(dr => dr.Field<string>("CCLIENTBOID")).ThenBy(dr => dr.GetInt32("NBENACCOUNTTYPE")).ThenBy(dr => dr.Field<string>("ISIN"))
                .Select(dr => new modClientwiseHoldingDetails
                {
                    INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                    NFIRMNUMBER = ds.Tables["clientholding"].Columns.Contains("NFIRMNUMBER") ? dr.GetInt32("NFIRMNUMBER") : 0,
                    CCLIENTBOID = ds.Tables["clientholding"].Columns.Contains("CCLIENTBOID") ? dr.GetString("CCLIENTBOID") : string.Empty,

                    CCLIENTADDRESS1 = ds.Tables["clientholding"].Columns.Contains("CCLIENTADDRESS1") ? dr.GetString("CCLIENTADDRESS1") : string.Empty,
                    CCLIENTADDRESS2 = ds.Tables["clientholding"].Columns.Contains("CCLIENTADDRESS2") ? dr.GetString("CCLIENTADDRESS2") : string.Empty,
                    CCLIENTADDRESS3 = ds.Tables["clientholding"].Columns.Contains("CCLIENTADDRESS3") ? dr.GetString("CCLIENTADDRESS3") : string.Empty,
                    CCLIENTADDRESS4 = ds.Tables["clientholding"].Columns.Contains("CCLIENTADDRESS4") ? dr.GetString("CCLIENTADDRESS4") : string.Empty,
                    CCLIENTPINCODE = ds.Tables["clientholding"].Columns.Contains("CCLIENTPINCODE") ? dr.GetString("CCLIENTPINCODE") : string.Empty,
                    CCLIENTTELEPHONENO = ds.Tables["clientholding"].Columns.Contains("CCLIENTTELEPHONENO") ? dr.GetString("CCLIENTTELEPHONENO") : string.Empty,

                    CCLIENTNAME = ds.Tables["clientholding"].Columns.Contains("CCLIENTNAME") ? dr.GetString("CCLIENTNAME") : string.Empty,
                    CBRANCHNAME = ds.Tables["clientholding"].Columns.Contains("CBRANCHNAME") ? dr.GetString("CBRANCHNAME") : string.Empty,
                    CFAMILYNAME = ds.Tables["clientholding"].Columns.Contains("CFAMILYNAME") ? dr.GetString("CFAMILYNAME") : string.Empty,
                    CBRANCHCODE = ds.Tables["clientholding"].Columns.Contains("CBRANCHCODE") ? dr.GetString("CBRANCHCODE") : string.Empty,
                    CFAMILYCODE = ds.Tables["clientholding"].Columns.Contains("CFAMILYCODE") ? dr.GetString("CFAMILYCODE") : string.Empty,

                    CCUSTOMERSTATUS = ds.Tables["clientholding"].Columns.Contains("CCUSTOMERSTATUS") ? dr.GetString("CCUSTOMERSTATUS") : string.Empty,
                    CUSTOMERSUBSTATUS = ds.Tables["clientholding"].Columns.Contains("CUSTOMERSUBSTATUS") ? dr.GetString("CUSTOMERSUBSTATUS") : string.Empty,
                    CDPSTATUSDESCRIPTION = ds.Tables["clientholding"].Columns.Contains("CDPSTATUSDESCRIPTION") ? dr.GetString("CDPSTATUSDESCRIPTION") : string.Empty,

                    CSECONDHOLDERNAME = ds.Tables["clientholding"].Columns.Contains("CSECONDHOLDERNAME") ? dr.GetString("CSECONDHOLDERNAME") : string.Empty,
                    CTHIRDHOLDERNAME = ds.Tables["clientholding"].Columns.Contains("CTHIRDHOLDERNAME") ? dr.GetString("CTHIRDHOLDERNAME") : string.Empty,
                    CCUSTOMERCATEGORY = ds.Tables["clientholding"].Columns.Contains("CCUSTOMERCATEGORY") ? dr.GetString("CCUSTOMERCATEGORY") : string.Empty,

                    CEMAILADDRESS = ds.Tables["clientholding"].Columns.Contains("CEMAILADDRESS") ? vHoldingReportParam.ReportType == ReportType.XtraReport ? dr.GetString("CEMAILADDRESS") : bllHelper.MaskEmailId(dr.GetString("CEMAILADDRESS"), 1, 1) : string.Empty,
                    CLDCLIENTCODE = ds.Tables["clientholding"].Columns.Contains("CLDCLIENTCODE") ? dr.GetString("CLDCLIENTCODE") : string.Empty,

                    DDATEOFBIRTH = ds.Tables["clientholding"].Columns.Contains("DDATEOFBIRTH") ? dr.GetNullableDateTime("DDATEOFBIRTH") : null,

                    CITPANNUMBER = ds.Tables["clientholding"].Columns.Contains("CITPANNUMBER") ? vHoldingReportParam.ReportType == ReportType.XtraReport ? dr.GetString("CITPANNUMBER") : bllHelper.MaskPANNumber(dr.GetString("CITPANNUMBER"), 2, 3) : string.Empty,
                    CCLIENTMOBILENO = ds.Tables["clientholding"].Columns.Contains("CCLIENTMOBILENO") ? bllHelper.MaskMobileNumber(dr.GetString("CCLIENTMOBILENO"), 1, 2) : string.Empty,

                    CNOMINEENAME = ds.Tables["clientholding"].Columns.Contains("CNOMINEENAME") ? dr.GetString("CNOMINEENAME") : string.Empty,
                    CGUARDIANNAME = ds.Tables["clientholding"].Columns.Contains("CGUARDIANNAME") ? dr.GetString("CGUARDIANNAME") : string.Empty,
                    C2ndNOMINEENAME = ds.Tables["clientholding"].Columns.Contains("C2ndnomineename") ? dr.GetString("C2ndnomineename") : string.Empty,
                    C2ndGUARDIANNAME = ds.Tables["clientholding"].Columns.Contains("C2ndminornomineeguardianname") ? dr.GetString("C2ndminornomineeguardianname") : string.Empty,
                    C3rdNOMINEENAME = ds.Tables["clientholding"].Columns.Contains("C3rdnomineename") ? dr.GetString("C3rdnomineename") : string.Empty,
                    C3rdGUARDIANNAME = ds.Tables["clientholding"].Columns.Contains("C3rdminornomineeguardianname") ? dr.GetString("C3rdminornomineeguardianname") : string.Empty,


                    NBENACCOUNTTYPE = ds.Tables["clientholding"].Columns.Contains("NBENACCOUNTTYPE") ? dr.GetInt32("NBENACCOUNTTYPE") : 0,
                    CISINCODE = ds.Tables["clientholding"].Columns.Contains("CISINCODE") ? dr.GetString("CISINCODE") : string.Empty,
                    ISIN = vHoldingReportParam.ReportType == ReportType.MobilePDF ? FormateISIN(dr.GetString("ISIN"), 50) : dr.GetString("ISIN"),
                    HOLDINGDES = ds.Tables["clientholding"].Columns.Contains("HOLDINGDES") ? dr.GetString("HOLDINGDES") : string.Empty,
                    QTY = Convert.ToDouble(string.Format("{0:0.000}", dr.GetDouble("QTY"))),
                    RATE = vHoldingReportParam.IsShowValue ? 0.00 : dr.GetDouble("RATE"),
                    VALUE = vHoldingReportParam.IsShowValue ? 0.00 : dr.GetDouble("VALUE"),
                    BAL = ds.Tables["clientholding"].Columns.Contains("BAL") ? dr.GetDouble("BAL") : 0.00,
                }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    string BranchLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, ClientHoldingList.GetType().FullName, ClientHoldingList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, BranchLog);
                };
            };
            return ClientHoldingList;
        }

        /// <summary>
        /// Maps ledger balances. Unlike the other fill methods, a null or empty table returns null
        /// without sending a message.
        /// </summary>
        private List<modHoldingLadger> FillClientLadger(DataTable dt)
        {
            List<modHoldingLadger> ClientLadgerList = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                ClientLadgerList = dt.Rows.Cast<DataRow>().
                Select(dr => new modHoldingLadger
                {
                    CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                    BAL = dr.GetDouble("BAL")
                }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    string BranchLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, ClientLadgerList.GetType().FullName, ClientLadgerList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, BranchLog);
                };
            };
            return ClientLadgerList;
        }


        /// <summary>
        /// Builds one text block from the first row of the notes table. Each column except
        /// NFIRMNUMBER and NCODE becomes a line, in column order. With AddBlankLine, an empty line
        /// follows each note. A table with no rows gives an empty string.
        /// </summary>
        public string getReportsNotes(int ReportIdentity, int chunkSize, bool AddBlankLine = true)
        {
            StringBuilder NotesString = new StringBuilder();
            dalHolding dalHold = new dalHolding(CurModUser);
            DataTable ReportNotesDT = dalHold.getReportsNotes(ReportIdentity);

            if (ReportNotesDT.Rows.Count == 0)
                return Convert.ToString(NotesString);

            foreach (DataColumn dc in ReportNotesDT.Columns)
            {
                if (dc.ColumnName != "NFIRMNUMBER" && dc.ColumnName != "NCODE")
                {
                    var notes = string.Format("{0}", ReportNotesDT.Rows[0][dc.ColumnName]);
                    NotesString.AppendLine(notes);
                    if (AddBlankLine) NotesString.AppendLine();
                }
            }

            return Convert.ToString(NotesString);
        }

        /// <summary>
        /// Returns the notes table from the data layer with an extra "noteDetails" column. Its
        /// first row holds all note columns joined line by line. That is the column FillNotes later
        /// reads. A table with no rows returns null.
        /// </summary>
        public DataTable getXtraReportsNotes(int ReportIdentity)
        {
            StringBuilder NotesString = new StringBuilder();
            dalHolding dalHold = new dalHolding(CurModUser);
            DataTable Dnotes = new DataTable("Notes");
            Dnotes = dalHold.getReportsNotes(ReportIdentity);
            if (Dnotes.Rows.Count == 0)
                return null;

            foreach (DataColumn dc in Dnotes.Columns)
            {
                if (dc.ColumnName != "NFIRMNUMBER" && dc.ColumnName != "NCODE")
                {
                    var notes = string.Format("{0}", Dnotes.Rows[0][dc.ColumnName]);
                    NotesString.AppendLine(notes);
                }
            }
            // The column is added only after the loop, so the new column is not itself read into
            // the text.
            DataColumn DC = new DataColumn("noteDetails");
            Dnotes.Columns.Add(DC);
            Dnotes.Rows[0]["noteDetails"] = NotesString;

            return Dnotes;
        }

        /// <summary>
        /// Word-wraps text: a word joins the current line while the line length plus the word
        /// length stays below chunkSize. Otherwise a line break is written and the word starts a
        /// new line indented by two spaces. For example, with chunkSize 10, "ab cd efghij" gives
        /// "ab cd " and then "  efghij " on the next line.
        /// </summary>
        public static string FormateNotes(string notes, int chunkSize)
        {
            StringBuilder res = new StringBuilder();
            string mline = string.Empty; int lngth = 0;
            string[] splWord = notes.Split(' ');
            foreach (var word in splWord)
            {
                if (mline.Length + word.Length < chunkSize)
                {
                    res.Append(word + " ");
                    mline = mline + word + " ";
                    lngth += word.Length + 1;
                }
                else
                {
                    res.AppendLine();
                    res.Append("  " + word + " ");
                    lngth = 0;
                    mline = "  " + word + " ";
                }
            }
            return Convert.ToString(res);
        }

        /// <summary>
        /// Word-wraps on spaces by counting each word plus one space. A word that pushes the count
        /// past chunkSize starts a new line. The counter then restarts at zero, so the word that
        /// opens the new line is not counted toward it. For example, with chunkSize 10, "AAAA BBBB
        /// CCCC" counts 5, then 10 (kept), then 15, giving "AAAA BBBB " and "CCCC ".
        /// </summary>
        public static string FormateISIN(string notes, int chunkSize)
        {
            StringBuilder res = new StringBuilder();
            int lngth = 0;
            string[] splWord = notes.Split(' ');
            foreach (var word in splWord)
            {
                lngth += word.Length + 1;
                if (lngth <= chunkSize)
                    res.Append(word + " ");
                else
                {
                    res.AppendLine();
                    res.Append(word + " ");
                    lngth = 0;
                }
            }
            return Convert.ToString(res);
        }


        /// <summary>
        /// Returns the raw holding DataSet with a "Notes" table added. That table is empty when
        /// there are no notes.
        /// </summary>
        public DataSet GetClientwiseHoldingXtraReport(HoldingReportParam holdingReportParam)
        {
            dalHolding dalHold = new dalHolding(CurModUser);
            DataSet DS = dalHold.ClientwiseHolding(holdingReportParam);

            DataTable NoteDT = new DataTable();
            DataTable DT = getXtraReportsNotes(1);
            // Copying detaches the notes from any DataSet the data layer placed them in, because a
            // DataTable can belong to only one DataSet. Adding fails if the DataSet already has a
            // table named "Notes".
            if (DT != null) NoteDT = DT.Copy();
            NoteDT.TableName = "Notes";
            DS.Tables.Add(NoteDT);
            return DS;
        }

        /// <summary>
        /// Narrows the query to the first client of dt by setting both the from and to code to its
        /// BOID. This changes the caller's parameter object. When dt is null, the parameter's own codes are used.
        /// </summary>
        public List<modClientwiseHoldingDetails> GetClientHolding(HoldingReportParam vHoldingReportParam, DataTable dt = null)
        {
            // When dt is given, it must have at least one row, because row 0 is read directly.
            if (dt != null) vHoldingReportParam.FromClientCode = vHoldingReportParam.ToClientCode = Convert.ToString(dt.Rows[0]["CCLIENTBOID"]);
            DataSet DSHolding = null;
            ListContainer LstRes = new ListContainer();
            dalHolding dalHold = new dalHolding(CurModUser);
            DSHolding = dalHold.ClientwiseHolding(vHoldingReportParam);
            return FillScreenHoldings(DSHolding, vHoldingReportParam);
        }
        /// <summary>
        /// Sets both the from and to client code to ClientID, so the query covers one client. This
        /// changes the caller's parameter object.
        /// </summary>
        public List<modClientwiseHoldingDetails> GetSingleClientHoldingDetails(HoldingReportParam vHoldingReportParam)
        {
            vHoldingReportParam.FromClientCode = vHoldingReportParam.ToClientCode = vHoldingReportParam.ClientID;
            DataSet DSHolding = null;
            ListContainer LstRes = new ListContainer();
            dalHolding dalHold = new dalHolding(CurModUser);
            DSHolding = dalHold.ClientwiseHolding(vHoldingReportParam);
            return FillScreenHoldings(DSHolding, vHoldingReportParam);
        }

        /// <summary>
        /// Returns only the client list for the given parameters. No holdings are loaded.
        /// </summary>
        public modZipClass getClientList(HoldingReportParam vHoldingReportParam)
        {
            DataTable DTHolding = null;
            ListContainer LstRes = new ListContainer();
            dalHolding dalHold = new dalHolding(CurModUser);
            DTHolding = dalHold.ClientwiseHoldingScreen(vHoldingReportParam);
            LstRes.AddCollection(FillClientDetailsScreen(DTHolding));

            return bllBase.ZipWithSerialization(LstRes);
        }

        /// <summary>
        /// Like ClientwiseHoldingScreen, except the holdings always come from the parameter's
        /// ClientID, not from the first listed client.
        /// </summary>
        public modZipClass getSingleClientHolding(HoldingReportParam vHoldingReportParam)
        {
            DataTable DTHolding = null;
            ListContainer LstRes = new ListContainer();
            dalHolding dalHold = new dalHolding(CurModUser);
            if (!vHoldingReportParam.IsListFill)
            {
                DTHolding = dalHold.ClientwiseHoldingScreen(vHoldingReportParam);
                LstRes.AddCollection(FillClientDetailsScreen(DTHolding));
            }
            LstRes.AddCollection(GetSingleClientHoldingDetails(vHoldingReportParam));

            return bllBase.ZipWithSerialization(LstRes);
        }
        /// <summary>
        /// Same result as getClientList. It loads and zips the client list only.
        /// </summary>
        public modZipClass getClient(HoldingReportParam vHoldingReportParam)
        {
            DataTable DTHolding = null;
            ListContainer LstRes = new ListContainer();
            dalHolding dalHold = new dalHolding(CurModUser);
            DTHolding = dalHold.ClientwiseHoldingScreen(vHoldingReportParam);

            LstRes.AddCollection(FillClientDetailsScreen(DTHolding));


            return bllBase.ZipWithSerialization(LstRes);
        }

        /// <summary>
        /// Returns the flattened holding list under "Holding" and the notes text under "Notes" for
        /// callers that build the report themselves.
        /// </summary>
        public Dictionary<string, object> GetHoldingXtraReport(HoldingReportParam holdingReportParam)
        {
            var DR = new Dictionary<string, object>();
            dalHolding dalHold = new dalHolding(CurModUser);
            DataSet DS = dalHold.ClientwiseHolding(holdingReportParam);
            if (DS == null)
                ExceptionFormating.SendMessage("Record not Found");

            // Reads the first table by position, and email and PAN stay unmasked only for the
            // XtraReport type.
            List<modHoldingXReport> lstholdingxReport = FillHoldingReport(DS.Tables[0], holdingReportParam.ReportType == ReportType.XtraReport);

            DR.Add("Holding", lstholdingxReport);

            DataTable DT = getXtraReportsNotes(1);

            DR.Add("Notes", FillNotes(DT));

            return DR;
        }
        /// <summary>
        /// Returns the same number for consecutive rows with the same BOID and the next number for
        /// each new BOID. It relies on the rows being sorted by BOID. The counters live on the
        /// instance and are never reset, so a second report built on this object starts where the
        /// first one stopped.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID)
                return _OldIndex;
            else
            {
                _OldBOID = currentBOID;
                _OldIndex += 1;
                return _CurrentIndex++;
            }
        }
        /// <summary>
        /// Maps every holding row into a flat report record that carries both client and holding
        /// fields. A null or empty table returns null without sending a message. Unlike
        /// FillClientHoldings, every column is required, the quantity is not rounded, and
        /// IsShowValue is not applied.
        /// </summary>
        public List<modHoldingXReport> FillHoldingReport(DataTable vDataTable, bool isdigital)
        {

            List<modHoldingXReport> ClientList = null;
            if (vDataTable == null)
                return null;
            else if (vDataTable.Rows.Count == 0)
                return null;
            else
            {
                // The sort order of BOID, then account type, then ISIN comes before Select, so
                // ApplyIndex numbers clients in BOID order.
                ClientList = vDataTable.Rows.Cast<DataRow>()
                    .OrderBy(dr => dr.Field<string>("CCLIENTBOID")).ThenBy(dr => Convert.ToInt32(dr["NBENACCOUNTTYPE"])).ThenBy(dr => dr.Field<string>("ISIN"))
                    .Select(dr => new modHoldingXReport
                    {
                        INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                        NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),


                        CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                        CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                        CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                        CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                        CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                        CCLIENTTELEPHONENO = dr.GetString("CCLIENTTELEPHONENO"),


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
                        CEMAILADDRESS = isdigital ? dr.GetString("CEMAILADDRESS") : bllHelper.MaskEmailId(dr.GetString("CEMAILADDRESS"), 1, 1),
                        CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                        DDATEOFBIRTH = dr.GetNullableDateTime("DDATEOFBIRTH"),

                        CITPANNUMBER = isdigital ? dr.GetString("CITPANNUMBER") : bllHelper.MaskPANNumber(dr.GetString("CITPANNUMBER"), 2, 3),
                        CCLIENTMOBILENO = bllHelper.MaskMobileNumber(dr.GetString("CCLIENTMOBILENO"), 1, 2),

                        NBENACCOUNTTYPE = dr.GetInt32("NBENACCOUNTTYPE"),
                        CISINCODE = dr.GetString("CISINCODE"),
                        ISIN = dr.GetString("ISIN"),
                        HOLDINGDES = dr.GetString("HOLDINGDES"),
                        QTY = dr.GetDouble("QTY"),
                        RATE = dr.GetDouble("RATE"),
                        VALUE = dr.GetDouble("VALUE"),
                        BAL = dr.GetDouble("BAL"),

                        CNOMINEENAME = dr.GetString("CNOMINEENAME"),
                        CGUARDIANNAME = dr.GetString("CGUARDIANNAME"),
                        C2ndNOMINEENAME = dr.GetString("C2ndnomineename"),
                        C2ndGUARDIANNAME = dr.GetString("C2ndminornomineeguardianname"),
                        C3rdNOMINEENAME = dr.GetString("C3rdnomineename"),
                        C3rdGUARDIANNAME = dr.GetString("C3rdminornomineeguardianname"),

                    }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    string BranchLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, ClientList.GetType().FullName, ClientList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, BranchLog);
                };
                return ClientList;
            };
        }
        /// <summary>
        /// A null table gives null. A table with no rows, or no mapped notes, gives an empty
        /// string. Otherwise it returns the "noteDetails" value of the first row, which
        /// getXtraReportsNotes fills.
        /// </summary>
        public string FillNotes(DataTable vDataTable)
        {
            List<ReportNotes> vreportNotes = null;
            if (vDataTable == null)
                return null;
            else
            {
                if (vDataTable.Rows.Count > 0)
                    vreportNotes = vDataTable.Rows.Cast<DataRow>().
                    Select(dr => new ReportNotes
                    {
                        NOTES = dr.GetString("noteDetails")
                    }).ToList();
                if (vreportNotes != null && vreportNotes.Count != 0)
                    return vreportNotes.ElementAt(0).NOTES;
                else
                    return string.Empty;
            };
        }



    }
}
