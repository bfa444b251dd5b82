/*
 * Reads pool holdings for the settlement-wise holding report from the shared HoldingOn subquery,
 * with the client's address and the market's description on each row.
 */
using System.Data;
using Model.MainReports.HoldingStatment;
using Model.User;

namespace DataAccessLayer.MainReports.HoldingStatment
{
    public class dalSettlementwiseHolding : dalBase
    {
        public dalSettlementwiseHolding(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Pool holdings (rows with a settlement) as on HoldingDate of the clients FromClientCode to
        /// ToClientCode and of the settlement CSETTLEMENTNO (blank: all), with the market's text.
        /// </summary>
        public DataTable getSettlementwiseHolding(modSettlementwiseholdingParam modParam)
        {
            // COALESCE drops rows whose settlement number is null or empty. The client bounds are
            // lexical, and a blank bound is open. The lateral join takes a single market
            // description per market code, the one with the lowest CCCID, so several CCCID rows
            // cannot duplicate a holding. An unknown market leaves the description null.
            return GetDataTable("SettlementwiseHolding", @"SELECT H.NBENACCOUNTTYPE, H.HOLDINGDES, H.NFREEBALANCE, H.CLOSINGRATE, H.HOLDINGVALUE, H.CISINCODE,
                    I.CCOMPANYNAME AS ISINNAME, H.CCLIENTBOID, H.CMARKETCODE, M.CMARKETTYPEDESC, H.CSETTLEMENTNO, C.CCLIENTNAME, C.CCLIENTADDRESS1,
                    C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4, C.CCLIENTPINCODE, C.CBRANCHCODE, C.CFAMILYCODE
                FROM " + dalHoldingStatment.HoldingOn("@p0", "@p1") + @" H
                JOIN ClientMaster C ON C.NFIRMNUMBER = H.NFIRMNUMBER AND C.CCLIENTBOID = H.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
                LEFT JOIN LATERAL (SELECT CMARKETTYPEDESC FROM MarketTypeMaster WHERE CMARKETCODE = H.CMARKETCODE ORDER BY CCCID LIMIT 1) M ON TRUE
                WHERE COALESCE(H.CSETTLEMENTNO, '') <> '' AND (@p2 = '' OR H.CCLIENTBOID >= @p2) AND (@p3 = '' OR H.CCLIENTBOID <= @p3)
                    AND (@p4 = '' OR H.CSETTLEMENTNO = @p4)
                ORDER BY H.CCLIENTBOID, H.CMARKETCODE, H.CSETTLEMENTNO, H.CISINCODE",
                CurModUser.FirmNumber, modParam.HoldingDate, (modParam.FromClientCode ?? string.Empty).Trim(), (modParam.ToClientCode ?? string.Empty).Trim(),
                (modParam.CSETTLEMENTNO ?? string.Empty).Trim());
        }
    }
}
