/*
 * Builds the branch list used by reports. Branch rows from dalStaticData become ReportBase code
 * and name pairs, and a hit is logged when the current user is a branch login. The list is then
 * serialized and zipped by bllBase.ZipWithSerialization for the caller, using the user given to
 * the constructor as the data access context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataAccessLayer;
using System.Data;
using System.Reflection;

using Model.MainReports;

using Model.Settings;
using Model.User;

namespace BusinessLogicLayer.MainReports
{
    public sealed class bllReportsControl
    {
        private modUsers modUsers;
        public modUsers CurModUser
        {
            get { return modUsers; }
            set { modUsers = value; }
        }
        public bllReportsControl(modUsers oUser)
        {
            this.CurModUser = oUser;
        }
        public modZipClass GetBranches(modUsers oUser)
        {
            List<ReportBase> getRecord = null;
            dalStaticData ocustomer = new dalStaticData(CurModUser);
            DataTable dt = ocustomer.getBranches();
            if (dt == null)
                Model.ExceptionFormating.SendMessage("Record Not Found");
            if (dt.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Record Not Found");
            else
            {
                getRecord = new List<ReportBase>();
                // Each DataRow yields one ReportBase with only BranchCode and BranchName set, from
                // CBRANCHCODE and CBRANCHNAME.
                getRecord = (from dr in dt.Rows.Cast<DataRow>() select new ReportBase
                {
                    BranchCode = dr.GetString("CBRANCHCODE"),
                    BranchName = dr.GetString("CBRANCHNAME")
                }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    // The log text has three lines: the method name, the list's runtime type name
                    // and the row count. For example, three branches give GetBranches, then
                    // System.Collections.Generic.List`1[...ReportBase...], then 3.
                    string sb = string.Format("{1}{0}{2}{0}{3}",
                        Environment.NewLine,
                        MethodBase.GetCurrentMethod().Name,
                        getRecord.GetType().FullName,
                        getRecord.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sb);
                }
            }
            return bllBase.ZipWithSerialization(getRecord);
        }
    }
}
