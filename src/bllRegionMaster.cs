/*
 * Loads region master records and saves changes through `dalRegionMaster`. `GetRegionMaster`
 * converts the region table with `FillRegion` and appends the zonal code list from
 * `bllStaticData`. It zips both into one serialized container, regions first. The save call
 * returns the data layer's message directly.
 */
using System;
using DataAccessLayer;
using Model;
using Model.Masters;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Model.Settings;
using Model.User;

namespace BusinessLogicLayer
{
    public sealed class bllRegionMaster
    {
        public modUsers CurModUser { get; set; }

        public bllRegionMaster(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modZipClass GetRegionMaster()
        {
            ListContainer arrLContainer = new ListContainer();
            dalRegionMaster oRegionMaster = new dalRegionMaster(CurModUser);
            DataTable dt = oRegionMaster.RegionMaster();
            // A missing or empty table triggers the message.
            if (dt == null || dt.Rows.Count == 0) ExceptionFormating.SendMessage("Record not found");
            // Regions are added before zonal codes, and readers of the container rely on that
            // position.
            arrLContainer.Add(FillRegion(dt));
            arrLContainer.Add(getZonalList());
            return bllBase.ZipWithSerialization(arrLContainer);
        }

        /// <summary>
        /// Unlike the other configuration methods here, no `HasError` check runs. Whatever text the
        /// data layer returns reaches the caller unchanged.
        /// </summary>
        public string ConfigurationRegionMaster(modRegionMaster modRegionMaster)
        {
            dalRegionMaster oRegionMaster = new dalRegionMaster(CurModUser);
            return oRegionMaster.ConfigRegionMaster(modRegionMaster);
        }

        /// <summary>
        /// Maps each row, including the zone code and name joined into the region row, and logs a
        /// three-line trace for branch logins.
        /// </summary>
        private List<modRegionMaster> FillRegion(DataTable dt)
        {
            List<modRegionMaster> arrRegMaster = null;
            arrRegMaster = new List<modRegionMaster>();
            arrRegMaster = dt.Rows.Cast<DataRow>().Select
                                (dr => new modRegionMaster
                                {
                                    CROCODE = dr.GetString("CROCODE"),
                                    CRONAME = dr.GetString("CRONAME"),
                                    CADDRESS1 = dr.GetString("CADDRESS1"),
                                    CADDRESS2 = dr.GetString("CADDRESS2"),
                                    CADDRESS3 = dr.GetString("CADDRESS3"),
                                    CSTATE = dr.GetString("CSTATE"),
                                    CCITY = dr.GetString("CCITY"),
                                    CPIN = dr.GetString("CPIN"),
                                    CZOCODE = dr.GetString("CZOCODE"),
                                    CZONAME = dr.GetString("CZONAME")
                                }
                                ).ToList();
            if (CurModUser.IsBranchLogin)
            {
                string traceLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, arrRegMaster.GetType().FullName, arrRegMaster.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, traceLog);
            }
            return arrRegMaster;
        }

        /// <summary>
        /// Fetches the zonal codes through `bllStaticData` under the same user.
        /// </summary>
        private List<modZonalCode> getZonalList()
        {
            bllStaticData oStaticData = new bllStaticData(CurModUser);
            return oStaticData.GetZonalMasterCode();
        }
    }
}
