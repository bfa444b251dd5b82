using System.Data;
using Model.MainReports.HoldingStatment;
using Model.Settings;
using Model.User;

namespace DataAccessLayer.MainReports.HoldingStatment
{
    public class dalHoldingStatment : dalBase
    {
        public dalHoldingStatment(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The holding rows of the company (parameter firm) on its last holding date up to the
        /// date (parameter date), each with its holding type (NHOLDINGTYPE, the balance type where
        /// none is stored) and their texts, the last closing rate up to that date and the value
        /// quantity × rate.
        /// </summary>
        internal static string HoldingOn(string firm, string date)
        {
            return string.Format(@"(SELECT H.NFIRMNUMBER, H.CCLIENTBOID, H.CISINCODE, H.NBENACCOUNTTYPE, COALESCE(H.NHOLDINGTYPE, H.NBENACCOUNTTYPE) AS NHOLDINGTYPE,
                    BT.CHOLDINGTYPEDESCRIPTION AS HOLDINGDES, HT.CHOLDINGTYPEDESCRIPTION, H.DHOLDINGDATE, H.NFREEBALANCE, H.CMARKETCODE, H.CSETTLEMENTNO,
                    COALESCE(R.CLOSINGRATE, 0) AS CLOSINGRATE, ROUND(H.NFREEBALANCE * COALESCE(R.CLOSINGRATE, 0), 2) AS HOLDINGVALUE
                FROM Holding H
                LEFT JOIN HoldingTypeMaster BT ON BT.NHOLDINGTYPE = H.NBENACCOUNTTYPE
                LEFT JOIN HoldingTypeMaster HT ON HT.NHOLDINGTYPE = COALESCE(H.NHOLDINGTYPE, H.NBENACCOUNTTYPE)
                LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = H.CISINCODE AND DTRANSACTIONDATE <= {1}
                    ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                WHERE H.NFIRMNUMBER = {0} AND H.NFREEBALANCE <> 0
                    AND H.DHOLDINGDATE = (SELECT MAX(DHOLDINGDATE) FROM Holding WHERE NFIRMNUMBER = {0} AND DHOLDINGDATE <= {1}))", firm, date);
        }

        public DataTable getBranchWiseHolding(HoldingStatementParam vHoldingStatementParam)
        {
            return getHolding("C.CBRANCHCODE", vHoldingStatementParam.BranchCode, vHoldingStatementParam);
        }

        public DataTable getFamilyWiseHolding(HoldingStatementParam vHoldingStatementParam)
        {
            return getHolding("C.CFAMILYCODE", vHoldingStatementParam.FamilyCode, vHoldingStatementParam);
        }

        /// <summary>
        /// ISIN-wise totals, per balance type, of the clients of one branch or family.
        /// </summary>
        private DataTable getHolding(string codeColumn, string code, HoldingStatementParam param)
        {
            return GetDataTable("tblHolding", @"SELECT H.NBENACCOUNTTYPE, MAX(H.HOLDINGDES) AS HOLDINGDES, SUM(H.NFREEBALANCE) AS NFREEBALANCE,
                    MAX(H.CLOSINGRATE) AS CLOSINGRATE, SUM(H.HOLDINGVALUE) AS HOLDINGVALUE, H.CISINCODE, MAX(I.CCOMPANYNAME) AS ISINNAME
                FROM " + HoldingOn("@p0", "@p1") + @" H
                JOIN ClientMaster C ON C.NFIRMNUMBER = H.NFIRMNUMBER AND C.CCLIENTBOID = H.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
                WHERE " + codeColumn + @" = @p2
                GROUP BY H.CISINCODE, H.NBENACCOUNTTYPE ORDER BY H.CISINCODE, H.NBENACCOUNTTYPE",
                CurModUser.FirmNumber, param.HoldingDate, code ?? string.Empty);
        }
    }
}
