/*
 * Reads and writes the per-client financial-transfer flag through dalUnmarkFinTransferFlag, using
 * the user given to the constructor. getUnmarkFinTransferFlagList returns the flag rows as typed
 * objects. getUnmarkFinTransferFlag wraps that same list with bllBase.ZipWithSerialization for the
 * client. setUnmarkFinTransferFlag returns the DAL's reply string unchanged.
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
using DataAccessLayer.Utility.Addon;
using Model.Utility.Addon;
using Model.Helper;
using Model.Settings;
using System.Reflection;

namespace BusinessLogicLayer.Utility.Addon
{
   public class bllUnmarkFinTransferFlag
    {

        Model.User.modUsers _modUser;

        public Model.User.modUsers CurModUser
        {
            get { return _modUser; }
            set { _modUser = value; }
        }

        public bllUnmarkFinTransferFlag(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modZipClass getUnmarkFinTransferFlag(UnmarkFinTransferFlagParam vUnmarkFinTransferFlagParam)
        {

            // When nothing is found, the method below returns null, and that null is zipped as is.
            List<modUnmarkFinTransferFlag> plist = getUnmarkFinTransferFlagList(vUnmarkFinTransferFlagParam);
            return bllBase.ZipWithSerialization(plist);
        }

        public List<modUnmarkFinTransferFlag> getUnmarkFinTransferFlagList(UnmarkFinTransferFlagParam vUnmarkFinTransferFlagParam)
        {

            List<modUnmarkFinTransferFlag> plist = null;
            DataTable dt = new DataAccessLayer.Utility.Addon.dalUnmarkFinTransferFlag(CurModUser).getUnmarkFinTransferFlag(vUnmarkFinTransferFlagParam);
            // With no rows, SendException is called and plist stays null.
            if (dt != null && dt.Rows.Count > 0)
                plist = FillUnmarkFinTransferFlag(dt);
            else
                ExceptionFormating.SendException("Financial Transfer Flag Details Does Not Exist.");
            return plist;
        }

        public string setUnmarkFinTransferFlag(UnmarkFinTransferFlagParam vUnmarkFinTransferFlagParam)
        {
            string strReturn = string.Empty;
            strReturn=new DataAccessLayer.Utility.Addon.dalUnmarkFinTransferFlag(CurModUser).setUnmarkFinTransferFlag(vUnmarkFinTransferFlagParam);
            return strReturn;
        }

     

        private List<modUnmarkFinTransferFlag> FillUnmarkFinTransferFlag(DataTable vDataTable)
        {
            List<modUnmarkFinTransferFlag> lst = null;
            // Its one caller already checks for rows; for an empty table this guard returns null
            // without logging.
            if (vDataTable.Rows.Count == 0)
                return null;
            // Column names differ from property names here: BRANCHNAME, FAMILYNAME and TRANSFER
            // fill CBRANCHNAME, CFAMILYNAME and the integer NTRANSFER.
            lst = vDataTable.Rows.Cast<DataRow>().Select(dr => new modUnmarkFinTransferFlag()
            {
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                CBRANCHNAME = dr.GetString("BRANCHNAME"),
                CFAMILYNAME = dr.GetString("FAMILYNAME"),
                NTRANSFER = dr.GetInt32("TRANSFER")
            }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                //Branch hit logging, only for branch logins
                string strMsg;
                // Logged inside this helper, so the recorded method name is
                // FillUnmarkFinTransferFlag.
                strMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lst.GetType().FullName, lst.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strMsg);
            };

            return lst;
        }

    }
}
