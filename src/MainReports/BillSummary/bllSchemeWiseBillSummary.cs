/*
 * Builds the scheme-wise bill summary report for the user given to the constructor. The data layer
 * returns a DataTable, each row is mapped by column name into a modSchemeWiseBillSummary, and the
 * list is serialized into a modZipClass. For branch logins, the list's row count is also written
 * to the branch hit log before the result is returned.
 */
using System;
using System.Collections.Generic;
using DataAccessLayer.MainReports.BillSummary;
using Model.MainReports;
using Model.MainReports.BillSummary;
using System.Linq;
using System.Data;
using Serialization;
using Model.User;
using System.Reflection;
using Model.Settings;
using System.Text;

namespace BusinessLogicLayer.MainReports.BillSummary
{
    public class bllSchemeWiseBillSummary
    {
        public Model.User.modUsers CurrUser { get; set; }
        public bllSchemeWiseBillSummary(Model.User.modUsers _CurrUser)
        {
            CurrUser = _CurrUser;
        }

        /// <summary>
        /// The parameter object goes to dalSchemeWiseBillSummary unchanged. No filtering, grouping
        /// or sorting happens here, so the rows keep the order the data layer returns them in.
        /// </summary>
        public Model.Settings.modZipClass getSchemeBillSummary(SchemeWiseBillSummaryParam _SchemeWiseBillSummaryParam)
        {
            List<Model.MainReports.BillSummary.modSchemeWiseBillSummary> lstSchemewiseBillSummaryDetails = null;
            DataAccessLayer.MainReports.BillSummary.dalSchemeWiseBillSummary dalSchemeWiseBillSummary = new dalSchemeWiseBillSummary(CurrUser);
            DataTable dtSchemewiseBillSummaryDetails = dalSchemeWiseBillSummary.GetSchemeWiseBillSummary(_SchemeWiseBillSummaryParam);

            lstSchemewiseBillSummaryDetails = dtSchemewiseBillSummaryDetails.Rows
                .Cast<DataRow>()
                .Select(dr => new Model.MainReports.BillSummary.modSchemeWiseBillSummary
                {
                    CFEESMAINCODE = dr.GetString("CFEESMAINCODE"),
                    NBILLNUMBER = dr.GetInt64("NBILLNUMBER"),
                    DBILLDATE = dr.GetDateTime("DBILLDATE"),
                    DSTARTTRANSACTIONDATE = dr.GetDateTime("DSTARTTRANSACTIONDATE"),
                    DENDTRANSACTIONDATE = dr.GetDateTime("DENDTRANSACTIONDATE"),
                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                    CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                    NBILLAMOUNT = dr.GetDouble("NBILLAMOUNT"),
                    NNSDLAMOUNT = dr.GetDouble("NNSDLAMOUNT"),
                    NDIFF = dr.GetDouble("NDIFF"),
                    CISBSDA = dr.GetString("CISBSDA")
                })
            .ToList();
            if (CurrUser.IsBranchLogin)
            {
                // The log entry has three lines separated by newlines: the method name, the list's
                // full type name and its count. For twelve rows it reads getSchemeBillSummary,
                // then the generic List type name, then 12.
                string strCSV = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstSchemewiseBillSummaryDetails.GetType().FullName, lstSchemewiseBillSummaryDetails.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, strCSV);
            }

            return Server.Serialize(lstSchemewiseBillSummaryDetails);
        }

    }
}
