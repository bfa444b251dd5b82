/*
 * Lists pledge orders for the period, optionally for one pledgor. It uses dalPledgeInfo.Orders as
 * the base query and extends its WHERE with the date and pledgor conditions. It then adds names
 * from the client, ISIN and participant masters and derives a status from the quantities.
 */
using System;
using System.Data;
using DataAccessLayer.MainReports.ClientWiseDetails;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalPledgeReport : dalBase
    {
        public dalPledgeReport(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Pledge orders made from FromDate to ToDate (of one pledgor when given), with the
        /// quantity pledged, closed and invoked up to ToDate and the quantity still pledged;
        /// TRANDATE is the pledge date as dd/MM/yyyy text.
        /// </summary>
        public DataTable getPledgeReport(modpledgeReport vParam)
        {
            // The appended AND requires Orders to end inside a WHERE clause on alias X. Status is
            // decided in order: nothing left with some invoked gives Invoked, and nothing left
            // otherwise gives Closed. Anything closed or invoked gives Partly Closed, and
            // otherwise the stored status is shown, or Pledged when it is blank. For example, 100
            // pledged, 30 closed, 0 invoked and 70 current gives Partly Closed. An empty pledgor
            // lists all pledgors.
            return GetDataTable("PledgeReport", @"SELECT TO_CHAR(O.DDATEOFPLEDGE, 'DD/MM/YYYY') AS TRANDATE, O.CPLEDGORDPID AS PLEDGORDPID, O.CPLEDGORBOID AS PLEDGORID,
                    COALESCE(P.CBPNAME, '') AS PLEDGORNAME, O.CINSTRUCTIONREFERENCENO AS ORDERNO, O.CISINCODE AS ISINCODE, COALESCE(I.CCOMPANYNAME, '') AS ISINNAME,
                    O.CPLEDGEEDPID AS PLEDGEEDP, O.CPLEDGEECLIENTID AS PLEDGEEID, COALESCE(E.CCLIENTNAME, '') AS PLEDGEENAME,
                    O.NQUANTITY AS QTY, O.CLOSEDQTY, O.INVQTY AS INVOKEDQTY, O.CURRQTY,
                    CASE WHEN O.CURRQTY <= 0 AND O.INVQTY > 0 THEN 'Invoked' WHEN O.CURRQTY <= 0 THEN 'Closed'
                        WHEN O.CLOSEDQTY + O.INVQTY > 0 THEN 'Partly Closed' ELSE COALESCE(NULLIF(O.CSTATUS, ''), 'Pledged') END AS STATUS,
                    O.DEXECUTIONDATE AS Dexecutiondate, COALESCE(O.DLASTCLOSURE, O.DCLOSUREDATE) AS Dclosuredate,
                    COALESCE(Q.CBPNAME, '') AS PLEDGEEDPNAME, COALESCE(C.CCLIENTNAME, '') AS PLEDGORCLIENTNAME
                FROM (" + dalPledgeInfo.Orders + @" AND X.DDATEOFPLEDGE BETWEEN @p1 AND @p2 AND (@p3 = '' OR X.CPLEDGORBOID = @p3)) O
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = O.NFIRMNUMBER AND C.CCLIENTBOID = O.CPLEDGORBOID
                LEFT JOIN ClientMaster E ON E.NFIRMNUMBER = O.NFIRMNUMBER AND E.CCLIENTBOID = O.CPLEDGEECLIENTID
                LEFT JOIN ISINMaster I ON I.CISINCODE = O.CISINCODE
                LEFT JOIN BPMaster P ON P.CBPID = O.CPLEDGORDPID
                LEFT JOIN BPMaster Q ON Q.CBPID = O.CPLEDGEEDPID
                ORDER BY O.DDATEOFPLEDGE, O.CINSTRUCTIONREFERENCENO, O.NTRANSACTION",
                CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date, (vParam.CPLEDGORBOID ?? string.Empty).Trim());
        }
    }
}
