/*
 * Fetches POA records for verification or unverification, chosen by an approve type, and returns
 * them sorted by client name in zipped, serialized form. One verify or unverify record can also be
 * passed to the data layer for saving. The fetch calls the data layer and routes a missing or
 * empty result to SendException with a 99-prefixed message. Otherwise FillmodPOAVerify maps the
 * rows and writes the branch hit log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using Model.Masters;
using Model.Masters.POA;
using Model.User;
using System.Data;
using DataAccessLayer.Masters.POA;
using Model.Settings;
using Serialization;

namespace BusinessLogicLayer.Masters.POA
{
    public class bllPOAVerifyUnverify
    {
        #region Constructor

        /// <summary>
        /// Set in the constructor, and every method reads the user from here.
        /// </summary>
        private modUsers _vCurModUser;

        /// <summary>
        /// For getting value in the .cs or library 
        /// </summary>
        public Model.User.modUsers CurModUser
        {
            get { return _vCurModUser; }
            set { _vCurModUser = value; }
        }

        public bllPOAVerifyUnverify(modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion Constructor

        #region GetVerifyUnverifyRecords

        public Model.Settings.modZipClass getVerifyUnverifyRecords(Model.Settings.ApproveType type)
        {
            List<modPOAVerify> _modPOAVerify = null;

            dalPOAVerifyUnverify objPOAVerifyUnverify = new dalPOAVerifyUnverify(CurModUser);

            // The approve type goes to the data layer unchanged, and this class does not branch on
            // it.
            DataTable dt = objPOAVerifyUnverify.getVerifyUnverifyRecords(type);

            // In the not-found case _modPOAVerify is never assigned and keeps its null.
            if (dt == null)
                Model.ExceptionFormating.SendException("99Record not found");
            if (dt.Rows.Count == 0)
                Model.ExceptionFormating.SendException("99Record not found");
            else
                _modPOAVerify= FillmodPOAVerify(dt);

             return bllBase.ZipWithSerialization(_modPOAVerify);
        }
        #endregion GetVerifyUnverifyRecords

        #region FillmodPOAVerify

        private List<modPOAVerify> FillmodPOAVerify(DataTable vDataTable)
        {
            List<modPOAVerify> _POAVerify = null;

            // Returns null for an empty table, although its one caller passes only tables with
            // rows.
            if (vDataTable.Rows.Count == 0) return null;

            // HOLDERFLAG, ADDDELFLAG and POATYPE feed CHOLDER, CADDDELETE and CPOATYPE, while the
            // other columns match their properties. The result is ordered by client name, so B
            // comes before C, and the branch log counts the sorted list.
            _POAVerify = (from dr in vDataTable.Rows.Cast<DataRow>()
                          select new modPOAVerify()
                          {
                              CBOID = dr.GetString("CCLIENTBOID"),
                              CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                              CHOLDER = dr.GetString("HOLDERFLAG"),
                              CADDDELETE = dr.GetString("ADDDELFLAG"),
                              CPOATYPE = dr.GetString("POATYPE"),
                              CPOAID = dr.GetString("CPOAID"),
                              CPOANAME = dr.GetString("CPOANAME"),
                              CMAKER = dr.GetString("CMAKER"),
                              CSECONDHOLDER = dr.GetString("CSECONDHOLDER"),
                              CTHIRDHOLDER = dr.GetString("CTHIRDHOLDER"),
                              CCHECKER = dr.GetString("CCHECKER"),
                          }).ToList().OrderBy(p => p.CCLIENTNAME).ToList();
            if (CurModUser.IsBranchLogin == true)
            {
                string vDescription = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _POAVerify.GetType().FullName, _POAVerify.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, vDescription);
            }
            return _POAVerify;
        }
        #endregion FillmodPOAVerify

        #region SavePOAVerifyUnverify

        public string SavePOAVerifyUnverify(Model.Masters.POA.modPOAVerify modPOAVerify)
        {
            dalPOAVerifyUnverify objPOAMaster = new dalPOAVerifyUnverify(CurModUser);
            string _vSaveInformation = objPOAMaster.SavePOAVerifyUnverify(modPOAVerify);
            if (Model.ExceptionFormating.HasError(_vSaveInformation)) Model.ExceptionFormating.SendException(_vSaveInformation);
            // The first two characters are dropped only after HasError has seen the full message.
            return _vSaveInformation.Substring(2);
          
        }

        #endregion SavePOAVerifyUnverify
    }
}
