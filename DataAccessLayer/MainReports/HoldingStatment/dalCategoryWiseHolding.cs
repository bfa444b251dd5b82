using System.Data;
using Model.MainReports.HoldingStatment;
using Model.User;

namespace DataAccessLayer.MainReports.HoldingStatment
{
    public class dalCategoryWiseHolding : dalBase
    {
        public dalCategoryWiseHolding(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The promoters (CustCode 0), then the customer types; the category text and the pass
        /// flag come under the names "'Promotor'" and "'N'".
        /// </summary>
        public DataTable getCategory()
        {
            return GetDataTable("Category", @"SELECT 0 AS CustCode, 'Promotor' AS ""'Promotor'"", 'N' AS ""'N'""
                UNION ALL
                SELECT NCUSTOMERSTATUSCODE, CCUSTOMERSTATUS, 'N' FROM CustomerStatusMaster
                ORDER BY 1");
        }

        /// <summary>
        /// Holdings as on HoldingDate of the clients of the category: the customer type
        /// CustStatusCode, or with 0 the promoters of each ISIN (PromoterDefinition).
        /// </summary>
        public DataTable getCategoryWiseHolding(modCategoryWiseHoldingparam vmodCategoryWiseHoldingparam)
        {
            return GetDataTable("CategoryWiseHolding", @"SELECT H.CCLIENTBOID, C.CCLIENTNAME, H.CISINCODE, I.CCOMPANYNAME AS CISINNAME, H.NHOLDINGTYPE,
                    H.CHOLDINGTYPEDESCRIPTION, H.NFREEBALANCE AS NQTY, H.CLOSINGRATE AS NCLOSINGRATE, H.HOLDINGVALUE AS NHOLDINGVALUE
                FROM " + dalHoldingStatment.HoldingOn("@p0", "@p1") + @" H
                JOIN ClientMaster C ON C.NFIRMNUMBER = H.NFIRMNUMBER AND C.CCLIENTBOID = H.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
                WHERE CASE WHEN @p2 = 0 THEN EXISTS (SELECT 1 FROM PromoterDefinition P WHERE P.CCLIENTBOID = H.CCLIENTBOID AND P.CISINCODE = H.CISINCODE)
                    ELSE C.NCUSTOMERSTATUSCODE = @p2 END
                ORDER BY H.CISINCODE, H.CCLIENTBOID, H.NHOLDINGTYPE",
                CurModUser.FirmNumber, vmodCategoryWiseHoldingparam.HoldingDate, vmodCategoryWiseHoldingparam.CustStatusCode);
        }
    }
}
