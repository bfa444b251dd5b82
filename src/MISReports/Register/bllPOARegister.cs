/*
 * Produces the POA register. dalPOARegister returns rows for the given report parameters, and each
 * row becomes a modPOARegister holding client, holder and POA details plus branch, family, group
 * and client codes. Branch logins get a hit-log entry, and the list is returned serialized into a
 * modZipClass.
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
    public class bllPOARegister
    {
         
        modUsers _CurModUser;
        public modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }

        public bllPOARegister(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// This method is to Get POARegisterDetails.
        /// </summary>
        /// <param name="POARegisterReportParam"></param>
        /// <returns></returns>
        public modZipClass getPOARegisterDetails(modPOARegisterReportParam POARegisterReportParam)
        {
            // The data-access object receives CurModUser, the same user passed to this class's
            // constructor.
            dalPOARegister objdalPOARegister = new dalPOARegister(CurModUser);            
            DataTable objDataTable = 
             objdalPOARegister.getPOARegisterDetails(POARegisterReportParam);
            // Null and zero-row results are tested separately but give the same 'Record Not Found'
            // message.
            if (objDataTable == null) Model.ExceptionFormating.SendException("Record Not Found");
            if (objDataTable.Rows.Count == 0) Model.ExceptionFormating.SendException("Record Not Found");
            var arrTransactions = (from DataRow dr in objDataTable.Rows
                                   select new modPOARegister()
                                   {
                                       // DCREATIONDATE uses GetDateTime and DDEACTIVATIONDATE uses
                                       // GetNullableDateTime, so only the deactivation date is
                                       // held as a nullable value.
                                       CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                       CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                       DCREATIONDATE = dr.GetDateTime("DCREATIONDATE"),
                                       CPOANAME = dr.GetString("CPOANAME"),
                                       CPOAID = dr.GetString("CPOAID"),
                                       DDEACTIVATIONDATE = dr.GetNullableDateTime("DDEACTIVATIONDATE"),
                                       CSECONDHOLDERNAME = dr.GetString("CSECONDHOLDERNAME"),
                                       CTHIRDHOLDERNAME = dr.GetString("CTHIRDHOLDERNAME"),
                                       CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                       CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                                       CGROUPCODE = dr.GetString("CGROUPCODE"),
                                       CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                                   }).ToList();
       //Added to add hit log
       if (CurModUser.IsBranchLogin)
            {
                // The entry has three lines: getPOARegisterDetails, the list's full type name,
                // then the row count, e.g. 7.
                string sHitLogDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, arrTransactions.GetType().FullName, arrTransactions.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, sHitLogDetails);
            }
         
            return arrTransactions.Serialize();
        }


    }
}
