/*
 * Feeds a verification screen for freeze and unfreeze records. One method reads and maps the
 * records that match a parameter object. The other passes a list of records, with the same kind of
 * parameter, to the data layer to save a verify or unverify. Both build a fresh
 * dalFreezeUnfreezeVerify with the stored user. For branch logins, the read also writes its method
 * name, type and row count to the branch hit log.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Model.Settings;
using Model.Transactions;
using DataAccessLayer.Transactions;
using Model.Masters;
using BusinessLogicLayer.Helper;
using Serialization;

namespace BusinessLogicLayer.Transactions
{

    public class bllFreezeUnfreezeVerify
    {
        /// <summary>
        /// Backing field for the private CurrUser property. The constructor sets it, and both
        /// methods pass it to the data layer.
        /// </summary>
        Model.User.modUsers mvmodUsers;

        public bllFreezeUnfreezeVerify(Model.User.modUsers oUser)
        {
            CurrUser = oUser;
        }

        private Model.User.modUsers CurrUser
        {

            get { return mvmodUsers; }
            set { mvmodUsers = value; }
        }

        /// <summary>
        /// Calls SendMessage with 'Record Not Found' when the table is null or empty. Here the
        /// dates and quantity are read with GetDateTime and GetDouble rather than the nullable
        /// helpers used elsewhere, and the level description is included.
        /// </summary>
        public modZipClass getFreezeUnfreezeVerifyDetails(modFreezeUnfreezeParam vmodFreezeUnfreezeParam)
        {
            dalFreezeUnfreezeVerify _dalFreezeUnfreezeVerify = new dalFreezeUnfreezeVerify(CurrUser);
            var _dt = _dalFreezeUnfreezeVerify.getFreezeUnfreezeVerifyDetails(vmodFreezeUnfreezeParam);
            if (_dt == null || _dt.Rows.Count == 0) Model.ExceptionFormating.SendMessage("Record Not Found");
            // CMAKER takes the 'cmaker' column when ISVERIFY is true and the 'cchecker' column
            // otherwise, so the same field names a different user depending on the mode. Example:
            // with ISVERIFY false it is filled from 'cchecker'.
            List<modFreezeUnFreeze> l_modFreezeUnfreezeVerify = (from DataRow dr in _dt.Rows
                                                                 select new modFreezeUnFreeze
                                                                 {
                                                                     CCLIENTBOID = BLLExtension.GetString(dr, "cclientboid"),
                                                                     CCLIENTNAME = BLLExtension.GetString(dr, "Cclientname"),
                                                                     CISINCODE = BLLExtension.GetString(dr, "cisincode"),
                                                                     CCOMPANYNAME = BLLExtension.GetString(dr, "Ccompanyname"),
                                                                     DDATEOFISSUE = BLLExtension.GetDateTime(dr, "ddateofissue"),
                                                                     DEXECUTIONDATE = BLLExtension.GetDateTime(dr, "dexecutiondate"),
                                                                     NQUANTITY = BLLExtension.GetDouble(dr, "nquantity"),
                                                                     CFREEZEDESC = BLLExtension.GetString(dr, "freezedesc"),
                                                                     CREASONDESCRIPTION = BLLExtension.GetString(dr, "creasondescription"),
                                                                     CLEVELDESCRIPTION = BLLExtension.GetString(dr, "cleveldescription"),
                                                                     NTRANSACTION = BLLExtension.GetInt64(dr, "ntransaction"),
                                                                     CFREEZEREMARK = BLLExtension.GetString(dr, "cremarks"),
                                                                     CBPINSTID = BLLExtension.GetString(dr, "cfreezereferenceno"),
                                                                     CMAKER = vmodFreezeUnfreezeParam.ISVERIFY ? BLLExtension.GetString(dr, "cmaker") : BLLExtension.GetString(dr, "cchecker"),
                                                                     CROWID = BLLExtension.GetString(dr, "rowid")
                                                                 }).ToList();
            if (CurrUser.IsBranchLogin)
            {
                var s = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, l_modFreezeUnfreezeVerify.GetType().FullName, l_modFreezeUnfreezeVerify.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, s);
            }
            return Server.Serialize(l_modFreezeUnfreezeVerify);
        }

        /// <summary>
        /// Passes the list and the parameter to the data layer unchanged and returns its string
        /// result.
        /// </summary>
        public string SaveFreezeUnFreezeVerifyUnverifyDetails(List<modFreezeUnFreeze> vList ,modFreezeUnfreezeParam vmodFreezeUnfreezeParam)
        {
            dalFreezeUnfreezeVerify _dalFreezeUnfreezeVerify = new dalFreezeUnfreezeVerify(CurrUser);
            return _dalFreezeUnfreezeVerify.SaveFreezeUnFreezeVerifyUnverifyDetails(vList,vmodFreezeUnfreezeParam);
        }

    }
}
