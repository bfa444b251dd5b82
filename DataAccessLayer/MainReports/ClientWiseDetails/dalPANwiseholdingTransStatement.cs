/*
 * Collects what is held under one PAN for the current firm. It reads the account headers with
 * their ledger balance, then either holdings or a transaction statement, depending on the report.
 * All queries share one parameter array and run on one connection, which is closed when the using
 * block ends.
 */
using System.Data;
using DataAccessLayer.MainReports.HoldingStatment;
using Model.MainReports.ClientWiseDetails;
using Model.Settings;
using Model.User;
using Npgsql;

namespace DataAccessLayer.MainReports.ClientWiseDetails
{
    public class dalPANwiseholdingTransStatement : dalBase
    {
        public dalPANwiseholdingTransStatement(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Tables[0]: the accounts whose first holder has the PAN CITPANNUMBER, with the ledger
        /// balance (BAL, debit less credit) as on ToDate. Tables[1]: for DP595 their holdings as on
        /// HoldingDate, for DP420 their depository statement from FromDate to ToDate (empty for any
        /// other report).
        /// </summary>
        public DataSet getPANwiseDetails(modPANwiseHoldingCriteria modPANwise)
        {
            // The PAN is trimmed and upper-cased and compared with UPPER of the stored PAN, so
            // case does not matter; a null PAN becomes empty.
            object[] values = { CurModUser.FirmNumber, modPANwise.FromDate, modPANwise.ToDate, (modPANwise.CITPANNUMBER ?? string.Empty).Trim().ToUpper(),
                modPANwise.HoldingDate, CurModUser.FinancialYear };
            // Restricts the second table to the accounts of the first, matched by the same PAN
            // test.
            const string accounts = "T.CCLIENTBOID IN (SELECT CCLIENTBOID FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND UPPER(CITPANNUMBER) = @p3)";
            DataSet ds = new DataSet();
            using (NpgsqlConnection connection = OpenConnection())
            {
                ds.Tables.Add(GetDataTable(connection, null, "clientdetails", @"SELECT Q.*,
                        " + dalFinancial.BalanceSql("Q.CCLIENTBOID", "@p2", "@p0", "@p5") + @" AS BAL
                    FROM (" + dalTransactionHoldingFinance.ClientHeader + @" WHERE C.NFIRMNUMBER = @p0 AND UPPER(C.CITPANNUMBER) = @p3) Q
                    ORDER BY Q.CCLIENTBOID", values));
                // DP595 passes the firm and HoldingDate to HoldingOn, and DP420 passes the account
                // condition to Statement. Any other report still gets an empty second table, so
                // callers can always read Tables[1].
                if (modPANwise.ReportName == ReportName.DP595)
                    ds.Tables.Add(GetDataTable(connection, null, "clientholding", @"SELECT T.CCLIENTBOID, T.NBENACCOUNTTYPE, T.CISINCODE, I.CCOMPANYNAME AS ISIN,
                            T.HOLDINGDES, T.NFREEBALANCE::float8 AS QTY, T.CLOSINGRATE AS RATE, T.HOLDINGVALUE AS VALUE
                        FROM " + dalHoldingStatment.HoldingOn("@p0", "@p4") + @" T LEFT JOIN ISINMaster I ON I.CISINCODE = T.CISINCODE
                        WHERE " + accounts + " ORDER BY T.CCLIENTBOID, T.NBENACCOUNTTYPE, T.CISINCODE", values));
                else if (modPANwise.ReportName == ReportName.DP420)
                    ds.Tables.Add(GetDataTable(connection, null, "clienttransaction", "SELECT * FROM (" + dalTransactionHoldingFinance.Statement(accounts) +
                        ") S ORDER BY S.CCLIENTBOID, S.CISINCODE, S.ORD, S.DTRANSACTIONDATE, S.NNSDLDPMTRANSACTIONNO", values));
                else
                    ds.Tables.Add(new DataTable("clientholding"));
            }
            return ds;
        }
    }
}
