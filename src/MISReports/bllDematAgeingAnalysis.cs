/*
 * Produces the demat ageing analysis. It fetches the request details for the stored user, maps
 * each row into a modDematAgeingAnalysis, logs the call for branch logins and returns the list
 * packed by Serialization.Server.Serialize. The data-layer object is created inline and used only
 * once per call.
 */
using System.Collections.Generic;
using System.Linq;
using DataAccessLayer.MISReports;
using Model;
using Model.MISReports;
using Model.Settings;
using Model.User;
using System;
using System.Data;
using System.Reflection;

namespace BusinessLogicLayer.MISReports
{
    public class bllDematAgeingAnalysis
    {
        #region Property
        public modUsers CurModUser
        {
            get;
            set;
        }
        #endregion
        #region constructor
        public bllDematAgeingAnalysis(modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion
        #region Methode
        public modZipClass getDematDetails(modDematAgeingAnalysisParam vmodDemat)
        {
            DataTable dtb = new dalDematAgeingAnalysis(CurModUser).getDematAgeingDetails(vmodDemat);
            // A null table and an empty table are both passed to ExceptionFormating with "Record
            // Not Found.".
            if (dtb == null || dtb.Rows.Count == 0)
                ExceptionFormating.SendException("Record Not Found.");
            // Each row maps column for column into the model. NDRNNO and NDRFNO are read as Int64,
            // the setup and close dates as DateTime, and the three quantities through
            // GetNullableDouble with 2 as the extra argument.
            List<modDematAgeingAnalysis> lstDemat = dtb.Rows.Cast<DataRow>().Select(dr => new modDematAgeingAnalysis()
            {
                NDRNNO = dr.GetInt64("NDRNNO"),
                NDRFNO = dr.GetInt64("NDRFNO"),
                CBOID = dr.GetString("CBOID"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                CISINCODE = dr.GetString("CISINCODE"),
                CISINNAME = dr.GetString("CISINNAME"),
                CRTACODE = dr.GetString("CRTACODE"),
                CRTANAME = dr.GetString("CRTANAME"),
                CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                CREFNO = dr.GetString("CREFNO"),
                DSETUPDATE = dr.GetDateTime("DSETUPDATE"),
                DCLOSEDATE = dr.GetDateTime("DCLOSEDATE"),
                NREQUESTEDQUANTITY = dr.GetNullableDouble("NREQUESTEDQUANTITY", 2),
                NACCEPTEDQUANTITY = dr.GetNullableDouble("NACCEPTEDQUANTITY", 2),
                NREJECTEDQUANTITY = dr.GetNullableDouble("NREJECTEDQUANTITY", 2),
                CREJECTIONREASON = dr.GetString("CREJECTIONREASON"),
                CSTATUS = dr.GetString("CSTATUS")
            }).ToList();

            // The log text is the method name, the list's full type name and the row count,
            // separated by newlines.
            if (CurModUser.IsBranchLogin)
            {
                string vPostData = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstDemat.GetType().FullName, lstDemat.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, vPostData);
            }
            return (Serialization.Server.Serialize(lstDemat));
        }
        #endregion

    }
}
