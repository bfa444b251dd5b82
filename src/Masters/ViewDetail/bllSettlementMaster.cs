/*
 * Loads the settlement list and the detail of its first entry through the data-access settlement
 * class, acting for the current user. The two are packed, in a fixed order, into a serialized zip
 * container. getAllSettlementDetail calls getSettlement first. It then copies the first entry's
 * CCCID, market code and settlement number into the caller's object and passes that object to
 * getSettlementDetail. Both loaders return null for an empty table, map each row into a
 * modSettlementMaster, and write a branch hit log when the user has a branch login.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Model;
using MODEL_USERS = Model.User;
using MODEL_SETTINGS = Model.Settings;
using MODEL_MASTERS_VIEW_DETAILS = Model.Masters.ViewDetails;

namespace BusinessLogicLayer.Masters.ViewDetail
{
    /// <summary>
    /// Each data-access object it creates is built with CurModUser, so CurModUser must be set (by
    /// the constructor) before any load method is called.
    /// </summary>
    public class bllSettlementMaster
    {
        public MODEL_USERS.modUsers CurModUser { get; set; }
        public bllSettlementMaster(MODEL_USERS.modUsers oUser) {
            CurModUser = oUser;
        }
        /// <summary>
        /// The caller's vmodSettlementMaster is modified in place: its three identifying fields are
        /// overwritten with those of the first settlement returned.
        /// </summary>
        public MODEL_SETTINGS.modZipClass getAllSettlementDetail(MODEL_MASTERS_VIEW_DETAILS.modSettlementMaster vmodSettlementMaster) {
            ListContainer objListContainer = new ListContainer();           
            List<MODEL_MASTERS_VIEW_DETAILS.modSettlementMaster> lstSettlementMaster = new List<MODEL_MASTERS_VIEW_DETAILS.modSettlementMaster>();
            // getSettlement returns null when no rows exist; in that case a null detail and an
            // empty settlement list are returned.
            lstSettlementMaster = getSettlement();             
            if (lstSettlementMaster == null)
            {
                objListContainer.Add((MODEL_MASTERS_VIEW_DETAILS.modSettlementMaster)null);
                objListContainer.Add(new List<MODEL_MASTERS_VIEW_DETAILS.modSettlementMaster>());
                return bllBase.ZipWithSerialization(objListContainer);
            }
            // ElementAt(0) is reached only for a non-null list, and getSettlement never returns an
            // empty list, so at least one entry is present here.
            vmodSettlementMaster.CCCID = lstSettlementMaster.ElementAt(0).CCCID;
            vmodSettlementMaster.CMARKETCODE = lstSettlementMaster.ElementAt(0).CMARKETCODE;
            vmodSettlementMaster.CSETTLEMENTNO = lstSettlementMaster.ElementAt(0).CSETTLEMENTNO;
            // The container always holds the detail first and the list second, matching the null
            // branch above, so a reader that unpacks by position gets the same layout in both
            // cases.
            objListContainer.Add(getSettlementDetail(vmodSettlementMaster));
            objListContainer.Add(lstSettlementMaster);
            return bllBase.ZipWithSerialization(objListContainer);
        }
        /// <summary>
        /// Every row is mapped, but only the first mapped entry is returned. An empty table gives
        /// null.
        /// </summary>
        public MODEL_MASTERS_VIEW_DETAILS.modSettlementMaster getSettlementDetail(MODEL_MASTERS_VIEW_DETAILS.modSettlementMaster vmodSettlementMaster)
        {
            List<MODEL_MASTERS_VIEW_DETAILS.modSettlementMaster> lstSettlementMaster = new List<MODEL_MASTERS_VIEW_DETAILS.modSettlementMaster>();
            DataAccessLayer.Masters.ViewDetails.dalSettlementMaster objdalSettlementMaster = new DataAccessLayer.Masters.ViewDetails.dalSettlementMaster(this.CurModUser);
            DataTable dtbl = objdalSettlementMaster.getSettlementDetail(vmodSettlementMaster);
            if (dtbl.Rows.Count == 0) return null;
            else
            {
                lstSettlementMaster = (from DataRow dr in dtbl.Rows
                                       select new MODEL_MASTERS_VIEW_DETAILS.modSettlementMaster
                                       {
                                           CCCID = dr.GetString("CCCID"),
                                           CMARKETCODE = dr.GetString("CMARKETCODE"),
                                           CSETTLEMENTNO = dr.GetString("CSETTLEMENTNO"),
                                           DDEADLINEDATE = dr.GetDateTime("DDEADLINEDATE"),
                                           CDEADLINETIME = dr.GetString("DDEADLINETIME"),
                                           DPAYINDATE = dr.GetDateTime("DPAYINDATE"),
                                           DPAYOUTDATE = dr.GetDateTime("DPAYOUTDATE"),
                                           DSTARTTRADEDATE = dr.GetDateTime("DSTARTTRADEDATE"),
                                           DENDTRADEDATE = dr.GetDateTime("DENDTRADEDATE"),
                                           CMARKETTYPEDESC = dr.GetString("CMARKETTYPEDESC")
                                       }).ToList();
                // The log text is three lines: the method name, the list type's full name and the
                // row count. For example, two rows give "getSettlementDetail", the generic List
                // type name and "2".
                if (CurModUser.IsBranchLogin)
                {
                    string logDescription = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstSettlementMaster.GetType().FullName, lstSettlementMaster.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, logDescription);
                }
                return lstSettlementMaster.ElementAt(0);
            }
        }

        /// <summary>
        /// Returns all mapped rows, or null when the table is empty, never an empty list. Pay-in
        /// and pay-out dates and the market type description are not read here, so those properties
        /// keep their defaults.
        /// </summary>
        public List<MODEL_MASTERS_VIEW_DETAILS.modSettlementMaster> getSettlement()
        {
            List<MODEL_MASTERS_VIEW_DETAILS.modSettlementMaster> lstSettlementMaster = new List<MODEL_MASTERS_VIEW_DETAILS.modSettlementMaster>();
            DataAccessLayer.Masters.ViewDetails.dalSettlementMaster objdalSettlementMaster = new DataAccessLayer.Masters.ViewDetails.dalSettlementMaster(this.CurModUser);
            DataTable dtbl = objdalSettlementMaster.getSettlement();
            if (dtbl.Rows.Count == 0) return null;
            else
            {
                lstSettlementMaster = (from DataRow dr in dtbl.Rows
                                       select new MODEL_MASTERS_VIEW_DETAILS.modSettlementMaster
                                       {
                                           CCCID = dr.GetString("CCCID"),
                                           CMARKETCODE = dr.GetString("CMARKETCODE"),
                                           CSETTLEMENTNO = dr.GetString("CSETTLEMENTNO"),
                                           DSTARTTRADEDATE = dr.GetDateTime("DSTARTTRADEDATE"),
                                           DENDTRADEDATE = dr.GetDateTime("DENDTRADEDATE"),
                                           DDEADLINEDATE = dr.GetDateTime("DDEADLINEDATE"),
                                           CDEADLINETIME = dr.GetString("DDEADLINETIME")
                                       }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    string logDescription = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstSettlementMaster.GetType().FullName, lstSettlementMaster.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, logDescription);
                }
                return lstSettlementMaster;
            }
        }

    }
}
