using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Model.MainReports;
using Model.User;
using Npgsql;

namespace DataAccessLayer
{
    public class dalHolding : dalBase
    {
        public dalHolding(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The client columns of a holding or transaction statement; C is ClientMaster and the
        /// joins are those of dalClientMaster.ClientSelect.
        /// </summary>
        internal const string ClientColumns = @"C.NFIRMNUMBER, C.CCLIENTBOID, C.CCLIENTNAME, C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3,
            C.CCLIENTADDRESS4, C.CCLIENTPINCODE, C.CCLIENTTELEPHONENO, C.CCLIENTMOBILENO, C.CBRANCHCODE, C.CBRANCHNAME, C.CFAMILYCODE, C.CFAMILYNAME,
            C.CCUSTOMERSTATUS, C.CUSTOMERSUBSTATUS, C.CDPSTATUSDESCRIPTION, C.CSECONDHOLDERNAME, C.CTHIRDHOLDERNAME, C.CCUSTOMERCATEGORY,
            C.CEMAILADDRESS, C.CLDCLIENTCODE, C.CLIENTDOB AS DDATEOFBIRTH, C.CITPANNUMBER, C.CNOMINEENAME, C.CGUARDIANNAME,
            C.C2NDNOMINEENAME, C.C2NDMINORNOMINEEGUARDIANNAME, C.C3RDNOMINEENAME, C.C3RDMINORNOMINEEGUARDIANNAME";

        /// <summary>
        /// The conditions on client C for the client range and branch of a request; the values go
        /// in after those already in values.
        /// </summary>
        internal static string ClientFilter(ReportBase param, List<object> values)
        {
            string filter = string.Empty;
            if (!string.IsNullOrWhiteSpace(param.FromClientCode))
            {
                filter += string.Format(" AND C.CCLIENTBOID >= @p{0}", values.Count);
                values.Add(param.FromClientCode.Trim());
            }
            if (!string.IsNullOrWhiteSpace(param.ToClientCode))
            {
                filter += string.Format(" AND C.CCLIENTBOID <= @p{0}", values.Count);
                values.Add(param.ToClientCode.Trim());
            }
            if (!string.IsNullOrWhiteSpace(param.BranchCode))
            {
                filter += string.Format(" AND C.CBRANCHCODE = @p{0}", values.Count);
                values.Add(param.BranchCode.Trim());
            }
            return filter;
        }

        /// <summary>
        /// The current holding date of the company (firm: its number in SQL), the one date that the
        /// entry checks read and the jobs that change a holding change: its latest holding date up
        /// to upTo (SQL) when given, else its latest, today while it has no holding at all.
        /// </summary>
        internal static string CurrentDate(string firm, string upTo = null)
        {
            return upTo == null ? "(SELECT COALESCE(MAX(DHOLDINGDATE), CURRENT_DATE) FROM Holding WHERE NFIRMNUMBER = " + firm + ")"
                : "(SELECT MAX(DHOLDINGDATE) FROM Holding WHERE NFIRMNUMBER = " + firm + " AND DHOLDINGDATE <= " + upTo + ")";
        }

        public DataTable GetHoldingDate(DateTime StartDate, DateTime EndDate)
        {
            return GetDataTable("Holding", @"SELECT DISTINCT DHOLDINGDATE AS HOLDINGDATE FROM Holding
                WHERE NFIRMNUMBER = @p0 AND DHOLDINGDATE BETWEEN @p1 AND @p2 ORDER BY HOLDINGDATE", CurModUser.FirmNumber, StartDate.Date, EndDate.Date);
        }

        public DataTable GetClosingDate(DateTime StartDate, DateTime EndDate)
        {
            return GetDataTable("ClosingRateMaster", @"SELECT DISTINCT DTRANSACTIONDATE AS ClosingDate FROM ClosingRateMaster
                WHERE DTRANSACTIONDATE BETWEEN @p0 AND @p1 ORDER BY ClosingDate", StartDate.Date, EndDate.Date);
        }

        /// <summary>
        /// Blank when the statement can be made. "-999" and the text when no holding is stored
        /// for the holding date; the text alone (a warning the user may pass by asking again with
        /// NoHolding) when no closing rate is stored for the rate date.
        /// </summary>
        public string CheckHolding(HoldingReportParam vHoldingReportParam)
        {
            DateTime holdingDate = HoldingDate(vHoldingReportParam);
            if (holdingDate == default(DateTime))
                return "-999Holding not found.";
            if (Convert.ToInt64(ExecuteScalar("SELECT COUNT(*) FROM Holding WHERE NFIRMNUMBER = @p0 AND DHOLDINGDATE = @p1",
                CurModUser.FirmNumber, holdingDate)) == 0)
                return string.Format("-999Holding not found for {0}.", holdingDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
            if (vHoldingReportParam.ToDate != default(DateTime) && Convert.ToInt64(ExecuteScalar(
                "SELECT COUNT(*) FROM ClosingRateMaster WHERE DTRANSACTIONDATE = @p0", vHoldingReportParam.ToDate.Date)) == 0)
                return string.Format("Closing rates not found for {0}; the last earlier rates are used.", vHoldingReportParam.ToDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
            return string.Empty;
        }

        /// <summary>
        /// FromDate, or the last holding date when it is not given.
        /// </summary>
        private DateTime HoldingDate(HoldingReportParam param)
        {
            if (param.FromDate != default(DateTime))
                return param.FromDate.Date;
            object last = ExecuteScalar("SELECT MAX(DHOLDINGDATE) FROM Holding WHERE NFIRMNUMBER = @p0", CurModUser.FirmNumber);
            return last == null || last == DBNull.Value ? default(DateTime) : Convert.ToDateTime(last);
        }

        /// <summary>
        /// The holdings of the clients asked on the holding date (FromDate), valued at each ISIN's
        /// last closing rate on or before the rate date (ToDate, else the holding date), with the
        /// client columns and ledger balance on every line: "clientholding" (first), then
        /// "clientdetails" (the clients with holdings) and "clientledger" (their balances).
        /// </summary>
        public DataSet ClientwiseHolding(HoldingReportParam vHoldingReportParam)
        {
            DateTime holdingDate = HoldingDate(vHoldingReportParam);
            DateTime rateDate = vHoldingReportParam.ToDate != default(DateTime) ? vHoldingReportParam.ToDate.Date : holdingDate;
            List<object> values = new List<object> { CurModUser.FirmNumber, holdingDate, rateDate, CurModUser.FinancialYear };
            string filter = ClientFilter(vHoldingReportParam, values);
            string holdings = @"SELECT " + ClientColumns + @", H.NBENACCOUNTTYPE, H.CISINCODE, COALESCE(I.CCOMPANYNAME, H.CISINCODE) AS ISIN,
                    COALESCE(Y.CHOLDINGTYPEDESCRIPTION, '') AS HOLDINGDES, H.NFREEBALANCE AS QTY, COALESCE(R.CLOSINGRATE, 0) AS RATE,
                    ROUND(H.NFREEBALANCE * COALESCE(R.CLOSINGRATE, 0), 2) AS VALUE, H.DHOLDINGDATE, R.DTRANSACTIONDATE AS DCLOSINGDATE,
                    " + dalFinancial.BalanceSql("C.CCLIENTBOID", "@p1", "@p0", "@p3") + @" AS BAL
                FROM Holding H JOIN (" + dalClientMaster.ClientSelect + @") C ON C.NFIRMNUMBER = H.NFIRMNUMBER AND C.CCLIENTBOID = H.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
                LEFT JOIN HoldingTypeMaster Y ON Y.NHOLDINGTYPE = H.NBENACCOUNTTYPE
                LEFT JOIN LATERAL (SELECT CLOSINGRATE, DTRANSACTIONDATE FROM ClosingRateMaster WHERE CISINCODE = H.CISINCODE
                    AND DTRANSACTIONDATE <= @p2 ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                WHERE H.NFIRMNUMBER = @p0 AND H.DHOLDINGDATE = @p1 AND H.NFREEBALANCE <> 0" + filter;
            object[] args = values.ToArray();
            DataSet ds = new DataSet();
            using (NpgsqlConnection connection = OpenConnection())
            {
                ds.Tables.Add(GetDataTable(connection, null, "clientholding", holdings + " ORDER BY C.CCLIENTBOID, H.NBENACCOUNTTYPE, ISIN", args));
                ds.Tables.Add(GetDataTable(connection, null, "clientdetails", "SELECT DISTINCT ON (CCLIENTBOID) " + ClientColumns.Replace("C.CLIENTDOB", "C.DDATEOFBIRTH")
                    + ", C.BAL FROM (" + holdings + ") C ORDER BY CCLIENTBOID", args));
                ds.Tables.Add(GetDataTable(connection, null, "clientledger", "SELECT DISTINCT CCLIENTBOID AS CACCOUNTCODE, BAL FROM (" + holdings + ") C ORDER BY 1", args));
            }
            return ds;
        }

        /// <summary>
        /// The pick-list of the clients asked that hold something on the holding date.
        /// </summary>
        public DataTable ClientwiseHoldingScreen(HoldingReportParam vHoldingReportParam)
        {
            List<object> values = new List<object> { CurModUser.FirmNumber, HoldingDate(vHoldingReportParam) };
            string filter = ClientFilter(vHoldingReportParam, values);
            return GetDataTable("ClientMaster", @"SELECT C.CCLIENTBOID, C.CCLIENTNAME, C.CBRANCHNAME, C.CFAMILYNAME, C.CBRANCHCODE, C.CFAMILYCODE, C.CLDCLIENTCODE
                FROM (" + dalClientMaster.ClientSelect + @") C
                WHERE C.NFIRMNUMBER = @p0 AND EXISTS (SELECT 1 FROM Holding H WHERE H.NFIRMNUMBER = C.NFIRMNUMBER AND H.CCLIENTBOID = C.CCLIENTBOID
                    AND H.DHOLDINGDATE = @p1 AND H.NFREEBALANCE <> 0)" + filter + " ORDER BY C.CCLIENTBOID", values.ToArray());
        }

        /// <summary>
        /// The company's note lines of one statement (1 holding, 2 transaction, 3 bill): one row,
        /// or none when they are not set. The key columns are named in capitals, as the callers
        /// skip them by name.
        /// </summary>
        public DataTable getReportsNotes(int ReportIdentity)
        {
            return GetDataTable("reportnotes", @"SELECT NFIRMNUMBER AS ""NFIRMNUMBER"", NCODE AS ""NCODE"", CNOTE1, CNOTE2, CNOTE3, CNOTE4, CNOTE5
                FROM ReportNotes WHERE NFIRMNUMBER = @p0 AND NCODE = @p1", CurModUser.FirmNumber, ReportIdentity);
        }
    }
}
