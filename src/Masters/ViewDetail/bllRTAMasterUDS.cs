/*
 * Runs a search over RTA master data and returns the matches zipped and serialized. getRTAMaster
 * asks dalRTAMasterUDS for rows matching a code, a search type and an optional date range. It then
 * either maps the rows into a sorted list or sends a not-found message. The mapping tolerates
 * result tables that lack some columns, so the different search types can share one projection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Model.Masters.ViewDetails;
using DataAccessLayer.Masters.ViewDetails;
using Model.Settings;
using Model.User;


using System.Data.Sql;
using System.Data.SqlClient;
using System.Data.OleDb;
using Model.Masters;
using DataAccessLayer.Masters;
using BusinessLogicLayer.Masters;
using BusinessLogicLayer.Masters.ViewDetail;



namespace BusinessLogicLayer.Masters.ViewDetail
{
    public class bllRTAMasterUDS
    {
        private modUsers _CurModUser;
        public modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }

        public bllRTAMasterUDS(modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        /// <summary>
        /// vSearchFor is used three times: in the data query, as the sort key selector, and in the
        /// not-found message. The date bounds may be null.
        /// </summary>
        public modZipClass getRTAMaster(string vCODE, string vSearchFor, DateTime? frdate, DateTime? Todate)
        {
            Model.ListContainer obj = new Model.ListContainer();
            DataTable dt = null;

            dalRTAMasterUDS dalObjUDS = new dalRTAMasterUDS(CurModUser);
            dt = dalObjUDS.getRTAMaster(vCODE, vSearchFor, frdate, Todate);
            // With no rows, a message such as "RTA Master Details Does Not Exist." is sent, and an
            // empty container is still zipped and returned.
            if (dt.Rows.Count > 0)
                obj.AddCollection(new object[] { getRTAMasterDetailSC(dt, vSearchFor) });
            else
                Model.ExceptionFormating.SendMessage(vSearchFor + " Master Details Does Not Exist.");
            return bllBase.ZipWithSerialization(obj);
        }

        /// <summary>
        /// vOrderBy receives the caller's search type. Each of the four fields is read only if its
        /// column exists and is otherwise set to an empty string.
        /// </summary>
        private List<modRTAMasterUDS> getRTAMasterDetailSC(DataTable dt, string vOrderBy)
        {
            List<modRTAMasterUDS> oList = null;
            string logErr;
            oList = new List<modRTAMasterUDS>();

            // The sort key is CRTACODE for "RTA", CISINCODE for "ISIN", and CDRNCODE for any other
            // value. Missing columns sort as empty strings, so they come first.
            oList = dt.Rows.Cast<DataRow>()
                .Select(dr => new modRTAMasterUDS
                {
                    CDRNCODE = (dt.Columns.Contains("CDRNCODE")) ? BLLExtension.GetString(dr, "CDRNCODE") : "",
                    CRTACODE = (dt.Columns.Contains("CRTACODE")) ? BLLExtension.GetString(dr, "CRTACODE") : "",
                    CISINCODE = (dt.Columns.Contains("CISINCODE")) ? BLLExtension.GetString(dr, "CISINCODE") : "",
                    CRTANAME = (dt.Columns.Contains("CRTANAME")) ? BLLExtension.GetString(dr, "CRTANAME") : "",

                })
                .OrderBy(x => (vOrderBy == "RTA") ? x.CRTACODE : (vOrderBy == "ISIN") ? x.CISINCODE : x.CDRNCODE)
                .ToList();

            // A branch login gets a hit log entry with the method name, the list type and the row
            // count.
            if (CurModUser.IsBranchLogin)
            {
                logErr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, oList.GetType().FullName, oList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, logErr);
            }
            return oList;
        }
    }
}
