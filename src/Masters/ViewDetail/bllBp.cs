/*
 * Loads the business partner master list for display. getAllDetails calls getBPId and wraps its
 * list as the single entry of a ListContainer, which is then zipped. getBPId builds a dalBp for
 * the stored user, maps each row to modBp and keeps the result in the mmodBpList field. For branch
 * logins it also logs the method name, list type and count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccessLayer.Masters.ViewDetails;
using Microsoft.SqlServer.Server;
using Model.Masters.ViewDetails;
using Model;

namespace BusinessLogicLayer.Masters.ViewDetail
{
    public sealed class bllBp
    {
        #region Global Variable
        Model.User.modUsers _ModUser;
        public Model.User.modUsers CurModUser
        {
            get { return _ModUser; }
            set { _ModUser = value; }
        }
        #endregion

        #region Gloabal Variable
        /// <summary>
        /// Holds the list built by the latest getBPId call. Each call replaces it.
        /// </summary>
        List<modBp> mmodBpList = null;
        #endregion

        public bllBp(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

        public Model.Settings.modZipClass getAllDetails(Model.Masters.ViewDetails.modBp vmodBp)
        {
            // The container is filled only from getBPId and the list is added without a key, so
            // readers take it as the first entry.
            ListContainer ListOfRecords = new ListContainer();
            List<Model.Masters.ViewDetails.modBp> _LtBP = getBPId();
            ListOfRecords.Add(_LtBP);
            return bllBase.ZipWithSerialization(ListOfRecords);
        }

        public List<Model.Masters.ViewDetails.modBp> getBPId()
        {
            DataAccessLayer.Masters.ViewDetails.dalBp objdalBp = new dalBp(CurModUser);
            System.Data.DataTable _dt = objdalBp.getBPId();
            if (_dt == null || _dt.Rows.Count == 0)
                Model.ExceptionFormating.SendException("Business Partner Master Details Not Found");

            mmodBpList = (from dr in _dt.Rows.Cast<System.Data.DataRow>()
                          select new Model.Masters.ViewDetails.modBp
                          {
                              CBPID = dr.GetString("CBPID"),
                              CBPTYPE = dr.GetString("CBPTYPE"),
                              CBPNAME = dr.GetString("CBPNAME"),
                              CBPROLE = dr.GetString("CBPROLE"),
                              CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION"),
                              CBPCATEGORY = dr.GetString("CBPTYPE1"),
                              CBPADDRESS1 = dr.GetString("CBPADDRESS1"),
                              CBPADDRESS2 = dr.GetString("CBPADDRESS2"),
                              CBPADDRESS3 = dr.GetString("CBPADDRESS3"),
                              CBPADDRESS4 = dr.GetString("CBPADDRESS4"),
                              CBPZIPCODE = dr.GetString("CBPZIPCODE"),
                              CBPPHONE = dr.GetString("CBPPHONE"),
                              CBPFAX = dr.GetString("CBPFAX"),
                              CASSOCIATEDCCID = dr.GetString("CASSOCIATEDCCID"),
                              CASSOCIATEDDPID = dr.GetString("CASSOCIATEDDPID"),
                              CASSOCIATEDCCCMID = dr.GetString("CASSOCIATEDCCCMID"),
                          }).ToList();
            if (CurModUser.IsBranchLogin)
            {
                // The logged text is three newline-separated lines: the method name getBPId, the
                // list's full type name and the number of partners loaded.
                string dataToAppend = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, mmodBpList.GetType().FullName, mmodBpList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, dataToAppend);
            }
            return mmodBpList;
        }
    }
}
