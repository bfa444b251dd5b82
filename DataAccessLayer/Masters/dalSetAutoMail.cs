/*
 * Reads and saves the auto mail schedules of one client. getSetAutoMail lists every mail report
 * for the client, with defaults where no schedule is stored. SaveSetAutoMail checks a schedule
 * being switched on, then adds or replaces one row, keyed by firm, client and report code.
 */
using System;
using System.Data;
using Model.Masters;
using Model.User;

namespace DataAccessLayer.Masters
{
    public class dalSetAutoMail : dalBase
    {
        public dalSetAutoMail(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Every mail report with the client's schedule for it; no rows for an unknown client.
        /// </summary>
        public DataTable getSetAutoMail(string vBoid)
        {
            // The BOID is trimmed before matching. The left join keeps reports without a schedule,
            // which come back with CSENDMAIL 'N', NDAYNUM 0 and null dates.
            return GetDataTable("AutoMailSchedule", @"SELECT C.CCLIENTBOID, R.NREPORTCODE, R.CREPORTNAME, COALESCE(A.CSENDMAIL, 'N') AS CSENDMAIL,
                COALESCE(A.NDAYNUM, 0) AS NDAYNUM, A.DSTARTDATE, A.DNEXTDUE
                FROM ClientMaster C CROSS JOIN MailReportMaster R
                LEFT JOIN AutoMailSchedule A ON A.NFIRMNUMBER = C.NFIRMNUMBER AND A.CCLIENTBOID = C.CCLIENTBOID AND A.NREPORTCODE = R.NREPORTCODE
                WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = TRIM(@p1) ORDER BY R.NREPORTCODE", CurModUser.FirmNumber, vBoid ?? string.Empty);
        }

        /// <summary>
        /// Adds or edits the schedule of one report; with no next due date given the first mail is
        /// due on the start date.
        /// </summary>
        public string SaveSetAutoMail(modSetAutoMail vmodSetAutoMail)
        {
            // Only a schedule being switched on needs these values; turning mailing off passes
            // with zero days and no start date.
            if (vmodSetAutoMail.CSENDMAIL == "Y" && (vmodSetAutoMail.NDAYNUM <= 0 || vmodSetAutoMail.DSTARTDATE == DateTime.MinValue))
                return "04Give the start date and the number of days between mails.";
            // DateTime.MinValue means no date and is stored as NULL.
            object start = vmodSetAutoMail.DSTARTDATE == DateTime.MinValue ? (object)null : vmodSetAutoMail.DSTARTDATE.Date;
            // For example, start 01/04 with no next due date stores 01/04 as next due; with
            // neither date, both are NULL.
            object nextDue = vmodSetAutoMail.DNEXTDUE == DateTime.MinValue ? start : vmodSetAutoMail.DNEXTDUE.Date;
            // Saving the same client and report again overwrites the row. Any send flag other than
            // "Y" is stored as "N".
            return SaveByEntryCode("A", @"INSERT INTO AutoMailSchedule (NFIRMNUMBER, CCLIENTBOID, NREPORTCODE, CSENDMAIL, NDAYNUM, DSTARTDATE, DNEXTDUE)
                VALUES (@p0, TRIM(@p1), @p2, @p3, @p4, @p5, @p6)
                ON CONFLICT (NFIRMNUMBER, CCLIENTBOID, NREPORTCODE) DO UPDATE SET CSENDMAIL = @p3, NDAYNUM = @p4, DSTARTDATE = @p5, DNEXTDUE = @p6",
                null, "Auto mail", CurModUser.FirmNumber, vmodSetAutoMail.CCLIENTBOID ?? string.Empty, (short)vmodSetAutoMail.NREPORTCODE,
                vmodSetAutoMail.CSENDMAIL == "Y" ? "Y" : "N", vmodSetAutoMail.NDAYNUM, start, nextDue);
        }
    }
}
