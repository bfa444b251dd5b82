/*
 * Produces internal rejection letter data. FillDetails fetches rejection rows from
 * dalInternalRejLetter and maps each row to a modInternalRejactionLetter. It logs the call for
 * branch logins and returns the list zipped through bllBase.ZipWithSerialization, without a
 * ListContainer wrapper. The rows are not sorted, so the ApplyIndex numbering follows the returned
 * order. The index counters persist across calls on the same instance.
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
    public class bllInternalRejLetter
    {
        /// <summary>
        /// State for ApplyIndex: the previous BOID, the index it received, and the next index to
        /// issue, starting at 1.
        /// </summary>
        private string _OldBOID;
        private int _OldIndex;
        private int _CurrentIndex = 1;

        public bllInternalRejLetter(modUsers oUser)
        {
            CurrUser = oUser;
        }

        public modUsers CurrUser { set; get; }


        /// <summary>
        /// Repeated adjacent BOIDs share a number and a change of BOID takes the next one; from the
        /// start, BOIDs A, A, B give 1, 1, 2.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID) return _OldIndex;
            _OldBOID = currentBOID;
            _OldIndex++;
            return _CurrentIndex++;
        }


        public modZipClass FillDetails(modInternalParam vmodParam)
        {
            List<modInternalRejactionLetter> mReports = null;

            var vDt = new dalInternalRejLetter(CurrUser).getRejectionDetails(vmodParam);
            // Both a missing table and an empty one lead to the not-found message before any
            // mapping is tried.
            if (vDt == null || vDt.Rows.Count == 0) ExceptionFormating.SendMessage("Internal Rejection details not found.");
            // CISINNAME prefers Ccompanyname and falls back to the CISINNAME column when the
            // company name is null or blank; a value of "  " trims to length 0 and picks
            // CISINNAME. The mobile number passes through bllHelper.MaskMobileNumber before it is
            // stored in the model.
            mReports = vDt.Rows.Cast<DataRow>().Select(dr => new modInternalRejactionLetter
            {
                INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                NSERIALNO = dr.GetInt64("NSERIALNO"),
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                CISINCODE = dr.GetString("CISINCODE"),
                CISINNAME =   (dr.GetString("Ccompanyname") ?? "").Trim().Length==0 ? dr.GetString("CISINNAME") : dr.GetString("Ccompanyname"),
                NQUANTITY = dr.GetNullableDouble("NQUANTITY",2),
                DEXECUTIONDATE = dr.GetNullableDateTime("DEXECUTIONDATE"),
                CREASONCODE = dr.GetString("CREASONCODE"),
                CREJECTIONREASON = dr.GetString("CREJECTIONREASON"),
                CREMARKS = dr.GetString("CREMARKS"),
                CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                CCLIENTPINODE = dr.GetString("Cclientpincode"),

                CCLIENTMOBILE=bllHelper.MaskMobileNumber(dr.GetString("Cclientmobileno"),1,2),
                CSECONDHOLDERNAME = dr.GetString("CSECONDHOLDERNAME"),
                CTHIRDHOLDERNAME = dr.GetString("CTHIRDHOLDERNAME")        

            }).ToList();
            // For branch logins, writes the method name, the list's full type name and the record
            // count, each on its own line, to the branch hit log.
            if (CurrUser.IsBranchLogin)
            {
                var callInfo = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                                             mReports.GetType().FullName, mReports.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, callInfo);
            }
            return bllBase.ZipWithSerialization(mReports);
        }
    }
}
