/*
 * Lists and saves specific DP/client charge entries through dalSpecificDpClientCharges.
 * GetSpecificDpClientCharges maps each row to its DP id, client BO id and row id, then zips the
 * list. SetSpecificDpClientCharges saves one entry. On a "99" result it answers with the reloaded
 * list from GetSpecificDpClientCharges, so a save and a read go back to the caller in one
 * response.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Data;
using Model;
using Model.Utility;
using DataAccessLayer;
using DataAccessLayer.Utility;
using Model.Settings;
using Serialization;
using System.Linq;
using System.Reflection;
namespace BusinessLogicLayer.Utility
{
    public sealed class bllSpecificDpClientCharges
    {
        public Model.User.modUsers CurModUser { get; set; }

        #region Constructor
        public bllSpecificDpClientCharges(Model.User.modUsers oUser)
          {
            CurModUser = oUser;
          }
        #endregion Constructor
        #region GetSpecificDpClientCharges
        public modZipClass GetSpecificDpClientCharges()
        {
            // Starts as an empty list. If SendException returns on a missing or empty table, an
            // empty list is zipped rather than null.
            List<modSpecificDpClientCharges> _modSpecificDpClientCharges = new List<modSpecificDpClientCharges>();
            DataTable dt = new dalSpecificDpClientCharges(CurModUser).GetSpecificDpClientCharges();
            if (dt != null && dt.Rows.Count > 0)
            {
                _modSpecificDpClientCharges = (from dr in dt.Rows.Cast<DataRow>()
                                     select new modSpecificDpClientCharges()
                                     {
                                         CCDSLDPID = dr.GetString("CCDSLDPID"),
                                         CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                         CROWID = dr.GetString("ROWID"),
                                     }).ToList()
                                    .ToList();
                // The branch hit log is written only when rows were found, since it sits inside
                // the non-empty branch.
                if (CurModUser.IsBranchLogin)
                {
                    string loginHit = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _modSpecificDpClientCharges.GetType().FullName, _modSpecificDpClientCharges.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, loginHit);
                }

            }
            else ExceptionFormating.SendException("Specific Dp/Client Charges Details Does Not Exist.");
            return bllBase.ZipWithSerialization(_modSpecificDpClientCharges);
        }
        #endregion

        public modZipClass SetSpecificDpClientCharges(modSpecificDpClientCharges vSpecificDpClientCharges)
        {
            string vResult = new dalSpecificDpClientCharges(CurModUser).SetSpecificDpClientCharges(vSpecificDpClientCharges);
                 // Only a result starting with "99" counts as saved, and the caller then gets the
                 // whole reloaded list, not just the saved entry. Any other result raises the
                 // "does not exist" message.
                 if (vResult.Substring(0, 2) == "99")                
                return GetSpecificDpClientCharges();
            else
            {
                ExceptionFormating.SendException("Specific Dp/Client Charges Details Does Not Exist.");
                // Reached only if SendException itself returns; the caller then gets an empty zip
                // object.
                return new modZipClass();
            }
            
        }

    }
}
