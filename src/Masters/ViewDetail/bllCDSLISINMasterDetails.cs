/*
 * Serves the CDSL ISIN master view. getAllCDSLIsinDetail loads every ISIN, then reuses
 * getCDSLIsinDetail to load the detail of the first ISIN in that list. The detail object and the
 * full list are put into a ListContainer in that order and returned zipped and serialized.
 * getCDSLIsinDetail can also be called on its own with a caller-filled modCDSLISINMaster.
 */
using DataAccessLayer.Masters.ViewDetail;
using Model.Files;
using Model.Masters;
using Model.Helper;
using Model.Settings;
using Model.User;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Model;
using System.Reflection;
using System;

namespace BusinessLogicLayer.Masters.ViewDetail
{
    public class bllCDSLISINMasterDetails
    {

        /// <summary>
        /// Backs CurModUser, which every dalCDSLISINMasterDetails created here receives and which
        /// drives the branch hit log.
        /// </summary>
        private modUsers _modUsers;

        public modUsers CurModUser
        {
            get { return _modUsers; }
            set { _modUsers = value; }
        }

        public bllCDSLISINMasterDetails(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modZipClass getAllCDSLIsinDetail(modCDSLISINMaster vmodCDSLISINMaster)
        {
            ListContainer mListContainer = new ListContainer();
            List<modCDSLISINMaster> lstmodCDSLISINMaster = new List<modCDSLISINMaster>();
            dalCDSLISINMasterDetails dalCDSLISINMasterDetails = new dalCDSLISINMasterDetails(CurModUser);
            DataTable dsAllCDSLIsinDetail = dalCDSLISINMasterDetails.getAllCDSLIsinDetails();
            // When there are no rows the method returns null at once, so neither the detail lookup
            // nor the container is built.
            if ((dsAllCDSLIsinDetail.Rows.Count == 0)) { return null; }
            try
            {
                lstmodCDSLISINMaster = (from dr in dsAllCDSLIsinDetail.Rows.Cast<DataRow>()
                                        select new modCDSLISINMaster
                                        {
                                            CISINCODE = dr.GetString("CISINCODE"),
                                            CISINNAME = dr.GetString("CISINNAME"),
                                            CSECURITYSTATUS = dr.GetString("CSECURITYSTATUS"),
                                            CSECURITYSTATUSDESC = dr.GetString("CSECURITYSTATUSDESCRIPTION")
                                        }).ToList();
                if (CurModUser.IsBranchLogin) { string logData = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstmodCDSLISINMaster.GetType().FullName, lstmodCDSLISINMaster.Count); bllHelper.WriteBranchHitLog(CurModUser.LoginName, logData); }
            }
            catch (Exception) { }
            // The incoming object's CISINCODE is replaced by the first listed ISIN, so whatever
            // code the caller put there is not the one looked up.
            vmodCDSLISINMaster.CISINCODE = lstmodCDSLISINMaster.ElementAt(0).CISINCODE;
            // The single detail is added first and the full list second.
            mListContainer.Add(getCDSLIsinDetail(vmodCDSLISINMaster));
            mListContainer.Add(lstmodCDSLISINMaster);

            return bllBase.ZipWithSerialization(mListContainer);
        }

        public modCDSLISINMaster getCDSLIsinDetail(modCDSLISINMaster vmodCDSLISINMaster)
        {
            List<modCDSLISINMaster> lstmodCDSLISINMaster = new List<modCDSLISINMaster>();
            dalCDSLISINMasterDetails dalCDSLISINMasterDetails = new dalCDSLISINMasterDetails(CurModUser);
            DataTable dsCDSLIsinDetail = dalCDSLISINMasterDetails.getCDSLIsinDetail(vmodCDSLISINMaster);
            // Returns null when the lookup finds no rows. Otherwise only the first mapped row is
            // returned, even if several came back.
            if (dsCDSLIsinDetail.Rows.Count == 0) { return null; }
            try
            {
                lstmodCDSLISINMaster = (from dr in dsCDSLIsinDetail.Rows.Cast<DataRow>()
                                        select new modCDSLISINMaster
                                        {
                                            CISINCODE = dr.GetString("CISINCODE"),
                                            CISINNAME = dr.GetString("CISINNAME"),
                                            CSECURITYSTATUS = dr.GetString("CSECURITYSTATUS"),
                                            CSECURITYSTATUSDESC = dr.GetString("CSECURITYSTATUSDESCRIPTION")
                                        }).ToList();
                // This lookup writes its own branch log entry, so one getAllCDSLIsinDetail call
                // can write two entries.
                if (CurModUser.IsBranchLogin) { string logData = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstmodCDSLISINMaster.GetType().FullName, lstmodCDSLISINMaster.Count); bllHelper.WriteBranchHitLog(CurModUser.LoginName, logData); }
            }
            catch (Exception) { }

            return lstmodCDSLISINMaster.ElementAt(0);

        }



    }
}
