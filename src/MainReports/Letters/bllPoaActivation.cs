/*
 * Builds POA activation letter data. dalPoaActivation returns a table for the given parameters,
 * the rows are sorted by CCLIENTBOID, and FillPoaActivation maps each row to a modPoaActivation
 * holding firm number, client, address, telephone and branch fields. getPoaActivation returns the
 * list zipped inside a ListContainer, and getPoaActivationXtraReport returns it under the
 * "PoaActivation" dictionary key. ApplyIndex assigns one number per client, using counters that
 * persist across calls on the instance.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using DataAccessLayer.MainReports.Letters;
using Model;
using Model.MainReports.Letters;
using Model.Settings;
using Model.User;


#endregion

namespace BusinessLogicLayer.MainReports.Letters
{
   public sealed class bllPoaActivation
    {
       /// <summary>
       /// ApplyIndex counters: the previous BOID, the number it got, and the next number to hand
       /// out, starting at 1.
       /// </summary>
       private string _OldBOID;
       private int _OldIndex;
       private int _CurrentIndex = 1;

       public bllPoaActivation(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modUsers CurModUser { get; set; }

        public modZipClass getPoaActivation(PoaActivationParam vPoaActivationParam)
        {
            var vListContainer = new ListContainer();
            var modReports = new List<modPoaActivation>();
            var dtbl = new dalPoaActivation(CurModUser).getPoaActivation(vPoaActivationParam);
            dtbl.TableName = "tblClientDetails";
            if (dtbl.Rows.Count > 0)
            {
                // Sorting by BOID makes rows of one client adjacent, which ApplyIndex needs to
                // give them a single index.
                dtbl.DefaultView.Sort = "CCLIENTBOID";
                modReports = FillPoaActivation(dtbl.DefaultView.ToTable());
                vListContainer.AddCollection(modReports);
            }
            // This message is sent only for a zero-row table; a non-empty result is always zipped
            // with its filled container.
            if (dtbl != null && dtbl.Rows.Count == 0)
                ExceptionFormating.SendMessage("POA Activation Details Does Not Exist.");
            return bllBase.ZipWithSerialization(vListContainer);
        }


        public Dictionary<string, object> getPoaActivationXtraReport(PoaActivationParam vPoaActivationParam)
        {
            var vDictionary = new Dictionary<string, object>();
            var modReports = new List<modPoaActivation>();
            var dtbl = new dalPoaActivation(CurModUser).getPoaActivation(vPoaActivationParam);
            dtbl.TableName = "tblPoaActivation";
            if (dtbl.Rows.Count > 0)
            {
                dtbl.DefaultView.Sort = "CCLIENTBOID";
                modReports = FillPoaActivation(dtbl.DefaultView.ToTable());
            }
            // An empty table leaves modReports as its initial empty list, so the Count test is the
            // one that fires.
            if (modReports == null || modReports.Count == 0)
                ExceptionFormating.SendMessage("Record not found");
            vDictionary.Add("PoaActivation", modReports);
            return vDictionary;
        }

        /// <summary>
        /// A BOID equal to the previous one reuses its number; a new BOID takes _CurrentIndex,
        /// which then increments while _OldIndex advances to match. From the start, BOIDs P, Q, Q
        /// give 1, 2, 2.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID) return _OldIndex;
            _OldBOID = currentBOID;
            _OldIndex++;
            return _CurrentIndex++;
        }

        private List<modPoaActivation> FillPoaActivation(DataTable vDataTable)
        {
            List<modPoaActivation> VReportPoaActivation = null;
            if (vDataTable.Rows.Count == 0) return null;
            // ToList evaluates the mapping immediately in table order, so ApplyIndex updates the
            // counters row by row in sorted sequence.
            VReportPoaActivation = vDataTable.Rows.Cast<DataRow>().Select(dr => new modPoaActivation
            {
                INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                CCLIENTTELEPHONENO = dr.GetString("CCLIENTTELEPHONENO"),
                CBRANCHNAME = dr.GetString("CBRANCHNAME")
            }).ToList();
            // Branch logins get a hit-log entry of the method name, the list's full type name and
            // the record count, separated by newlines.
            if (CurModUser.IsBranchLogin)
            {
                var callInfo = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                                             VReportPoaActivation.GetType().FullName, VReportPoaActivation.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, callInfo);
            }
            return VReportPoaActivation;
        }
    }


}
