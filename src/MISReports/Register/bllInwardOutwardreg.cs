/*
 * Loads inward and outward document register rows through dalInwardOutwardreg and maps them to
 * modInwardOutwardreg objects. A missing or empty table reports 'Inward Outward Documents Details
 * Not Found'. Branch logins get a hit-log entry before the list is returned serialized into a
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
    public class bllInwardOutwardreg
    {
        modUsers _curModUser;
        public modUsers curModUser
        {
            get { return _curModUser; }
            set { _curModUser = value; }
        }

        public bllInwardOutwardreg(modUsers oUser)
        {
            curModUser = oUser;
        }


        /// <summary>
        /// This method is to Get InwardOutwardreg Details.
        /// </summary>
        /// <param name="vInwardOutwardregParam"></param>
        /// <returns></returns>
        public modZipClass getInwardOutwardreg(InwardOutwardregParam vInwardOutwardregParam)
        {
            
            System.Collections.Generic.List<modInwardOutwardreg> arrModInwardOutwardRegisterParam = null;
            DataTable objDataTable = null;
            dalInwardOutwardreg objNomineeLinkage = new dalInwardOutwardreg(curModUser);
            objDataTable = objNomineeLinkage.getInwardOutwardreg(vInwardOutwardregParam);
            // One condition covers both null and zero rows. The null test comes first, so Rows is
            // never read on a null table.
            if (objDataTable == null || objDataTable.Rows.Count == 0) Model.ExceptionFormating.SendException("Inward Outward Documents Details Not Found");
            arrModInwardOutwardRegisterParam = new System.Collections.Generic.List<modInwardOutwardreg>();
            arrModInwardOutwardRegisterParam = (from DataRow dr in objDataTable.Rows
                                                select new modInwardOutwardreg()
                                                {
                   // Column names differ from property names: DRECGIVDATE feeds ReceivedDate,
                   // CRECGIVBY feeds Receivedby, CREFERENCE feeds RefNo and CDESPATCHDESC feeds
                   // Dispatchby. CINOUTFLAG is copied under its own name.
                   ReceivedDate = dr.GetDateTime("DRECGIVDATE"),                                                                                   
                   CBOID = dr.GetString("CCLIENTBOID"),
                   CName = dr.GetString("CCLIENTNAME"),
                   Receivedby = dr.GetString("CRECGIVBY"),
                   Operator = dr.GetString("COPERATOR"),
                   RefNo = dr.GetString("CREFERENCE"),
                   DocumentDesc = dr.GetString("CDOCUMENTDESC"),
                   Dispatchby = dr.GetString("CDESPATCHDESC"),
                   CINOUTFLAG= dr.GetString("CINOUTFLAG"),
                   }).ToList();
               //Added to add hit log
            if (curModUser.IsBranchLogin)
            {
                // The entry is the method name, the list type and the row count on separate lines,
                // e.g. getInwardOutwardreg, the List type name, then 40.
                string sHitLogDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, arrModInwardOutwardRegisterParam.GetType().FullName, arrModInwardOutwardRegisterParam.Count);
                bllHelper.WriteBranchHitLog(curModUser.LoginName, sHitLogDetails);
            }
            return arrModInwardOutwardRegisterParam.Serialize();
        }
    }
}
