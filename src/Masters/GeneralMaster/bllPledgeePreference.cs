/*
 * Reads pledgee preference rows for the current user, looks up display names for their DPIDs in a
 * second query, and joins the two into one serialized list. A single preference record can also be
 * passed to the data layer for saving. Each call builds its own data-layer object from the stored
 * user. The user's branch-login flag decides whether a hit-log line is written after a read that
 * produced a list. The save path hands the returned message to HasError before cutting off its
 * first two characters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Text;
using BusinessLogicLayer.Masters;
using BusinessLogicLayer.Masters.GeneralMaster;
using Model;
using Model.Masters;
using Model.Masters.GeneralMaster;
using Model.Settings;
using Model.Transactions;
using Model.User;
using Serialization;
using DataAccessLayer.Masters.GeneralMaster;
using DataAccessLayer.Masters;

namespace BusinessLogicLayer.Masters.GeneralMaster
{
    public class bllPledgeePreference
    {
        #region Constructor
        /// <summary>
        /// User passed in at construction. Every data-layer object and the branch log read it, so
        /// it has to be set before any method is called.
        /// </summary>
        private Model.User.modUsers _vCurrentUser;

        public Model.User.modUsers _CurrentUser
        {
            get { return _vCurrentUser; }
            set { _vCurrentUser = value; }
        }

        public bllPledgeePreference(Model.User.modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }
        #endregion Constructor

        #region GetPledgeePreference
        /// <summary>
        /// Returns serialized null when the master query has no rows, when the DPID lookup has no
        /// rows, or when no DPID matches in the join. Otherwise it returns the joined list.
        /// </summary>
        public Model.Settings.modZipClass GetPledgeePreference()
        {
            List<Model.Masters.GeneralMaster.modPledgeePreference> vPledPref = null;
            
            
            List<modPledgeePreference> finalListPledgePreference = null;
            List<modBPIDDetail> listDPdetails = null;
            
            DataTable dtPledgeePreference = null;
            DataTable dtDPDetails = null;

            dalPledgeePreference objPledgeePreference = new dalPledgeePreference(_CurrentUser);

            // Get Pledgee Preference

            dtPledgeePreference = objPledgeePreference.PledgeePreferenceMaster();
            if (dtPledgeePreference.Rows.Count > 0)
            {
                // Rows map one to one onto preference objects. The DP name is left unset here and
                // is filled in by the join below.
                vPledPref = (from dr in dtPledgeePreference.Rows.Cast<DataRow>()
                             select new Model.Masters.GeneralMaster.modPledgeePreference
                             {
                                 CPLEDGEEDPID = dr.GetString("CPLEDGEEDPID"),
                                 CPLEDGEEBOID = dr.GetString("CPLEDGEEBOID"),
                                 CPLEDGEEBONAME = dr.GetString("CPLEDGEEBONAME"),
                                 NPREFERENCE = dr.GetInt32("NPREFERENCE"),
                             }).ToList();

                // Builds a quoted, comma-separated list for an SQL IN clause, doubling single
                // quotes inside each DPID and turning a null DPID into an empty literal. Example:
                // DPIDs IN301 and O'K give 'IN301','O''K'.
                string InClauseDPID = "'" + string.Join("','", vPledPref.Select(x => (x.CPLEDGEEDPID ?? string.Empty).Replace("'", "''"))) + "'";
                // The names come back as Cbpid and Cbpname pairs. With no rows, listDPdetails
                // stays null and the join below is skipped.
                dtDPDetails = objPledgeePreference.getDPIDNAME(InClauseDPID);
                if (dtDPDetails.Rows.Count > 0)
                    listDPdetails = (from dr in dtDPDetails.Rows.Cast<DataRow>()
                                     select new Model.Transactions.modBPIDDetail
                                     {
                                         Cbpid = dr.GetString("Cbpid"),
                                         Cbpname = dr.GetString("Cbpname"),
                                     }).ToList();

                // This is an inner join on DPID. A preference whose DPID has no name row is
                // dropped, and a DPID returned twice by the lookup yields two copies of that
                // preference.
                if (vPledPref != null && listDPdetails != null)
                    finalListPledgePreference = (from p in vPledPref
                                                 join n in listDPdetails on p.CPLEDGEEDPID equals n.Cbpid
                                                 select new Model.Masters.GeneralMaster.modPledgeePreference
                                                 {
                                                     CPLEDGEEDPID = p.CPLEDGEEDPID,
                                                     CPLEDGEEDPNAME = n.Cbpname,
                                                     CPLEDGEEBOID = p.CPLEDGEEBOID,
                                                     CPLEDGEEBONAME = p.CPLEDGEEBONAME,
                                                     NPREFERENCE = p.NPREFERENCE
                                                 }).ToList();
            }

            // SaveBranchLog

            if (_CurrentUser.IsBranchLogin == true && finalListPledgePreference != null)
            {
                // The log text is three lines: the method name (GetPledgeePreference), the list's
                // full generic type name and the row count, for example 3.
                string vDescription = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, finalListPledgePreference.GetType().FullName, finalListPledgePreference.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, vDescription);
            }

            return Serialization.Server.Serialize(finalListPledgePreference);
        }

       
        #endregion GetPledgeePreference

        #region ConfigPledgeePreference
        public string ConfigPledgeePreference(Model.Masters.GeneralMaster.modPledgeePreference _PledgeePreference)
        {
            
            dalPledgeePreference objPledgeePreference = new dalPledgeePreference(_CurrentUser);
            
            string _vSaveInformation = objPledgeePreference.ConfigPledgeePreference(_PledgeePreference);
            // HasError is given the full string, prefix included.
            if (Model.ExceptionFormating.HasError(_vSaveInformation)) Model.ExceptionFormating.SendException(_vSaveInformation);
            // Drops the first two characters, a code prefix of the same shape as the 99 in the
            // not-found messages. A message shorter than two characters makes Substring throw
            // ArgumentOutOfRangeException.
            return _vSaveInformation.Substring(2);
        }
        #endregion ConfigPledgeePreference
    }

}
