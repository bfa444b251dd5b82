/*
 * Loads and saves ISIN codes that are excluded from rates for a date range, through
 * dalISINRateExclude. GetISINRateExclude maps each row to a modISINRateExclude holding transaction
 * number, ISIN code and name, and start and end dates. It serializes the result, logs a hit for
 * branch logins and leaves the list null when no rows come back. ConfigurISINRate forwards one
 * record, sends an error status to ExceptionFormating.SendException and returns the status after
 * its first two characters.
 */
using System;
using System.Linq;
using System.Text;
using Model;
using Model.Settings;
using Model.User;
using DataAccessLayer.Masters.GeneralMaster;
using Model.Masters.GeneralMaster;
using System.Data;
using System.Reflection;
using System.Collections.Generic;

namespace BusinessLogicLayer.Masters.GeneralMaster
{
    public class bllISINRateExclude
    {
        /// <summary>
        /// User handed to each dalISINRateExclude and used for the branch hit-log check.
        /// </summary>
        public modUsers _CurrentUser { get; set; }


        public bllISINRateExclude(modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }
        public modZipClass GetISINRateExclude()
        {
            List<modISINRateExclude> _ISINRateExcludeList = null;

            DataTable dt = new DataTable();
            dalISINRateExclude _ISINRateExcludeDal = new dalISINRateExclude(_CurrentUser);
            dt = _ISINRateExcludeDal.ISINRateExcludeMaster();
            if (dt.Rows.Count > 0)
            {
                _ISINRateExcludeList = (from DataRow dr in dt.Rows
                                        select new modISINRateExclude()
                                        {
                                            // Start and end dates are read as non-nullable
                                            // DateTime values, so each row is expected to carry
                                            // both.
                                            NTRANNO = dr.GetInt32("NTRANNO"),
                                            CISINCODE = dr.GetString("CISINCODE"),
                                            DSTARTDATE = dr.GetDateTime("DSTARTDATE"),
                                            DENDDATE = dr.GetDateTime("DENDDATE"),
                                            CISINNAME = dr.GetString("CISINNAME")

                                        }).ToList<modISINRateExclude>();
            }
            // The null test keeps the log from touching a list that was never built when the table
            // was empty.
            if (_CurrentUser.IsBranchLogin && _ISINRateExcludeList != null)
            {
                string strMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _ISINRateExcludeList.GetType().FullName, _ISINRateExcludeList.Count());
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, strMessage);
            }
            return Serialization.Server.Serialize(_ISINRateExcludeList);
        }
        
        public string ConfigurISINRate(modISINRateExclude _ISINRateExclude)
        {
            dalISINRateExclude _ISINRateExcludeDal = new dalISINRateExclude(_CurrentUser);
            // The status string returned by the data layer is both the error signal and the
            // returned message.
            string strStatus = _ISINRateExcludeDal.ConfigISINRate(_ISINRateExclude);
            if (ExceptionFormating.HasError(strStatus))
                ExceptionFormating.SendException(strStatus);
            // Substring(2) keeps everything after the first two characters and raises
            // ArgumentOutOfRangeException if fewer than two exist.
            return strStatus.Substring(2);
        }
    }
}
