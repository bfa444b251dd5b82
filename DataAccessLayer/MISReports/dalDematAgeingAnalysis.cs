/*
 * Builds the demat ageing report. The demat request query and filter from dalDematAccept, limited
 * by entry date, are wrapped as a subquery by AgeingSql. AgeingSql then turns the request numbers
 * into numbers and orders the rows by setup date, client and request number.
 */
using System.Collections.Generic;
using System.Data;
using DataAccessLayer.MainReports.Letters;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalDematAgeingAnalysis : dalBase
    {
        public dalDematAgeingAnalysis(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The request columns with the DRN and DRF as numbers (blank when not numeric).
        /// </summary>
        internal const string AgeingSql = @"SELECT CASE WHEN Q.NDRNNO ~ '^[0-9]{{1,18}}$' THEN CAST(Q.NDRNNO AS BIGINT) END AS NDRNNO,
                CASE WHEN Q.NDRFNO ~ '^[0-9]{{1,18}}$' THEN CAST(Q.NDRFNO AS BIGINT) END AS NDRFNO, Q.CBOID, Q.CCLIENTNAME, Q.CISINCODE, Q.CISINNAME,
                Q.CRTACODE, Q.CRTANAME, Q.CCLIENTADDRESS1, Q.CCLIENTADDRESS2, Q.CCLIENTADDRESS3, Q.CCLIENTADDRESS4, Q.CCLIENTPINCODE, Q.CBRANCHNAME, Q.CREFNO,
                Q.DSETUPDATE, Q.DCLOSEDATE, Q.NREQUESTEDQUANTITY, Q.NACCEPTEDQUANTITY, Q.NREJECTEDQUANTITY, Q.CREJECTIONREASON, Q.CSTATUS
            FROM ({0}) Q ORDER BY Q.DSETUPDATE, Q.CBOID, Q.NDRFNO";

        /// <summary>
        /// The demat requests entered in the period, oldest first.
        /// </summary>
        public DataTable getDematAgeingDetails(modDematAgeingAnalysisParam vmodDemat)
        {
            // The list starts with the firm number and is passed to Filter along with the
            // entry-date column. It is turned into the parameter array only after that, so
            // whatever Filter puts in it reaches the query.
            List<object> values = new List<object> { CurModUser.FirmNumber };
            string sql = dalDematAccept.DematColumns + dalDematAccept.Filter(vmodDemat, "D.DENTRYDATE", values);
            // string.Format drops the built query into {0} and turns the doubled braces of the
            // patterns into single ones. A value of 1 to 18 digits is then cast to BIGINT, and
            // anything else becomes NULL.
            return GetDataTable("DematAgeing", string.Format(AgeingSql, sql), values.ToArray());
        }
    }
}
