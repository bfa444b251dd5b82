/*
 * Serves the remat verify, unverify and reject screens for the user passed to the constructor.
 * getRematDates returns the entry dates for a remat status and report type as serialized
 * modFromToDate records. getRematApprovalDetails returns the requests for one status and entry
 * date, mapped by FillRematVerifyUnverifyReject and zipped inside a ListContainer.
 * SetRematApproval sends a file name and report type to dalRematVerifyUnverifyReject and returns
 * its message less two leading characters. Errors in that message are raised instead. Both read
 * paths write a branch hit log when the user is a branch login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using Model.Utility;
using Model.Settings;
using Model.User;
using Model.Transactions.Remat;
using DataAccessLayer.Transactions.Remat;
using System.Data;
using System.Reflection;
using Model.MainReports;


namespace BusinessLogicLayer.Transactions.Remat
{
    public sealed class bllRematVerifyUnverifyReject
    {
         public modUsers CurModUser { get; set; }

     
         public bllRematVerifyUnverifyReject(modUsers oUser)
        {
            CurModUser = oUser;
        }

         #region getRematDates
         /// <summary>
         /// Unlike the detail method, this serializes the bare list with
         /// Serialization.Server.Serialize rather than zipping a ListContainer.
         /// </summary>
         public modZipClass getRematDates(string vRematStatus, FormType vReport)
         {
             List<modFromToDate> lModFromToDateDates = null;
             DataTable lDataTable = new dalRematVerifyUnverifyReject(CurModUser).getRematDates(vRematStatus, vReport);
             // Null and empty tables are both reported through ExceptionFormating.SendMessage with
             // "Record Not Found"; only the else branch builds the list.
             if (lDataTable == null) ExceptionFormating.SendMessage("Record Not Found");
             if (lDataTable.Rows.Count == 0) ExceptionFormating.SendMessage("Record Not Found");
             else
             {
                 lModFromToDateDates = new List<modFromToDate>();

                 // Each row yields one modFromToDate with only Date set, taken from DENTRYDATE;
                 // duplicate dates in the table stay duplicated in the list.
                 lModFromToDateDates = lDataTable.Rows.Cast<DataRow>().Select(
                 dr => new modFromToDate
                 {
                     Date = dr.GetDateTime("DENTRYDATE"),
                 }).ToList();
                 // The hit log is written inside the else branch, so it runs only when rows were
                 // mapped.
                 if (CurModUser.IsBranchLogin)
                 {
                     string mHitLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name,
                                                    lModFromToDateDates.GetType().FullName, lModFromToDateDates.Count);
                     bllHelper.WriteBranchHitLog(CurModUser.LoginName, mHitLog);
                 }
             }
             // If the else branch was skipped, lModFromToDateDates is still null when it is
             // serialized.
             return Serialization.Server.Serialize(lModFromToDateDates);
         }
         #endregion
         #region getRematApprovalDetails

         public modZipClass getRematApprovalDetails(string vDpStatus, DateTime vEntryDate, FormType vReport)
         {
             ListContainer lModList = new ListContainer();
             DataTable lDataTable = new dalRematVerifyUnverifyReject(CurModUser).getRematApprovalDetails(vDpStatus, vEntryDate, vReport);
             // Same null and empty handling as getRematDates, but with the text "Details not
             // found".
             if (lDataTable == null) ExceptionFormating.SendMessage("Details not found");
             if (lDataTable.Rows.Count == 0) ExceptionFormating.SendMessage("Details not found");
             else
                 lModList.Add(FillRematVerifyUnverifyReject(lDataTable));

             return bllBase.ZipWithSerialization(lModList);
         }

         #endregion
         #region SetRematApproval
         public string SetRematApproval(string vFileName, FormType vReport)
         {
             dalRematVerifyUnverifyReject ldalRematApprove = new dalRematVerifyUnverifyReject(CurModUser);
             string lMessage = ldalRematApprove.SetRematApproval(vFileName, vReport);
             // HasError is checked on the full message, so a failure is raised untrimmed.
             if (ExceptionFormating.HasError(lMessage)) ExceptionFormating.SendException(lMessage);
             // Strips two leading characters; a message shorter than that makes Substring throw.
             return lMessage.Substring(2);
         }

         #endregion


         #region FillRematVerifyUnverifyReject

         private List<modRematVerifyUnverifyReject> FillRematVerifyUnverifyReject(DataTable vDataTable)
         {
             List<modRematVerifyUnverifyReject> lListModeRematVerifyUnverifyReject = null;
             if (vDataTable.Rows.Count == 0) return null;
             // Every column here is read unconditionally, including CCHECKER, so the data layer's
             // table must contain all of them.
             lListModeRematVerifyUnverifyReject = vDataTable.Rows.Cast<DataRow>().Select(
                 dr => new modRematVerifyUnverifyReject
                 {
                     DENTRYDATE = dr.GetDateTime("DENTRYDATE"),
                     CRRFNUMBER = dr.GetString("CRRFNUMBER"),
                     NRRNNUMBER = dr.GetInt64("NRRNNUMBER"),
                     CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                     CISINCODE = dr.GetString("CISINCODE"),
                     NQUANTITY = dr.GetInt32("NQUANTITY"),
                     CTYPEOFSECURITIES = dr.GetString("CTYPEOFSECURITIES"),
                     CTYPEOFLOT = dr.GetString("CTYPEOFLOT"),
                     CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                     CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                     CMAKER = dr.GetString("CMAKER"),
                     CCHECKER = dr.GetString("CCHECKER"),
                     NTRANSACTION = dr.GetInt64("NTRANSACTION"),
                     CSECONDHOLDER = dr.GetString("CSECONDHOLDER"),
                     CTHIRDHOLDER = dr.GetString("CTHIRDHOLDER")
                 }
             ).ToList();
             // The log lists the method name, the list's full type name and the row count, one per
             // line.
             if (CurModUser.IsBranchLogin)
             {
                 string mHitLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name,
                     lListModeRematVerifyUnverifyReject.GetType().FullName, lListModeRematVerifyUnverifyReject.Count);
                 bllHelper.WriteBranchHitLog(CurModUser.LoginName, mHitLog);
             }
             return lListModeRematVerifyUnverifyReject;
         }
         #endregion
     }

}
