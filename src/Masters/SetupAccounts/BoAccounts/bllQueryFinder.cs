/*
 * Runs a client search for the given criteria through dalQueryFinder and returns the matches as a
 * serialized, unzipped list of modQueryFinder. A null or empty result is reported as not found.
 * For branch logins, the method name, list type and count are written to the branch hit log under
 * the current user's login name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Reflection;
using Model;
using Model.Settings;
using Model.Masters.SetupAccounts.BoAccounts;
using DataAccessLayer.Masters.SetupAcccounts.BoAccounts;
using Model.User;

namespace BusinessLogicLayer.Masters.SetupAccounts.BoAccounts
{
    public class bllQueryFinder
    {
        #region Properties

        /// <summary>
        /// User from the constructor, passed to dalQueryFinder and read for IsBranchLogin and
        /// LoginName.
        /// </summary>
        private Model.User.modUsers _currentUserValue;

        public Model.User.modUsers _CurrentUser
        {
            get { return _currentUserValue; }
            set { _currentUserValue = value; }
        }

        #endregion

        #region Constructor

        public bllQueryFinder(Model.User.modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }

        #endregion

        #region Methods

        public Model.Settings.modZipClass GetClientQueryFinder(modQueryFinderCriteria _modQueryFinderCriteria)
        {
            DataTable _Dtbl = null;
            DataAccessLayer.Masters.SetupAcccounts.BoAccounts.dalQueryFinder _dalQueryFinder = new DataAccessLayer.Masters.SetupAcccounts.BoAccounts.dalQueryFinder(_CurrentUser);

            _Dtbl = _dalQueryFinder.GetClientQueryFinder(_modQueryFinderCriteria);

            if (_Dtbl == null || _Dtbl.Rows.Count == 0)
                ExceptionFormating.SendException("Query Finder Details Not Found");

            List<Model.Masters.SetupAccounts.BoAccounts.modQueryFinder> _lst = new  List<modQueryFinder>();

            _lst = (from DataRow dr in _Dtbl.Rows
                    select new modQueryFinder
                    {
                        // Only the BO id column shares its property's name. The others come from
                        // columns without the C prefix, e.g. CLIENTNAME fills CCLIENTNAME, so the
                        // query's column aliases must keep these names.
                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                        CCLIENTNAME = dr.GetString("CLIENTNAME"),
                        CBRANCHNAME = dr.GetString("BRANCHNAME"),
                        CFAMILYNAME = dr.GetString("FAMILYNAME"),
                        CSTATUS = dr.GetString("STATUS"),
                        COTHER = dr.GetString("OTHER")
                    }).ToList();
            
            if(_CurrentUser.IsBranchLogin)
            {
                string logLogDirectory = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _lst.GetType().FullName, _lst.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, logLogDirectory);
            }
            return Serialization.Server.Serialize(_lst);
        }
       
        #endregion
    }


}
