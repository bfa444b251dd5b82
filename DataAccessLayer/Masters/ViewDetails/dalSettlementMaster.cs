/*
 * Reads settlement periods from SettlementMaster. One query lists every period, ordered by CCCID,
 * market code and settlement number. The other returns the full row of one period, including its
 * pay-in and pay-out dates and its market type description.
 */
using System.Data;
using Model.Masters.ViewDetails;
using Model.User;

namespace DataAccessLayer.Masters.ViewDetails
{
    public class dalSettlementMaster : dalBase
    {
        public dalSettlementMaster(modUsers oUser) : base(oUser) { }

        public DataTable getSettlement()
        {
            return GetDataTable("SettlementMaster", @"SELECT CCCID, CMARKETCODE, CSETTLEMENTNO, DSTARTTRADEDATE, DENDTRADEDATE, DDEADLINEDATE, DDEADLINETIME
                FROM SettlementMaster ORDER BY CCCID, CMARKETCODE, CSETTLEMENTNO");
        }

        public DataTable getSettlementDetail(modSettlementMaster vSettlement)
        {
            // The LEFT JOIN keeps the settlement row when no market type matches its CCCID and
            // market code, and CMARKETTYPEDESC is then null. A null key is sent as an empty
            // string.
            return GetDataTable("SettlementMaster", @"SELECT S.CCCID, S.CMARKETCODE, S.CSETTLEMENTNO, S.DSTARTTRADEDATE, S.DENDTRADEDATE, S.DDEADLINEDATE,
                S.DDEADLINETIME, S.DPAYINDATE, S.DPAYOUTDATE, M.CMARKETTYPEDESC
                FROM SettlementMaster S LEFT JOIN MarketTypeMaster M ON M.CCCID = S.CCCID AND M.CMARKETCODE = S.CMARKETCODE
                WHERE S.CCCID = @p0 AND S.CMARKETCODE = @p1 AND S.CSETTLEMENTNO = @p2",
                vSettlement.CCCID ?? string.Empty, vSettlement.CMARKETCODE ?? string.Empty, vSettlement.CSETTLEMENTNO ?? string.Empty);
        }
    }
}
