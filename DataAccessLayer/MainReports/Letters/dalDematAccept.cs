using System;
using System.Collections.Generic;
using System.Data;
using Model.MainReports;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    /// <summary>
    /// Demat acceptance letter. The demat and remat letters and registers share the request
    /// columns here: D is the request, C the client.
    /// </summary>
    public class dalDematAccept : dalBase
    {
        public dalDematAccept(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The columns of a demat (or remat) request letter; {0} is the request alias, {1} its
        /// request number, {2} its form number, {3} its table and {4} its reference expressions.
        /// </summary>
        internal const string RequestColumns = @"SELECT {1} AS NDRNNO, {2} AS NDRFNO, {0}.CCLIENTBOID AS CBOID, C.CCLIENTNAME, {0}.CISINCODE, I.CCOMPANYNAME AS CISINNAME,
                I.CRTACODE, T.CRTANAME, COALESCE({4}, '') AS CREFNO, COALESCE({0}.DSETUPDATE, {0}.DENTRYDATE) AS DSETUPDATE, {0}.DCLOSEDATE,
                {0}.NTOTALQUANTITY AS NREQUESTEDQUANTITY, COALESCE({0}.NACCEPTEDQUANTITY, CASE WHEN {0}.CSTATUSFLAG = 'V' THEN {0}.NTOTALQUANTITY END) AS NACCEPTEDQUANTITY,
                {0}.NREJECTEDQUANTITY, {0}.CREJECTIONREASON, {0}.CREMARKS,
                CASE WHEN {0}.CSTATUSFLAG = 'R' THEN 'Rejected' WHEN COALESCE({0}.NREJECTEDQUANTITY, 0) > 0 THEN 'Partially Rejected'
                    WHEN {0}.CSTATUSFLAG = 'V' AND {0}.DCLOSEDATE IS NOT NULL THEN 'Accepted' WHEN {0}.CSTATUSFLAG = 'V' THEN 'Verified' ELSE 'Pending' END AS CSTATUS,
                B.CBRANCHNAME, C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4, C.CCLIENTPINCODE, C.CCLIENTMOBILENO AS cclientmobileno,
                C.CEMAILADDRESS, C.CITPANNUMBER, C.CLIENTDOB AS DDATEOFBIRTH,
                ROUND({0}.NTOTALQUANTITY * COALESCE((SELECT CLOSINGRATE FROM ClosingRateMaster K WHERE K.CISINCODE = {0}.CISINCODE
                    ORDER BY K.DTRANSACTIONDATE DESC LIMIT 1), 0), 2) AS NQUANTITYVALUATION
            FROM {3} {0}
            LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = {0}.NFIRMNUMBER AND C.CCLIENTBOID = {0}.CCLIENTBOID
            LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
            LEFT JOIN ISINMaster I ON I.CISINCODE = {0}.CISINCODE
            LEFT JOIN RTAMaster T ON T.CRTACODE = I.CRTACODE
            WHERE {0}.NFIRMNUMBER = @p0";

        internal static string DematColumns
        {
            get { return string.Format(RequestColumns, "D", "D.CDRNNUMBER", "D.CDRFNUMBER", "DematRequest", "D.CREFNO"); }
        }

        internal static string RematColumns
        {
            get { return string.Format(RequestColumns, "D", "CAST(D.NRRNNUMBER AS TEXT)", "D.CRRFNUMBER", "RematRequest", "D.CINTERNALDOCUMENTID"); }
        }

        /// <summary>
        /// The period on the date column (a bound left out when not given) and the client and
        /// branch range of the request; values go in after @p0.
        /// </summary>
        internal static string Filter(ReportBase vParam, string vDateColumn, List<object> values)
        {
            string filter = string.Empty;
            if (vParam.FromDate != default(DateTime))
            {
                filter += string.Format(" AND {0} >= @p{1}", vDateColumn, values.Count);
                values.Add(vParam.FromDate.Date);
            }
            if (vParam.ToDate != default(DateTime))
            {
                filter += string.Format(" AND {0} <= @p{1}", vDateColumn, values.Count);
                values.Add(vParam.ToDate.Date);
            }
            return filter + dalHolding.ClientFilter(vParam, values);
        }

        /// <summary>
        /// Verified requests entered in the period, by client; "Demat_Accepted" keeps those the
        /// registrar has closed with an accepted quantity.
        /// </summary>
        public DataTable getDematAccept(DematCombineParam vDematCombineParam)
        {
            List<object> values = new List<object> { CurModUser.FirmNumber };
            string sql = DematColumns + " AND D.CSTATUSFLAG = 'V'" + Filter(vDematCombineParam, "D.DENTRYDATE", values);
            if (vDematCombineParam.cRequestType == "Demat_Accepted")
                sql += " AND D.DCLOSEDATE IS NOT NULL AND COALESCE(D.NACCEPTEDQUANTITY, 0) > 0";
            return GetDataTable("tblDematAccept", sql + " ORDER BY D.CCLIENTBOID, D.DENTRYDATE, D.CDRFNUMBER", values.ToArray());
        }
    }
}
