/*
 * Reads the ISIN-wise holding report from the shared HoldingOn subquery: first the list of ISINs
 * held on a date, then each client's holding in them. In both queries the FromClientCode and
 * ToClientCode fields carry ISIN bounds, which are upper-cased, and a blank bound is open.
 */
using System.Data;
using DataAccessLayer.MainReports.HoldingStatment;
using Model.MainReports.IsinWiseDetails;
using Model.User;

namespace DataAccessLayer.MainReports.IsinWiseDetails
{
    public class dalIsinWiseHolding : dalBase
    {
        public dalIsinWiseHolding(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The ISINs FromClientCode to ToClientCode (the ISIN range; blank: open) held on HoldingDate.
        /// </summary>
        public DataTable getIsinDetails(IsinWiseParam vIsinWiseParam)
        {
            // Grouping lists each ISIN once. Only ISINs with a non-zero holding on the date
            // appear, because HoldingOn drops zero balances.
            return GetDataTable("IsinDetails", @"SELECT H.CISINCODE, MAX(I.CCOMPANYNAME) AS ISIN
                FROM " + dalHoldingStatment.HoldingOn("@p0", "@p1") + @" H
                LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
                WHERE (@p2 = '' OR H.CISINCODE >= @p2) AND (@p3 = '' OR H.CISINCODE <= @p3)
                GROUP BY H.CISINCODE ORDER BY H.CISINCODE",
                CurModUser.FirmNumber, vIsinWiseParam.HoldingDate, (vIsinWiseParam.FromClientCode ?? string.Empty).Trim().ToUpper(),
                (vIsinWiseParam.ToClientCode ?? string.Empty).Trim().ToUpper());
        }

        /// <summary>
        /// The holders on HoldingDate of the ISINs FromClientCode to ToClientCode, in BOID order.
        /// </summary>
        public DataTable getIsinWiseHolding(IsinWiseParam vIsinWiseParam)
        {
            // Gives one row per client, ISIN and balance type. The inner join drops holdings whose
            // BOID has no ClientMaster row for the firm.
            return GetDataTable("IsinWiseHolding", @"SELECT H.CCLIENTBOID, H.NBENACCOUNTTYPE, C.CCLIENTNAME, H.HOLDINGDES, H.NFREEBALANCE, H.CLOSINGRATE, H.HOLDINGVALUE,
                    H.CISINCODE, I.CCOMPANYNAME AS ISINNAME, C.CLDCLIENTCODE, C.CCLIENTMOBILENO, C.CBRANCHCODE, C.CFAMILYCODE, C.CEMAILADDRESS
                FROM " + dalHoldingStatment.HoldingOn("@p0", "@p1") + @" H
                JOIN ClientMaster C ON C.NFIRMNUMBER = H.NFIRMNUMBER AND C.CCLIENTBOID = H.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
                WHERE (@p2 = '' OR H.CISINCODE >= @p2) AND (@p3 = '' OR H.CISINCODE <= @p3)
                ORDER BY H.CCLIENTBOID, H.CISINCODE, H.NBENACCOUNTTYPE",
                CurModUser.FirmNumber, vIsinWiseParam.HoldingDate, (vIsinWiseParam.FromClientCode ?? string.Empty).Trim().ToUpper(),
                (vIsinWiseParam.ToClientCode ?? string.Empty).Trim().ToUpper());
        }
    }
}
