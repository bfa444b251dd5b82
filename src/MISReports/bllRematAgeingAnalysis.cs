/*
 * Returns the remat ageing details for the given parameters: dalRematAgeingAnalysis supplies a
 * table, each row becomes a modRematAgeingAnalysis, and the list is serialized with
 * Serialization.Server.Serialize. A null or empty table is reported through
 * ExceptionFormating.SendException with "Record Not Found." before mapping starts. For branch
 * logins a hit-log entry is written that records the row count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;
using Model.MISReports;
using Model;
using DataAccessLayer.MISReports;
using System.Reflection;

namespace BusinessLogicLayer.MISReports
{
    public class bllRematAgeingAnalysis
    {
        private Model.User.modUsers pi;
        public bllRematAgeingAnalysis(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Set by the constructor; it supplies the user to the data access object and the login
        /// name and branch flag for logging.
        /// </summary>
        public Model.User.modUsers CurModUser
        {
            get { return pi; }
            set { pi = value; }
        }

        public Model.Settings.modZipClass getRematDetails(modRematAgeingAnalysisParam vmodRemat)
        {
            DataTable dt = new dalRematAgeingAnalysis(CurModUser).getRematAgeingDetails(vmodRemat);

            if (dt == null || dt.Rows.Count == 0) Model.ExceptionFormating.SendException("Record Not Found.");

            // The setup date is read as a required DateTime, but the close date is read as a
            // nullable one. The requested, accepted and rejected quantity columns use
            // GetNullableDouble with 2 as the second argument, and the four address lines are
            // mapped one to one.
            List<modRematAgeingAnalysis> result = dt.Rows.Cast<DataRow>().Select(dr => new modRematAgeingAnalysis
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
                DCLOSEDATE = dr.GetNullableDateTime("DCLOSEDATE"),
                NREQUESTEDQUANTITY = dr.GetNullableDouble("NREQUESTEDQUANTITY", 2),
                NACCEPTEDQUANTITY = dr.GetNullableDouble("NACCEPTEDQUANTITY", 2),
                NREJECTEDQUANTITY = dr.GetNullableDouble("NREJECTEDQUANTITY", 2),
                CREJECTIONREASON = dr.GetString("CREJECTIONREASON"),
                CSTATUS = dr.GetString("CSTATUS")

            }).ToList();
            if (CurModUser.IsBranchLogin)
            {
                // The log text lines are getRematDetails, the list type's full name and the count.
                string CommandDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, result.GetType().FullName, result.Count);
                BusinessLogicLayer.bllHelper.WriteBranchHitLog(CurModUser.LoginName, CommandDetails);
            }
            return Serialization.Server.Serialize(result);
        }
    }
}
