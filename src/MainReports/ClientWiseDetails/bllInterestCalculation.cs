/*
 * Produces interest calculation report rows from one data-layer query for the given parameters,
 * mapping each row to a modInterestCalculation and serializing the list for return. Branch logins
 * also leave a trail entry with the method name, list type and row count.
 */
using System;
using System.Collections.Generic;
using Model.MainReports.ClientWiseDetails;
using Model.Settings;
using Serialization;
using DataAccessLayer.MainReports.ClientWiseDetails;
using Model;
using System.Data;
using System.Linq;
using Model.User;
using System.Reflection;

namespace BusinessLogicLayer.MainReports.ClientWiseDetails
{
    public class bllInterestCalculation
    {
        public bllInterestCalculation(modUsers moduser)
        {
            currUser = moduser;
        }

        public modUsers currUser { get; set; }

        /// <summary>
        /// Unlike the bill summary and trial balance paths, the list is passed straight to
        /// Server.Serialize rather than wrapped in a ListContainer and zipped.
        /// </summary>
        public modZipClass getInterestCalculationDetails(modInterestCalculationParam modParam)
        {
            DataTable uData = new dalInterestCalculation(currUser).getInterestDetails(modParam);

            // A null or empty result goes to ExceptionFormating.SendMessage with a not-found text.
            if (uData == null || uData.Rows.Count == 0)
                ExceptionFormating.SendMessage("Records not found.");

            // The data layer's row order is kept; unlike the other fills in this document, no sort
            // is applied.
            List<modInterestCalculation> _InterestCalculationList = (from DataRow dr in uData.Rows
                                                                     select new modInterestCalculation
                                                                     {
                                                                         CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                                                                         CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                                                         CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                                                         CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                                                                         DLEDGERDATE = dr.GetDateTime("DLEDGERDATE"),
                                                                         NOPENING = dr.GetNullableDouble("NOPENING", 2),
                                                                         NDEBITAMT = dr.GetNullableDouble("NDEBITAMT", 2),
                                                                         NCREDITAMT = dr.GetNullableDouble("NCREDITAMT", 2),
                                                                         NBALANCE = dr.GetNullableDouble("NBALANCE", 2),
                                                                         NINTAMOUNT = dr.GetNullableDouble("NINTAMOUNT", 2)

                                                                     }).ToList();

            // The trail text is the method name, the list's type name and its count, joined by
            // newlines.
            if (currUser.IsBranchLogin)
            {
                string strBranchTrailText = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, _InterestCalculationList.GetType().FullName, _InterestCalculationList.Count);
                bllHelper.WriteBranchHitLog(currUser.LoginName, strBranchTrailText);
            }

            return Server.Serialize(_InterestCalculationList);
        }
    }
}
