using System.Data;
using Model.Files;
using Model.User;

namespace DataAccessLayer.Files
{
    /// <summary>
    /// Reconciles each client's ISIN quantity from its transactions (credits less debits up to the
    /// date) against its holding (all balance types, on the last holding date up to the date).
    /// </summary>
    public class dalTranscationHoldingComparison : dalBase
    {
        public dalTranscationHoldingComparison(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The client ISINs whose quantities differ, as text; the run is recorded.
        /// </summary>
        public DataTable getReconcileData(modTranscationHoldingComparison vmodTranscationHoldingComparison)
        {
            return InTransaction((connection, transaction) =>
            {
                ExecuteNonQuery(connection, transaction, "INSERT INTO TransactionHoldingReco (NFIRMNUMBER, DASONDATE, CUSERNAME) VALUES (@p0, @p1, @p2)",
                    CurModUser.FirmNumber, vmodTranscationHoldingComparison.DASONDATE.Date, CurModUser.LoginName);
                return GetDataTable(connection, transaction, "TransactionHoldingReco", @"SELECT Q.BOID, COALESCE(C.CCLIENTNAME, '') AS CLIENTNAME, Q.ISINCODE,
                        COALESCE(I.CCOMPANYNAME, '') AS ISINNAME, CAST(Q.TRANQTY AS TEXT) AS TRANQTY, CAST(Q.HLDQTY AS TEXT) AS HLDQTY, CAST(Q.TRANQTY - Q.HLDQTY AS TEXT) AS DIFF
                    FROM (SELECT COALESCE(T.CCLIENTBOID, H.CCLIENTBOID) AS BOID, COALESCE(T.CISINCODE, H.CISINCODE) AS ISINCODE,
                            COALESCE(T.QTY, 0) AS TRANQTY, COALESCE(H.QTY, 0) AS HLDQTY
                        FROM (SELECT CCLIENTBOID, CISINCODE, SUM(CRNQUANTITY - DRNQUANTITY) AS QTY FROM ClientTransaction
                                WHERE NFIRMNUMBER = @p0 AND DTRANSACTIONDATE <= @p1 GROUP BY CCLIENTBOID, CISINCODE) T
                        FULL JOIN (SELECT CCLIENTBOID, CISINCODE, SUM(NFREEBALANCE) AS QTY FROM Holding
                                WHERE NFIRMNUMBER = @p0 AND DHOLDINGDATE = (SELECT MAX(DHOLDINGDATE) FROM Holding WHERE NFIRMNUMBER = @p0 AND DHOLDINGDATE <= @p1)
                                GROUP BY CCLIENTBOID, CISINCODE) H ON H.CCLIENTBOID = T.CCLIENTBOID AND H.CISINCODE = T.CISINCODE) Q
                    LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = Q.BOID
                    LEFT JOIN ISINMaster I ON I.CISINCODE = Q.ISINCODE
                    WHERE Q.TRANQTY <> Q.HLDQTY ORDER BY Q.BOID, Q.ISINCODE", CurModUser.FirmNumber, vmodTranscationHoldingComparison.DASONDATE.Date);
            });
        }

        /// <summary>
        /// The as-on date of the last run; no row when there has been none.
        /// </summary>
        public DataTable getLastRecoDate()
        {
            return GetDataTable("TransactionHoldingReco", "SELECT DASONDATE AS LASTDATE FROM TransactionHoldingReco WHERE NFIRMNUMBER = @p0 ORDER BY TRUNDATETIME DESC LIMIT 1",
                CurModUser.FirmNumber);
        }
    }
}
