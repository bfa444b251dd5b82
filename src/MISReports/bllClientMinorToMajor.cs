/*
 * Lists clients for the minor-to-major report. getClientMinorToMajorDetails passes the parameter
 * object to dalClientMinorToMajor with the user given at construction and maps each row into
 * modClientMinorToMajor. It then writes a branch-hit log for branch logins and returns the list
 * packed by Server.Serialize. No row-count check comes first, so an empty table gives an empty
 * list, not null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DataAccessLayer.MISReports;
using Model.MISReports;
using Serialization;
using Model.User;
using System.Reflection;


namespace BusinessLogicLayer.MISReports
{
   public class bllClientMinorToMajor
    {
        #region"Private Declerations'

        Model.User.modUsers m_CurrUSer;
       public  modUsers CurrUSer
        {
            get { return m_CurrUSer; }
            set { m_CurrUSer = value; }
        }
        #endregion
        #region "Constructor"
        public bllClientMinorToMajor(modUsers oUser)
        {
            CurrUSer = oUser;
        }
        #endregion
        #region Function
        /// <summary>
        /// The return type is written fully qualified because Model.Settings is not imported here.
        /// </summary>
        public Model.Settings.modZipClass getClientMinorToMajorDetails(modClientMinorToMajorparam vmodClientMinorToMajorparam)
        {
                List<modClientMinorToMajor> vlist = null;

                dalClientMinorToMajor dalObj = new dalClientMinorToMajor(CurrUSer);

                DataTable dt = dalObj.getClientMinorToMajorDetails(vmodClientMinorToMajorparam);
                // Birth date, major date and account opening date are all read with the nullable
                // reader; the rest are strings.
                vlist = (from DataRow dr in dt.Rows
                         select new modClientMinorToMajor
                         {
                             // CCLIENTADDRESS joins the four address lines with a single space
                             // between each, so empty parts still leave their separators: parts
                             // "A", "B", "", "" give "A B  ".
                             CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                             CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                             CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                             CGROUPCODE = dr.GetString("CGROUPCODE"),
                             CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                             CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                             DACCOUNTOPENINGDATE = dr.GetNullableDateTime("DACCOUNTOPENINGDATE"),
                             DDATEOFBIRTH = dr.GetNullableDateTime("DDATEOFBIRTH"),
                             DMAJORDATE = dr.GetNullableDateTime("DMAJORDATE"),
                             CFATHERHUSBANDNAME = dr.GetString("CFATHERHUSBANDNAME"),
                             CCLIENTADDRESS = string.Format("{0} {1} {2} {3}",
                             dr.GetString("CCLIENTADDRESS1"),
                             dr.GetString("CCLIENTADDRESS2"),
                             dr.GetString("CCLIENTADDRESS3"),
                             dr.GetString("CCLIENTADDRESS4")),
                             CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                             CCLIENTTELEPHONENO = dr.GetString("CCLIENTTELEPHONENO"),
                             CCLIENTMOBILENO = dr.GetString("CCLIENTMOBILENO")
                         }).ToList();

                if (CurrUSer.IsBranchLogin)
                {
                    // Lists method name, list type full name and row count on three lines.
                    string strMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vlist.GetType().FullName, vlist.Count);
                    bllHelper.WriteBranchHitLog(CurrUSer.LoginName, strMessage);
                }

                return Server.Serialize(vlist);
        
        }
        #endregion
    }
}
