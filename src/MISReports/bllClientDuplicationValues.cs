/*
 * Serves three duplicate-detail reports on client records: by mobile number, by e-mail address and
 * by PAN. Each method sends the same modClientDuplicationValues object as criteria to a matching
 * dalClientDuplicationValues query. It maps the rows back into that same type, logs for branch
 * logins and returns the list packed by Server.Serialize. The table is mapped directly with no row
 * check, so no matches give an empty list and a logged count of 0, not null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DataAccessLayer.MISReports;
using Model.MISReports;
using Model.Settings;
using Serialization;
using Model.User;
using System.Reflection;

namespace BusinessLogicLayer.MISReports
{
   public class bllClientDuplicationValues
    {
        #region"Private Declerations'

        Model.User.modUsers m_CurrUSer;
        /// <summary>
        /// Keeps the user for data-layer calls and for deciding whether to log a branch hit.
        /// </summary>
        public modUsers CurrUSer
        {
            get { return m_CurrUSer; }
            set { m_CurrUSer = value; }
        }
        #endregion

        #region "Constructor"
        public bllClientDuplicationValues(modUsers oUser)
        {
            CurrUSer = oUser;
        }
        #endregion

        #region Function
        /// <summary>
        /// The input object only carries criteria to the data layer; the returned objects are new
        /// instances built from the query rows.
        /// </summary>
        public modZipClass getClientDuplicationValuesDetails(modClientDuplicationValues vmodClientDuplicationValues)
        {
            List<modClientDuplicationValues> vlist = null;

            dalClientDuplicationValues dalObj = new dalClientDuplicationValues(CurrUSer);

            DataTable dt = dalObj.getClientDuplicationValuesDetails(vmodClientDuplicationValues);
            // CDPSTATUSDESC comes from the CDPSTATUSDESCRIPTION column and the two status columns
            // are mixed case. DACCOUNTOPENINGDATE is read with the nullable reader, unlike the
            // string fields.
            vlist = (from DataRow dr in dt.Rows
                     select new modClientDuplicationValues
                     {
                         // CMOBILENO holds the duplicated value in this report, with the client
                         // id, PAN, branch, family, group and status columns beside it.
                         CMOBILENO = dr.GetString("CMOBILENO"),
                         CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                         CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                         CITPANNUMBER = dr.GetString("CITPANNUMBER"),
                         DACCOUNTOPENINGDATE = dr.GetNullableDateTime("DACCOUNTOPENINGDATE"),
                         CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                         CDPSTATUSDESC = dr.GetString("CDPSTATUSDESCRIPTION"),
                         CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                         CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                         CGROUPCODE = dr.GetString("CGROUPCODE"),
                         CHOLDER = dr.GetString("CHOLDER"),
                         CCUSTOMERSTATUS = dr.GetString("Ccustomerstatus"),
                         CCUSTOMERSUBSTATUS = dr.GetString("Ccustomersubstatus")
                     }).ToList();

            if (CurrUSer.IsBranchLogin)
            {
                // The log gives method name, list type full name and count on separate lines; with
                // no rows the count is 0.
                string strMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vlist.GetType().FullName, vlist.Count);
                bllHelper.WriteBranchHitLog(CurrUSer.LoginName, strMessage);
            }
            return Server.Serialize(vlist);
        }


        /// <summary>
        /// Same row mapping as the mobile report except for the first field.
        /// </summary>
        public modZipClass getClientDuplicationEmailDetails(modClientDuplicationValues vmodClientDuplicationValues)
        {
            List<modClientDuplicationValues> vlist = null;
            dalClientDuplicationValues dalObj = new dalClientDuplicationValues(CurrUSer);
            DataTable dt = dalObj.getClientDuplicationEmailDetails(vmodClientDuplicationValues);

            vlist = (from DataRow dr in dt.Rows
                     select new modClientDuplicationValues
                     {
                         // The e-mail address is stored in CMOBILENO, so a caller reads the
                         // duplicated value from the same property in both reports.
                         CMOBILENO = dr.GetString("CEMAILADDRESS"),
                         CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                         CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                         CITPANNUMBER = dr.GetString("CITPANNUMBER"),
                         DACCOUNTOPENINGDATE = dr.GetNullableDateTime("DACCOUNTOPENINGDATE"),
                         CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                         CDPSTATUSDESC = dr.GetString("CDPSTATUSDESCRIPTION"),
                         CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                         CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                         CGROUPCODE = dr.GetString("CGROUPCODE"),
                         CHOLDER = dr.GetString("CHOLDER"),
                         CCUSTOMERSTATUS = dr.GetString("Ccustomerstatus"),
                         CCUSTOMERSUBSTATUS = dr.GetString("Ccustomersubstatus")
                     }).ToList();

            if (CurrUSer.IsBranchLogin)
            {
                string strMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vlist.GetType().FullName, vlist.Count);
                bllHelper.WriteBranchHitLog(CurrUSer.LoginName, strMessage);
            }

            return Server.Serialize(vlist);
        }

        public modZipClass getClientDuplicationPanNoDetails(modClientDuplicationValues vmodClientDuplicationValues)
        {
            List<modClientDuplicationValues> vlist = null;
            dalClientDuplicationValues dalObj = new dalClientDuplicationValues(CurrUSer);
            DataTable dt = dalObj.getClientDuplicationPanNoDetails(vmodClientDuplicationValues);
            // Field order differs from the other two mappings, but the columns are the same apart
            // from the missing contact column.
            vlist = (from DataRow dr in dt.Rows
                     select new modClientDuplicationValues
                     {
                         // The PAN query's rows carry no contact column; CITPANNUMBER is the
                         // duplicated value and CMOBILENO is never assigned here.
                         CITPANNUMBER = dr.GetString("CITPANNUMBER"),
                         CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                         CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                         DACCOUNTOPENINGDATE = dr.GetNullableDateTime("DACCOUNTOPENINGDATE"),
                         CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                         CDPSTATUSDESC = dr.GetString("CDPSTATUSDESCRIPTION"),
                         CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                         CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                         CGROUPCODE = dr.GetString("CGROUPCODE"),
                         CHOLDER = dr.GetString("CHOLDER"),
                         CCUSTOMERSTATUS = dr.GetString("Ccustomerstatus"),
                         CCUSTOMERSUBSTATUS = dr.GetString("Ccustomersubstatus")
                     }).ToList();

            if (CurrUSer.IsBranchLogin)
            {
                // The logged name here is getClientDuplicationPanNoDetails, followed by the list
                // type and count.
                string strMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vlist.GetType().FullName, vlist.Count);
                bllHelper.WriteBranchHitLog(CurrUSer.LoginName, strMessage);
            }
            return Server.Serialize(vlist);
        }
        #endregion
    }
}
