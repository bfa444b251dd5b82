/*
 * Matches a firm's holders by PAN across the first, second and third holder slots. The shared
 * Holders query feeds two uses: a file per holder slot with each account's count of accounts under
 * that PAN, and a zoom that lists the accounts of one PAN.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using Model.MISReports.ClientStatus;
using Model.User;

namespace DataAccessLayer.MISReports.ClientStatus
{
    public class dalClientAccountStatus : dalBase
    {
        public dalClientAccountStatus(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Turns each account into three holder rows, drops rows whose PAN is null or blank, and
        /// upper-cases and trims the PAN so that " abc" and "ABC" match.
        /// </summary>
        private const string Holders = @"SELECT C.CCLIENTBOID, H.CHOLDER, H.CNAME, UPPER(TRIM(H.CPAN)) AS CPAN FROM ClientMaster C
            CROSS JOIN LATERAL (VALUES ('First Holder', C.CCLIENTNAME, C.CITPANNUMBER), ('Second Holder', C.CSECONDHOLDERNAME, C.CSHITPANNUMBER),
                ('Third Holder', C.CTHIRDHOLDERNAME, C.CTHITPANNUMBER)) H (CHOLDER, CNAME, CPAN)
            WHERE C.NFIRMNUMBER = @p0 AND COALESCE(TRIM(H.CPAN), '') <> ''";

        /// <summary>
        /// Writes cFileName.ld1/.ld2/.ld3 (first/second/third holder) into the user's output folder:
        /// a line "BOID,name,PAN,count" for each account of the holder with a PAN, count being the
        /// accounts that PAN holds as any holder. Another holder text writes no file.
        /// </summary>
        public string getClientAccountStatusFiles(modClientAccountStatus vClientAccountStatus)
        {
            string[] holders = { "First Holder", "Second Holder", "Third Holder" };
            // Gives 0 to 2 for the three exact texts and -1 for any other text, including null.
            int holder = Array.IndexOf(holders, vClientAccountStatus.cHolder);
            if (holder < 0)
                return "99No holder chosen.";
            // Both the file name and the user's output folder are required before anything is
            // queried.
            if (string.IsNullOrWhiteSpace(vClientAccountStatus.cFileName) || string.IsNullOrWhiteSpace(CurModUser.COUTPUTFOLDERPATH))
                return "01Output folder and file name are required.";
            // The count is taken over every holder slot, and DISTINCT counts an account once. For
            // example, a PAN that is first holder of A and second holder of B shows 2 on A's line
            // in .ld1.
            DataTable dt = GetDataTable("ClientMaster", "WITH A AS (" + Holders + @")
                SELECT A.CCLIENTBOID, A.CNAME, A.CPAN, (SELECT COUNT(DISTINCT CCLIENTBOID) FROM A X WHERE X.CPAN = A.CPAN) AS NTOTALACCOUNTS
                FROM A WHERE A.CHOLDER = @p1 ORDER BY A.CPAN, A.CCLIENTBOID", CurModUser.FirmNumber, holders[holder]);
            StringBuilder file = new StringBuilder();
            // Values are written as they come, and each line ends with a newline.
            foreach (DataRow dr in dt.Rows)
                file.Append(string.Join(",", dr["CCLIENTBOID"], dr["CNAME"], dr["CPAN"], dr["NTOTALACCOUNTS"])).Append(Environment.NewLine);
            Directory.CreateDirectory(CurModUser.COUTPUTFOLDERPATH);
            // Holder index 0 writes the .ld1 extension. An existing file is overwritten, and no
            // rows write an empty file.
            File.WriteAllText(Path.Combine(CurModUser.COUTPUTFOLDERPATH, vClientAccountStatus.cFileName + ".ld" + (holder + 1)), file.ToString());
            return string.Format("99{0} accounts written.", dt.Rows.Count);
        }

        /// <summary>
        /// The accounts in which the PAN (cPANNo) is a holder's.
        /// </summary>
        public DataTable getClientAccountStatusZoom(modClientAccountStatus vClientAccountStatus)
        {
            // DISTINCT ON keeps one row per account when the PAN fills several slots, taking the
            // alphabetically first CHOLDER and its name. COUNT(*) OVER () repeats the number of
            // accounts on every row. A null PAN becomes empty and matches nothing, since blank
            // PANs are excluded.
            return GetDataTable("ClientMaster", "WITH A AS (" + Holders + @")
                SELECT A.CCLIENTBOID AS CBOID, A.CNAME AS CCLIENTNAME, A.CPAN AS CPANNO, COUNT(*) OVER () AS NTOTALACCOUNTS
                FROM (SELECT DISTINCT ON (CCLIENTBOID) * FROM A WHERE CPAN = UPPER(TRIM(@p1)) ORDER BY CCLIENTBOID, CHOLDER) A ORDER BY A.CCLIENTBOID",
                CurModUser.FirmNumber, vClientAccountStatus.cPANNo ?? string.Empty);
        }
    }
}
