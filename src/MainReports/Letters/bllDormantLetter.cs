/*
 * Builds dormant-account letter data. dalDormantLetter supplies a table for the current user, the
 * rows are sorted by CCLIENTBOID, and FillDormantLetter maps each row to a modDormantLetter.
 * getDormantLetter wraps the list in a ListContainer and returns it zipped through
 * bllBase.ZipWithSerialization. getDormantLetterXtraReport instead returns the list under the key
 * "DormantLetter" in a dictionary. Row numbers come from ApplyIndex, whose three counter fields
 * live on the instance and are never reset, so a second call on the same object continues the
 * numbering.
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
using Model.MainReports.Letters;
using Model.Settings;
using Model.User;

#endregion

namespace BusinessLogicLayer.MainReports.Letters
{
    public sealed class bllDormantLetter
    {
        /// <summary>
        /// Last BOID seen and the number it was given; a row with this same BOID reuses _OldIndex
        /// instead of taking a new number.
        /// </summary>
        private string _OldBOID;
        private int _OldIndex;
        /// <summary>
        /// Next number to hand out; starting at 1 gives the first client index 1.
        /// </summary>
        private int _CurrentIndex = 1;

        public bllDormantLetter(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modUsers CurModUser { get; set; }

        public modZipClass getDormantLetter(DormantLetterParam vDormantLetterParam)
        {
            var vListContainer = new ListContainer();
            var modReports = new List<modDormantLetter>();
            var dtbl = new dalDormantLetter(CurModUser).getDormantLetter(vDormantLetterParam);
            dtbl.TableName = "tblClientDetails";
            if (dtbl.Rows.Count > 0)
            {
                // Sorting by BOID puts every row of one client next to the others, which
                // ApplyIndex needs in order to give them one shared index.
                dtbl.DefaultView.Sort = "CCLIENTBOID";
                modReports = FillDormantLetter(dtbl.DefaultView.ToTable());
                vListContainer.AddCollection(modReports);
            }
            // Only an empty table triggers this message; a non-empty table always reaches the zip
            // step with its filled container.
            if (dtbl != null && dtbl.Rows.Count == 0)
                ExceptionFormating.SendMessage("Dormant Details Does Not Exist.");
            return bllBase.ZipWithSerialization(vListContainer);
        }

        public Dictionary<string, object> getDormantLetterXtraReport(DormantLetterParam vDormantLetterParam)
        {
            var vDictionary = new Dictionary<string, object>();
            var modReports = new List<modDormantLetter>();
            var dtbl = new dalDormantLetter(CurModUser).getDormantLetter(vDormantLetterParam);
            dtbl.TableName = "tblDormantLetter";
            if (dtbl.Rows.Count > 0)
            {
                dtbl.DefaultView.Sort = "CCLIENTBOID";
                modReports = FillDormantLetter(dtbl.DefaultView.ToTable());
            }
            // modReports starts as an empty list and is replaced only when rows exist, so Count ==
            // 0 is the case an empty table hits here.
            if (modReports == null || modReports.Count == 0)
                ExceptionFormating.SendMessage("Record not found");
            vDictionary.Add("DormantLetter", modReports);
            return vDictionary;
        }

        /// <summary>
        /// Gives consecutive rows with the same BOID one number and each new BOID the next number.
        /// From the start state (null, 0, 1), BOIDs A, A, B give 1, 1, 2: a new BOID raises
        /// _OldIndex to the value the post-increment of _CurrentIndex returns.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID) return _OldIndex;
            _OldBOID = currentBOID;
            _OldIndex++;
            return _CurrentIndex++;
        }

        private List<modDormantLetter> FillDormantLetter(DataTable vDataTable)
        {
            List<modDormantLetter> VReportDormantLetter = null;
            if (vDataTable.Rows.Count == 0) return null;
            // ToList runs the lazy Select at once, row by row in table order, so ApplyIndex sees
            // the BOIDs in their sorted sequence.
            VReportDormantLetter = vDataTable.Rows.Cast<DataRow>().Select(dr => new modDormantLetter
            {
                INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION"),
                CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                NVALUE = dr.GetInt32("NVALUE"),
                DOPENDATE = dr.GetNullableDateTime("DOPENDATE"),
                CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                CCLIENTTELEPHONENO = dr.GetString("CCLIENTTELEPHONENO")
            }).ToList();
            // For branch logins, logs the method name, the list's full type name and the row
            // count, each on its own line; five rows give FillDormantLetter, the List type name,
            // then 5.
            if (CurModUser.IsBranchLogin)
            {
                var callInfo = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                                             VReportDormantLetter.GetType().FullName, VReportDormantLetter.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, callInfo);
            }
            return VReportDormantLetter;
        }
    }
}
