/*
 * Reads and saves per-user branch security settings through dalUserBranchSecurity, and each method
 * builds its own data-layer object for the current user. getAllBranchUserDetail puts the operator
 * list, the full detail rows and the branch codes into one zipped container. The three list
 * readers return an empty list both on zero rows and after a caught exception. getAssignedBranch
 * returns one user's branch permits plus a summary taken from the first row.
 * SaveUserBranchSecurity sets the firm number and financial year from the current user before
 * saving.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using System.Data;
using System.Linq;
using Model;
using Model.Utility;
using DataAccessLayer;
using DataAccessLayer.Utility;
using Model.Settings;
using Serialization;

namespace BusinessLogicLayer.Utility
{
    public class bllUserBranchSecurity
    {
        public Model.User.modUsers CurModUser { get; set; }

        #region Constructor

        public bllUserBranchSecurity(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion Constructor

        /// <summary>
        /// The initializer calls getAllUsers, getBranchUserDetail and getBranchCode in that order,
        /// and each runs its own query. The users and details are stored under keys, while the
        /// branch code list is added without a key through the one-argument Add.
        /// </summary>
        public modZipClass getAllBranchUserDetail()
        {
            return bllBase.ZipListContainer(new ListContainer()
            {
                {"Users",getAllUsers()},
                {"AllDetail",getBranchUserDetail()},
                getBranchCode(),                
                              
            });
            
        }
        /// <summary>
        /// Maps each detail row into one modUserBranchSecurity covering login rules, network checks
        /// and machine details. The same empty list comes back for no rows and for a failed
        /// mapping, so the result alone can't tell the two cases apart.
        /// </summary>
        public List<modUserBranchSecurity> getBranchUserDetail()
        {
            List<modUserBranchSecurity> _modUserBranchSecurity = new List<modUserBranchSecurity>();
            dalUserBranchSecurity dalobj = new dalUserBranchSecurity(CurModUser);
            DataTable dt = dalobj.getBranchUserDetail();
            try
            {
                // The early return skips the mapping and hands back the empty list created above.
                if (dt.Rows.Count == 0) return _modUserBranchSecurity;
                _modUserBranchSecurity = (from dr in dt.Rows.Cast<DataRow>()
                                          select new modUserBranchSecurity()
                                          {
                                              NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                                              COPERATOR = dr.GetString("COPERATOR"),
                                              CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                              CALLOWDPLOGIN = dr.GetString("CALLOWDPLOGIN"),
                                              CIPCHECK = dr.GetString("CIPCHECK"),
                                              CIPADDRESS = dr.GetString("CIPADDRESS"),
                                              CACCOUNTCODEPREFIX = dr.GetString("CACCOUNTCODEPREFIX"),
                                              CFILEEXTENSION = dr.GetString("CFILEEXTENSION"),
                                              CCOMPUTERNAME = dr.GetString("CCOMPUTERNAME"),
                                              CDNSSERVERIPADDRESS = dr.GetString("CDNSSERVERIPADDRESS"),
                                              CMACADDRESS = dr.GetString("CMACADDRESS"),
                                              CVPNLOGIN = dr.GetString("CVPNLOGIN"),
                                              CLOGINCREATEDBY = dr.GetString("CLOGINCREATEDBY"),
                                              NPROCESSID = dr.GetInt32("NPROCESSID"),
                                              CFLOPPYDRIVENO = dr.GetString("CFLOPPYDRIVENO"),
                                              NPROCESSORSPEED = dr.GetInt32("NPROCESSORSPEED"),
                                              CNETWORKCARDDESCRIPTION = dr.GetString("CNETWORKCARDDESCRIPTION"),
                                              NLARGEDISKSPACE = dr.GetInt32("NLARGEDISKSPACE"),
                                              NMEMORYSIZE = dr.GetInt32("NMEMORYSIZE"),
                                              NOSTYPE = dr.GetInt32("NOSTYPE"),
                                              NOSVERSION = dr.GetInt32("NOSVERSION"),
                                              NOSBUILD = dr.GetInt32("NOSBUILD"),
                                              NSUBHO = dr.GetInt32("NSUBHO"),
                                              NDRIVECAPACITY = dr.GetInt32("NDRIVECAPACITY"),
                                              NLOGICALDRIVECAPACITY = dr.GetInt32("NLOGICALDRIVECAPACITY"),
                                              NCDROMPRESENT = dr.GetInt32("NCDROMPRESENT"),
                                              CBIOSVERSION = dr.GetString("CBIOSVERSION"),
                                              CBIOSVENDOR = dr.GetString("CBIOSVENDOR"),
                                              DBIOSDATE = dr.GetDateTime("DBIOSDATE"),
                                              CMOTHERBOARDMANUFACTURER = dr.GetString("CMOTHERBOARDMANUFACTURER"),
                                              CMAINBOARDNAME = dr.GetString("CMAINBOARDNAME"),
                                              CMAINBOARDVERSION = dr.GetString("CMAINBOARDVERSION"),
                                              CMAINBOARDSERIALNO = dr.GetString("CMAINBOARDSERIALNO"),
                                              CFINANCIALYEAR = dr.GetString("CFINANCIALYEAR"),
                                              CSHOWSIGNATURE = dr.GetString("cshowsignature"),
                                          }).ToList();
            }
            catch (Exception ex)
            {
                // If SendException returns, the caller gets the empty list and never a partial
                // one, because the assignment happens only once ToList completes.
                ExceptionFormating.SendException(ex.ToString());
                return _modUserBranchSecurity;
            }
            return _modUserBranchSecurity;
        }
        /// <summary>
        /// Returns only the operator names, one modBranchUser per row; these fill the Users entry
        /// of the combined container.
        /// </summary>
        public List<modBranchUser> getAllUsers()
        {
            List<modBranchUser> _modUserBranchSecurity = new List<modBranchUser>();
            dalUserBranchSecurity dalobj = new dalUserBranchSecurity(CurModUser);
            DataTable dt = dalobj.getAllUsers();
            try
            {
                if (dt.Rows.Count == 0) return _modUserBranchSecurity;
                _modUserBranchSecurity = (from dr in dt.Rows.Cast<DataRow>()                          
                                          select new modBranchUser()
                                          {
                                              COPERATOR = dr.GetString("COPERATOR"),
                                          }).ToList();

            }
            catch (Exception ex)
            {
                ExceptionFormating.SendException(ex.ToString());
                return _modUserBranchSecurity;
            }
            return _modUserBranchSecurity;
        }
        /// <summary>
        /// This method is private because it has no access modifier, and in this class only
        /// getAllBranchUserDetail calls it. Each result pairs a branch code with its name.
        /// </summary>
        List<modBranchDetail> getBranchCode()
        {
            List<modBranchDetail> _modBranchDetail = new List<modBranchDetail>();
            dalUserBranchSecurity dalobj = new dalUserBranchSecurity(CurModUser);
            DataTable dt = dalobj.getBranchCode();
            try
            {
                if (dt.Rows.Count == 0) return _modBranchDetail;
                _modBranchDetail = (from dr in dt.Rows.Cast<DataRow>()
                                    select new modBranchDetail()
                                          {
                                              CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                              CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                                          }).ToList();

            }
            catch (Exception ex)
            {
                ExceptionFormating.SendException(ex.ToString());
                return _modBranchDetail;
            }
            return _modBranchDetail;
        }
     
        /// <summary>
        /// This method is used to getting User Branch Security Details.
        /// </summary>
        public modZipClass getAssignedBranch(string vUserName)
        {
            // The container stays empty when the user has no assigned rows. The caller then gets a
            // serialized empty container and no error.
            ListContainer container = new ListContainer();
            List<modBranchDetail> lstBrnchDetail = new List<modBranchDetail>();
            dalUserBranchSecurity dalobj = new dalUserBranchSecurity(CurModUser);
            DataTable dt = dalobj.getAssignedBranch(vUserName);
            try
            {
                if (dt.Rows.Count > 0)
                {
                    // Each row gives one branch code and its permit, and the permit is taken from
                    // the CALLOWDPLOGIN column.
                    lstBrnchDetail = (from dr in dt.Rows.Cast<DataRow>()
                                      select new modBranchDetail()
                                      {
                                          CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                          PERMIT = dr.GetString("CALLOWDPLOGIN")
                                      }).ToList();
                    // The branch list is added before the summary object built below.
                    container.Add(lstBrnchDetail);

                    // A typed null lets both branches of the conditional below have type int?.
                    int? vSubHo = null;
                    modUserBranchSecurity vSubHoresult = new modUserBranchSecurity()
                    {
                        NSUBHO = dt.Rows[0]["nsubho"].GetType() == (typeof(DBNull)) ? vSubHo : Convert.ToInt32(dt.Rows[0]["nsubho"]),
                        CSHOWSIGNATURE = Convert.ToString(dt.Rows[0]["cshowsignature"]),
                        CALLOWDPLOGIN = Convert.ToString(dt.Rows[0]["callowdplogin"])
                    };
                    container.Add(vSubHoresult);                                                              

                     if (CurModUser.IsBranchLogin)
                     {
                         string loginHit = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstBrnchDetail.GetType().FullName, lstBrnchDetail.Count);
                         bllHelper.WriteBranchHitLog(CurModUser.LoginName, loginHit);
                       }
                                                       
                }

            }
            catch (Exception ex)
            {
                // An exception after the list was added leaves a container holding only the list,
                // and that container is still serialized below.
                ExceptionFormating.SendException(ex.ToString());

            }

            modZipClass Zip = Server.Serialize(container);
            return Zip;
        }

        /// <summary>
        /// This method is used to save and update the user Branch Details.
        /// </summary>
        public string SaveUserBranchSecurity(modUserBranchSecurity vmodUserBranchSecurity)
        {
            dalUserBranchSecurity dalobj = new dalUserBranchSecurity(CurModUser);
            // The caller's firm number and financial year are overwritten with the current user's,
            // and this changes the passed object itself.
            vmodUserBranchSecurity.NFIRMNUMBER = CurModUser.FirmNumber;
            vmodUserBranchSecurity.CFINANCIALYEAR = CurModUser.FinancialYear;
            string vResult = dalobj.SaveUserBranchSecurity(vmodUserBranchSecurity);
            if (ExceptionFormating.HasError(vResult)) ExceptionFormating.SendException(vResult);
            // An error in the result is raised first; otherwise the result is returned without its
            // first two characters.
            return vResult.Substring(2);

        }
    }
}
