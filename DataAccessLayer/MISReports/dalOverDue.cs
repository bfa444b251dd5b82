/*
 * Finds overdue instructions as on a date. These are instructions that are not rejected, whose
 * execution date is before that date, and for which no client transaction with the same firm,
 * client, ISIN and serial number has been recorded.
 */
using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalOverDue : dalBase
    {
        public dalOverDue(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Instructions not rejected whose execution date is before the date and for which no
        /// depository transaction of the slip has come back (not executed), with their status:
        /// Entered, Verified or Exported (batch given).
        /// </summary>
        public DataTable getOverDue(modOverDueCriteria vCriteria)
        {
            // The CASE order matters: a batch number means Exported even when CSTATUS is 'V'.
            // COALESCE treats a null status as not rejected. MAX makes several matching market
            // types still give one description, and an instruction without a clearing id matches
            // any. The date bound is strict, so instructions due on the as-on date itself are not
            // listed.
            return GetDataTable("ClientInstruction", @"SELECT I.CCLIENTBOID, C.CCLIENTNAME, I.NSERIALNO, I.DDATEOFISSUE, I.DEXECUTIONDATE, I.CISINCODE,
                S.CCOMPANYNAME, I.CMARKETCODE, M.CMARKETTYPEDESC, I.CSETTLEMENTNO, I.NBATCHNO, C.CBRANCHCODE, I.CINSTRUCTIONREFERENCENO,
                I.CMAKER, I.CCHECKER, I.CRECHECKER,
                CASE WHEN I.NBATCHNO IS NOT NULL THEN 'Exported' WHEN I.CSTATUS = 'V' THEN 'Verified' ELSE 'Entered' END AS CTRANSTATUS, I.NQUANTITY
                FROM ClientInstruction I
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = I.NFIRMNUMBER AND C.CCLIENTBOID = I.CCLIENTBOID
                LEFT JOIN ISINMaster S ON S.CISINCODE = I.CISINCODE
                LEFT JOIN LATERAL (SELECT MAX(CMARKETTYPEDESC) AS CMARKETTYPEDESC FROM MarketTypeMaster WHERE CMARKETCODE = I.CMARKETCODE
                    AND (I.CCCID IS NULL OR CCCID = I.CCCID)) M ON TRUE
                WHERE I.NFIRMNUMBER = @p0 AND I.DEXECUTIONDATE < @p1 AND COALESCE(I.CSTATUS, 'A') <> 'R'
                    AND NOT EXISTS (SELECT 1 FROM ClientTransaction T WHERE T.NFIRMNUMBER = I.NFIRMNUMBER AND T.CCLIENTBOID = I.CCLIENTBOID
                        AND T.CISINCODE = I.CISINCODE AND T.NSERIALNO = I.NSERIALNO)
                ORDER BY I.DEXECUTIONDATE, I.NSERIALNO, I.NTRANSACTION, I.NSUBTRANSACTION", CurModUser.FirmNumber, vCriteria.DASONDATE.Date);
        }
    }
}
