/*
 * Reads and saves the auto-mail report schedule for a client BO id through dalSetAutoMail.
 * getSetAutoMail maps each row to a modSetAutoMail with report, send flag, day number, start date
 * and next due date. It logs a hit for branch logins and serializes the list. SaveSetAutoMail
 * stores one schedule, passes an error to ExceptionFormating.SendException already stripped of its
 * first two characters, and returns the stripped status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccessLayer.Masters;
using Model;
using Model.Masters;
using Model.Settings;
using Model.User;
using System.Reflection;
using System.Data;
using System.ServiceModel;

namespace BusinessLogicLayer.Masters
{
    public class bllSetAutoMail
    {
        /// <summary>
        /// Passed to each dalSetAutoMail and read for the branch hit log.
        /// </summary>
        public modUsers CurModUser { get; set; }
        public bllSetAutoMail(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modZipClass getSetAutoMail(string vBoid)
        {
            var vSetAutoMailDal = new dalSetAutoMail(CurModUser);
            DataTable vDt = vSetAutoMailDal.getSetAutoMail(vBoid);
            // A null table and an empty table both lead to the same "Record not Found" message.
            if (vDt == null)
                ExceptionFormating.SendMessage("Record not Found");

            if (vDt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record not Found");


            // Unlike the other masters, the list here is built from whatever rows exist, so an
            // empty table yields an empty list rather than null.
            var List = (from DataRow dr in vDt.Rows

                        select new modSetAutoMail()
                        {

                            CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                            NREPORTCODE = dr.GetInt32("NREPORTCODE"),
                            CREPORTNAME = dr.GetString("CREPORTNAME"),
                            CSENDMAIL = dr.GetString("CSENDMAIL"),
                            NDAYNUM = dr.GetInt32("NDAYNUM"),
                            DSTARTDATE = dr.GetDateTime("DSTARTDATE"),
                            DNEXTDUE = dr.GetDateTime("DNEXTDUE"),
                        }).ToList();
            if (CurModUser.IsBranchLogin)
            {
                string strMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, List.GetType().FullName, List.Count());
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strMessage);
            }
            return Serialization.Server.Serialize(List);
        }
        public string SaveSetAutoMail(modSetAutoMail vmodSetAutoMail)
        {
            var vSetAutoMailDal = new dalSetAutoMail(CurModUser);
            string result = vSetAutoMailDal.SaveSetAutoMail(vmodSetAutoMail);
            if (ExceptionFormating.HasError(result))
                ExceptionFormating.SendException(result.Substring(2));
            return result.Substring(2);
        }
    }
}
