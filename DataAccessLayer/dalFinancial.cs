using System;
using System.Collections.Generic;
using System.Data;
using Model.MainReports;
using Model.Settings;
using Model.User;
using Npgsql;

namespace DataAccessLayer
{
    /// <summary>
    /// The client ledger: voucher dates, the ledger lines of the clients asked with their opening
    /// balance, and the pick-list of clients with a ledger.
    /// </summary>
    public class dalFinancial : dalBase
    {
        public dalFinancial(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// SQL for the balance (debit positive) of the account this financial year up to the date
        /// (both SQL expressions): the year's opening balance and the postings from the year's
        /// start. The firm and the financial year are SQL expressions too, @p0 and @p1 unless given.
        /// </summary>
        internal static string BalanceSql(string account, string upTo, string firm = "@p0", string year = "@p1")
        {
            return string.Format(@"(COALESCE((SELECT SUM(CASE WHEN O.CDEBITCREDIT LIKE 'C%' THEN -O.NOPENING ELSE O.NOPENING END) FROM OpeningBalance O
                    WHERE O.NFIRMNUMBER = {2} AND O.CFINANCIALYEAR = {3} AND O.CACCOUNTCODE = {0}), 0)
                + COALESCE((SELECT SUM(L.NLEDGERDEBITAMT - L.NLEDGERCREDITAMT) FROM Ledger L WHERE L.NFIRMNUMBER = {2} AND L.CACCOUNTCODE = {0}
                    AND L.DLEDGERDATE >= COALESCE((SELECT Y.DSTARTDATE FROM FinancialYear Y WHERE Y.NFIRMNUMBER = {2} AND Y.CFINANCIALYEAR = {3}), DATE '-infinity')
                    AND L.DLEDGERDATE <= {1}), 0))", account, upTo, firm, year);
        }

        /// <summary>
        /// The dates on which something was posted, latest first.
        /// </summary>
        public DataTable GetFinancialDate()
        {
            return GetDataTable("Ledger", "SELECT DISTINCT DLEDGERDATE AS dtrandate FROM Ledger WHERE NFIRMNUMBER = @p0 ORDER BY dtrandate DESC", CurModUser.FirmNumber);
        }

        /// <summary>
        /// "clientdetails" (the clients asked that have a ledger line or an opening balance, with
        /// the balance on ToDate as BAL; no e-mail or PAN: its reader masks those by a report
        /// setting it is not given) and "clientledger": per client an "Opening Balance" line on
        /// FromDate (the year's opening and the postings before FromDate), then the postings to
        /// ToDate; with the client's heading columns. PrintSysAccount adds the ledger accounts of
        /// the code range.
        /// </summary>
        public DataSet getFinancialRecord(FinanceReportParam financeReportParam)
        {
            DateTime fromDate = financeReportParam.FromDate.Date;
            DateTime toDate = financeReportParam.ToDate == default(DateTime) ? DateTime.MaxValue.Date : financeReportParam.ToDate.Date;
            List<object> values = new List<object> { CurModUser.FirmNumber, string.IsNullOrWhiteSpace(financeReportParam.FinancialYear) ? CurModUser.FinancialYear :
                financeReportParam.FinancialYear.Trim(), fromDate, toDate };
            string filter = Filter(financeReportParam, values);
            string accounts = @"SELECT C.CCLIENTBOID AS CACCOUNTCODE, C.CCLIENTNAME AS CACCOUNTNAME, C.CBRANCHCODE, C.CFAMILYCODE FROM ClientMaster C
                WHERE C.NFIRMNUMBER = @p0" + filter;
            if (financeReportParam.PrintSysAccount)
                accounts += @" UNION ALL SELECT A.CACCOUNTCODE, A.CACCOUNTNAME, A.CBRANCHCODE, NULL FROM AccountMaster A
                    WHERE A.NFIRMNUMBER = @p0 AND A.CACCOUNTCODE NOT IN (SELECT CCLIENTBOID FROM ClientMaster)" + Filter(financeReportParam, values, "A.CACCOUNTCODE", "A.CBRANCHCODE", null);
            string lines = @"WITH K AS (" + accounts + @"),
                O AS (SELECT K.CACCOUNTCODE, " + BalanceSql("K.CACCOUNTCODE", "CAST(@p2 AS DATE) - 1") + @" AS NOPENING FROM K)
                SELECT K.CACCOUNTCODE, K.CACCOUNTNAME, CAST(@p2 AS DATE) AS LDATE, '' AS LVOUCHERNUMBER, 'Opening Balance' AS LNARRATION,
                    CASE WHEN O.NOPENING > 0 THEN O.NOPENING ELSE 0 END AS DEBIT, CASE WHEN O.NOPENING < 0 THEN -O.NOPENING ELSE 0 END AS CREDIT,
                    '' AS BCODE, '' AS BCHEQUENO, 0 AS NENTRYCODE, 0 AS ORD
                FROM K JOIN O ON O.CACCOUNTCODE = K.CACCOUNTCODE
                WHERE O.NOPENING <> 0 OR EXISTS (SELECT 1 FROM Ledger L WHERE L.NFIRMNUMBER = @p0 AND L.CACCOUNTCODE = K.CACCOUNTCODE AND L.DLEDGERDATE BETWEEN @p2 AND @p3)
                UNION ALL
                SELECT K.CACCOUNTCODE, K.CACCOUNTNAME, L.DLEDGERDATE, L.CLEDGERVOUCHERNUMBER, COALESCE(L.CLEDGERNARRATION, ''), L.NLEDGERDEBITAMT, L.NLEDGERCREDITAMT,
                    COALESCE(L.BCODE, ''), COALESCE(L.CBANKCHEQUENO, ''), L.NENTRYCODE, 1
                FROM K JOIN Ledger L ON L.NFIRMNUMBER = @p0 AND L.CACCOUNTCODE = K.CACCOUNTCODE AND L.DLEDGERDATE BETWEEN @p2 AND @p3";
            string order = financeReportParam.SortOrder == (int)FinanceReportSortOrder.ClientName ? "X.CACCOUNTNAME, X.CACCOUNTCODE" : "X.CACCOUNTCODE";
            object[] args = values.ToArray();
            DataSet ds = new DataSet();
            using (NpgsqlConnection connection = OpenConnection())
            {
                ds.Tables.Add(GetDataTable(connection, null, "clientdetails", @"SELECT C.CCLIENTBOID, C.CCLIENTNAME, C.CCLIENTADDRESS1, C.CCLIENTADDRESS2,
                        C.CCLIENTADDRESS3, C.CCLIENTADDRESS4, C.CCLIENTPINCODE, C.CBRANCHCODE, C.CBRANCHNAME, C.CFAMILYCODE, C.CFAMILYNAME, C.CCUSTOMERSTATUS,
                        C.CUSTOMERSUBSTATUS, C.CDPSTATUSDESCRIPTION, C.CSECONDHOLDERNAME, C.CTHIRDHOLDERNAME, C.CCUSTOMERCATEGORY, C.CLDCLIENTCODE,
                        C.CNOMINEENAME, C.CGUARDIANNAME, C.C2NDNOMINEENAME, C.C2NDMINORNOMINEEGUARDIANNAME, C.C3RDNOMINEENAME, C.C3RDMINORNOMINEEGUARDIANNAME,
                        " + BalanceSql("C.CCLIENTBOID", "@p3") + @" AS BAL
                    FROM (" + dalClientMaster.ClientSelect + @") C
                    WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID IN (SELECT X.CACCOUNTCODE FROM (" + lines + @") X) ORDER BY C.CCLIENTBOID", args));
                ds.Tables.Add(GetDataTable(connection, null, "clientledger", @"SELECT X.CACCOUNTCODE, X.CACCOUNTNAME, X.LDATE, X.LVOUCHERNUMBER, X.LNARRATION,
                        X.DEBIT, X.CREDIT, X.BCODE, X.BCHEQUENO, X.NENTRYCODE, C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4,
                        C.CCLIENTPINCODE, C.CCLIENTTELEPHONENO, C.CCLIENTNAME, C.CBRANCHNAME, C.CFAMILYNAME, C.CBRANCHCODE, C.CFAMILYCODE, C.CCUSTOMERSTATUS,
                        C.CUSTOMERSUBSTATUS, C.CDPSTATUSDESCRIPTION, C.CSECONDHOLDERNAME, C.CTHIRDHOLDERNAME, C.CCUSTOMERCATEGORY, C.CEMAILADDRESS,
                        C.CLDCLIENTCODE, C.CLIENTDOB AS DDATEOFBIRTH, C.CITPANNUMBER, C.CCLIENTMOBILENO
                    FROM (" + lines + @") X LEFT JOIN (" + dalClientMaster.ClientSelect + @") C ON C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = X.CACCOUNTCODE
                    ORDER BY " + order + ", X.ORD, X.LDATE, X.LVOUCHERNUMBER, X.NENTRYCODE", args));
            }
            return ds;
        }

        /// <summary>
        /// The clients asked that have a ledger line or an opening balance this year.
        /// </summary>
        public DataTable getFinancialClientDetails(FinanceReportParam financeReportParam)
        {
            List<object> values = new List<object> { CurModUser.FirmNumber, string.IsNullOrWhiteSpace(financeReportParam.FinancialYear) ? CurModUser.FinancialYear :
                financeReportParam.FinancialYear.Trim() };
            string filter = Filter(financeReportParam, values);
            return GetDataTable("ClientMaster", @"SELECT C.CCLIENTBOID AS CACCOUNTCODE, C.CCLIENTNAME AS CACCOUNTNAME, C.CBRANCHNAME, C.CFAMILYNAME, C.CBRANCHCODE,
                C.CFAMILYCODE, C.CLDCLIENTCODE
                FROM (" + dalClientMaster.ClientSelect + @") C
                WHERE C.NFIRMNUMBER = @p0" + filter + @" AND (EXISTS (SELECT 1 FROM Ledger L WHERE L.NFIRMNUMBER = @p0 AND L.CACCOUNTCODE = C.CCLIENTBOID)
                    OR EXISTS (SELECT 1 FROM OpeningBalance O WHERE O.NFIRMNUMBER = @p0 AND O.CFINANCIALYEAR = @p1 AND O.CACCOUNTCODE = C.CCLIENTBOID))
                ORDER BY C.CCLIENTBOID", values.ToArray());
        }

        /// <summary>
        /// The conditions for the client (ClientID alone, or the code range), branch and family
        /// range of the request; the values go in after those already in values.
        /// </summary>
        private static string Filter(FinanceReportParam param, List<object> values, string code = "C.CCLIENTBOID", string branch = "C.CBRANCHCODE", string family = "C.CFAMILYCODE")
        {
            List<KeyValuePair<string, string>> conditions = new List<KeyValuePair<string, string>>();
            if (!string.IsNullOrWhiteSpace(param.ClientID))
                conditions.Add(new KeyValuePair<string, string>(code + " = ", param.ClientID));
            else
            {
                conditions.Add(new KeyValuePair<string, string>(code + " >= ", param.FromClientCode));
                conditions.Add(new KeyValuePair<string, string>(code + " <= ", param.ToClientCode));
            }
            conditions.Add(new KeyValuePair<string, string>(branch + " = ", param.BranchCode));
            if (family != null)
            {
                conditions.Add(new KeyValuePair<string, string>(family + " >= ", param.FromFamilyCode));
                conditions.Add(new KeyValuePair<string, string>(family + " <= ", param.ToFamilyCode));
            }
            string filter = string.Empty;
            foreach (KeyValuePair<string, string> condition in conditions)
            {
                if (string.IsNullOrWhiteSpace(condition.Value))
                    continue;
                filter += string.Format(" AND {0}@p{1}", condition.Key, values.Count);
                values.Add(condition.Value.Trim());
            }
            return filter;
        }
    }
}
