/*
 * Loads client account open or close rows for a parameter set through dalClientAcOpenDetails and
 * turns each row into a modClientAcOpenDetails object. Both public methods run the same query and
 * the same mapping. getClientAcOpenDetails passes the list to bllBase.ZipWithSerialization, while
 * getClientAcOpenDetails4Report returns the list as it is. When no rows come back, the text sent
 * to ExceptionFormating.SendMessage depends on the parameter's ReportName. The user given to the
 * constructor is handed to every data-access object and decides whether a branch hit log is
 * written.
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
    /// Summary description for bllClientAcOpenDetails
    /// </summary>
    public sealed class bllClientAcOpenDetails
    {
        #region Copy this region to all BLL
        /// <summary>
        /// The user that all data access and branch logging in this class run for; the constructor
        /// sets it through CurModUser.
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
        public bllClientAcOpenDetails(modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion
        #endregion

        #region *Methods

        /// <summary>
        /// Returns the zipped, serialized list. On an empty table dsObj stays null, so null is what
        /// gets zipped after the message is sent.
        /// </summary>
        public Model.Settings.modZipClass getClientAcOpenDetails(ClientAcOpenDetilsParam vClientAcOpenDetilsParam)
        {
            List<Model.MISReports.ClientStatus.modClientAcOpenDetails> dsObj = null;

            System.Data.DataTable dt = new dalClientAcOpenDetails(CurModUser).getClientAcOpenDetails(vClientAcOpenDetilsParam);

            if (dt.Rows.Count > 0)
            {
                dsObj = FillClientAcOpenDetils(dt);
            }
            else
            {
                // Only ReportName.ClientAccountOpenDetails gets the open-details wording; every
                // other report name, including unrelated ones, gets the close-details wording.
                if (vClientAcOpenDetilsParam.ReportName == Model.Settings.ReportName.ClientAccountOpenDetails)
                    ExceptionFormating.SendMessage("Client Account Open Details Does Not Exist.");
                else
                    ExceptionFormating.SendMessage("Client Account Close Details Does Not Exist.");
            }

            return bllBase.ZipWithSerialization(dsObj);
        }

        /// <summary>
        /// Runs the same query, empty-table message and mapping as getClientAcOpenDetails, but
        /// returns the list unzipped, or null when there are no rows.
        /// </summary>
        public List<Model.MISReports.ClientStatus.modClientAcOpenDetails> getClientAcOpenDetails4Report(ClientAcOpenDetilsParam vClientAcOpenDetilsParam)
        {
            List<Model.MISReports.ClientStatus.modClientAcOpenDetails> dsObj = null;

            System.Data.DataTable dt = new dalClientAcOpenDetails(CurModUser).getClientAcOpenDetails(vClientAcOpenDetilsParam);

            if (dt.Rows.Count > 0)
            {
                dsObj = FillClientAcOpenDetils(dt);
            }
            else
            {
                if (vClientAcOpenDetilsParam.ReportName == Model.Settings.ReportName.ClientAccountOpenDetails)
                    ExceptionFormating.SendMessage("Client Account Open Details Does Not Exist.");
                else
                    ExceptionFormating.SendMessage("Client Account Close Details Does Not Exist.");
            }

            return dsObj;
        }

        /// <summary>
        /// Maps each row to the model by column name. Returns null for an empty table, though both
        /// callers only call it after checking that rows exist.
        /// </summary>
        private List<Model.MISReports.ClientStatus.modClientAcOpenDetails> FillClientAcOpenDetils(System.Data.DataTable vDataTable)
        {
            List<Model.MISReports.ClientStatus.modClientAcOpenDetails> lstClientAcOpenDetails = null;
            if (vDataTable.Rows.Count == 0)
                return null;
            
            lstClientAcOpenDetails = (from DataRow dr in vDataTable.Rows
                                      select new Model.MISReports.ClientStatus.modClientAcOpenDetails
                   {

                       CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                       CDPINTERNALREFERENCENO = dr.GetString("CDPINTERNALREFERENCENO"),
                       CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                       DACCOUNTOPENINGDATE = dr.GetDateTime("DACCOUNTOPENINGDATE"),
                       CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                       CFAMILYNAME =dr.GetString("CFAMILYNAME"),
                       CCUSTOMERSTATUS = dr.GetString("CCUSTOMERSTATUS"),
                       CUSTOMERSUBSTATUS = dr.GetString("CUSTOMERSUBSTATUS"),
                       CITPANNUMBER = dr.GetString("CITPANNUMBER"),
                       CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                       CEMAILADDRESS = dr.GetString("CEMAILADDRESS"),
                       CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION"),
                       CFEESMAINCODE = dr.GetString("CFEESMAINCODE")
                   }).ToList();

            // For branch logins, writes one entry under the login name.
            if (CurModUser.IsBranchLogin)
            {
                // Argument 0 is the separator, so the entry is three lines: method name, full type
                // name of the list, and row count. For example, 5 rows give
                // "FillClientAcOpenDetils", a newline, the generic List type name, a newline, and
                // "5".
                string strLog = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstClientAcOpenDetails.GetType().FullName, lstClientAcOpenDetails.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLog);
            }

            return lstClientAcOpenDetails;

        }

        #endregion

    }
}
