/*
 * Business-layer wrapper for LD demat update and delete work. The two read methods fetch a
 * DataTable through dalLdDematUpdate, map each row to a modLdDematUpdate that pairs execution-side
 * columns with LD-side columns, log the hit for branch logins, and return the list serialized as a
 * modZipClass. The two set methods run a DAL procedure call and return its result text without its
 * first two characters. Each method builds a fresh dalLdDematUpdate from curModUser, so the user
 * must be set, through the constructor or the property, before any call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Data;
using Model;
using Model.Settings;
using Model.User;
using Model.Utility.Ld_Demat;
using DataAccessLayer;
using DataAccessLayer.Utility.Ld_Demat;

namespace BusinessLogicLayer.Utility.Ld_Demat
{

    public class bllLdDematUpdate
    {
        /// <summary>
        /// Shared by all four methods: it is handed to every DAL instance and supplies
        /// IsBranchLogin and LoginName for hit logging.
        /// </summary>
        private modUsers currentUser;
        public modUsers curModUser { get { return this.currentUser; } set { this.currentUser = value; } }
        public bllLdDematUpdate(modUsers oUser)
        {
            this.curModUser = oUser;
        }
        /// <summary>
        /// Returns the rows for the update screen. Both read methods use the same column-to-field
        /// mapping, so their results have the same shape.
        /// </summary>
        public modZipClass getLdDematUpdate(LdDematUpdateparam vLdDematUpdateparam)
        {
            DataTable dtRes = new dalLdDematUpdate(this.curModUser).getLdDematUpdate(vLdDematUpdateparam);
            // A null or empty table is reported through SendException with a fixed message instead
            // of yielding an empty list.
            if (dtRes == null || dtRes.Rows.Count == 0)
                ExceptionFormating.SendException("Ld Demat Update Details Not Found");
            List<modLdDematUpdate> oLdDematUpdate = new List<modLdDematUpdate>();
            // Each DataRow yields one object. ExecDate through Qty come from the execution
            // columns, and the Ld-prefixed fields come from TRANSFERDATE, ISINCODE, DPID, DPCODE
            // and GIVQTY. Note that LdBoid is read from DPCODE, not from a BOID column.
            oLdDematUpdate = (from DataRow dr in dtRes.Rows
                              select new modLdDematUpdate()
                              {
                                  ExecDate = dr.GetDateTime("DEXECUTIONDATE"),
                                  Slip =  dr.GetDouble("NSERIALNO"),
                                  ISINCode = dr.GetString("CISINCODE"),
                                  ScripName = dr.GetString("CISINSHORTNAME"),
                                  DPID = dr.GetString("CCOUNTERDPID"),
                                  BOID = dr.GetString("CCOUNTERBOID") ,
                                  Qty = dr.GetDouble("NQUANTITY"),
                                  LdExecDate = dr.GetDateTime("TRANSFERDATE") ,
                                  LdISINCode = dr.GetString("ISINCODE"),
                                  LdDpId = dr.GetString("DPID"),
                                  LdBoid = dr.GetString("DPCODE"),
                                  LdQty = dr.GetDouble("GIVQTY")

                              }).ToList();

            if (this.curModUser.IsBranchLogin)
            {
                // The log entry has three lines: method name, full list type name and row count.
                // For example, five rows log "getLdDematUpdate", the List type name, then "5".
                string appendData = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, oLdDematUpdate.GetType().FullName, oLdDematUpdate.Count);
                bllHelper.WriteBranchHitLog(this.curModUser.LoginName, appendData);
            }

            return Serialization.Server.Serialize(oLdDematUpdate);
        }
        public string SetLDDematProcedure(LdDematUpdateparam vLdDematUpdateparam)
        {
            string Result = new dalLdDematUpdate(this.curModUser).SetLDDematProcedure(vLdDematUpdateparam);
            // If HasError flags the returned text, the whole string, prefix included, becomes the
            // SendException message.
            if (ExceptionFormating.HasError(Result))
                ExceptionFormating.SendException(Result);
            // Otherwise the first two characters are dropped. For example, "XYDone" returns
            // "Done".
            return Result.Substring(2);
        }
        /// <summary>
        /// Same flow as getLdDematUpdate, but the rows come from the DAL's delete query and the
        /// not-found message differs.
        /// </summary>
        public modZipClass getLdDematDelete(LdDematUpdateparam vLdDematUpdateparam)
        {
            DataTable dtDelete = new dalLdDematUpdate(this.curModUser).getLdDematDelete(vLdDematUpdateparam);
            if (dtDelete == null || dtDelete.Rows.Count == 0)
                ExceptionFormating.SendException("Ld Demat Delete Details Not Found");
            List<modLdDematUpdate> oLdDematDelete = new List<modLdDematUpdate>();
            oLdDematDelete = (from DataRow row in dtDelete.Rows
                              select new modLdDematUpdate()
                              {
                                  ExecDate = row.GetDateTime("DEXECUTIONDATE"),
                                  Slip = row.GetDouble("NSERIALNO"),
                                  ISINCode = row.GetString("CISINCODE"),
                                  ScripName = row.GetString("CISINSHORTNAME"),
                                  DPID = row.GetString("CCOUNTERDPID"),
                                  BOID = row.GetString("CCOUNTERBOID"),
                                  Qty = row.GetDouble("NQUANTITY"),
                                  LdExecDate = row.GetDateTime("TRANSFERDATE"),
                                  LdISINCode = row.GetString("ISINCODE"),
                                  LdDpId = row.GetString("DPID"),
                                  LdBoid = row.GetString("DPCODE"),
                                  LdQty = row.GetDouble("GIVQTY")
                              }).ToList();

            if (this.curModUser.IsBranchLogin)
            {
                // Uses the same three-line format as the update log, so both reads produce entries
                // that can be compared.
                string logText = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, oLdDematDelete.GetType().FullName, oLdDematDelete.Count);
                bllHelper.WriteBranchHitLog(this.curModUser.LoginName, logText);
            }

            return Serialization.Server.Serialize(oLdDematDelete);
        }
        public string SetLDDematDeleteProcedure(LdDematUpdateparam vLdDematUpdateparam)
        {
            // Follows the same error check and two-character strip as SetLDDematProcedure, using
            // the DAL's delete procedure.
            string deleteResult = new dalLdDematUpdate(this.curModUser).SetLDDematDeleteProcedure(vLdDematUpdateparam);
            if (ExceptionFormating.HasError(deleteResult))
                ExceptionFormating.SendException(deleteResult);
            return deleteResult.Substring(2);
        }
    }
}
