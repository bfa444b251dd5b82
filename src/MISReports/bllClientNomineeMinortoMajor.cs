/*
 * Returns client rows for the nominee minor-to-major report. Each row carries up to three
 * nominees' names, addresses, pin codes and phone numbers, the minor nominee's birth date, the
 * major date and the guardian name. getClientNomineeMinorToMajorDetails sends the parameter object
 * to dalClientNomineeMinortoMajor with the user set at construction and maps each row straight
 * into modClientNomineeMinortoMajor. It logs the row count for branch logins and returns the list
 * packed by Server.Serialize. With no row-count check first, an empty table yields an empty list
 * rather than null.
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
    /// <summary>
    /// Holds the current user for the data-layer call and the branch-login check.
    /// </summary>
    public class bllClientNomineeMinortoMajor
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
        public bllClientNomineeMinortoMajor(modUsers oUser)
        {
            CurrUSer = oUser;
        }
        #endregion
        #region Function
       /// <summary>
       /// The return type is fully qualified because Model.Settings is not imported in this file.
       /// </summary>
       public Model.Settings.modZipClass getClientNomineeMinorToMajorDetails(modClientNomineeMinorToMajorparam vmodClientNomineeMinorToMajorparam)
        {
                List<modClientNomineeMinortoMajor> vlist = null;

                dalClientNomineeMinortoMajor dalObj = new dalClientNomineeMinortoMajor(CurrUSer);

                DataTable dt = dalObj.getClientNomineeMinorToMajorDetails(vmodClientNomineeMinorToMajorparam);
                // The minor nominee's birth date is read with GetDateTime, not the nullable reader
                // used for the opening and major dates beside it.
                vlist = (from DataRow dr in dt.Rows
                         select new modClientNomineeMinortoMajor
                         {
                             // The first nominee's fields carry no ordinal prefix, while the
                             // second and third use 2ND and 3RD. Each nominee keeps four separate
                             // address lines rather than one joined string as in the client minor
                             // report. Mobile numbers come from N-prefixed columns but are read as
                             // strings, like the telephone numbers.
                             CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                             CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                             CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                             CGROUPCODE = dr.GetString("CGROUPCODE"),
                             CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                             CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                             DACCOUNTOPENINGDATE = dr.GetNullableDateTime("DACCOUNTOPENINGDATE"),
                             DNOMINEEMINORDOB = dr.GetDateTime("DNOMINEEMINORDOB"),
                             DMAJORDATE = dr.GetNullableDateTime("DMAJORDATE"),
                             CNOMINEENAME = dr.GetString("CNOMINEENAME"),
                             CNOMINEEADDRESS1 = dr.GetString("CNOMINEEADDRESS1"),
                             CNOMINEEADDRESS2 = dr.GetString("CNOMINEEADDRESS2"),
                             CNOMINEEADDRESS3 = dr.GetString("CNOMINEEADDRESS3"),
                             CNOMINEEADDRESS4 = dr.GetString("CNOMINEEADDRESS4"),
                             CNOMINEEPINCODE = dr.GetString("CNOMINEEPINCODE"),
                             C1STNOMINEENTELNO = dr.GetString("C1STNOMINEENTELNO"),
                             N1STNOMINEENMOBILENO = dr.GetString("N1STNOMINEENMOBILENO"),
                             C2NDNOMINEENAME = dr.GetString("C2NDNOMINEENAME"),
                             C2NDNOMINEEADDRESS1 = dr.GetString("C2NDNOMINEEADDRESS1"),
                             C2NDNOMINEEADDRESS2 = dr.GetString("C2NDNOMINEEADDRESS2"),
                             C2NDNOMINEEADDRESS3 = dr.GetString("C2NDNOMINEEADDRESS3"),
                             C2NDNOMINEEADDRESS4 = dr.GetString("C2NDNOMINEEADDRESS4"),
                             C2NDNOMINEEPINCODE = dr.GetString("C2NDNOMINEEPINCODE"),
                             C2NDNOMINEENTELNO = dr.GetString("C2NDNOMINEENTELNO"),
                             N2NDNOMINEENMOBILENO = dr.GetString("N2NDNOMINEENMOBILENO"),
                             C3RDNOMINEENAME = dr.GetString("C3RDNOMINEENAME"),
                             C3RDNOMINEEADDRESS1 = dr.GetString("C3RDNOMINEEADDRESS1"),
                             C3RDNOMINEEADDRESS2 = dr.GetString("C3RDNOMINEEADDRESS2"),
                             C3RDNOMINEEADDRESS3 = dr.GetString("C3RDNOMINEEADDRESS3"),
                             C3RDNOMINEEADDRESS4 = dr.GetString("C3RDNOMINEEADDRESS4"),
                             C3RDNOMINEEPINCODE = dr.GetString("C3RDNOMINEEPINCODE"),
                             C3RDNOMINEENTELNO = dr.GetString("C3RDNOMINEENTELNO"),
                             N3RDNOMINEENMOBILENO = dr.GetString("N3RDNOMINEENMOBILENO"),
                             CGUARDIANNAME = dr.GetString("CGUARDIANNAME")
                            }).ToList();
                if (CurrUSer.IsBranchLogin)
                {
                    // Log text is method name, list type full name and row count on three lines.
                    string strMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vlist.GetType().FullName, vlist.Count);
                    bllHelper.WriteBranchHitLog(CurrUSer.LoginName, strMessage);
                }
                return Server.Serialize(vlist);
        }
        #endregion
    }
}
