/*
 * Fetches rows from dalClientFeesCodeErrorDetails and maps each to a modClientFeesCodeErrorDetails
 * object with client BO ID, name, fee main code and nullable from and to dates. The list is
 * returned serialized by Serialization.Server.Serialize. No parameters are passed, so the result
 * depends only on the user given to the constructor.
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
    /// Summary description for bllClientFeesCodeErrorDetails
    /// </summary>
    public class bllClientFeesCodeErrorDetails
    {
        #region Copy this region to all BLL


        /// <summary>
        /// The user passed to the data-access object and checked for branch logging.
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
        public bllClientFeesCodeErrorDetails(modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion
        #endregion

        #region *Methods
        /// <summary>
        /// When no rows come back, null is serialized and no message is sent.
        /// </summary>
        public Model.Settings.modZipClass getClientFeesCodeErrorDetails()
        {
            List<modClientFeesCodeErrorDetails> oClientFeesCodeError = null;
            //***********CALLING**********

            System.Data.DataTable dt = new System.Data.DataTable();
            dalClientFeesCodeErrorDetails objDal = new dalClientFeesCodeErrorDetails(CurModUser);
            dt = objDal.getClientFeesCodeErrorDetails();

            //***********CALLING**********
            if (dt.Rows.Count > 0)
            {
                oClientFeesCodeError = new List<modClientFeesCodeErrorDetails>();

                // Dfromdate and Dtodate are read with GetNullableDateTime, so those fields are
                // nullable, unlike the three string fields.
                oClientFeesCodeError = (from DataRow dr in dt.Rows
                                           select new modClientFeesCodeErrorDetails
                                           {
                                               CCLIENTBOID = dr.GetString("Cclientboid"),
                                               CCLIENTNAME = dr.GetString("Cclientname"),
                                               CFEESMAINCODE = dr.GetString("Cfeesmaincode"),
                                               DFROMDATE = dr.GetNullableDateTime("Dfromdate"),
                                               DTODATE = dr.GetNullableDateTime("Dtodate"),
                                           }).ToList();

                // Logging happens only when rows were found.
                if (CurModUser.IsBranchLogin)
                {
                    string strLog = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, oClientFeesCodeError.GetType().FullName, oClientFeesCodeError.Count);

                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLog);
                }
            }
            return Serialization.Server.Serialize(oClientFeesCodeError);
        }
        #endregion
    }
}
