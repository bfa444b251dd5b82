/*
 * Builds a per-client charges report over the current firm's bills dated in a period, optionally
 * limited to one branch. Bill amounts and taxes are summed straight from BillMaster. BillDetail
 * charge lines are first rolled up per bill in a subquery, each line classed by its fee
 * description. The rolled-up lines are then joined back so that each bill contributes once. The
 * fee-description source is the FeesDescription text shared with dalTransactionBreakup.
 */
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalClientChargesBifurcation : dalBase
    {
        public dalClientChargesBifurcation(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Bills of the period per client: bill amount and taxes from the bills, their charge lines
        /// split by the fee description (AMC, stamp, SPEED-e, courier, the rest as DP charges),
        /// NSDL charges and the number of lines charged.
        /// </summary>
        public DataTable getClientChargesBifurcation(ClientChargesBifurcationParam vParam)
        {
            // Classification takes the first matching pattern, ignoring case, so a description
            // containing both AMC and STAMP counts as AMC. A fee code with no description row
            // gives null from the lateral lookup, and the CROSS JOIN turns that into 'D', so the
            // line lands in DP charges. Rolling L up per bill keeps bill amounts from being
            // multiplied by their line count, and bills without lines get zeros through COALESCE.
            // The branch test uses the client's branch, so when a branch is given, bills whose
            // client has no ClientMaster row drop out.
            return GetDataTable("ClientChargesBifurcation", @"SELECT B.CCLIENTBOID, C.CCLIENTNAME AS CLIENTNAME, BR.CBRANCHNAME AS BRANCHNAME,
                SUM(B.NBILLAMOUNT) AS BILLAMT, COALESCE(SUM(L.DPCHARGES), 0) AS DPCHARGES, COALESCE(SUM(L.NSDLCHARGES), 0) AS NSDLCHARGES,
                COALESCE(SUM(L.NAMCCHG), 0) AS NAMCCHG, COALESCE(SUM(L.STAMPCHARGES), 0) AS STAMPCHARGES, COALESCE(SUM(L.SPEEDECHARGES), 0) AS SPEEDECHARGES,
                COALESCE(SUM(L.COURIERCHG), 0) AS COURIERCHG, SUM(B.SERVICETAX) AS SERVICETAX, SUM(B.EDUCATIONSERVICETAX) AS EDUCATIONSERVICETAX,
                SUM(B.PRISERVICETAX) AS PRISERVICETAX, COALESCE(SUM(L.TOTALTRAN), 0) AS TOTALTRAN, SUM(B.SWACHABHARATCESS) AS SWACHABHARATCESS,
                SUM(B.KRISHIKALYANCESS) AS KRISHIKALYANCESS, SUM(B.NCGSTVALUE) AS NCGSTVALUE, SUM(B.NSGSTVALUE) AS NSGSTVALUE,
                SUM(B.NUGSTVALUE) AS NUGSTVALUE, SUM(B.NIGSTVALUE) AS NIGSTVALUE
                FROM BillMaster B
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = B.NFIRMNUMBER AND C.CCLIENTBOID = B.CCLIENTBOID
                LEFT JOIN BranchMaster BR ON BR.CBRANCHCODE = C.CBRANCHCODE
                LEFT JOIN (SELECT D.NFIRMNUMBER, D.NBILLNUMBER, COUNT(*) AS TOTALTRAN, SUM(D.NSDLCHARGE) AS NSDLCHARGES,
                        SUM(CASE WHEN H.KIND = 'D' THEN D.NCHARGES ELSE 0 END) AS DPCHARGES, SUM(CASE WHEN H.KIND = 'A' THEN D.NCHARGES ELSE 0 END) AS NAMCCHG,
                        SUM(CASE WHEN H.KIND = 'S' THEN D.NCHARGES ELSE 0 END) AS STAMPCHARGES, SUM(CASE WHEN H.KIND = 'E' THEN D.NCHARGES ELSE 0 END) AS SPEEDECHARGES,
                        SUM(CASE WHEN H.KIND = 'C' THEN D.NCHARGES ELSE 0 END) AS COURIERCHG
                    FROM BillDetail D
                    LEFT JOIN LATERAL (SELECT CASE WHEN F.CFEESDESCRIPTION ILIKE '%AMC%' OR F.CFEESDESCRIPTION ILIKE '%MAINTENANCE%' THEN 'A'
                        WHEN F.CFEESDESCRIPTION ILIKE '%STAMP%' THEN 'S' WHEN F.CFEESDESCRIPTION ILIKE '%SPEED%' THEN 'E'
                        WHEN F.CFEESDESCRIPTION ILIKE '%COURIER%' THEN 'C' ELSE 'D' END AS KIND
                        FROM " + dalTransactionBreakup.FeesDescription + @" F WHERE F.NFEESCODE = D.NFEESCODE) H0 ON TRUE
                    CROSS JOIN LATERAL (SELECT COALESCE(H0.KIND, 'D') AS KIND) H
                    GROUP BY D.NFIRMNUMBER, D.NBILLNUMBER) L ON L.NFIRMNUMBER = B.NFIRMNUMBER AND L.NBILLNUMBER = B.NBILLNUMBER
                WHERE B.NFIRMNUMBER = @p0 AND B.DBILLDATE BETWEEN @p1 AND @p2 AND (@p3 = '' OR C.CBRANCHCODE = @p3)
                GROUP BY B.CCLIENTBOID, C.CCLIENTNAME, BR.CBRANCHNAME ORDER BY B.CCLIENTBOID",
                CurModUser.FirmNumber, vParam.DFROMDATE.Date, vParam.DTODATE.Date, vParam.CBRANCHCODE ?? string.Empty);
        }
    }
}
