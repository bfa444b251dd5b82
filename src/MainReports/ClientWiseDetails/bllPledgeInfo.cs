/*
 * Fetches pledge rows through dalPledgeInfo for the given criteria, and FillPledgeInfo maps each
 * DataRow to a modPledgeInformation. The list is serialized directly, with no ListContainer and no
 * caption. When the table has no rows, the list stays null and null is what gets serialized.
 * Branch logins get a hit-log entry only when rows exist, because only then does FillPledgeInfo
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Serialization;
using Model.MainReports;
using DataAccessLayer.MainReports.ClientWiseDetails;
using System.Data;
using Model.Settings;
using System.Reflection;

namespace BusinessLogicLayer.MainReports.ClientWiseDetails
{
    public class bllPledgeInfo
    {
        private Model.User.modUsers mCurrentUser;

        public Model.User.modUsers _CurrentUser
        {
            get { return mCurrentUser; }
            set { mCurrentUser = value; }
        }

        public bllPledgeInfo(Model.User.modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }

        public Model.Settings.modZipClass getPledgeInfo(Model.MainReports.modPledgeInfoCriteria _modPledgeInfoCriteria)
        {
            List<modPledgeInformation> _PledgeData = null;
            DataTable _PledgeDataTable = new DataTable();
            dalPledgeInfo _dalPledgeInfo = new dalPledgeInfo(_CurrentUser);
            _PledgeDataTable = _dalPledgeInfo.getPledgeInformation(_modPledgeInfoCriteria);

            // FillPledgeInfo is skipped when there are zero rows, so an empty result serializes
            // null rather than an empty list.
            if (_PledgeDataTable.Rows.Count > 0)
                _PledgeData = FillPledgeInfo(_PledgeDataTable);

            return Server.Serialize(_PledgeData);
        }


        private List<modPledgeInformation> FillPledgeInfo(DataTable vDataTable)
        {
            List<modPledgeInformation> _PledgeData = null;

            if (vDataTable.Rows.Count == 0)
                return null;

            // Each row maps one-to-one, with no join, so the list count equals the table's row
            // count. TOTALVALUE is read as Int32 into NTOTALVALUE.
            _PledgeData = vDataTable.Rows.Cast<DataRow>()
                .Select(dr => new modPledgeInformation()
                {
                    DDATEOFPLEDGE = dr.GetDateTime("DDATEOFPLEDGE"),
                    CPLEDGEORBOID = dr.GetString("CPLEDGORBOID"),
                    CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                    CISINCODE = dr.GetString("CISINCODE"),
                    CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                    NTOTALVALUE = dr.GetInt32("TOTALVALUE"),
                    CPLEDGEECLIENTID = dr.GetString("CPLEDGEECLIENTID"),
                    DPLEDGERELEASEDATE = dr.GetDateTime("DPLEDGERELEASEDATE"),
                    CAGREEMENTNO = dr.GetString("CAGREEMENTNO"),
                }).ToList();

            if (_CurrentUser.IsBranchLogin)
            {
                // The log uses the same format as the other reports, but GetCurrentMethod here
                // gives "FillPledgeInfo", not "getPledgeInfo".
                String values = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, _PledgeData.GetType().FullName, _PledgeData.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, values);
            }

            return _PledgeData;
        }
    }
}
