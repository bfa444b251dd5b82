/*
 * Lists and exports the client-to-POA links a checker has approved (CCHECKER set), and reads the
 * signature images shown beside them. Links is the one query behind both the list and the export,
 * so the screen and the file show the same rows. Nothing is marked after the export, so the same
 * links are written again on the next run. The export returns "01" and a message, or "99" and the
 * file path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Model.Files;
using Model.User;

namespace DataAccessLayer
{
    /// <summary>
    /// Export of the POA links of client holders that a checker has verified.
    /// </summary>
    public class dalExportPOAClientMapping : dalBase
    {
        public dalExportPOAClientMapping(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// POATYPE takes the link's own type and falls back to the POA master's type. ClientMaster
        /// is joined on the user's firm, so links to clients of other firms drop out. Dates are
        /// DDMMYYYY text.
        /// </summary>
        private const string Links = @"SELECT D.CADDDELFLAG AS ADDDELFLAG, D.CCLIENTBOID, C.CCLIENTNAME, D.CHOLDERFLAG AS HOLDERFLAG, D.CMAKER, D.CPOAID, P.CPOANAME,
                COALESCE(D.CPOATYPE, P.CPOAIDTYPE) AS POATYPE, 'N' AS ""'N'"", C.CSECONDHOLDERNAME AS CSECONDHOLDER, C.CTHIRDHOLDERNAME AS CTHIRDHOLDER,
                TO_CHAR(D.DCREATIONDATE, 'DDMMYYYY') AS DCREATIONDATE, TO_CHAR(D.DDEACTIVATIONDATE, 'DDMMYYYY') AS DDEACTIVATIONDATE
            FROM POADetails D JOIN POAMaster P ON P.CPOAID = D.CPOAID JOIN ClientMaster C ON C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = D.CCLIENTBOID
            WHERE D.CCHECKER IS NOT NULL AND (@p1 = '' OR D.CCLIENTBOID = @p1) AND (@p2 = '' OR D.CPOAID = @p2)
            ORDER BY D.CCLIENTBOID, D.CHOLDERFLAG, D.CPOAID";

        private object[] Criteria(modExportPOAClientMapping criteria)
        {
            // Null becomes '' and values are trimmed, and '' for the BOID or the POA id turns that
            // filter off.
            return new object[] { CurModUser.FirmNumber, (criteria.BOID ?? string.Empty).Trim(), (criteria.POAID ?? string.Empty).Trim() };
        }

        /// <summary>
        /// The verified links, of the BOID and the POA when given.
        /// </summary>
        public DataTable getExportPOAClientMappingDetails(modExportPOAClientMapping criteria)
        {
            return GetDataTable("POAdetails", Links, Criteria(criteria));
        }

        public DataTable getPOASignature(string POAID)
        {
            // The POA id is trimmed in SQL. Signatures come in signatory-id order under the column
            // name PSCANNEDIMAGE, the same name getBOSignature returns.
            return GetDataTable("POASignatory", "SELECT CSIGN AS PSCANNEDIMAGE FROM POASignatory WHERE CPOAID = TRIM(@p0) ORDER BY CSIGNATORYID", POAID ?? string.Empty);
        }

        public DataTable getBOSignature(string BOID)
        {
            return GetDataTable("CustomerSignMaster", "SELECT PSCANNEDIMAGE FROM CustomerSignMaster WHERE CCLIENTBOID = TRIM(@p0) ORDER BY CHOLDERFLAG", BOID ?? string.Empty);
        }

        /// <summary>
        /// Writes the verified links (as listed) to POA_DPID_yyyyMMddHHmmss.txt in the user's output
        /// folder, a header line and one "|"-separated line a link; "99" and the file's path.
        /// </summary>
        public string getExportPOAClientMappingList(modExportPOAClientMapping criteria)
        {
            DataTable links = GetDataTable("POAdetails", Links, Criteria(criteria));
            if (links.Rows.Count == 0)
                return "01No POA link to export.";

            List<string> lines = new List<string>();
            lines.Add(string.Join("|", "01", CurModUser.DPID, DateTime.Now.ToString("ddMMyyyy"), links.Rows.Count.ToString()));
            foreach (DataRow dr in links.Rows)
                lines.Add(string.Join("|", "02", dr["CCLIENTBOID"], dr["HOLDERFLAG"], dr["CPOAID"], dr["POATYPE"], dr["ADDDELFLAG"],
                    dr["DCREATIONDATE"], dr["DDEACTIVATIONDATE"]));
            string folder = string.IsNullOrWhiteSpace(CurModUser.COUTPUTFOLDERPATH) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads") : CurModUser.COUTPUTFOLDERPATH;
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, string.Format("POA_{0}_{1:yyyyMMddHHmmss}.txt", CurModUser.DPID, DateTime.Now));
            File.WriteAllLines(path, lines);
            return "99" + path;
        }
    }
}
