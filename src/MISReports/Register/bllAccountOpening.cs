/*
 * Fetches account-opening charge rows through dalAccountOpening and maps each row to a
 * modAccountOpeningCharges. If the user is a branch login, it writes a hit-log entry, then returns
 * the list serialized into a modZipClass. The user given to the constructor is also handed to the
 * data-access object, so it must be set before getAccountOpening runs.
 */
using System;
using System.Data;
using System.Linq;
using DataAccessLayer.MISReports.Register;
using Model.MISReports.Register;
using Model.Settings;
using Model.User;
using Serialization;

namespace BusinessLogicLayer.MISReports.Register
{  
    public class bllAccountOpening
    {
         
        modUsers _CurModUser;
        public modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }

        public bllAccountOpening(modUsers oUser)
        {
            CurModUser = oUser;
        }
        
         public modZipClass getAccountOpening(modAccountOpeningChargesParam vParam)
        {
            DataTable objDataTable = null;
            
            dalAccountOpening objdalAccountOpening = new dalAccountOpening(CurModUser);
            objDataTable = objdalAccountOpening.getAccountOpening(vParam);
            // An absent table and a table with no rows give the same 'Record not found' message,
            // each tested on its own line.
            if (objDataTable == null) Model.ExceptionFormating.SendException("Record not found");
            if (objDataTable.Rows.Count == 0) Model.ExceptionFormating.SendException("Record not found");
            var arrAccountOpening = (from DataRow dr in objDataTable.Rows
                                     select new modAccountOpeningCharges()
                                     {
                                         CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                         CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                         DTRANSACTIONDATE = dr.GetDateTime("DTRANSACTIONDATE"),
                                         NRATEAPPLIED = dr.GetInt32("NRATEAPPLIED"),
                                         CDESCRIPTION = dr.GetString("Cnsdldescription"),
                                     }).ToList();
            //Added to add hit log
            if (CurModUser.IsBranchLogin)
            {
                // The format puts the method name, the list's full type name and the row count on
                // three lines, e.g. getAccountOpening, then
                // System.Collections.Generic.List`1[...], then 12.
                string sHitLogDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, arrAccountOpening.GetType().FullName, arrAccountOpening.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, sHitLogDetails);
            }
            return arrAccountOpening.Serialize();
        }
    }
}
