/*
 * Gives three drill-down levels over the firm's type 5 and 6 transfers in a date range. The first
 * counts debits and credits per client. The second counts per counter code and direction for one
 * client. The third lists the transfers of one client, counter code and direction. All three reuse
 * the Transfers condition, so @p0 to @p2 are always firm, from date and to date.
 */
using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    /// <summary>
    /// Off-market (type 5) and inter-depository (type 6) transfers of clients, counted per client,
    /// then per counter BO and direction, then listed.
    /// </summary>
    public class dalSubBrokerTracker : dalBase
    {
        public dalSubBrokerTracker(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Starts with a space because callers append it straight after WHERE; BETWEEN includes
        /// both end dates.
        /// </summary>
        private const string Transfers = " T.NFIRMNUMBER = @p0 AND T.DTRANSACTIONDATE BETWEEN @p1 AND @p2 AND T.NTRANSACTIONTYPE IN (5, 6)";

        public DataTable getSubBrokerTracker(modSubBrokerTrackerCriteria vCriteria)
        {
            // FILTER counts each direction within a client's group, and MAX lets the joined name
            // appear in the grouped result.
            return GetDataTable("SubBrokerTracker", @"SELECT T.CCLIENTBOID, MAX(C.CCLIENTNAME) AS CCLIENTNAME,
                CAST(COUNT(*) FILTER (WHERE T.CDRCR = 'D') AS INTEGER) AS DR, CAST(COUNT(*) FILTER (WHERE T.CDRCR = 'C') AS INTEGER) AS CR
                FROM ClientTransaction T LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = T.NFIRMNUMBER AND C.CCLIENTBOID = T.CCLIENTBOID
                WHERE" + Transfers + " GROUP BY T.CCLIENTBOID ORDER BY T.CCLIENTBOID",
                CurModUser.FirmNumber, vCriteria.DFROMDATE.Date, vCriteria.DTODATE.Date);
        }

        /// <summary>
        /// One row per counter BO and direction, so that a row is debit-only or credit-only.
        /// </summary>
        public DataTable getSubBrokerTrackerZoom(string ClientID, modSubBrokerTrackerCriteria vCriteria)
        {
            // A null counter code is grouped as an empty string, which is why the inner zoom
            // compares through COALESCE. DESC on CDRCR puts the debit row of each counter code
            // before its credit row.
            return GetDataTable("SubBrokerZoom", @"SELECT COALESCE(T.CCOUNTERCODE, '') AS CCOUNTERCODE,
                CAST(COUNT(*) FILTER (WHERE T.CDRCR = 'C' AND T.NTRANSACTIONTYPE = 5) AS INTEGER) AS NCROFFMARKET,
                CAST(COUNT(*) FILTER (WHERE T.CDRCR = 'C' AND T.NTRANSACTIONTYPE = 6) AS INTEGER) AS NCRINTERDEP,
                CAST(COUNT(*) FILTER (WHERE T.CDRCR = 'D' AND T.NTRANSACTIONTYPE = 5) AS INTEGER) AS NDROFFMARKET,
                CAST(COUNT(*) FILTER (WHERE T.CDRCR = 'D' AND T.NTRANSACTIONTYPE = 6) AS INTEGER) AS NDRINTERDEP
                FROM ClientTransaction T WHERE" + Transfers + @" AND T.CCLIENTBOID = @p3 AND T.CDRCR IN ('D', 'C')
                GROUP BY COALESCE(T.CCOUNTERCODE, ''), T.CDRCR ORDER BY 1, T.CDRCR DESC",
                CurModUser.FirmNumber, vCriteria.DFROMDATE.Date, vCriteria.DTODATE.Date, ClientID ?? string.Empty);
        }

        /// <summary>
        /// The transfers of the client with the counter BO in one direction ("D"/"Dr" or "C"/"Cr").
        /// </summary>
        public DataTable getSubBrokerTrackerInnerZoom(string ClientID, DateTime FromDate, DateTime ToDate, string CounterID, string DrCr)
        {
            // DrCr is cut to its first letter in upper case, so "Dr", "dr" and "D" all select 'D';
            // a blank value is sent as an empty string.
            return GetDataTable("SubBrokerInnerZoom", @"SELECT T.DTRANSACTIONDATE, T.CISINCODE, I.CCOMPANYNAME, T.CINSTRUCTION, T.NQUANTITY
                FROM ClientTransaction T LEFT JOIN ISINMaster I ON I.CISINCODE = T.CISINCODE
                WHERE" + Transfers + @" AND T.CCLIENTBOID = @p3 AND COALESCE(T.CCOUNTERCODE, '') = @p4 AND T.CDRCR = @p5
                ORDER BY T.DTRANSACTIONDATE, T.NNSDLDPMTRANSACTIONNO",
                CurModUser.FirmNumber, FromDate.Date, ToDate.Date, ClientID ?? string.Empty, CounterID ?? string.Empty,
                string.IsNullOrWhiteSpace(DrCr) ? string.Empty : DrCr.Trim().Substring(0, 1).ToUpper());
        }
    }
}
