/*
 * Fetches the audit-trail detail report for a modDetailReportparam filter through dalDetailReport
 * under the constructor's user. Each row becomes a modDetailReport carrying BO ID, client name, DP
 * internal reference number and DP status description. The method logs a branch hit for branch
 * logins and returns the list serialized with Serialization.Server.Serialize.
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
using DataAccessLayer.Utility.Audit_Trails;
using Model.Utility.AuditTrail;
using Model.Helper;
using Model.Settings;
using System.Reflection;
namespace BusinessLogicLayer.Utility.Audit_Trails
{
   public class bllDetailReport
   {
       Model.User.modUsers _modUser;

       public Model.User.modUsers curModUser
       {
           get { return _modUser; }
           set { _modUser = value; }
       }

       public bllDetailReport(Model.User.modUsers oUser)
       {
           curModUser = oUser;
       }

       public modZipClass getDetailReportDetails(Model.Utility.AuditTrail.modDetailReportparam vmodDetailReportparam)
       {
           dalDetailReport dObj = new dalDetailReport(curModUser);
           DataTable dt = dObj.getDetailReportDetails(vmodDetailReportparam);
           // A null or empty table is reported through SendException before mapping.
           if (dt == null || dt.Rows.Count == 0)
               ExceptionFormating.SendException("Summary Report Client Details Not Found");

           List<modDetailReport> lst = new List<modDetailReport>();
           lst = dt.Rows.Cast<DataRow>().Select(dr => new modDetailReport
           {
               CCLIENTBOID = dr.GetString("CCLIENTBOID"),
               CCLIENTNAME = dr.GetString("CCLIENTNAME"),
               CDPINTERNALREFERENCENO = dr.GetString("CDPINTERNALREFERENCENO"),
               CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION"),
           }).ToList();

           if (curModUser.IsBranchLogin)
           {
               //Branch hit logging, only for branch logins
               string strMsg;
               // Three-line message: method name, list type name and row count.
               strMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lst.GetType().FullName, lst.Count);
               bllHelper.WriteBranchHitLog(curModUser.LoginName, strMsg);
           };

           return Serialization.Server.Serialize(lst);
       }
   }
}
