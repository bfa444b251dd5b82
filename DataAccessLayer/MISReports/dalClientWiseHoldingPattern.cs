using System;
using System.Data;
using Model.MISReports;
using Model.Settings;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalClientWiseHoldingPattern : dalBase
    {
        public dalClientWiseHoldingPattern(modUsers oUser) : base(oUser) { }

        public DataTable getHoldingType()
        {
            return GetDataTable("HoldingTypeMaster", "SELECT NHOLDINGTYPE, CHOLDINGTYPEDESCRIPTION FROM HoldingTypeMaster ORDER BY NHOLDINGTYPE");
        }

        /// <summary>
        /// Each client's free balance and value (at the closing rate) as on the holding date, and
        /// its percentage of the value of all clients.
        /// </summary>
        public DataTable getClientWiseHoldingPattern(modClientWiseHoldingPattern vParam)
        {
            return getPattern(vParam, "H.CCLIENTBOID", "C.CCLIENTNAME", "CCLIENTBOID", "CCLIENTNAME");
        }

        /// <summary>
        /// The same for each ISIN.
        /// </summary>
        public DataTable getISINWiseHoldingPattern(modClientWiseHoldingPattern vParam)
        {
            return getPattern(vParam, "H.CISINCODE", "I.CCOMPANYNAME", "CISINCODE", "CISINNAME");
        }

        /// <summary>
        /// Holdings of the latest holding date on or before the date asked, of one holding type (the
        /// balance type where none is stored; 0 = every type), grouped on the id column.
        /// </summary>
        private DataTable getPattern(modClientWiseHoldingPattern vParam, string IdCol, string NameCol, string IdAlias, string NameAlias)
        {
            return GetDataTable("ClientWiseHoldingPattern", string.Format(@"SELECT {0} AS {2}, MAX({1}) AS {3}, SUM(H.NFREEBALANCE) AS NFREEBAL,
                SUM(H.NFREEBALANCE * COALESCE(R.CLOSINGRATE, 0)) AS NVAL,
                SUM(H.NFREEBALANCE * COALESCE(R.CLOSINGRATE, 0)) * 100 / NULLIF(SUM(SUM(H.NFREEBALANCE * COALESCE(R.CLOSINGRATE, 0))) OVER (), 0) AS NPER
                FROM Holding H
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = H.NFIRMNUMBER AND C.CCLIENTBOID = H.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
                LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = H.CISINCODE AND DTRANSACTIONDATE <= @p1
                    ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                WHERE H.NFIRMNUMBER = @p0 AND H.NFREEBALANCE <> 0 AND (@p2 = 0 OR COALESCE(H.NHOLDINGTYPE, H.NBENACCOUNTTYPE) = @p2)
                AND H.DHOLDINGDATE = (SELECT MAX(DHOLDINGDATE) FROM Holding WHERE NFIRMNUMBER = @p0 AND DHOLDINGDATE <= @p1)
                GROUP BY {0} ORDER BY NVAL DESC, {0}", IdCol, NameCol, IdAlias, NameAlias),
                CurModUser.FirmNumber, vParam.DHOLDINGDATE.Date, vParam.NHOLDINGTYPE);
        }
    }
}
