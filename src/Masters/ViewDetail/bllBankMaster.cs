/*
 * Fetches the full bank master list and returns it zipped and serialized. getAllBankDetail builds
 * a Package with its BankMaster flag set and hands it to dalBankMaster. It then passes the table
 * and the same package to getBankMaster, which maps each row into a modImportBankMaster.
 */
using DataAccessLayer.Masters.ViewDetail;
using Model;
using Model.Files;
using Model.Masters;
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
    public class bllBankMaster
    {

        /// <summary>
        /// Holds the user behind CurModUser. The constructor sets it, and every dalBankMaster built
        /// here receives it.
        /// </summary>
        private modUsers _modUsers;

        public modUsers CurModUser
        {
            get { return _modUsers; }
            set { _modUsers = value; }
        }

        public bllBankMaster(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modZipClass getAllBankDetail()
        {
            // The BankMaster flag set here is what lets getBankMaster map rows; without it that
            // method returns null.
            Package package = new Package();
            package.BankMaster = true;

            List<modImportBankMaster> lstmodImportBankMaster = new List<modImportBankMaster>();
            dalBankMaster dalBankMaster = new dalBankMaster(CurModUser);
            DataTable dsFile = dalBankMaster.getAllBankDetail(package);
            // Only a null table is reported here. An empty table gives an empty list, which is
            // still zipped and returned.
            if ((dsFile == null)) ExceptionFormating.SendException("Table not found");
            else lstmodImportBankMaster = getBankMaster(package, dsFile);
            return bllBase.ZipWithSerialization(lstmodImportBankMaster);
        }

        /// <summary>
        /// Returns null when the package's BankMaster flag is false. Otherwise it returns one
        /// object per row and writes the branch hit log for branch logins.
        /// </summary>
        private List<modImportBankMaster> getBankMaster(Package package, DataTable ds)
        {
            List<modImportBankMaster> lstmodImportBankMaster = null;
            if (package.BankMaster == true)
            {
                lstmodImportBankMaster = (from dr in ds.Rows.Cast<DataRow>()
                                          select new modImportBankMaster
                                          {
                                              BankId = dr.GetString("CBANKID"),
                                              BankIFSC = dr.GetString("CBANKIFSC"),
                                              BankMICR = dr.GetString("CBANKMICR"),
                                              BankName = dr.GetString("CBANKNAME"),
                                              BranchName = dr.GetString("CBRANCHNAME"),
                                              Address1 = dr.GetString("CBANKADDRESS1"),
                                              Address2 = dr.GetString("CBANKADDRESS2"),
                                              Address3 = dr.GetString("CBANKADDRESS3"),
                                              Address4 = dr.GetString("CBANKADDRESS4"),
                                              Pincode = dr.GetString("CBANKPINCODE"),
                                              Status = dr.GetString("NSTATUS")
                                          }).ToList();
                if (CurModUser.IsBranchLogin) { string logData = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstmodImportBankMaster.GetType().FullName, lstmodImportBankMaster.Count); bllHelper.WriteBranchHitLog(CurModUser.LoginName, logData); }
            }
            return lstmodImportBankMaster;
        }

      
    }
}
