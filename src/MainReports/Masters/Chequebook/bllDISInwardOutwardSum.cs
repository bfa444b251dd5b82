/*
 * Produces the DIS inward/outward summary. A data-access query returns one row per inward date,
 * and FillInventoryMaintenanceZoom maps each row's inward, outward, balance and destroyed totals
 * and its slip-book tag into a modDISInwardOutward. The list is then serialized and zipped for the
 * caller, and an empty result is reported with a does-not-exist message.
 */
using System;

using System.Collections.Generic;

using System.Data;

using System.Linq;


using Model;

using Model.MainReports.Masters.Chequebook;

using Model.Settings;

using Model.User;


using DataAccessLayer;

using DataAccessLayer.MainReports.Masters.Chequebook;


namespace BusinessLogicLayer.MainReports.Masters.Chequebook
{
    public sealed class bllDISInwardOutwardSum
    {
        #region Public Variables
        public modUsers CurModUser { get; set; }


        #endregion
        #region Public 
        public bllDISInwardOutwardSum(modUsers oUser)
        {
            CurModUser = oUser;
        }

       /// <summary>
       /// The list starts empty and is replaced only when rows exist, so a query with no rows
       /// leaves an empty list to zip.
       /// </summary>
       public modZipClass getDISInOutSumDetails(modDISInwardOutwardParam vmodDISInwardOutwardParam)
        {
            List<modDISInwardOutward> _DISInwardOutward = new List<modDISInwardOutward>();
            DataTable dtTbl = new dalDISInwardOutwardSum(CurModUser).getDISInOutSumDetails(vmodDISInwardOutwardParam);
            if (dtTbl.Rows.Count > 0)
            {
                _DISInwardOutward = FillInventoryMaintenanceZoom(dtTbl);
            }
            if (dtTbl != null && dtTbl.Rows.Count == 0)
                ExceptionFormating.SendMessage("DIS Inward/Outward Summary Details Does Not Exist.");

            return bllBase.ZipWithSerialization(_DISInwardOutward);
        }
        #endregion

        #region private Method
        /// <summary>
        /// filling DIS in details to dis entity
        /// </summary>
        /// <param name="dtTbl">passing datatable</param>
        /// <returns>List of mod dis entity</returns>
        private List<modDISInwardOutward> FillInventoryMaintenanceZoom(DataTable dtTbl)
        {
            List<modDISInwardOutward> _modCloseDayWiseShares = null;

            if (dtTbl.Rows.Count == 0) return null;

            // Every column is read without an existence check, so the query must return all six;
            // the totals are read as 64-bit integers.
            _modCloseDayWiseShares = dtTbl.Rows.Cast<DataRow>().Select(dr => new modDISInwardOutward()
            {
                DINWARDDATE = dr.GetDateTime("DINWARDDATE"),
                TOTALINWARD = dr.GetInt64("TOTALINWARD"),
                TOTALOUTWARD = dr.GetInt64("TOTALOUTWARD"),
                BALANCE = dr.GetInt64("BALANCE"),
                TOTALDESTROY = dr.GetInt64("TOTALDESTROY"),
                CSLIPBOOKTAG  = dr.GetString("CSLIPBOOKTAG"),
            }).ToList();

            // For branch logins, the method name, list type name and item count are written to the
            // branch hit log on separate lines.
            if (CurModUser.IsBranchLogin)
            {
                string Data = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _modCloseDayWiseShares.GetType().FullName, _modCloseDayWiseShares.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, Data);
            }
            return _modCloseDayWiseShares;
        }
        #endregion
    }
}
