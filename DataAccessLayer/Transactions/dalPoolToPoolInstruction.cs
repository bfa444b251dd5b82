/*
 * Reads and saves pool-to-pool transfer slips by handing the work to dalPayInInstruction. The
 * header comes from its GetSlip, with columns renamed to this screen's names, and the lines come
 * from its shared select fragments. Saving builds one column dictionary per grid line and passes
 * them to its SaveSlip. Every call uses the fixed book tag ST, and the save also hands over a
 * check that each line's clearing member exists in BPMaster with role CM.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.Transactions;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Pool-to-pool transfer slips ("ST", file type 801): from the clearing member's pool account
    /// to another clearing member (CCCMID, kept in CCMID).
    /// </summary>
    public class dalPoolToPoolInstruction : dalBase
    {
        public dalPoolToPoolInstruction(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// This book tag is passed to every header read, line query and save, so it decides which
        /// slips this class can see or write.
        /// </summary>
        private const string Tag = "ST";

        /// <summary>
        /// The slip's header; NFOUND (column 0) is 1 when the slip is in a book issued to a
        /// client.
        /// </summary>
        public DataTable getSerialNoDetail(modPoolToPoolInstruction vmodInst)
        {
            return PoolSlipHeader(CurModUser.FirmNumber, vmodInst.SLIPNO, Tag, vmodInst.CSERIALNOPFX);
        }

        internal DataTable PoolSlipHeader(int vFirmNumber, long? vSlipNo, string vTag, string vPrefix)
        {
            DataTable dt;
            // No transaction is passed, and the connection is disposed right after the read. The
            // returned DataTable stays usable because it is disconnected from the connection.
            using (NpgsqlConnection connection = OpenConnection())
                dt = dalPayInInstruction.GetSlip(connection, null, vFirmNumber, vSlipNo, vTag, vPrefix, CurModUser.FinancialYear);
            // Each rename needs the column to be present in GetSlip's result, and it gives callers
            // the names this screen's model uses.
            dt.Columns["CSTATUSCODE"].ColumnName = "NCUSTOMERSTATUSCODE";
            dt.Columns["NOOFINSTANDTOTQTY"].ColumnName = "CTOTALQUANTITY";
            dt.Columns["DORMANT"].ColumnName = "CDORMANT";
            dt.Columns["CLIENTSTATUS"].ColumnName = "CCLSTATUS";
            dt.Columns["LASTTRAN"].ColumnName = "CLASTTRAN";
            dt.Columns["LASTBILL"].ColumnName = "CLASTBILL";
            return dt;
        }

        public DataTable getPoolToPoolInstructionDetail(modPoolToPoolInstruction vmodInst)
        {
            // X.CCMID is returned as CCCMID, the name the line model uses. The slip prefix goes
            // through dalPayInInstruction.Prefix before it is bound as @p3.
            return GetDataTable("ClientInstruction", @"SELECT X.NSERIALNO, X.CCLIENTBOID, X.CMARKETCODE, X.CSETTLEMENTNO, X.DDATEOFISSUE, X.DEXECUTIONDATE,
                    X.CISINCODE, I.CCOMPANYNAME, X.NQUANTITY, X.CINSTRUCTIONREFERENCENO, COALESCE(M.CMARKETTYPEDESC, '') AS CMARKETTYPEDESC, X.NTRANSACTION,
                    X.CCMID AS CCCMID, X.NINSTRUCTIONMODE, D.CINSTMODEDESCRIPTION, " + dalPayInInstruction.LineStatus + @" AS CSTATUSFLAG, X.CCCID
                FROM ClientInstruction X" + dalPayInInstruction.LineJoins + "WHERE " + dalPayInInstruction.SlipLinesX + " ORDER BY X.NTRANSACTION",
                CurModUser.FirmNumber, vmodInst.SLIPNO, Tag, dalPayInInstruction.Prefix(vmodInst.CSERIALNOPFX));
        }

        /// <summary>
        /// A clearing member's BP id that BPMaster does not know; null when all are known.
        /// </summary>
        internal static string UnknownCM(NpgsqlConnection connection, NpgsqlTransaction transaction, IEnumerable<object> vBpIds)
        {
            // Distinct queries each id only once. A null id, or one not found with role CM,
            // returns the coded 16 message for the first such id; an empty list returns null.
            foreach (object bp in vBpIds.Distinct())
                if (bp == null || GetDataTable(connection, transaction, "BPMaster", "SELECT CBPID FROM BPMaster WHERE CBPID = @p0 AND CBPROLE = 'CM'", bp).Rows.Count == 0)
                    return string.Format("16Clearing member {0} not found.", bp);
            return null;
        }

        /// <summary>
        /// Saves the slip's lines: CACTION "I" a new slip, "U" an edit of a saved one.
        /// </summary>
        public string SavePoolToPoolInstruction(modPoolToPoolInstruction vmodInst)
        {
            // A null POOLDETAILS saves an empty line list. NFILETYPE is always 801, and an
            // NINSTRUCTIONMODE of 0 is stored as null rather than zero.
            List<Dictionary<string, object>> lines = (vmodInst.POOLDETAILS ?? new List<modPoolTransInst>()).Select(l => new Dictionary<string, object>
            {
                { "NFILETYPE", (short)801 }, { "CISINCODE", dalPayInInstruction.Code(l.CISINCODE) }, { "NQUANTITY", (decimal)l.NQUANTITY },
                { "CMARKETCODE", dalPayInInstruction.Code(l.CMARKETCODE) }, { "CCCID", dalPayInInstruction.Code(l.CCCID) },
                { "CSETTLEMENTNO", dalPayInInstruction.Text(l.CSETTLEMENTNO) }, { "CCMID", dalPayInInstruction.Code(l.CCCMID) },
                { "DDATEOFISSUE", dalPayInInstruction.Date(l.DDATEOFISSUE, l.DDATEOFISSUE) }, { "DEXECUTIONDATE", dalPayInInstruction.Date(l.DEXECUTIONDATE, l.DEXECUTIONDATE) },
                { "NINSTRUCTIONMODE", l.NINSTRUCTIONMODE != 0 ? (object)l.NINSTRUCTIONMODE : null },
                { "CINSTRUCTIONREFERENCENO", dalPayInInstruction.Text(l.CINSTRUCTIONREFERENCENO) }
            }).ToList();
            // Any CACTION other than U, null included, saves as a new slip. The check reads the
            // same CCMID values the dictionaries store, so the lookup matches what is written.
            return new dalPayInInstruction(CurModUser).SaveSlip(vmodInst.SLIPNO, Tag, vmodInst.CSERIALNOPFX, vmodInst.CACTION != "U", lines,
                (connection, transaction, slip) => UnknownCM(connection, transaction, lines.Select(l => l["CCMID"])));
        }
    }
}
