/*
 * Lists the pledges of the user's firm. Orders works out, for each pledge creation order, the
 * quantity closed, invoked and still pledged as on the report's end date. getPledgeInformation
 * narrows that to a pledge-date and pledgor range and prices what remains.
 */
using System;
using System.Data;
using Model.MainReports;
using Model.User;

namespace DataAccessLayer.MainReports.ClientWiseDetails
{
    public class dalPledgeInfo : dalBase
    {
        public dalPledgeInfo(modUsers oUser) : base(oUser) { }

        // Pledge orders of PledgeInstruction X (creation rows, 908/909, not rejected) with their
        // closed (910/911) and invoked (916/917) quantities accepted by the pledgee up to @p2:
        // CLOSEDQTY, INVQTY, CURRQTY.
        internal const string Orders = @"SELECT X.*, COALESCE(M.CLOSEDQTY, 0) AS CLOSEDQTY, COALESCE(M.INVQTY, 0) AS INVQTY,
                X.NQUANTITY - COALESCE(M.CLOSEDQTY, 0) - COALESCE(M.INVQTY, 0) AS CURRQTY, M.DLASTCLOSURE
            FROM PledgeInstruction X
            LEFT JOIN LATERAL (SELECT SUM(CASE WHEN Y.NFILETYPE IN (910, 911) THEN Y.NQUANTITY ELSE 0 END) AS CLOSEDQTY,
                    SUM(CASE WHEN Y.NFILETYPE IN (916, 917) THEN Y.NQUANTITY ELSE 0 END) AS INVQTY,
                    MAX(CASE WHEN Y.NFILETYPE IN (910, 911) THEN COALESCE(Y.DCLOSUREDATE, Y.DEXECUTIONDATE, Y.DTRANSACTIONDATE) END) AS DLASTCLOSURE
                FROM PledgeInstruction Y
                WHERE Y.NFIRMNUMBER = X.NFIRMNUMBER AND Y.CINSTRUCTIONREFERENCENO = X.CINSTRUCTIONREFERENCENO AND Y.NFILETYPE IN (910, 911, 916, 917)
                AND Y.CACCEPTED_REJECTED = 'A' AND COALESCE(Y.CSTATUS, 'A') <> 'R' AND COALESCE(Y.DEXECUTIONDATE, Y.DTRANSACTIONDATE, Y.DDATEOFPLEDGE) <= @p2) M ON TRUE
            WHERE X.NFIRMNUMBER = @p0 AND X.NFILETYPE IN (908, 909) AND COALESCE(X.CACCEPTED_REJECTED, 'A') <> 'R' AND COALESCE(X.CSTATUS, 'A') <> 'R'";

        /// <summary>
        /// Pledges made from FromDate to ToDate by the pledgors in the range, with the value of
        /// the quantity still pledged at the closing rate as on ToDate (TOTALVALUE).
        /// </summary>
        public DataTable getPledgeInformation(modPledgeInfoCriteria vCriteria)
        {
            // The appended conditions extend the WHERE that ends Orders, so that clause must stay
            // last there. @p2, the end date, does three jobs: it bounds the pledge dates, it
            // limits the closures and invocations that Orders counts, and it picks the closing
            // rate. A missing rate gives 0. An empty pledgor bound leaves that side of the range
            // open. Example: 1000 pledged, with 300 closed and 200 invoked by @p2, leaves CURRQTY
            // at 500; at a rate of 45.50, TOTALVALUE is 22750, rounded and then cast to integer.
            return GetDataTable("PledgeInformation", @"SELECT O.DDATEOFPLEDGE, O.CPLEDGORBOID, C.CCLIENTNAME, O.CISINCODE, I.CCOMPANYNAME,
                    ROUND(O.CURRQTY * COALESCE(R.CLOSINGRATE, 0))::integer AS TOTALVALUE, O.CPLEDGEECLIENTID, O.DPLEDGERELEASEDATE, O.CAGREEMENTNO
                FROM (" + Orders + @" AND X.DDATEOFPLEDGE BETWEEN @p1 AND @p2
                    AND (@p3 = '' OR X.CPLEDGORBOID >= @p3) AND (@p4 = '' OR X.CPLEDGORBOID <= @p4)) O
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = O.NFIRMNUMBER AND C.CCLIENTBOID = O.CPLEDGORBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = O.CISINCODE
                LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = O.CISINCODE AND DTRANSACTIONDATE <= @p2
                    ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                ORDER BY O.DDATEOFPLEDGE, O.CPLEDGORBOID, O.CISINCODE",
                CurModUser.FirmNumber, vCriteria.FromDate.Date, vCriteria.ToDate.Date,
                (vCriteria.FromClientCode ?? string.Empty).Trim(), (vCriteria.ToClientCode ?? string.Empty).Trim());
        }
    }
}
