/*
 * Lists unverified BO records and returns the result message of an unverify run. GetBoUnVerify
 * queries dalBoUnVerifyDetails with the constructor's user and maps each row to a
 * modVerifyBoDetails that starts unselected with N set to "Y". It sorts the list by client name
 * and returns it zipped. GetUnVerifyResult passes a file name to the data layer and returns the
 * data layer's message with its first two characters removed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using Model.Masters;
using Model.Settings;
using Model.User;
using DataAccessLayer.Masters;

namespace BusinessLogicLayer.Masters
{
    public sealed class bllBoUnverifyDetails
    {
        public modUsers CurModUser { get; set; }

        public bllBoUnverifyDetails(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modZipClass GetBoUnVerify(modUsers oUser)
        {
            List<modVerifyBoDetails> olModVerifyBoDetails = null;
            var vUnVerifyBo = new DataTable();
            olModVerifyBoDetails = new List<modVerifyBoDetails>();
            var objDalBoUnVerifyDetails = new dalBoUnVerifyDetails(CurModUser);
            vUnVerifyBo = objDalBoUnVerifyDetails.GetBoUnVerify();
            // An empty table sends the not-found message. Mapping, logging and zipping happen only
            // in the else branch, and the method ends with null when that branch did not return.
            if (vUnVerifyBo.Rows.Count == 0) Model.ExceptionFormating.SendMessage("Data Not Found.");
            else
            {
               // The rows are mapped in parallel, so the order in which they are mapped is not
               // fixed. The final OrderBy on CCLIENTNAME sets the list's order. BoID is read from
               // the lower-case cclientboid column.
               olModVerifyBoDetails = (from dr in vUnVerifyBo.Rows.AsParallel().Cast<DataRow>()
                          select new modVerifyBoDetails
                          {
                              Select = false,
                              CDPINTERNALREFERENCENO = dr.GetString("CDPINTERNALREFERENCENO"),
                              BoID = dr.GetString("cclientboid"),
                              CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                              CMAKER = dr.GetString("CMAKER"),
                              CCHECKER = dr.GetString("CCHECKER"),
                              N = "Y"
                          }).AsParallel().OrderBy(p=>p.CCLIENTNAME).ToList();

                if (CurModUser.IsBranchLogin)
                {

                    string loGheading = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine,
                        MethodBase.GetCurrentMethod().Name, olModVerifyBoDetails.GetType().FullName,
                        olModVerifyBoDetails.Count);

                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, loGheading);
                }
                return bllBase.ZipWithSerialization(olModVerifyBoDetails);
            }
            return null;
        }

        /// <summary>
        /// When HasError flags the message, SendException is called with it. Otherwise the first
        /// two characters are cut off, so "ABdone" becomes "done". A message shorter than two
        /// characters makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public string GetUnVerifyResult(string fileName)
        {
            var objDalBoUnVerifyDetails = new dalBoUnVerifyDetails(CurModUser);
            var msg = objDalBoUnVerifyDetails.GetUnVerifyResult(fileName);
            if (Model.ExceptionFormating.HasError(msg)) Model.ExceptionFormating.SendException(msg);
            return msg.Substring(2);
        }
    }
}
