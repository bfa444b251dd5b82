/*
 * Fetches ledger register entries for the given parameters. Each row is mapped to a
 * modLedgerRegister, the list is serialized into a modZipClass, and branch logins are hit-logged.
 */
using Model.MISReports;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.Settings;
using Model.User;
using System.Reflection;
using System;

namespace BusinessLogicLayer.MISReports
{
    /// <summary>
    /// The class is sealed and its user property is private, so the user is set only through the
    /// constructor.
    /// </summary>
    public sealed class bllLedgerRegister
    {
        private modUsers CurrUser_;

        private modUsers CurrUser
        {
            get { return CurrUser_; }
            set { CurrUser_ = value; }
        }
        public bllLedgerRegister(modUsers vCurrUser)
        {
            CurrUser = vCurrUser;
        }

        public modZipClass getLedgerRegister(LedgerRegisterParam vLedgerRegisterParam)
        {
            DataAccessLayer.MISReports.dalLedgerRegister _dalLedgerRegister = new DataAccessLayer.MISReports.dalLedgerRegister(CurrUser);
            List<modLedgerRegister> _modZipList = new List<modLedgerRegister>();
            DataTable dt = _dalLedgerRegister.getLedgerRegister(vLedgerRegisterParam);
            if (dt == null)
                Model.ExceptionFormating.SendMessage("Record Not found");
            if (dt.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Record Not found");
            // Branch code and branch name are optional: when the table lacks either column, that
            // field becomes an empty string. Contains is evaluated for each row, although the
            // answer is the same for the whole table.
            _modZipList = (from DataRow dr in dt.Rows
                           select new modLedgerRegister
                           {
                               DLEDGERDATE = dr.GetDateTime("DLEDGERDATE"),
                               CLEDGERVOUCHERNUMBER = dr.GetString("CLEDGERVOUCHERNUMBER"),
                               DTLEDGERDATETIME = dr.GetCompleteDateTime("TLEDGERDATETIME"),
                               CBRANCHCODE = dt.Columns.Contains("CBRANCHCODE") ? dr.GetString("CBRANCHCODE") : "",
                               CBRANCHNAME = dt.Columns.Contains("CBRANCHNAME") ? dr.GetString("CBRANCHNAME") : "",
                               NAMOUNT = dr.GetDouble("NAMOUNT"),

                           }).ToList();

            // Logs the method name, list type and count for branch logins.
            if (CurrUser.IsBranchLogin)
            {
                string logInfo = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _modZipList.GetType().FullName, _modZipList.Count);
                BusinessLogicLayer.bllHelper.WriteBranchHitLog(CurrUser.LoginName, logInfo);
            }
            return Serialization.Server.Serialize(_modZipList);
        }
    }
}
