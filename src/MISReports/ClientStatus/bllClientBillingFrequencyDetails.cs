/*
 * Reads billing-frequency summary rows and the client lists for each frequency through
 * dalClientBillingFrequencyDetails, and serializes the results with
 * Serialization.Server.Serialize. getClientBillingFrequencyDetails returns one entry per frequency
 * with its description and client count. getBillingFrequencyClientDetails takes one such entry and
 * returns the clients that belong to it, copying the entry's CBILLINGDESCRIPTION onto each one.
 * Neither method sends a message on an empty result: the first serializes null, the second an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Model;
using DataAccessLayer.MISReports.ClientStatus;
using Serialization;
using Model.MISReports.ClientStatus;
using Model.User;

namespace BusinessLogicLayer.MISReports.ClientStatus
{
    /// <summary>
    /// Summary description for bllClientBillingFrequencyDetails
    /// </summary>
    public class bllClientBillingFrequencyDetails
    {
        #region Copy this region to all BLL
        /// <summary>
        /// The user passed to each data-access object and checked for branch logging.
        /// </summary>
        private modUsers curModUser;
        #region *Properties

        public modUsers CurModUser
        {
            get { return curModUser; }
            set { curModUser = value; }
        }
        #endregion
        #region Constructor
        public bllClientBillingFrequencyDetails(modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion
        #endregion

        #region *Methods

        /// <summary>
        /// Takes no parameters, so the query depends only on the current user.
        /// </summary>
        public Model.Settings.modZipClass getClientBillingFrequencyDetails()
        {
            List<Model.MISReports.ClientStatus.modClientBillingFrequency> oClientBillingFrequency = null;
            //***********CALLING**********

            System.Data.DataTable dt = new System.Data.DataTable();
            dalClientBillingFrequencyDetails objDal = new dalClientBillingFrequencyDetails(CurModUser);
            // Replaces the freshly created DataTable with the data-layer result.
            dt = objDal.getClientBillingFrequencyDetails();
            
            //***********CALLING**********
            if (dt.Rows.Count > 0)
            {
                oClientBillingFrequency = new List<modClientBillingFrequency>();

                oClientBillingFrequency = (from DataRow dr in dt.Rows
                                           select new modClientBillingFrequency
                                           {
                                               NBILLFREQUENCY = dr.GetInt32("Nbillfrequency"),
                                               CBILLINGDESCRIPTION = dr.GetString("Cbillingdescription"),
                                               NCOUNT = dr.GetInt32("nCount")
                                           }).ToList();

                // The log is written inside the rows branch, so an empty result writes no branch
                // log.
                if (CurModUser.IsBranchLogin)
                {
                    string strLog = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, oClientBillingFrequency.GetType().FullName, oClientBillingFrequency.Count);

                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLog);
                }
            }
            // oClientBillingFrequency is still null here when the table had no rows.
            return Serialization.Server.Serialize(oClientBillingFrequency);
        }

        /// <summary>
        /// BillingFrequency is passed whole to the data layer as the query input, and its
        /// description is copied onto every returned client.
        /// </summary>
        public Model.Settings.modZipClass getBillingFrequencyClientDetails(modClientBillingFrequency BillingFrequency)
        {
            //**********calling************
            System.Data.DataTable dt = new System.Data.DataTable();
            dalClientBillingFrequencyDetails objDal = new dalClientBillingFrequencyDetails(CurModUser);
            // Starts as an empty list so that a table with no rows serializes an empty list rather
            // than null.
            List<Model.Masters.modClientMaster> oClientBillingFrequency = new List<Model.Masters.modClientMaster>();
            dt = objDal.getBillingFrequencyClientDetails(BillingFrequency);
            //**********calling************
            if (dt.Rows.Count > 0)
            {
                // The clients' own rows carry no description column; CBILLINGDESCRIPTION comes
                // from the BillingFrequency argument.
                oClientBillingFrequency = (from DataRow dr in dt.Rows
                                           select new Model.Masters.modClientMaster
                                           {
                                               CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                                               CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                               CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                               CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                                               CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                               CBILLINGDESCRIPTION = BillingFrequency.CBILLINGDESCRIPTION

                                           }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    string strLog = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, oClientBillingFrequency.GetType().FullName, oClientBillingFrequency.Count);

                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLog);
                }
            }
            return Serialization.Server.Serialize(oClientBillingFrequency);
        }
        #endregion
    }


}
