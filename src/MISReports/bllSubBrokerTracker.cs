/*
 * Serves a sub-broker tracker at three levels of drill-down, each built from one data-access call.
 * The top level maps per-client DR and CR values. The zoom takes one client's per-counter rows and
 * splits them into a debit list and a credit list, each with its own total. The inner zoom lists
 * the individual transactions for a client, counter, date range and debit/credit flag. When the
 * user has a branch login, every mapper writes a hit log holding its method name, result type and
 * row count, so _CurrentUser must be set before any mapping runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using DataAccessLayer.MISReports;
using Model;
using Model.MISReports;
using Model.Settings;
using Model.User;

namespace BusinessLogicLayer.MISReports
{
    public class bllSubBrokerTracker
    {
        #region Local Variable

        /// <summary>
        /// Backing field for _CurrentUser, which is handed to each data-access object and checked
        /// for branch login by every mapper.
        /// </summary>
        private modUsers _User;

        public modUsers _CurrentUser
        {
            get { return _User; }
            set { _User = value; }
        }

        #endregion

        #region Constructor

        public bllSubBrokerTracker(modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }

        #endregion

        #region Execution Method

        public modZipClass getSubBrokerTracker(modSubBrokerTrackerCriteria _modSubBrokerTrackerCriteria)
        {
            List<modSubBrokerTracker> lstSubBroker = null;
            DataTable dtSubBroker = new DataTable();
            dalSubBrokerTracker objDal = new dalSubBrokerTracker(_CurrentUser);

            dtSubBroker = objDal.getSubBrokerTracker(_modSubBrokerTrackerCriteria);
            // lstSubBroker stays null when no rows come back, and that null is what gets
            // serialized.
            if (dtSubBroker.Rows.Count > 0) lstSubBroker = FillSBroker(dtSubBroker);

            return Serialization.Server.Serialize(lstSubBroker);
        }

        public modZipClass getSubBrokerTrackerZoom(string _ClientID, modSubBrokerTrackerCriteria _modSubBrokerTrackerCriteria)
        {
            ListContainer lstContainer = new ListContainer();
            dalSubBrokerTracker objDal = new dalSubBrokerTracker(_CurrentUser);

            DataTable dtZoom = objDal.getSubBrokerTrackerZoom(_ClientID, _modSubBrokerTrackerCriteria);
            // The container returned already holds the debit list followed by the credit list, so
            // no further Add is needed here.
            lstContainer = FillSubBrokerZoom(dtZoom);

            return bllBase.ZipWithSerialization(lstContainer);
        }

        public modZipClass getSubBrokerTrackerInnerZoom(string _ClientID, DateTime _FromDate, DateTime _ToDate, string _CounterID, string _DrCr)
        {
            ListContainer lstContainer = new ListContainer();
            dalSubBrokerTracker objDal = new dalSubBrokerTracker(_CurrentUser);

            DataTable dtInnerZoom = objDal.getSubBrokerTrackerInnerZoom(_ClientID, _FromDate, _ToDate, _CounterID, _DrCr);
            List<modSubBrokerInnerZoom> lstInnerZoom = FillSubBrokerInnerZoom(dtInnerZoom);
            // For an empty table FillSubBrokerInnerZoom returns null, and the container then holds
            // null as its only entry.
            lstContainer.Add(lstInnerZoom);

            return bllBase.ZipWithSerialization(lstContainer);
        }

        #endregion

        #region Local Methods

        /// <summary>
        /// Maps the top-level rows, where column DR fills NDR and CR fills NCR as Int32 values,
        /// then logs the result for branch users.
        /// </summary>
        private List<modSubBrokerTracker> FillSBroker(DataTable vDataTable)
        {
            List<modSubBrokerTracker> lstSubBroker = null;

            if (vDataTable.Rows.Count == 0) return null;

            lstSubBroker = vDataTable.Rows.Cast<DataRow>().Select(dr => new modSubBrokerTracker
            {
                CCLIENTBOID = BLLExtension.GetString(dr, "CCLIENTBOID"),
                CCLIENTNAME = BLLExtension.GetString(dr, "CCLIENTNAME"),
                NDR = BLLExtension.GetInt32(dr, "DR"),
                NCR = BLLExtension.GetInt32(dr, "CR")
            }).ToList();

            if (_CurrentUser.IsBranchLogin)
            {
                // The format puts the method name, the list type's full name and the row count on
                // separate lines, for example "FillSBroker", the List type name and "3".
                string vLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                                            lstSubBroker.GetType().FullName, lstSubBroker.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, vLog);
            }

            return lstSubBroker;
        }

        /// <summary>
        /// splits the zoom rows into a debit list and a credit list
        /// </summary>
        private ListContainer FillSubBrokerZoom(DataTable dt)
        {
            ListContainer lstContainer = new ListContainer();
            List<modSubBrokerZoom> lstZoom = null;

            // Unlike the other mappers, this one has no empty-table check, so no rows yield two
            // empty lists rather than null.
            lstZoom = dt.Rows.Cast<DataRow>().Select(dr => new modSubBrokerZoom
            {
                CCOUNTERCODE = BLLExtension.GetString(dr, "CCOUNTERCODE"),
                NCROFFMARKET = BLLExtension.GetInt32(dr, "NCROFFMARKET"),
                NCRINTERDEP = BLLExtension.GetInt32(dr, "NCRINTERDEP"),
                NDROFFMARKET = BLLExtension.GetInt32(dr, "NDROFFMARKET"),
                NDRINTERDEP = BLLExtension.GetInt32(dr, "NDRINTERDEP")
            }).ToList();

            // A row goes to the debit list only when both of its credit columns are zero, and to
            // the credit list only when both debit columns are zero. For example, CR values 0 and
            // 0 with DR off-market 3 and inter-depository 2 make a debit-only row. A row with all
            // four values at zero lands in both lists, and a row with nonzero values on both sides
            // lands in neither.
            List<modSubBrokerZoom> lstDebitZoom = lstZoom.Where(p => p.NCRINTERDEP.Equals(0) && p.NCROFFMARKET.Equals(0)).ToList();
            List<modSubBrokerZoom> lstCreditZoom = lstZoom.Where(p => p.NDRINTERDEP.Equals(0) && p.NDROFFMARKET.Equals(0)).ToList();

            List<modDebitSubBroker> lstDebit = FillSBrokerDebit(lstDebitZoom);
            List<modCreditSubBroker> lstCredit = FillSBrokerCredit(lstCreditZoom);

            lstContainer.Add(lstDebit);
            lstContainer.Add(lstCredit);

            return lstContainer;
        }

        /// <summary>
        /// Turns debit-side zoom rows into modDebitSubBroker, with the counter code as the client
        /// id and NDTotal as inter-depository plus off-market (2 + 3 gives 5).
        /// </summary>
        private List<modDebitSubBroker> FillSBrokerDebit(List<modSubBrokerZoom> listSBrokerZoom)
        {
            List<modDebitSubBroker> lstDebit = null;

            lstDebit = listSBrokerZoom.Cast<modSubBrokerZoom>().Select(dr => new modDebitSubBroker
            {
                CDClieniID = dr.CCOUNTERCODE,
                NDTotal = dr.NDRINTERDEP + dr.NDROFFMARKET,
                NDOffMarket = dr.NDROFFMARKET,
                NDInterDep = dr.NDRINTERDEP
            }).ToList();

            if (_CurrentUser.IsBranchLogin)
            {
                string vLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                                            lstDebit.GetType().FullName, lstDebit.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, vLog);
            }

            return lstDebit;
        }

        /// <summary>
        /// Mirror of FillSBrokerDebit for the credit side: NCTotal is NCRINTERDEP plus
        /// NCROFFMARKET.
        /// </summary>
        private List<modCreditSubBroker> FillSBrokerCredit(List<modSubBrokerZoom> listSBrokerZoom)
        {
            List<modCreditSubBroker> lstCredit = null;

            lstCredit = listSBrokerZoom.Cast<modSubBrokerZoom>().Select(dr => new modCreditSubBroker
            {
                CCClieniID = dr.CCOUNTERCODE,
                NCTotal = dr.NCRINTERDEP + dr.NCROFFMARKET,
                NCOffMarket = dr.NCROFFMARKET,
                NCInterDep = dr.NCRINTERDEP
            }).ToList();

            if (_CurrentUser.IsBranchLogin)
            {
                string vLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                                            lstCredit.GetType().FullName, lstCredit.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, vLog);
            }

            return lstCredit;
        }

        /// <summary>
        /// Maps transaction rows for the inner zoom: CISINCODE fills cScripCode, CCOMPANYNAME fills
        /// cScripName, and the quantity is read as Int64. The method returns null for an empty
        /// table.
        /// </summary>
        private List<modSubBrokerInnerZoom> FillSubBrokerInnerZoom(DataTable vDataTable)
        {
            List<modSubBrokerInnerZoom> lstInnerZoom = null;

            if (vDataTable.Rows.Count == 0) return null;

            lstInnerZoom = vDataTable.Rows.Cast<DataRow>().Select(dr => new modSubBrokerInnerZoom
            {
                dTranDate = BLLExtension.GetDateTime(dr, "DTRANSACTIONDATE"),
                cScripCode = BLLExtension.GetString(dr, "CISINCODE"),
                cScripName = BLLExtension.GetString(dr, "CCOMPANYNAME"),
                cInstruction = BLLExtension.GetString(dr, "CINSTRUCTION"),
                nQuantity = BLLExtension.GetInt64(dr, "NQUANTITY")
            }).ToList();

            if (_CurrentUser.IsBranchLogin)
            {
                string vLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                                            lstInnerZoom.GetType().FullName, lstInnerZoom.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, vLog);
            }

            return lstInnerZoom;
        }

        #endregion
    }
}
