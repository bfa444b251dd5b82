/*
 * Reads and saves zonal office records through dalZonalMaster. GetZonalMaster maps each row to a
 * modZonalMaster with code, name, three address lines, state, city and pin. It logs a hit for
 * branch logins and returns the list through bllBase.ZipWithSerialization, passing null when there
 * are no rows. ConfigurationZonalMaster hands the record to the data layer and returns its status
 * as is, with no HasError check and no stripping of characters.
 */
using System;
using System.Linq;
using Model.Masters;
using Model.Settings;
using System.Collections.Generic;
using System.Data;
using DataAccessLayer;
using System.Reflection;
using Model.User;

namespace BusinessLogicLayer
{
    public sealed class bllZonalMaster
    {
        /// <summary>
        /// Passed to each dalZonalMaster and read for the branch-login hit log.
        /// </summary>
        public modUsers CurModUser { get; set; }
        /// <summary>
        /// Set user for this operation
        /// </summary>
        /// <param name="oUser">User</param>
        public bllZonalMaster(modUsers oUser)
        {
            CurModUser = oUser;
        }
        public modZipClass GetZonalMaster()
        {

            List<modZonalMaster> oZonalMaster = null;
            DataTable dt = new DataTable();
            dalZonalMaster objZonalMasterDal = new dalZonalMaster(CurModUser);
            dt = objZonalMasterDal.ZonalMaster();

            // An empty table skips both the mapping and the log, so ZipWithSerialization receives
            // null.
            if (dt.Rows.Count > 0)
            {
                // This empty list is replaced right away by the query result on the next
                // statement.
                oZonalMaster = new List<modZonalMaster>();
                oZonalMaster = (from DataRow dr in dt.Rows
                                select new modZonalMaster()
                          {
                              CZOCODE = dr.GetString("CZOCODE"),
                              CZONAME = dr.GetString("CZONAME"),
                              CADDRESS1 = dr.GetString("CADDRESS1"),
                              CADDRESS2 = dr.GetString("CADDRESS2"),
                              CADDRESS3 = dr.GetString("CADDRESS3"),
                              CSTATE = dr.GetString("CSTATE"),
                              CCITY = dr.GetString("CCITY"),
                              CPIN = dr.GetString("CPIN")                              
                          }).ToList<modZonalMaster>();
                if (CurModUser.IsBranchLogin)
                {
                    // The log text is method name, list type full name and count, one per line;
                    // for two zones the last line is 2.
                    string strMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, oZonalMaster.GetType().FullName, oZonalMaster.Count());
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strMessage);
                }
            }
            return bllBase.ZipWithSerialization(oZonalMaster);
        }

        public string ConfigurationZonalMaster(modZonalMaster ZonalMaster )
        {
            dalZonalMaster objAddBranchDal = new dalZonalMaster(CurModUser);
            // Errors reported in the status string reach the caller unchanged, since nothing here
            // inspects them.
            return objAddBranchDal.ConfigZonalMaster(ZonalMaster);
        }
    }
}
