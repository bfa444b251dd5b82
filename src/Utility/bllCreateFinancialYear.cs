/*
 * Lists financial years and inserts a new one for the user in CurModUser. dalCreateFinancialYear
 * supplies a DataTable, each row becomes a modCreateFinancialYear with company name, year label,
 * and start and end dates, and the list is zipped by bllBase.ZipWithSerialization.
 * InsertFinancialYear checks the data-access reply with HasError and returns it without its first
 * two characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using DataAccessLayer;
using System.Data.SqlClient;
using System.Data;
using System.Reflection;
using DataAccessLayer.Utility;
using Model.User;
using Model.Settings;
using Model.Utility;

namespace BusinessLogicLayer.Utility
{
    public class bllCreateFinancialYear
    {
        Model.User.modUsers _CurModUser;


        public bllCreateFinancialYear(modUsers user)
        {
            CurModUser = user;
        }


        public Model.User.modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }

        #region "getFinancialList Method"
        public Model.Settings.modZipClass getFinancialList()
        {
            // Starts as an empty list, so a table with no rows still produces a non-null list to
            // log and zip.
            List<Model.Utility.modCreateFinancialYear> lstUser = new List<modCreateFinancialYear>();

              dalCreateFinancialYear dalOBJ = new dalCreateFinancialYear(CurModUser);
                DataTable dt = dalOBJ.getFinancialList();


                if (dt == null)
                    Model.ExceptionFormating.SendMessage("Record not Found");
                else if (dt.Rows.Count == 0)
                    Model.ExceptionFormating.SendMessage("Record not Found");
             
                    // This mapping is not inside an else branch, so it runs after either not-found
                    // message returns; with an empty table it yields an empty list, which is then
                    // logged and zipped.
                    lstUser = (from dr in dt.Rows.Cast<DataRow>()
                               select new Model.Utility.modCreateFinancialYear()
                               {
                                   CompanyName= dr.GetString("CCOMPANYNAME"),
                                   FinancialYear  = dr.GetString("CFINANCIALYEAR"),
                                   EndDate  = dr.GetDateTime("DENDDATE"),
                                   StartDate  = dr.GetDateTime("DSTARTDATE"),
                               }).ToList<modCreateFinancialYear>();

                   
                // With branch logins, the count logged is the number of financial-year rows
                // mapped, zero for an empty table.
                if (CurModUser.IsBranchLogin)
                {
                    string logHistory = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstUser.GetType().FullName, lstUser.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, logHistory);
                }
                

            return bllBase.ZipWithSerialization(lstUser);
        }
        #endregion



        #region "InsertFinancialYear Method"

        /// <summary>
        /// Call dalCreateFinancialYear InsertFinancialYear method and get back the result
        /// Get a success message or error messages 
        /// from DAL and send it to the screen
        /// </summary>
        public string InsertFinancialYear(Model.Utility.modCreateFinancialYear FinancialYear)
        {
            dalCreateFinancialYear dalOBJ = new dalCreateFinancialYear(CurModUser);
            string vMessage = dalOBJ.InsertFinancialYear(FinancialYear);

            if (Model.ExceptionFormating.HasError(vMessage))
                Model.ExceptionFormating.SendException(vMessage);

            // As with the company insert, the first two characters are dropped, so the reply must
            // be at least two characters long or Substring throws ArgumentOutOfRangeException.
            return vMessage.Substring(2);
        }
        #endregion
    }
}
