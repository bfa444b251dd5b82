/*
 * Builds the data for client modification letters from the client master audit table.
 * GetAuditClientInfo runs two queries over one connection with the same filter text and the same
 * parameter array. The first query lists each changed client once with the current address; the
 * second lists every audit row of those clients with old and new values. The two tables share
 * CCLIENTBOID as their link. Columns reads display labels for the audit columns from a separate
 * label table.
 */
using System.Collections.Generic;
using System.Data;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalModificationLetter : dalBase
    {
        public dalModificationLetter(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// These are the old/new column pairs copied into the second table; any name added here
        /// must be a ClientMasterAudit column.
        /// </summary>
        private const string AuditColumns = @"CCLIENTNAMEOLD, CCLIENTNAMENEW, CCLIENTADDRESS1OLD, CCLIENTADDRESS1NEW, CCLIENTADDRESS2OLD, CCLIENTADDRESS2NEW,
            CCLIENTADDRESS3OLD, CCLIENTADDRESS3NEW, CCLIENTADDRESS4OLD, CCLIENTADDRESS4NEW, CCLIENTPINCODEOLD, CCLIENTPINCODENEW,
            CCLIENTTELEPHONENOOLD, CCLIENTTELEPHONENONEW, CCLIENTMOBILENOOLD, CCLIENTMOBILENONEW, CEMAILADDRESSOLD, CEMAILADDRESSNEW,
            CBANKNAMEOLD, CBANKNAMENEW, CBANKACCOUNTNUMBEROLD, CBANKACCOUNTNUMBERNEW, CBANKMICRCODEOLD, CBANKMICRCODENEW,
            CNOMINEENAMEOLD, CNOMINEENAMENEW";

        /// <summary>
        /// Tables[0] the clients modified in the period with their current address, Tables[1] their
        /// audit rows: CCLIENTBOID, DMODIFIEDDATE as text, then the OLD/NEW column pairs.
        /// </summary>
        public DataSet GetAuditClientInfo(modModificationReport vParam)
        {
            List<object> list = new List<object> { CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date };
            // The filter, client filter included, is built once. The list is copied to an array
            // only afterwards, so both queries get identical text and parameters.
            string filter = "A.NFIRMNUMBER = @p0 AND A.DMODIFIEDDATE BETWEEN @p1 AND @p2" + dalHolding.ClientFilter(vParam, list);
            object[] values = list.ToArray();
            DataSet ds = new DataSet();
            // One connection serves both queries and is disposed when the block ends. The filled
            // DataTables do not need it afterwards.
            using (var connection = OpenConnection())
            {
                // DISTINCT turns a client's several audit rows into a single header row.
                ds.Tables.Add(GetDataTable(connection, null, "ClientMaster",
                    @"SELECT DISTINCT C.CCLIENTBOID, C.CCLIENTNAME, C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4,
                        C.CCLIENTPINCODE, C.CEMAILADDRESS
                      FROM ClientMasterAudit A JOIN ClientMaster C ON C.NFIRMNUMBER = A.NFIRMNUMBER AND C.CCLIENTBOID = A.CCLIENTBOID
                      WHERE " + filter + " ORDER BY C.CCLIENTBOID", values));
                // The modification date comes back as DD/MM/YYYY text, not as a date value.
                ds.Tables.Add(GetDataTable(connection, null, "ClientMasterAudit",
                    @"SELECT A.CCLIENTBOID, TO_CHAR(A.DMODIFIEDDATE, 'DD/MM/YYYY') AS DMODIFIEDDATE, " + AuditColumns + @"
                      FROM ClientMasterAudit A JOIN ClientMaster C ON C.NFIRMNUMBER = A.NFIRMNUMBER AND C.CCLIENTBOID = A.CCLIENTBOID
                      WHERE " + filter + " ORDER BY A.CCLIENTBOID, A.TMODIFIEDTIME", values));
            }
            return ds;
        }

        /// <summary>
        /// Tables[0] labels the OLD columns of the audit table: the label first, then Column_Name.
        /// </summary>
        public DataSet Columns()
        {
            DataSet ds = new DataSet();
            // Only labels registered under the table name 'ClientMasterAudit' are returned.
            ds.Tables.Add(GetDataTable("ClientMasterAudit", "SELECT CLABEL, COLUMN_NAME FROM AuditColumnLabel WHERE CTABLENAME = 'ClientMasterAudit'"));
            return ds;
        }
    }
}
