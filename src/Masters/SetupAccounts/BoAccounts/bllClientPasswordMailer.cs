/*
 * Loads client password-mailer rows for the given parameters through dalClientPasswordMailer, maps
 * each row to a modClientPasswordMailer, and returns the list wrapped in a ListContainer as a
 * zipped, serialized modZipClass. The user set in the constructor is passed to the data layer, and
 * for branch logins it also names the hit log entry written after the list is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Reflection;
using Model;
using Model.Settings;
using Model.Masters.SetupAccounts.BoAccounts;
using DataAccessLayer.Masters.SetupAcccounts.BoAccounts;
using Model.User;

namespace BusinessLogicLayer.Masters.SetupAccounts.BoAccounts
{
    public class bllClientPasswordMailer : bllBase
    {
        #region Properties
        /// <summary>
        /// User handed to the constructor; the data-layer call and the branch hit log both read it,
        /// so it must be set before getClPassMailerDetails runs.
        /// </summary>
        private modUsers _curMOdUser;

        public modUsers curMOdUser
        {
            get { return _curMOdUser; }
            set { _curMOdUser = value; }
        }
        #endregion

        #region Constructor
        public bllClientPasswordMailer(modUsers oUser)
        {
            curMOdUser = oUser;
        }
        #endregion

        #region Methods
        public modZipClass getClPassMailerDetails(modClientPasswordMailerparam vmodClientPasswordMailerparam)
        {
            ListContainer _Container = new ListContainer();

            // Load from Database
            dalClientPasswordMailer _dalClientPasswordMailer = new dalClientPasswordMailer(curMOdUser);
            DataTable _DataTable = _dalClientPasswordMailer.getClPassMailerDetails(vmodClientPasswordMailerparam);

            // A null table and a table with zero rows are both reported with the same not-found
            // message.
            if (_DataTable == null || _DataTable.Rows.Count == 0)
                ExceptionFormating.SendException("Client Password Mailer Record Not Found");

            List<modClientPasswordMailer> _lst = new List<modClientPasswordMailer>();

            _lst = (from DataRow dr in _DataTable.Rows
                    select new modClientPasswordMailer
                    {
                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                        CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                        CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                        CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                        CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                        CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                        CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                        CCLIENTTELEPHONENO = dr.GetString("CCLIENTTELEPHONENO"),
                        CPASSWORD = dr.GetString("CPASSWORD"),
                    }).ToList();

            // The list is the container's only entry, so a reader of the zipped result finds it
            // first.
            _Container.Add(_lst);

            if(curMOdUser.IsBranchLogin)
            {
                // Log text is three lines: the method name getClPassMailerDetails, the full type
                // name of the generic list, then the row count, e.g. 3.
                string logLogDirectory = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _lst.GetType().FullName, _lst.Count);
                bllHelper.WriteBranchHitLog(curMOdUser.LoginName, logLogDirectory);
            }
            return ZipWithSerialization(_Container);
        }
        #endregion
    }
}
