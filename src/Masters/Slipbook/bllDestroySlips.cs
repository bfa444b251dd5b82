using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataAccessLayer.Masters.Slipbook;
using Model.Masters.Slipbook;
using Model.Settings;
using Model;
using Model.User;

namespace BusinessLogicLayer.Masters.Slipbook
{
    /// <summary>
    /// <para>A class to handle 'Destory Slips'.</para>
    /// </summary>
    public class bllDestroySlips
    {
        /// <summary>
        /// To get 'Current User Permission' information
        /// </summary>
        public modUsers _CurrentUser { get; set; }

        /// <summary>
        /// To initise 'Current user deatails'
        /// </summary>
        /// <param name="CurrentUser">An object of type <see cref="modUsers" />  which provide loggedin user deatails</param>
        public bllDestroySlips(modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }

        /// <summary>
        /// To get destroy slip book details
        /// </summary>
        /// <param name="objDestroySlip">An object of type <see cref="modDestroySlips" />which provide filter condition to get record from database</param>
        /// <returns>
        /// A <see cref="modZipClass" /> object which contain ListContainer in zip format
        /// </returns>
        public modZipClass getDestroySlips(modDestroySlips objDestroySlip)
        {
            // The container order is fixed: issued books first, then destroyed books. Consumers
            // read the collections by that position.
            ListContainer _ListContainer = new ListContainer();
            DataTable dt = null;
            dalDestroySlip dalslip = new dalDestroySlip(_CurrentUser);
            dt = dalslip.getIssuedBooks(objDestroySlip);

            // Get Issued Books
            List<modDestroyIssueSlips> lstIssuedSlips = dt.Rows.Cast<DataRow>().Select(delegate(DataRow dr)
               {
                   return new modDestroyIssueSlips
                   {
                       DINWARDDATE = dr.GetDateTime("DINWARDDATE"),
                       NBOOKNUMBER = dr.GetInt64("NBOOKNUMBER"),
                       CSTARTSLIPNO = (dr.GetString("CSTARTSLIPNO").Length == 10 ? dr.GetString("CSTARTSLIPNO").PadLeft(12) : dr.GetString("CSTARTSLIPNO")),
                       CENDSLIPNO = (dr.GetString("CENDSLIPNO").Length == 10 ? dr.GetString("CENDSLIPNO").PadLeft(12) : dr.GetString("CENDSLIPNO")),
                       NSTARTSLIPNO = dr.GetInt64("NSTARTSLIPNO"),
                       NENDSLIPNO = dr.GetInt64("NENDSLIPNO"),
                       NNOOFSLIPSPERBOOK = dr.GetInt32("NNOOFSLIPSPERBOOK"),
                   };
               }).ToList();

            // Issued books are listed newest inward date first.
            lstIssuedSlips = lstIssuedSlips.OrderByDescending(p => p.DINWARDDATE).ToList();
            // Get Destroy Books
            dt = dalslip.getDestroyBooks(objDestroySlip);
            // Destroyed books use the same 10-to-12 padding. They are kept in the order the data
            // layer returns.
            List<modBeforeDestroySlips> lstDestroySlips = dt.Rows.Cast<DataRow>().Select(delegate(DataRow dr)
             {
                 return new modBeforeDestroySlips
                 {
                     NBOOKNUMBER = dr.GetInt64("NBOOKNUMBER"),
                     CSTARTSLIPNO = (dr.GetString("CSTARTSLIPNO").Length == 10 ? dr.GetString("CSTARTSLIPNO").PadLeft(12) : dr.GetString("CSTARTSLIPNO")),
                     CENDSLIPNO = (dr.GetString("CENDSLIPNO").Length == 10 ? dr.GetString("CENDSLIPNO").PadLeft(12) : dr.GetString("CENDSLIPNO")),
                     NSTARTSLIPNO = dr.GetInt64("NSTARTSLIPNO"),
                     NENDSLIPNO = dr.GetInt64("NENDSLIPNO"),
                     CDESTROYEDBY = dr.GetString("CDESTROYEDBY"),
                     DMODIFIEDDATE = dr.GetDateTime("DMODIFIEDDATE")
                 };
             }).ToList();
            _ListContainer.AddCollection(lstIssuedSlips);
            _ListContainer.AddCollection(lstDestroySlips);
            #region " Branch Hit Log "
            if (_CurrentUser.IsBranchLogin)
            {
                // One log entry is written for both lists, one count for each, joined without a
                // separator.
                string strText = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstIssuedSlips.GetType().FullName, lstIssuedSlips.Count) +
                                 string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstDestroySlips.GetType().FullName, lstDestroySlips.Count);

                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, strText);
            }
            #endregion
            return _ListContainer.ZipWithSerialization();
        }

        /// <summary>
        /// To destroy slip book details
        /// </summary>
        /// <param name="objDestroySlip">An object of type <see cref="modDestroySlips" /> which contain destroy detalis</param>
        /// <returns></returns>
        public string SaveDestroySlip(modDestroySlips objDestroySlip)
        {
            dalDestroySlip objDalDestroySlip = new dalDestroySlip(_CurrentUser);
            string msg = objDalDestroySlip.SaveDestroySlip(objDestroySlip);
            // The first two characters of the data-layer message are dropped, and "Updated" is
            // reworded for the destroy screen. The message needs at least two characters, or
            // Substring throws.
            return msg.Substring(2).Replace("Updated", "Destoryed");
        }


    }
}
