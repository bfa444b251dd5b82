/*
 * Reads and saves remissier scheme details and their fee charge lines through
 * dalRemissierSchemeDetail. Each read method wraps its tables as modRemissierSchemeDetail lists in
 * a ListContainer and returns it through bllBase.ZipWithSerialization. One private mapper builds
 * every list and copies only the columns a table actually has. getRemissierSchemeDetail adds a
 * second collection with the charges for the first row's fee code. setRemissierSchemeDetail saves
 * and then calls getRemissierSchemeDetail, so a successful save returns the refreshed data. Empty
 * results go to ExceptionFormating.SendMessage.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Data;
using DataAccessLayer.Masters;
using Model;
using Model.Masters;
using Model.Settings;
using Model.User;
using System.ServiceModel;
using System.Data.SqlClient;
namespace BusinessLogicLayer.Masters
{
    public sealed class bllRemissierSchemeDetail
    {
        /// <summary>
        /// Shared by every data-layer call here and read by the mapper for the branch hit log.
        /// </summary>
        public modUsers CurModUser { get; set; }

        /// <summary>
        /// Set user for this operation
        /// </summary>
        /// <param name="oUser">User</param>
        public bllRemissierSchemeDetail(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Get Remissier Scheme Detail
        /// </summary>
        /// 
        /// <returns>Remissier Scheme Detail</returns>
        public modZipClass getRemissierSchemeDetail()
        {
            // Collections are added in order, scheme first and charges second, so callers can read
            // them by position.
            var lstObj = new ListContainer();
            var oDalRemissierSchemeDetail = new dalRemissierSchemeDetail(CurModUser);
            var oRemissierSchemeDetail = oDalRemissierSchemeDetail.getRemissierSchemeDetail();
            if (oRemissierSchemeDetail.Rows.Count > 0)
            {
                lstObj.AddCollection(new object[] { getRemissierSchemeDetailSC(oRemissierSchemeDetail) });
                // An empty table is the default, so when there is no fee code the charge branch
                // below sees zero rows and adds nothing.
                DataTable oChargeDetails = new DataTable();
                // Only the first row's CREMIFEESCODE is used. A blank or whitespace code skips the
                // charge lookup.
                if (!string.IsNullOrWhiteSpace(Convert.ToString(oRemissierSchemeDetail.Rows[0]["CREMIFEESCODE"])))
                {
                    oChargeDetails = oDalRemissierSchemeDetail.getRemissierChargesDetail(Convert.ToString(oRemissierSchemeDetail.Rows[0]["CREMIFEESCODE"]));
                }
                if (oChargeDetails.Rows.Count > 0)
                {
                    lstObj.AddCollection(new object[] { getRemissierSchemeDetailSC(oChargeDetails) });
                }
            }
            else
            {
                // With no scheme rows the container stays empty, and it is still zipped and
                // returned after the message.
                ExceptionFormating.SendMessage("Remissier Scheme Details Does Not Exist.");
            }
            return bllBase.ZipWithSerialization(lstObj);
        }
        public modZipClass getDefaultRemissierSchemeDetail()
        {
            var lstObj = new ListContainer();
            // Reads the default scheme table and returns only that one collection, with no charge
            // lookup.
            var oRemissierSchemeDetail = new dalRemissierSchemeDetail(CurModUser).getDefaultRemissierSchemeDetail();
            if (oRemissierSchemeDetail.Rows.Count > 0)
            {
                lstObj.AddCollection(new object[] { getRemissierSchemeDetailSC(oRemissierSchemeDetail) });
            }
            else
            {
                ExceptionFormating.SendMessage("Default Remissier Scheme Details Does Not Exist.");
            }
            return bllBase.ZipWithSerialization(lstObj);
        }
        public modZipClass getRemissierChargesDetail(string vFeesCode)
        {
            var lstObj = new ListContainer();
            // vFeesCode goes to the data layer unchanged; this is the same lookup
            // getRemissierSchemeDetail runs with the scheme's fee code.
            var oRemissierSchemeDetail = new dalRemissierSchemeDetail(CurModUser).getRemissierChargesDetail(vFeesCode);
            if (oRemissierSchemeDetail.Rows.Count > 0)
            {
                lstObj.AddCollection(new object[] { getRemissierSchemeDetailSC(oRemissierSchemeDetail) });
            }
            else
            {
                ExceptionFormating.SendMessage("Remissier Charges Details Does Not Exist.");
            }
            return bllBase.ZipWithSerialization(lstObj);
        }
        public modZipClass setRemissierSchemeDetail(Model.Masters.modRemissierSchemeDetail vRemissierSchemeDetail, out string vReturn)
        {
            var oZipContainer = new modZipClass();
            var oDalRemissierSchemeDetail = new dalRemissierSchemeDetail(CurModUser);
            // vReturn receives the raw data-layer status with its first two characters kept,
            // unlike the other masters, which strip them.
            vReturn = oDalRemissierSchemeDetail.setRemissierSchemeDetail(vRemissierSchemeDetail);
            if (ExceptionFormating.HasError(vReturn))
            {
                // After an error status an empty modZipClass is returned instead of re-reading the
                // details.
                ExceptionFormating.SendException(vReturn);
                return oZipContainer;
            }
            // The read after the save returns the stored state, including the charges for the
            // saved fee code.
            return getRemissierSchemeDetail();
        }
        private List<modRemissierSchemeDetail> getRemissierSchemeDetailSC(DataTable dt)
        {
            List<modRemissierSchemeDetail> lst = null;
            lst = new List<modRemissierSchemeDetail>();
            // Each field is read only if its column exists, so one mapper serves both the scheme
            // and charge tables. A missing string column gives an empty string and a missing
            // numeric column gives 0.
            lst = (from DataRow dr in dt.Rows
                   select new modRemissierSchemeDetail()
                   {
                       RemifeesCode = dt.Columns.Contains("CREMIFEESCODE") ? dr.GetString("CREMIFEESCODE") : "",
                       RemifeesDescription = dt.Columns.Contains("CREMIFEESDESCRIPTION") ? dr.GetString("CREMIFEESDESCRIPTION") : "",
                       FixedAmount = dt.Columns.Contains("NFIXEDAMOUNT") ? dr.GetNullableDouble("NFIXEDAMOUNT", 2) : 0,
                       MinAmount = dt.Columns.Contains("NMINAMOUNT") ? dr.GetNullableDouble("NMINAMOUNT", 2) : 0,
                       MaxAmount = dt.Columns.Contains("NMAXAMOUNT") ? dr.GetNullableDouble("NMAXAMOUNT", 2) : 0,
                       Percent = dt.Columns.Contains("NPERCENT") ? dr.GetNullableDouble("NPERCENT", 2) : 0,
                       SharingOnNet = dt.Columns.Contains("CSHARINGONNET") ? dr.GetString("CSHARINGONNET") : "",
                       IndividualBreakup = dt.Columns.Contains("CINDIVIDUALBREAKUP") ? dr.GetString("CINDIVIDUALBREAKUP") : "",
                       FeesCode = dt.Columns.Contains("FEESCODE") ? dr.GetInt32("FEESCODE") : 0,
                       NewFeesDescription = dt.Columns.Contains("CNEWFEESDESCRIPTION") ? dr.GetString("CNEWFEESDESCRIPTION") : ""
                   }).ToList<modRemissierSchemeDetail>();
            if (CurModUser.IsBranchLogin)
            {
                // Logged per mapped table, so a scheme read with charges writes two hit-log
                // entries for a branch login.
                string str = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lst.GetType().FullName, lst.Count());
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, str);
            }
            return lst;
        }
    }
}
