/*
 * Builds the debtors-ageing report and passes the save request to the data layer. The read path
 * picks either the client-wise or the family-wise query from the report name and maps the rows
 * into modDebitorAgeingClientWise. Negative ageing buckets can optionally be clamped, and the call
 * is logged for branch logins before the list is serialized. The save path returns the data
 * layer's result string after checking it with ExceptionFormating.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using DataAccessLayer.MISReports;
using Model.User;
using Model.Settings;
using System.Runtime.Serialization.Formatters.Binary;
using Serialization;
using Model;
using Model.MISReports;
using System.Reflection;


namespace BusinessLogicLayer.MISReports
{
    public class bllDebitorsAgeing
    {

        #region Properties

        private modUsers CurrUser { get; set; }

        #endregion Properties

        #region Constructors

        public bllDebitorsAgeing(modUsers vCurrUser)
        {
            this.CurrUser = vCurrUser;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Get DebitorAgeing Client Wise Report
        /// </summary>
        /// <param name="vParam"></param>
        /// <returns></returns>
        public modZipClass getDebitorAgeingClientWise(modDebitorsAgeingParam vParam)
        {
            dalDebitorsAgeing VClient = new dalDebitorsAgeing(CurrUser);
            List<modDebitorAgeingClientWise> mClientWise = new List<modDebitorAgeingClientWise>();
            DataTable dt = null;
            // Any report name other than DebitorsAgeingClientWise uses the family-wise query. Both
            // results are mapped with the same column names.
            if (vParam.ReportName == ReportName.DebitorsAgeingClientWise)
                dt = VClient.getDebitorAgeingClientWise(vParam);
            else
                dt = VClient.getDebitorAgeingFamilyWise(vParam);

            // A null table and an empty table are both passed to ExceptionFormating as "Record Not
            // found".
            if (dt == null)
                ExceptionFormating.SendException("Record Not found");

            if (dt.Rows.Count == 0)
                ExceptionFormating.SendException("Record Not found");

            mClientWise = dt.Rows.Cast<DataRow>().Select(dr =>
                {
                    modDebitorAgeingClientWise oDebitor = new modDebitorAgeingClientWise();
                    oDebitor.CACCOUTCODE = dr.GetString("ACCOUTCODE");
                    oDebitor.CLIENTNAME = dr.GetString("CLIENTNAME");
                    oDebitor.NCURRBALANCE = dr.GetDouble("NCURRBALANCE");
                    // Metadata is true only when Cfreezeaccount is exactly "Y". Any other value,
                    // including lowercase "y", gives false.
                    oDebitor.Metadata = dr.GetString("Cfreezeaccount") == "Y" ? true : false;
                    // When ISNORMAL is true, the three NNETFINALDRCR buckets are copied as read.
                    // When it is false, a negative bucket becomes 0 and a positive one is kept.
                    // For example, -150.5 becomes 0 and 200 stays 200.
                    oDebitor.NNETFINALDRCR1 = vParam.ISNORMAL ? dr.GetDouble("NNETFINALDRCR1") : ((dr.GetDouble("NNETFINALDRCR1") < 0) ? 0 : dr.GetDouble("NNETFINALDRCR1"));
                    oDebitor.NNETFINALDRCR2 = vParam.ISNORMAL ? dr.GetDouble("NNETFINALDRCR2") : ((dr.GetDouble("NNETFINALDRCR2") < 0) ? 0 : dr.GetDouble("NNETFINALDRCR2"));
                    oDebitor.NNETFINALDRCR3 = vParam.ISNORMAL ? dr.GetDouble("NNETFINALDRCR3") : ((dr.GetDouble("NNETFINALDRCR3") < 0) ? 0 : dr.GetDouble("NNETFINALDRCR3"));
                    // Holding, closing value and the POA flag are copied unchanged, whatever
                    // ISNORMAL is.
                    oDebitor.NHOLDING = dr.GetDouble("NHOLDING");
                    oDebitor.NCLOSINGVALUE = dr.GetDouble("NCLOSINGVALUE");
                    oDebitor.CISPOAGIVEN = dr.GetString("CISPOAGIVEN");
                    return oDebitor;
                }).ToList();

            if (CurrUser.IsBranchLogin)
            {
                string PostData = string.Format("{1}{0}{2}{0}{3}",
                                                               Environment.NewLine,
                                                               System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                               mClientWise.GetType().FullName,
                                                               mClientWise.Count);

                bllHelper.WriteBranchHitLog(CurrUser.LoginName, PostData);
            }
            return (Server.Serialize(mClientWise));
        }


        /// <summary>
        /// Save Debitor Ageing ClientWise
        /// </summary>
        /// <param name="vParam"></param>
        /// <returns></returns>
        public string SaveDebitorsAgeingClientWise(modDebitorsAgeingParam vParam)
        {
            dalDebitorsAgeing VClient = new dalDebitorsAgeing(CurrUser);

            // The data layer reports success or failure through this single string, which HasError
            // inspects.
            string result = VClient.SaveDebitorsAgeingClientWise(vParam);

            if (ExceptionFormating.HasError(result))
                ExceptionFormating.SendException(result);

            // The first two characters of the result are dropped before it is returned. For
            // example, a result of "1|Saved" would be returned as "Saved". The string must
            // therefore be at least two characters long.
            return result.Substring(2);
        }

        #endregion Methods

    }
}
