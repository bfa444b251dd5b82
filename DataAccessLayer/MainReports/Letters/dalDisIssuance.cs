/*
 * Serves two slip-book reports for the current firm. getDisIssuanceDetails lists the books issued
 * in a period with client, branch and book type. getUnusedDIS expands each issued book into single
 * slip numbers and drops those used by an instruction or covered by a stop. It regroups the rest
 * into runs of consecutive numbers and writes them to a file. Both methods build their WHERE text
 * and argument list together, with the firm at @p0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalDisIssuance : dalBase
    {
        public dalDisIssuance(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// One row per slip book issued in the period to a client of the client and branch range,
        /// with the client's address and the book type.
        /// </summary>
        public DataTable getDisIssuanceDetails(DisIssuanceParam vDisIssuanceParam)
        {
            // Each condition below adds its value before naming it @p(Count-1), so parameter
            // numbers follow list order. With both dates, both client codes and a branch given,
            // they run @p1 to @p5.
            List<object> values = new List<object> { CurModUser.FirmNumber };
            string filter = "I.NFIRMNUMBER = @p0";
            if (vDisIssuanceParam.FromDate != DateTime.MinValue)
            {
                values.Add(vDisIssuanceParam.FromDate.Date);
                filter += " AND I.DISSUEDON >= @p" + (values.Count - 1);
            }
            if (vDisIssuanceParam.ToDate != DateTime.MinValue)
            {
                values.Add(vDisIssuanceParam.ToDate.Date);
                filter += " AND I.DISSUEDON <= @p" + (values.Count - 1);
            }
            filter += ClientFilter(vDisIssuanceParam.FromClientCode, vDisIssuanceParam.ToClientCode, values);
            if (!string.IsNullOrWhiteSpace(vDisIssuanceParam.BranchCode))
            {
                values.Add(vDisIssuanceParam.BranchCode.Trim());
                // The inner JOIN already drops issues without a client row, and this condition
                // keeps only clients of the given branch.
                filter += " AND C.CBRANCHCODE = @p" + (values.Count - 1);
            }
            return GetDataTable("tblDisIssuance", @"SELECT I.CCLIENTBOID, C.CCLIENTNAME, C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3,
                C.CCLIENTADDRESS4, C.CCLIENTPINCODE, C.CCLIENTTELEPHONENO, C.CCLIENTFAXNO, C.CEMAILADDRESS, C.CBRANCHCODE, B.CBRANCHNAME,
                C.CSECONDHOLDERNAME, C.CTHIRDHOLDERNAME, C.CCLIENTMOBILENO, I.NTOTALCHEQUES, I.NSTARTCHEQUENO, I.NENDCHEQUENO,
                T.CSLIPBOOK AS BOOKTYPE
                FROM SlipBookIssue I
                JOIN ClientMaster C ON C.NFIRMNUMBER = I.NFIRMNUMBER AND C.CCLIENTBOID = I.CCLIENTBOID
                LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                LEFT JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = I.CSLIPBOOKTAG
                WHERE " + filter + " ORDER BY I.CCLIENTBOID, I.DISSUEDON, I.NBOOKNUMBER", values.ToArray());
        }

        /// <summary>
        /// Writes the unused slips of the books issued to clients (slips neither used by an
        /// instruction nor stopped), one run of consecutive slips a line
        /// "BOID|name|from|to|type|issue date|book size|tag|format", to resultFileName in the user's
        /// output folder. The filters apply where given: client range, issue dates, instruction type
        /// (book tag or its code) and DIS format.
        /// </summary>
        public void getUnusedDIS(string FromClient, string ToClient, string FromDate, string ToDate, string resultFileName, string DISFormat, string InstructionType)
        {
            List<object> values = new List<object> { CurModUser.FirmNumber };
            string filter = "I.NFIRMNUMBER = @p0" + ClientFilter(FromClient, ToClient, values);
            if (!string.IsNullOrWhiteSpace(FromDate))
            {
                // The dates arrive as text. Convert.ToDateTime parses them with the current
                // culture and throws FormatException on text it cannot read.
                values.Add(Convert.ToDateTime(FromDate).Date);
                filter += " AND I.DISSUEDON >= @p" + (values.Count - 1);
            }
            if (!string.IsNullOrWhiteSpace(ToDate))
            {
                values.Add(Convert.ToDateTime(ToDate).Date);
                filter += " AND I.DISSUEDON <= @p" + (values.Count - 1);
            }
            if (!string.IsNullOrWhiteSpace(InstructionType))
            {
                values.Add(InstructionType.Trim());
                // One bound value is used twice, so the caller may pass either the book tag itself
                // or its tag code from SlipBookTagMaster.
                filter += " AND (I.CSLIPBOOKTAG = @p" + (values.Count - 1) + " OR T.CSLIPBOOKTAGCODE = @p" + (values.Count - 1) + ")";
            }
            if (!string.IsNullOrWhiteSpace(DISFormat))
            {
                values.Add(DISFormat.Trim());
                filter += " AND I.CDISFORMAT = @p" + (values.Count - 1);
            }
            // generate_series gives one row per slip from start to end number. The slip number
            // minus ROW_NUMBER per tag and book stays constant across consecutive survivors. For
            // slips 1 to 10 with 4 and 5 used, slips 1 to 3 get 0 and slips 6 to 10 get 2, so
            // grouping yields the runs 1-3 and 6-10. A NULL instruction prefix is read as two
            // spaces, so NULL prefixes match each other.
            DataTable unused = GetDataTable("UnusedDIS", @"SELECT CCLIENTBOID, CCLIENTNAME, MIN(NSLIPNO) AS NFROM, MAX(NSLIPNO) AS NTO,
                    CSLIPBOOKTAGCODE, DISSUEDON, NTOTALCHEQUES, CSLIPBOOKTAG, CDISFORMAT
                FROM (SELECT S.*, S.NSLIPNO - ROW_NUMBER() OVER (PARTITION BY S.CSLIPBOOKTAG, S.NBOOKNUMBER ORDER BY S.NSLIPNO) AS NRUN
                    FROM (SELECT I.CCLIENTBOID, C.CCLIENTNAME, I.CSLIPBOOKTAG, I.NBOOKNUMBER, T.CSLIPBOOKTAGCODE, I.DISSUEDON,
                            I.NTOTALCHEQUES, I.CDISFORMAT, N.NSLIPNO
                        FROM SlipBookIssue I
                        JOIN ClientMaster C ON C.NFIRMNUMBER = I.NFIRMNUMBER AND C.CCLIENTBOID = I.CCLIENTBOID
                        LEFT JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = I.CSLIPBOOKTAG
                        CROSS JOIN LATERAL generate_series(I.NSTARTCHEQUENO, I.NENDCHEQUENO) AS N (NSLIPNO)
                        WHERE " + filter + @"
                        AND NOT EXISTS (SELECT 1 FROM ClientInstruction U WHERE U.CSLIPBOOKTAG = I.CSLIPBOOKTAG
                            AND COALESCE(U.CSERIALNOPFX, '  ') = COALESCE(I.CSERIALNOPFX, '  ') AND U.NSERIALNO = N.NSLIPNO)
                        AND NOT EXISTS (SELECT 1 FROM StopSlip X WHERE X.CCLIENTBOID = I.CCLIENTBOID AND X.CSLIPBOOKTAG = I.CSLIPBOOKTAG
                            AND N.NSLIPNO BETWEEN X.NSTARTCHEQUENO AND X.NENDCHEQUENO)) S) R
                GROUP BY CCLIENTBOID, CCLIENTNAME, CSLIPBOOKTAG, NBOOKNUMBER, NRUN, CSLIPBOOKTAGCODE, DISSUEDON, NTOTALCHEQUES, CDISFORMAT
                ORDER BY CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NFROM", values.ToArray());

            // CreateDirectory does nothing when the folder exists. WriteAllText replaces any file
            // of that name and writes an empty file when no slip is unused.
            Directory.CreateDirectory(CurModUser.COUTPUTFOLDERPATH);
            // Each line ends in Environment.NewLine. A NULL issue date becomes an empty field, and
            // the other fields use their default text form.
            File.WriteAllText(Path.Combine(CurModUser.COUTPUTFOLDERPATH, resultFileName), string.Concat(unused.Rows.Cast<DataRow>().Select(dr =>
                string.Join("|", dr["CCLIENTBOID"], dr["CCLIENTNAME"], dr["NFROM"], dr["NTO"], dr["CSLIPBOOKTAGCODE"],
                    dr["DISSUEDON"] == DBNull.Value ? string.Empty : ((DateTime)dr["DISSUEDON"]).ToString("yyyy-MM-dd"),
                    dr["NTOTALCHEQUES"], dr["CSLIPBOOKTAG"], dr["CDISFORMAT"]) + Environment.NewLine)));
        }

        /// <summary>
        /// Used by both methods. It filters on alias I, so the calling query must name
        /// SlipBookIssue I. Blank codes are skipped, and given ones are trimmed and compared as
        /// inclusive text bounds.
        /// </summary>
        private static string ClientFilter(string FromClient, string ToClient, List<object> values)
        {
            string filter = string.Empty;
            if (!string.IsNullOrWhiteSpace(FromClient))
            {
                values.Add(FromClient.Trim());
                filter += " AND I.CCLIENTBOID >= @p" + (values.Count - 1);
            }
            if (!string.IsNullOrWhiteSpace(ToClient))
            {
                values.Add(ToClient.Trim());
                filter += " AND I.CCLIENTBOID <= @p" + (values.Count - 1);
            }
            return filter;
        }
    }
}
