/*
 * Reads and saves fee descriptions for the user in currUser through dalChangeFeesDescription.
 * bllGetFeesDescription maps each row's four string columns to modChangeFeesDescription, logs a
 * branch hit for branch logins and returns the serialized list. bllSaveDescription passes a file
 * name to the data layer and returns its status string unchanged, without the HasError check used
 * by the other classes.
 */
using System;
using System.Linq;
using System.Text;
using Model.Settings;
using BusinessLogicLayer.Utility.Addon;
using System.Data;
using DataAccessLayer.Utility.Addon;
using Model.Utility.Addon;
using Serialization;

namespace BusinessLogicLayer.Utility.Addon
{
    public class bllChangeFeesDescription
    {
        Model.User.modUsers _currUser;

        public bllChangeFeesDescription(Model.User.modUsers user)
        {
            currUser = user;
        }

        public Model.User.modUsers currUser
        {
            get { return _currUser;}
            set { _currUser= value;}
        }

    public Model.Settings.modZipClass bllGetFeesDescription()
        {
            dalChangeFeesDescription odalChangeFeeSDescription = new dalChangeFeesDescription(currUser);
            DataTable odt = odalChangeFeeSDescription.getFeesDescription();
            // A null or empty table is reported as "Record Not Found." before the rows are mapped.
            if (odt == null || odt.Rows.Count == 0)
                Model.ExceptionFormating.SendException("Record Not Found.");
            var Data = (from dr in odt.Rows.Cast<DataRow>()
                           select new Model.Utility.Addon.modChangeFeesDescription
                           {
                               // NFEESCODE is read as a string, like the other three columns.
                               CFEESDESCRIPTION = dr.GetString("CFEESDESCRIPTION"),
                               CNEWFEESDESCRIPTION = dr.GetString("CNEWFEESDESCRIPTION"),
                               CAPPLYSERVICETAX = dr.GetString("CAPPLYSERVICETAX"),
                               NFEESCODE = dr.GetString("NFEESCODE")
                           }).ToList();

            if (currUser.IsBranchLogin)
            {
                // The log message has three lines: the method name, the list's full type name and
                // the item count.
                string branchMsg = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, Data.GetType().FullName, Data.Count);
                bllHelper.WriteBranchHitLog(currUser.LoginName, branchMsg);
            }
            return Serialization.Server.Serialize(Data);
        }

    public string bllSaveDescription(string fileName)
    {
        string strError = string.Empty;
        dalChangeFeesDescription odalChangeFeesDescription = new dalChangeFeesDescription(currUser);
        strError = odalChangeFeesDescription.saveFeesDescription(fileName);
        return strError;
    }
    }
}
