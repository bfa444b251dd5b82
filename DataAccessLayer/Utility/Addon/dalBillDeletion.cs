/*
 * Selects and deletes BillMaster rows of one firm and bill date, narrowed by a mode letter that
 * the shared WHERE clause Chosen tests: U takes every bill of the date, B a bill number range and
 * C a client code range. Criteria turns the model's three flags into that letter, and Values
 * builds the seven parameters in the order Chosen expects. The two lookups force B or C, while
 * getClientDetails and SetBillProcedure use the user's choice.
 */
using System;
using System.Data;
using Model.User;
using Model.Utility.Addon;

namespace DataAccessLayer.Utility.Addon
{
    /// <summary>
    /// Bills of a bill date chosen by bill number range (BillCriteria), client range
    /// (ClientCodeCriteria) or all of them (UDSCriteria).
    /// </summary>
    public class dalBillDeletion : dalBase
    {
        public dalBillDeletion(modUsers oUser) : base(oUser) { }

        private const string Chosen = @" WHERE B.NFIRMNUMBER = @p0 AND B.DBILLDATE = @p1 AND (@p2 = 'U'
            OR @p2 = 'B' AND B.NBILLNUMBER BETWEEN @p3 AND @p4 OR @p2 = 'C' AND B.CCLIENTBOID BETWEEN @p5 AND @p6)";

        private object[] Values(modBillDeletion m, string criteria)
        {
            long from, to;
            long.TryParse((m.FromBill ?? string.Empty).Trim(), out from);
            // An unparsable From number leaves 0, and a missing To falls back to From, so From
            // "120" with To empty selects bill 120 only; client codes follow the same fallback.
            if (!long.TryParse((m.ToBill ?? string.Empty).Trim(), out to)) to = from;
            return new object[] { CurModUser.FirmNumber, m.BillDate.Date, criteria, from, to,
                (m.FromBillClientCode ?? string.Empty).Trim(), (string.IsNullOrWhiteSpace(m.ToBillClientCode) ? m.FromBillClientCode ?? string.Empty : m.ToBillClientCode).Trim() };
        }

        private static string Criteria(modBillDeletion m)
        {
            // BillCriteria wins over ClientCodeCriteria, which wins over UDSCriteria; with no flag
            // set the result is an empty string.
            return m.BillCriteria ? "B" : m.ClientCodeCriteria ? "C" : m.UDSCriteria ? "U" : "";
        }

        public DataTable getBillDate()
        {
            return GetDataTable("BillMaster", "SELECT DISTINCT DBILLDATE FROM BillMaster WHERE NFIRMNUMBER = @p0 ORDER BY DBILLDATE DESC", CurModUser.FirmNumber);
        }

        public DataTable getTransDate(modBillDeletion vmodBillDeletion)
        {
            return GetDataTable("BillMaster", @"SELECT MIN(DSTARTTRANSACTIONDATE) AS ""MIN(DSTARTTRANSACTIONDATE)"", MAX(DENDTRANSACTIONDATE) AS ""MAX(DENDTRANSACTIONDATE)""
                FROM BillMaster WHERE NFIRMNUMBER = @p0 AND DBILLDATE = @p1", CurModUser.FirmNumber, vmodBillDeletion.BillDate.Date);
        }

        public DataTable getBillNo(modBillDeletion vmodBillDeletion)
        {
            return GetDataTable("BillMaster", "SELECT B.NBILLNUMBER FROM BillMaster B" + Chosen, Values(vmodBillDeletion, "B"));
        }

        public DataTable getClientBOID(modBillDeletion vmodBillDeletion)
        {
            return GetDataTable("BillMaster", "SELECT B.CCLIENTBOID FROM BillMaster B" + Chosen, Values(vmodBillDeletion, "C"));
        }

        public DataTable getClientDetails(modBillDeletion vmodBillDeletion)
        {
            return GetDataTable("BillMaster", @"SELECT B.CCLIENTBOID, C.CCLIENTNAME FROM BillMaster B
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = B.NFIRMNUMBER AND C.CCLIENTBOID = B.CCLIENTBOID" + Chosen + " ORDER BY B.NBILLNUMBER",
                Values(vmodBillDeletion, Criteria(vmodBillDeletion)));
        }

        /// <summary>
        /// Deletes the chosen bills with their lines.
        /// </summary>
        public string SetBillProcedure(modBillDeletion vmodBillDeletion)
        {
            string criteria = Criteria(vmodBillDeletion);
            // Results start with a two-digit status, 99 meaning success.
            if (criteria.Length == 0) return "01Select the bills to delete.";
            // The count is of BillMaster rows removed by this statement and is reported in the
            // message.
            int count = ExecuteNonQuery("DELETE FROM BillMaster B" + Chosen, Values(vmodBillDeletion, criteria));
            if (count == 0) return "02No Bill found to delete.";
            return string.Format("99{0} Bill(s) deleted successfully.", count);
        }
    }
}
