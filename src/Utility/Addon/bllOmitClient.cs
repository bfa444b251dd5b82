/*
 * Business layer for the omit-client utility; it passes the user given to the constructor to each
 * dalOmitClient it creates. getOmitClient loads each client's stored omit flags (bill, holding
 * statement, transaction statement), sorts them by BO ID and returns them in a zipped
 * ListContainer. getClientName fills client names into the caller's ImportList from the rows the
 * DAL returns. setOmitClient hands the parameter to the DAL and returns its reply string
 * unchanged. Branch hit logging happens only on the getOmitClient path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model;
using Serialization;
using Model.User;
using DataAccessLayer;
using Model.Utility.Addon;
using System.Reflection;

namespace BusinessLogicLayer.Utility.Addon
{
   public class bllOmitClient
   {
        Model.User.modUsers _modUser;

        public Model.User.modUsers CurModUser
        {
            get { return _modUser; }
            set { _modUser = value; }
        }

        public bllOmitClient(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

        public Model.Settings.modZipClass getOmitClient(Model.Utility.Addon.OmitClientParam _OmitClientParam)
        {
            ListContainer _lstContainer = new ListContainer();
            DataTable dt = new DataAccessLayer.Utility.Addon.dalOmitClient(CurModUser).getOmitClient(_OmitClientParam);
            List<modOmitClient> lstOmitClient = null;
            // When the table is null or empty, the error goes to SendException and the container
            // gets no list before zipping.
            if (dt != null && dt.Rows.Count > 0)
            {
                lstOmitClient = getOmitClientList(dt);
                _lstContainer.Add(lstOmitClient);
            }
            else
                ExceptionFormating.SendException("Client Master Details Does Not Exist.");
            return bllBase.ZipWithSerialization(_lstContainer);
        }

        public Model.Settings.modZipClass getClientName(Model.Utility.Addon.OmitClientParam _OmitClientParam)
        {
            ListContainer _lstContainer = new ListContainer();
            DataTable dt = new DataAccessLayer.Utility.Addon.dalOmitClient(CurModUser).getClientName(_OmitClientParam);
            List<modOmitClient> lstOmitClient = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                // Unlike getOmitClient, the result is the caller's import list with names filled
                // in, not a list built from the rows, and no branch log is written.
                lstOmitClient = UpdateImportList(dt,_OmitClientParam);
                _lstContainer.Add(lstOmitClient);
            }
            else
                ExceptionFormating.SendException("Client Master Details Does Not Exist.");
            return bllBase.ZipWithSerialization(_lstContainer);
        }

        public string setOmitClient(Model.Utility.Addon.OmitClientParam _OmitClientParam)
        {
            string strReturn;
            strReturn = new DataAccessLayer.Utility.Addon.dalOmitClient(CurModUser).setOmitClient(_OmitClientParam);
            return strReturn;
        }

        private List<modOmitClient> getOmitClientList(DataTable dt)
        {
            List<modOmitClient> lstOmitClient = null;
            lstOmitClient = new List<modOmitClient>();
           // COMITBOHOLDINGSTATEMENT and COMITTRANSACTIONSTATEMENT fill the shorter COMITHOLDING
           // and COMITTRANSACTION properties. Sorting by CCLIENTBOID uses the default string
           // comparer.
           lstOmitClient = dt.Rows.Cast<DataRow>().Select(dr => new modOmitClient()
            {
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                COMITBILL = dr.GetString("COMITBILL"),
                COMITHOLDING = dr.GetString("COMITBOHOLDINGSTATEMENT"),
                COMITTRANSACTION = dr.GetString("COMITTRANSACTIONSTATEMENT"),
            }).ToList().OrderBy(o => o.CCLIENTBOID).ToList();

            if (CurModUser.IsBranchLogin)
            {
                //Branch hit logging, only for branch logins
                string strMsg;
                // Logged from this helper, so the method name in the message is getOmitClientList,
                // not getOmitClient.
                strMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstOmitClient.GetType().FullName, lstOmitClient.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strMsg);
            };
            return lstOmitClient;
        }

        private List<modOmitClient> UpdateImportList(DataTable vDataTable, OmitClientParam _OmitClientParam)
        {
            // The result keeps the import list's order and entries; the rows only supply names.
            List<modOmitClient> vloMaintenanceDetail1 = _OmitClientParam.ImportList.ToList();
             modOmitClient vloMaintenanceDetail;
            foreach (DataRow item in vDataTable.Rows)
            {
                // Rows with a blank BO ID are skipped.
                if (!string.IsNullOrWhiteSpace(item["CCLIENTBOID"].ToString()))
                {
                    // The match ignores trailing spaces on both sides, so "1201" matches "1201
                    // ". If the import list repeats an ID, only the first entry gets the name.
                    // Entries with no matching row keep their existing name, and rows with no
                    // matching entry are ignored.
                    vloMaintenanceDetail = vloMaintenanceDetail1.Where(x => x.CCLIENTBOID.TrimEnd() == item["CCLIENTBOID"].ToString().TrimEnd()).FirstOrDefault();
                   
                    if (vloMaintenanceDetail != null)
                    {
                        vloMaintenanceDetail.CCLIENTNAME = Convert.ToString(item["CCLIENTNAME"]);

                    }


                    }
            }
            return vloMaintenanceDetail1;
        }
      }
}
