/*
 * Handles cross-verification reporting for one user. getDetails asks dalPanPOACrossVerification
 * for a DataTable covering a date range, a firm and a report kind. It maps each row into
 * modPanPOACrossVerification, using a column set chosen by the report kind, writes a branch-hit
 * log for branch logins, and returns the list packed by Server.Serialize. savePOADetails passes a
 * firm number and file name straight to the same data-access class. Both methods build a fresh
 * data-access object from CurrUser on every call, so whichever user is set at call time is the one
 * used.
 */
namespace BusinessLogicLayer.Utility
{
    using DataAccessLayer.Utility;
    using Model;
    using Model.Settings;
    using Model.User;
    using Model.Utility;
    using Serialization;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reflection;

    public class bllPanPOACrossVerification
    {
        /// <summary>
        /// Backing field for CurrUser. The constructor sets it, and each method reads it to build
        /// its data-access object and to check IsBranchLogin.
        /// </summary>
        private modUsers _CurrUser;


        #region Constructor/Destructor
        public bllPanPOACrossVerification(modUsers user)
        {
            this.CurrUser = user;
        }

        #endregion

        #region Properties
        public modUsers CurrUser
        {
            get { return _CurrUser; }
            set { _CurrUser = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Get details for a selected firm.
        /// </summary>
        /// <param name="vFromDate">From date</param>
        /// <param name="vToDate">To date</param>
        /// <param name="FirmNo">Firm Number</param>
        /// <param name="reportName">report name</param>
        /// <returns>List of panpoaverification.</returns>
        public modZipClass getDetails(DateTime vFromDate, DateTime vToDate, string FirmNo, ReportName reportName,string _cLDConnectString)
        {
            dalPanPOACrossVerification odalPanPoaVer = new dalPanPOACrossVerification(CurrUser);
            // The connection string is passed through untouched, together with the date range, the
            // firm number and the report kind.
            DataTable dtPANPOAVerificationDetails = odalPanPoaVer.getPANPOAVerificationDetails(vFromDate, vToDate, FirmNo, reportName, _cLDConnectString);

            // A null or empty table is reported as 'Records Not Found' through
            // ExceptionFormating.SendException before any mapping is attempted.
            if (dtPANPOAVerificationDetails == null || dtPANPOAVerificationDetails.Rows.Count == 0) { ExceptionFormating.SendException("Records Not Found"); }

            // Starts as an empty list, so a reportName that matches neither branch below is
            // serialized as an empty list rather than null.
            List<modPanPOACrossVerification> objList = new List<modPanPOACrossVerification>();

            // The PANPOAVERIFICATION layout carries the status and firm columns. POA is
            // normalised: only an exact 'Y' in CPOWEROFATTORNEY gives 'Y', and any other value,
            // including 'y', gives 'N'. The raw value is still kept in CPOWEROFATTORNEY.
            if (ReportName.PANPOAVERIFICATION == reportName)
            {
                objList = dtPANPOAVerificationDetails.Rows.Cast<DataRow>()
                                .Select(dr => new modPanPOACrossVerification()
                                {
                                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                    CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                    POA = dr.GetString("CPOWEROFATTORNEY") == "Y" ? "Y" : "N",
                                    CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION"),
                                    FIRMNUMBER = dr.GetString("FIRMNUMBER"),
                                    CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                                    FIBSACCT = dr.GetString("FIBSACCT"),
                                    OOWNCODE = dr.GetString("OOWNCODE"),
                                    CPOWEROFATTORNEY = dr.GetString("CPOWEROFATTORNEY"),
                                    LDSTATUS = dr.GetString("LDSTATUS"),
                                    MATCH_UNMATCH = dr.GetString("MATCH_UNMATCH"),
                                }).ToList();
            }
            else if (ReportName.PANPOAVERIFICATION_P == reportName)
            {
                // The PANPOAVERIFICATION_P layout reads CITPANNUMBER and PANGIR instead. The
                // status, firm and POA properties are left unassigned for this report.
                objList = dtPANPOAVerificationDetails.Rows.Cast<DataRow>()
                                .Select(dr => new modPanPOACrossVerification()
                                {
                                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                    CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                    CITPANNUMBER = dr.GetString("CITPANNUMBER"),
                                    CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                                    PANGIR = dr.GetString("PANGIR"),
                                    MATCH_UNMATCH = dr.GetString("MATCH_UNMATCH"),
                                }).ToList();
            }

            if (CurrUser.IsBranchLogin)
            {
                // The log entry has three lines: the method name, the list's full type name and
                // the row count. For example, twelve rows give 'getDetails', then the List type
                // name, then '12'.
                string commandparam = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, objList.GetType().FullName, objList.Count);
                bllHelper.WriteBranchHitLog(this.CurrUser.LoginName, commandparam);
            }
            return Server.Serialize(objList);
        }

        /// <summary>
        /// Returns the message from dalPanPOACrossVerification.saveDetails unchanged, with no
        /// HasError check and no prefix stripping.
        /// </summary>
        public string savePOADetails(string ldFirmNumber,string FileName)
        {
            dalPanPOACrossVerification oDalPanPOACV = new dalPanPOACrossVerification(this.CurrUser);
            return oDalPanPOACV.saveDetails(ldFirmNumber, FileName);
        }
        #endregion
    }
}
