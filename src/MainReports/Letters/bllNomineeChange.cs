/*
 * Builds nominee-change letter data. dalNomineeChange returns a table for the current user's
 * parameters, the rows are sorted by CCLIENTBOID, and FillNomineeChange maps each row to a
 * modNomineeChange. That model holds the old and new values of each nominee field side by side,
 * with the client's address and contact details. getNomineeChange returns the list zipped inside a
 * ListContainer, and getNomineeChangeXtraReport returns it as the "NomineeChange" dictionary
 * entry. ApplyIndex numbers the clients using counters that persist across calls on the instance.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using BusinessLogicLayer;
using DataAccessLayer.MainReports.Letters;
using Model;
using Model.Settings;
using Model.User;

#endregion

namespace BusinessLogicLayer.MainReports.Letters
{
    public sealed class bllNomineeChange
    {
        /// <summary>
        /// Counters shared by every FillNomineeChange call on this instance: the last BOID, its
        /// index, and the next index to issue, starting at 1.
        /// </summary>
        private string _OldBOID;
        private int _OldIndex;
        private int _CurrentIndex = 1;

        public bllNomineeChange(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modUsers CurModUser { get; set; }

        public Dictionary<string, object> getNomineeChangeXtraReport(NomineeChangeParam vNomineeChangeParam)
        {
            var vDictionary = new Dictionary<string, object>();
            var modReports = new List<modNomineeChange>();
            var dtbl = new dalNomineeChange(CurModUser).getNomineeChange(vNomineeChangeParam);
            dtbl.TableName = "tblNomineeChange";
            if (dtbl.Rows.Count > 0)
            {
                // Sorting groups all rows of a client together, so ApplyIndex gives each client
                // one number however many changes it has.
                dtbl.DefaultView.Sort = "CCLIENTBOID";
                modReports = FillNomineeChange(dtbl.DefaultView.ToTable());
            }
            // The Count test catches an empty table, because modReports keeps its initial empty
            // list unless rows were found.
            if (modReports == null || modReports.Count == 0)
                ExceptionFormating.SendMessage("Record not found");
            vDictionary.Add("NomineeChange", modReports);
            return vDictionary;
        }

        public modZipClass getNomineeChange(NomineeChangeParam vNomineeChangeParam)
        {
            var vListContainer = new ListContainer();
            var modReports = new List<modNomineeChange>();
            var dtbl = new dalNomineeChange(CurModUser).getNomineeChange(vNomineeChangeParam);
            dtbl.TableName = "tblNomineeChange";
            if (dtbl.Rows.Count > 0)
            {
                // The same BOID sort as the dictionary path keeps the numbering identical between
                // the two outputs for the same data.
                dtbl.DefaultView.Sort = "CCLIENTBOID";
                modReports = FillNomineeChange(dtbl.DefaultView.ToTable());
                vListContainer.AddCollection(modReports);
            }
            // Only a zero-row table sends this message; otherwise the filled container is zipped
            // and returned.
            if (dtbl != null && dtbl.Rows.Count == 0)
                ExceptionFormating.SendMessage("Nominee Change Details Does Not Exist.");
            return bllBase.ZipWithSerialization(vListContainer);
        }

        /// <summary>
        /// Returns the stored index when the BOID matches the previous row. A new BOID is recorded,
        /// _OldIndex advances, and _CurrentIndex is returned before it increments. From (null, 0,
        /// 1), sorted BOIDs A, A, B, B, C give 1, 1, 2, 2, 3.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID) return _OldIndex;
            _OldBOID = currentBOID;
            _OldIndex++;
            return _CurrentIndex++;
        }

        private List<modNomineeChange> FillNomineeChange(DataTable vDataTable)
        {
            List<modNomineeChange> VReportFailedInstruction = null;
            if (vDataTable.Rows.Count == 0) return null;
            // Each nominee attribute is read from a paired OLD and NEW column, so one model shows
            // the before and after values along with the CMODIFIEDBY and DMODIFIEDDATE columns.
            // ToList evaluates the rows at once, in sorted order, for ApplyIndex.
            VReportFailedInstruction = vDataTable.Rows.Cast<DataRow>().Select(dr => new modNomineeChange
            {
                INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CNOMINEEMINOROLD = dr.GetString("CNOMINEEMINOROLD"),
                CNOMINEEMINORNEW = dr.GetString("CNOMINEEMINORNEW"),
                DNOMINEEMINORDOBOLD = dr.GetNullableDateTime("DNOMINEEMINORDOBOLD"),
                DNOMINEEMINORDOBNEW = dr.GetNullableDateTime("DNOMINEEMINORDOBNEW"),
                CNOMINEENAMEOLD = dr.GetString("CNOMINEENAMEOLD"),
                CNOMINEENAMENEW = dr.GetString("CNOMINEENAMENEW"),
                CNOMINEEADDRESS1OLD = dr.GetString("CNOMINEEADDRESS1OLD"),
                CNOMINEEADDRESS1NEW = dr.GetString("CNOMINEEADDRESS1NEW"),
                CNOMINEEADDRESS2OLD = dr.GetString("CNOMINEEADDRESS2OLD"),
                CNOMINEEADDRESS2NEW = dr.GetString("CNOMINEEADDRESS2NEW"),
                CNOMINEEADDRESS3OLD = dr.GetString("CNOMINEEADDRESS3OLD"),
                CNOMINEEADDRESS3NEW = dr.GetString("CNOMINEEADDRESS3NEW"),
                CNOMINEEADDRESS4OLD = dr.GetString("CNOMINEEADDRESS4OLD"),
                CNOMINEEADDRESS4NEW = dr.GetString("CNOMINEEADDRESS4NEW"),
                CNOMINEEPINCODEOLD = dr.GetString("CNOMINEEPINCODEOLD"),
                CNOMINEEPINCODENEW = dr.GetString("CNOMINEEPINCODENEW"),
                CMODIFIEDBY = dr.GetString("CMODIFIEDBY"),
                DMODIFIEDDATE = dr.GetNullableDateTime("DMODIFIEDDATE"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                CCLIENTTELEPHONENO = dr.GetString("CCLIENTTELEPHONENO"),
                CCLIENTFAXNO = dr.GetString("CCLIENTFAXNO"),
                CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                CEMAILADDRESS = dr.GetString("CEMAILADDRESS")
            }).ToList();
            // For branch logins, the log text is the method name, the full type name of the list
            // and its count, each on its own line.
            if (CurModUser.IsBranchLogin)
            {
                var callInfo = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                                             VReportFailedInstruction.GetType().FullName, VReportFailedInstruction.Count);
                
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, callInfo);
            }
            return VReportFailedInstruction;
        }

    }
}
