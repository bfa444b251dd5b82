/*
 * Builds the cheque issuance information report. Both public methods fetch the same DataTable from
 * dalChequeIssueInfo and pass a non-empty table to FillChequeIssueInfo, which maps each row to
 * modChequeIssueInfo and logs for branch logins. getChequeIssueInfoDetails zips the list, while
 * getChequeIssueInfoXtraReport wraps it in a dictionary under the key "ChequeIssueInfo". While
 * mapping, ApplyIndex gives each client BOID a group number held in three instance fields. Those
 * numbers therefore depend on row order and on any earlier calls made on the same instance.
 */
using DataAccessLayer.MainReports.Masters.Chequebook;
using Model;
using Model.MainReports.Masters.Chequebook;
using Model.Settings;
using Model.User;
using Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BusinessLogicLayer.MainReports.Masters.Chequebook
{
    public sealed class bllChequeIssueInfo
    {
        /// <summary>
        /// Together with _OldIndex and _CurrentIndex, this holds the grouping state for ApplyIndex.
        /// None of the three is reset between calls, so a second fill on the same instance
        /// continues numbering from where the first one stopped.
        /// </summary>
        private string _OldBOID;
        private int _OldIndex;
        /// <summary>
        /// Starts at 1, so the first BOID seen is numbered 1. It stays exactly one more than
        /// _OldIndex, both before any call and after each new BOID.
        /// </summary>
        private int _CurrentIndex = 1;

        public modUsers CurModUser { get; set; }

        // constructor
        public bllChequeIssueInfo(modUsers oUser)
        {
            CurModUser = oUser;
        }

        // get chequebook Issuance Details
        public modZipClass getChequeIssueInfoDetails(ChequeIssueInfoParam vChequeIssueInfoParam)
        {
            // Starts empty, so an empty list rather than null is zipped when no rows come back and
            // the message call returns.
            List<modChequeIssueInfo> lstChequeIssueInfo = new List<modChequeIssueInfo>();
            // call data access method to get data
            DataTable tblChequeIssueInfo = new dalChequeIssueInfo(CurModUser).getChequeIssueInfoDetails(vChequeIssueInfoParam);
            tblChequeIssueInfo.TableName = "tblChqInfo";
            if (tblChequeIssueInfo.Rows.Count > 0)
            {
                lstChequeIssueInfo = FillChequeIssueInfo(tblChequeIssueInfo);
            }
            // it no record found, return message
            if (tblChequeIssueInfo != null && tblChequeIssueInfo.Rows.Count == 0)
                ExceptionFormating.SendMessage("Cheque Issuance Information Details Does Not Exist.");
            // serialize and compress the data with zipstream
            return bllBase.ZipWithSerialization(lstChequeIssueInfo);
        }

        /// <summary>
        /// get cheque issue info details for xtra reports
        /// </summary>
        /// <param name="vChequeIssueInfoParam"></param>
        /// <returns></returns>
        public Dictionary<string, object> getChequeIssueInfoXtraReport(ChequeIssueInfoParam vChequeIssueInfoParam)
        {
            // return dictionary
            Dictionary<string, object> lstReturn = new Dictionary<string, object>();
            // Starts empty, so the dictionary entry below holds an empty list, not null, when the
            // table has no rows.
            List<modChequeIssueInfo> lstChequeIssueInfo = new List<modChequeIssueInfo>();
            // call data access method to get data
            DataTable tblChequeIssueInfo = new dalChequeIssueInfo(CurModUser).getChequeIssueInfoDetails(vChequeIssueInfoParam);
            tblChequeIssueInfo.TableName = "tblChequeIssueInfo";
            if (tblChequeIssueInfo != null && tblChequeIssueInfo.Rows.Count > 0)
            {
                lstChequeIssueInfo = FillChequeIssueInfo(tblChequeIssueInfo);
            }
            // The null test also covers a null return from FillChequeIssueInfo, although the
            // Rows.Count guard above keeps that from happening here.
            if (lstChequeIssueInfo == null || lstChequeIssueInfo.Count == 0) ExceptionFormating.SendMessage("Record not found");
            // The key is added even when the list is empty, so whenever this line is reached the
            // dictionary holds exactly one entry.
            lstReturn.Add("ChequeIssueInfo", lstChequeIssueInfo);
            return lstReturn;
        }

        /// <summary>
        /// get index based on BOID
        /// </summary>
        /// <param name="currentBOID"></param>
        /// <returns></returns>
        private int ApplyIndex(string currentBOID)
        {
            // Only consecutive equal BOIDs share a number, because the comparison is with the
            // previous BOID alone. For rows A, A, B, A the results are 1, 1, 2, 3. A match returns
            // _OldIndex; a new BOID is stored, _OldIndex advances, and _CurrentIndex is returned
            // before its increment.
            if (currentBOID == _OldBOID)
                return _OldIndex;
            _OldBOID = currentBOID;
            _OldIndex++;
            return _CurrentIndex++;
        }

        /// <summary>
        /// fill model from datatable
        /// </summary>
        /// <param name="vDataTable"></param>
        /// <returns></returns>
        private List<modChequeIssueInfo> FillChequeIssueInfo(DataTable vDataTable)
        {
            List<modChequeIssueInfo> lstChequeIssueInfo = null;
            // An empty table gives null; both public callers only reach this with rows present.
            if (vDataTable.Rows.Count == 0) return null;
            {
                // ToList enumerates the rows in table order and calls ApplyIndex once per row, so
                // the group numbers follow the order the data layer returns. CDISFORMAT maps "N"
                // to "Old" and any other value to "New".
                lstChequeIssueInfo = (from DataRow dr in vDataTable.Rows
                                      select new modChequeIssueInfo
                                      {
                                          NINDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                                          NBOOKNUMBER = dr.GetInt64("NBOOKNUMBER"),
                                          CISSUEDON = dr.GetString("DISSUEDON"),
                                          CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                          CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                          CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                          NSTARTCHEQUENO = dr.GetInt64("NSTARTCHEQUENO"),
                                          NENDCHEQUENO = dr.GetInt64("NENDCHEQUENO"),
                                          NTOTALCHEQUES = dr.GetInt64("NTOTALCHEQUES"),
                                          CSLIPBOOKTAG = dr.GetString("CSLIPBOOKTAG"),
                                          CSLIPBOOKTAGCODE = dr.GetString("CSLIPBOOKTAGCODE"),
                                          CSERIALNOPFX = dr.GetString("cserialnopfx"),
                                          CDISFORMAT = dr.GetString("CDISFormat") == "N" ? "Old" : "New",
                                          CEXPORTSTATUS = dr.GetString("cstatus"),
                                          NDISINSTRUCTIONID = dr.GetInt64("ndisinstructionid"),
                                          NDESPATCHCODE = dr.GetString("CDESPATCHDESC"),
                                          CCOURIERNAME = dr.GetString("CCOURIERNAME"),
                                          DDESPATCHDATE = dr.GetNullableDateTime("DDESPATCHDATE"),
                                          CREFERENCE = dr.GetString("CREFERENCE"),
                                          COPERATOR = dr.GetString("COPERATOR"),
                                          CCHECKER = dr.GetString("CCHECKER")
                                      }).ToList<modChequeIssueInfo>();
                // The log entry has three lines: the method name FillChequeIssueInfo, the list's
                // full type name and the row count.
                string strLogData = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstChequeIssueInfo.GetType().FullName, lstChequeIssueInfo.Count);
                // Only branch logins write the hit log.
                if (CurModUser.IsBranchLogin)
                {
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLogData);
                }
                return lstChequeIssueInfo;
            }
        }
    }
}
