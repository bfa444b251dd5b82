/*
 * Serves promoter definitions, which pair a client BOID and name with an ISIN code and name, and
 * an ISIN lookup list. Each is read from the data layer and returned as a serialized list, and one
 * promoter definition can be forwarded to the data layer for saving. Both reads follow the same
 * path: query, map rows when there are any, write a branch hit log for branch logins, then
 * serialize. An empty result leaves the list null rather than empty, so callers receive serialized
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Dynamic;
using System.Data;
using BusinessLogicLayer.Masters;
using Model;
using Model.Masters;
using Model.Settings;
using Model.User;
using Model.Transactions;
using Serialization;
using BusinessLogicLayer.Masters.GeneralMaster;
using DataAccessLayer.Masters;
using DataAccessLayer.Masters.GeneralMaster;
using Model.Masters.GeneralMaster;

namespace BusinessLogicLayer.Masters.GeneralMaster
{
    public sealed class bllPromotersDefination
    {
        #region Constructor

        /// <summary>
        /// Session user supplied at construction. Each method builds its data-layer object from it
        /// and reads its branch-login flag and login name.
        /// </summary>
        private Model.User.modUsers m_CurrentUser;

        public Model.User.modUsers _CurrentUser
        {
            get { return m_CurrentUser; }
            set { m_CurrentUser = value; }
        }

        public bllPromotersDefination(Model.User.modUsers oUser)
        {
            _CurrentUser = oUser;
        }
        #endregion Constructor

        #region Get Masters

        public Model.Settings.modZipClass GetPromotersDefine()
        {

            List<Model.Masters.GeneralMaster.modPromotersDefination> _PromotersDefine = null;
            DataTable _dt = new DataTable();
            dalPromotersDefination objbrTransferDetails = new dalPromotersDefination(_CurrentUser);

            // This result replaces the table created just above. The row-count check that follows
            // expects a non-null table.
            _dt = objbrTransferDetails.GetPromotersDefination();

            if (_dt.Rows.Count > 0)
            {
                // The query's CLIENTNAME and ISINNAME columns feed the CCLIENTNAME and CISINNAME
                // properties. The other two fields keep their column names.
                _PromotersDefine = (from dr in _dt.Rows.Cast<DataRow>()
                                    select new Model.Masters.GeneralMaster.modPromotersDefination
                                    {
                                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                        CCLIENTNAME = dr.GetString("CLIENTNAME"),
                                        CISINCODE = dr.GetString("CISINCODE"),
                                        CISINNAME = dr.GetString("ISINNAME"),
                                    }).ToList();

                // SaveBranchLog
                if (_CurrentUser.IsBranchLogin == true)
                {
                    // The branch log is written only when rows exist. Its text is the method name,
                    // the list type name and the row count on separate lines.
                    string vDescription = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _PromotersDefine.GetType().FullName, _PromotersDefine.Count);
                    bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, vDescription);
                }
            }

            return Serialization.Server.Serialize(_PromotersDefine);
        }
        #endregion Get Masters

        #region Save,Add,Delete,Edit

        public string ConfigPromoterDefine(Model.Masters.GeneralMaster.modPromotersDefination _PromotersDefine)
        {
            dalPromotersDefination objConfigPromoterDefine = new dalPromotersDefination(_CurrentUser);
            // The data layer receives the model unchanged; no checks are made here first.
            string _vSaveInformation = objConfigPromoterDefine.ConfigPromoterDefine(_PromotersDefine);
            if (Model.ExceptionFormating.HasError(_vSaveInformation)) Model.ExceptionFormating.SendException(_vSaveInformation);
            // Returns the data-layer message without its first two characters, after HasError has
            // seen the full string.
            return _vSaveInformation.Substring(2);
        }

        public Model.Settings.modZipClass getISINIDDetails()
        {
            List<Model.Transactions.modISINDetail> _ISINDetails = null;
            DataTable _dt = new DataTable();
            dalPromotersDefination objISINIDDetails = new dalPromotersDefination(_CurrentUser);

            _dt = objISINIDDetails.getISINIDDetails();

            if (_dt.Rows.Count > 0)
            {
                // Maps ISIN code, company name, short name and security description. Rows keep the
                // order in which the query returned them.
                _ISINDetails = (from dr in _dt.Rows.Cast<DataRow>()
                                select new Model.Transactions.modISINDetail
                                {
                                    Cisincode = dr.GetString("CISINCODE"),
                                    Ccompanyname = dr.GetString("CCOMPANYNAME"),
                                    CISINSHORTNAME = dr.GetString("CISINSHORTNAME"),
                                    CSECURITYDESCRIPTION = dr.GetString("CSECURITYDESCRIPTION"),

                                }).ToList();

                // SaveBranchLog
                if (_CurrentUser.IsBranchLogin == true)
                {
                    string vDescription = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _ISINDetails.GetType().FullName, _ISINDetails.Count);
                    bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, vDescription);
                }
            }

            // Serialized null when the ISIN query returned no rows.
            return Serialization.Server.Serialize(_ISINDetails);
        }
        #endregion Save,Add,Delete,Edit
    }
}
