/*
 * Supplies the general accounts screen and saves general account entries through
 * `dalGeneralAccounts`. The read maps account rows into `modGeneralAccounts`, then fetches group
 * codes and branch codes from `bllStaticData`. It serializes all three lists in a plain
 * `List<object>` without zipping, unlike the zipped containers of the other masters. The
 * configuration call forwards the entry fields and raises the reply when `HasError` flags it.
 */
using DataAccessLayer;
using Model;
using Model.Masters;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Model.Settings;
using Model.User;

namespace BusinessLogicLayer
{
    public class bllGeneralAccounts
    {
        public modUsers CurModUser { get; set; }

        public bllGeneralAccounts(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modZipClass GetGeneralAccounts()
        {
            List<object> arrLContainer = new List<object>();
            List<modGeneralAccounts> arrGeneral = null;
            DataTable dtGeneral = new DataTable();
            dalGeneralAccounts oGeneralAccounts = new dalGeneralAccounts(CurModUser);
            dtGeneral = oGeneralAccounts.GeneralAccounts();           
            // With no rows the account list stays null, but it is still added so the positions of
            // the later lists do not shift.
            if (dtGeneral.Rows.Count > 0)
            {
                arrGeneral = new List<modGeneralAccounts>();
                arrGeneral = dtGeneral.Rows.Cast<DataRow>().Select
                                    (dr => new modGeneralAccounts
                                    {
                                        CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                                        CBRANCH = dr.GetString("CBRANCH"),
                                        CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                                        CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                                        CACCOUNTGROUPTYPE = dr.GetString("CACCOUNTGROUPTYPE"),
                                        CDPACCOUNT = dr.GetString("CDPACCOUNT"),
                                        CGROUPCODE = dr.GetString("CGROUPCODE"),
                                        CGSTNUMBER = dr.GetString("CGSTNUMBER")
                                    }
                                    ).ToList();
            }
            bllStaticData oStaticData = new bllStaticData(CurModUser);
            List<modGroupCode> arrGroupCode = new List<modGroupCode>();
            arrGroupCode = oStaticData.GetGroupCode();
            List<modBranchCode> arrBranCode = new List<modBranchCode>();
            arrBranCode = oStaticData.GetBranchMasterCode();
            // Position order is accounts, group codes, then branch codes. Readers of the
            // serialized list index into it by that order.
            arrLContainer.Add(arrGeneral);
            arrLContainer.Add(arrGroupCode);
            arrLContainer.Add(arrBranCode);
            if (arrLContainer == null) ExceptionFormating.SendMessage("No records found.");
            return bllBase.SerializationWithoutZip(arrLContainer);
        }

        public string ConfigurationGeneralAccounts(string EntryCode, string AccountCode, string AccountName, string GroupCode, string BranchCode, string GSTNumber)
        {
            dalGeneralAccounts oGeneralAccounts = new dalGeneralAccounts(CurModUser);
            // The GST number is passed last, after the branch code, matching this method's
            // parameter order.
            string message = oGeneralAccounts.ConfigGeneralAccounts(EntryCode, AccountCode, AccountName , GroupCode, BranchCode, GSTNumber);
            if (ExceptionFormating.HasError(message)) ExceptionFormating.SendException(message);
            return message;
        }
    }
}
