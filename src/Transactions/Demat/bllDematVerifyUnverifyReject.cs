/*
 * Fetches and approves demat requests for the user passed to the constructor.
 * getDematApprovalDetails asks dalDematVerifyUnverifyReject for rows matching a DP status, entry
 * date and report type. It maps them through FillDematVerifyUnverifyReject, wraps the list in a
 * ListContainer and returns it zipped and serialized. SetDematApproval hands a dispatch date, file
 * name and report type to the same data-layer class and returns its message with the first two
 * characters removed. The stored modUsers goes to every data-layer object and decides whether
 * branch hit logging runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using Model.Utility;
using Model.Settings;
using Model.User;
using Model.Transactions.Demat;
using DataAccessLayer.Transactions.Demat;
using System.Data;
using System.Reflection;

namespace BusinessLogicLayer.Transactions.Demat
{
    public sealed class bllDematVerifyUnverifyReject
    {
        /// <summary>
        /// Given to each data-layer object built here; its IsBranchLogin and LoginName control the
        /// hit log written after mapping.
        /// </summary>
        public modUsers CurModUser { get; set; }

        public bllDematVerifyUnverifyReject(modUsers oUser)
        {
            CurModUser = oUser;
        }

        #region getDematApprovalDetails

        public modZipClass getDematApprovalDetails(string vDpStatus, DateTime vEntryDate, FormType vReport)
        {
            ListContainer lModList = new ListContainer();
            DataTable lDataTable = new dalDematVerifyUnverifyReject(CurModUser).getDematApprovalDetails(vDpStatus, vEntryDate, vReport);
            // A null table and an empty table are both reported through
            // ExceptionFormating.SendMessage with the same text; only a table with rows reaches
            // the mapping branch.
            if (lDataTable == null) ExceptionFormating.SendMessage("Demat details not found");
            if (lDataTable.Rows.Count == 0) ExceptionFormating.SendMessage("Demat details not found");
            else
                lModList.Add(FillDematVerifyUnverifyReject(lDataTable));

            // The container holds at most one entry, the whole mapped list, and it is packed by
            // bllBase.ZipWithSerialization.
            return bllBase.ZipWithSerialization(lModList);
        }

        #endregion
        #region SetDematApproval

        public string SetDematApproval(DateTime vDispatchDate, string vFileName, FormType vReport)
        {
            dalDematVerifyUnverifyReject ldaldematApprove = new dalDematVerifyUnverifyReject(CurModUser);
            string lMessage = ldaldematApprove.SetDematApproval(vDispatchDate, vFileName, vReport);
            // The raw data-layer message is checked first, so an error message is raised whole and
            // is never trimmed.
            if (ExceptionFormating.HasError(lMessage)) ExceptionFormating.SendException(lMessage);
            // The first two characters are dropped before returning, so a message shorter than two
            // characters makes Substring throw ArgumentOutOfRangeException.
            return lMessage.Substring(2);
        }

        #endregion

        #region FillDematVerifyUnverifyReject

        private List<modDematVerifyUnverifyReject> FillDematVerifyUnverifyReject(DataTable vDataTable)
        {
            List<modDematVerifyUnverifyReject> lListModeDematVerifyUnverifyReject = null;
            if (vDataTable.Rows.Count == 0) return null;
            // Each DataRow becomes one record in row order. CCHECKER and CREJECTIONREASON are read
            // only when the table has those columns, and are otherwise set to an empty string, so
            // result sets without them still map.
            lListModeDematVerifyUnverifyReject = vDataTable.Rows.Cast<DataRow>().Select(
                dr => new modDematVerifyUnverifyReject
                {
                    DENTRYDATE = dr.GetDateTime("DENTRYDATE"),
                    CDRFNUMBER = dr.GetString("CDRFNUMBER"),
                    CREFNO = dr.GetString("CREFNO"),
                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                    CISINCODE = dr.GetString("CISINCODE"),
                    NQUANTITY = dr.GetInt32("NQUANTITY"),
                    DDISPATCHDATE = dr.GetDateTime("DDISPATCHDATE"),
                    NSTARTDISTINCTIVENO = dr.GetInt64("NSTARTDISTINCTIVENO"),
                    NENDDISTINCTIVENO = dr.GetInt64("NENDDISTINCTIVENO"),
                    CFOLIONUMBER = dr.GetString("CFOLIONUMBER"),
                    CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                    CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                    CMAKER = dr.GetString("CMAKER"),
                    CCHECKER = vDataTable.Columns.Contains("CCHECKER") ? dr.GetString("CCHECKER") : "",
                    NTRANSACTION = dr.GetInt32("NTRANSACTION"),
                    NSUBTRANSACTION = dr.GetInt32("NSUBTRANSACTION"),
                    CSECONDHOLDERNAME = dr.GetString("CSECONDHOLDERNAME"),
                    CTHIRDHOLDERNAME = dr.GetString("CTHIRDHOLDERNAME"),
                    CCERTIFICATENUMBER = dr.GetString("CCERTIFICATENUMBER"),
                    NNOOFCERTIFICATES = dr.GetInt32("NNOOFCERTIFICATES"),
                    NFACEVALUE = dr.GetInt32("NFACEVALUE"),
                    CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION"),
                    CREJECTIONREASON = vDataTable.Columns.Contains("CREJECTIONREASON") ? dr.GetString("CREJECTIONREASON") : ""

                }
            ).ToList();
            // The log text holds the method name, the list's full type name and the row count on
            // separate lines; for three rows the last line is "3".
            if (CurModUser.IsBranchLogin)
            {
                string mHitLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name,
                    lListModeDematVerifyUnverifyReject.GetType().FullName, lListModeDematVerifyUnverifyReject.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, mHitLog);
            }
            return lListModeDematVerifyUnverifyReject;
        }

        #endregion
    }
}
