/*
 * Builds the active/inactive ISIN holder report. The data-access layer returns one row per holding
 * for the given filter, and each row becomes a detail object with a computed valuation. The list
 * is logged for branch logins and then serialized into a modZipClass for the caller.
 */
using Model;
using Model.MISReports;
using Model.Helper;
using Model.Settings;
using Model.User;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;
using System;
using DataAccessLayer.MISReports;
namespace BusinessLogicLayer.MISReports
{
    public class bllActiveInactiveISINHolder
    {
        modUsers _modUsers { get; set; }
        public modUsers curModUser
        {
            get { return _modUsers; }
            set { _modUsers = value; }
        }

        /// <summary>
        /// The user passed here goes to every data-access object the class creates, so it must be
        /// set before getActiveInActiveISINHolderDetails runs. Its IsBranchLogin and LoginName also
        /// drive the hit log.
        /// </summary>
        public bllActiveInactiveISINHolder(modUsers oUser)
        {
            curModUser = oUser;
        }

        public modZipClass getActiveInActiveISINHolderDetails(modActiceInactiveISINHolder vmodActiceInactiveISINHolder)
        {
            List<ActiceInactiveISINHolderDetails> lstactiveInactiveISINHolderDetails = new List<ActiceInactiveISINHolderDetails>();
            dalActiveInactiveISINHolder dalActiveInactiveISINHolder = new dalActiveInactiveISINHolder(curModUser);
            DataTable dsactiveInactiveISINHolderDetails = dalActiveInactiveISINHolder.getActiveInActiveISINHolderDetails(vmodActiceInactiveISINHolder);
            // A null or empty table is reported through ExceptionFormating.SendException with a
            // not-found message.
            if (dsactiveInactiveISINHolderDetails == null || dsactiveInactiveISINHolderDetails.Rows.Count == 0) ExceptionFormating.SendException("Active InActive ISIN Holder Details Not Found");
            lstactiveInactiveISINHolderDetails = (from dr in dsactiveInactiveISINHolderDetails.Rows.Cast<DataRow>()
                                                  select new ActiceInactiveISINHolderDetails
                                                  {
                                                      CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                                      CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                                      CISINCODE = dr.GetString("CISINCODE"),
                                                      CISINNAME = dr.GetString("CISINNAME"),
                                                      CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION"),
                                                      NFEEBALANCE = dr.GetDouble("Nfreebalance"),
                                                      NMARKETRATE = dr.GetDouble("Nmarketrate"),
                                                      NVALUATION = dr.GetDouble("Nfreebalance") * dr.GetDouble("Nmarketrate"),
                                                      NLEDBALANCE = dr.GetDouble("Nledbalance")
                                                  }).ToList();

            // For branch logins, the method name, the list's full type name and the row count are
            // written to the hit log under the user's login name, each on its own line.
            if (curModUser.IsBranchLogin) { string logData = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstactiveInactiveISINHolderDetails.GetType().FullName, lstactiveInactiveISINHolderDetails.Count); bllHelper.WriteBranchHitLog(curModUser.LoginName, logData); }
            return Serialization.Server.Serialize(lstactiveInactiveISINHolderDetails);
        }
    }
}
