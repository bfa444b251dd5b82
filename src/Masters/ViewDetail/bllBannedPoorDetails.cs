/*
 * Loads ISIN codes with their CISBANNED values for the user passed to the constructor. The result
 * is returned as a plain List<modBannedPoorDetails>, not as the serialized modZipClass the other
 * readers here return.
 */
using DataAccessLayer.Masters.ViewDetail;
using Model;
using Model.Masters;
using Model.Masters.ViewDetails;
using Model.Helper;
using Model.Settings;
using Model.User;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;
using System;

namespace BusinessLogicLayer.Masters.ViewDetail
{
    public class bllBannedPoorDetails
    {

        private modUsers _modUsers;

        public modUsers CurModUser
        {
            get { return _modUsers; }
            set { _modUsers = value; }
        }

        public bllBannedPoorDetails(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public List<modBannedPoorDetails> getBAnnedPoorDetails()
        {
            List<modBannedPoorDetails> lstmodBAnnedPoorDetails = null;
            dalBannedPoorDetails dalBAnnedPoorDetails = new dalBannedPoorDetails(CurModUser);

            DataTable dsBAnnedPoorDetails = dalBAnnedPoorDetails.getBAnnedPoorDetails();

            // A missing or empty table is reported through ExceptionFormating.SendMessage with a
            // no-records message.
            if ((dsBAnnedPoorDetails == null || dsBAnnedPoorDetails.Rows.Count == 0)) ExceptionFormating.SendMessage("No Records found.");
            lstmodBAnnedPoorDetails = (from dr in dsBAnnedPoorDetails.Rows.Cast<DataRow>()
                                       select new modBannedPoorDetails
                                       {
                                           CISINCode = dr.GetString("CISINCODE"),
                                           CIsBanned = dr.GetString("CISBANNED"),
                                       }).ToList();
            // Branch logins get a hit-log entry with the method name, list type and row count.
            if (CurModUser.IsBranchLogin) { string logData = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstmodBAnnedPoorDetails.GetType().FullName, lstmodBAnnedPoorDetails.Count); bllHelper.WriteBranchHitLog(CurModUser.LoginName, logData); }
            return lstmodBAnnedPoorDetails;
        }

    }
}
