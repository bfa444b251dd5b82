/*
 * Loads and saves execution-date change data for the user held in curModUser by passing each call
 * to dalChangeExecutionDate, which is created fresh per call with that same user. SetProcedure
 * passes the caller's parameter object through and sends a flagged status string to SendException;
 * otherwise it returns the status with its first two characters removed. getChangeExecutionDate
 * fetches a DataTable, picks a column-to-property mapping by the numeric Type on the parameter,
 * and serializes the resulting modChangeExecutionDate list. The user must be set through the
 * constructor or the property before either method is called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.Sql;
using BusinessLogicLayer;
using DataAccessLayer.Utility.Addon;
using Model.Utility.Addon;
using Model.Settings;
using Model.Helper;

namespace BusinessLogicLayer.Utility.Addon
{
    public class bllChangeExecutionDate
    {
        /// <summary>
        /// Session user handed to every data-access object and checked for branch-login logging;
        /// both public methods read it through curModUser.
        /// </summary>
        Model.User.modUsers _curModUser;

        public Model.User.modUsers curModUser
        {
            get { return _curModUser; }
            set { _curModUser = value; }
        }

        public bllChangeExecutionDate(Model.User.modUsers ouser)
        {
            curModUser = ouser;
        }
        public string SetProcedure(Model.Utility.Addon.ChangeExecutionDateparam vmodChangeExecutionDate)
        {
            dalChangeExecutionDate odalChangeExecutionDate = new dalChangeExecutionDate(curModUser);
            string error = string.Empty;
            error = odalChangeExecutionDate.SetProcedure(vmodChangeExecutionDate);
            // HasError inspects the returned status, and when it flags an error the whole string
            // is passed to SendException.
            if (Model.ExceptionFormating.HasError(error))
                Model.ExceptionFormating.SendException(error);

            // Drops the first two characters of the status string, so a six-character status
            // returns its last four; a string shorter than two characters makes Substring throw
            // ArgumentOutOfRangeException.
            return error.Substring(2);
        }

        public Model.Settings.modZipClass getChangeExecutionDate(ChangeExecutionDateparam vmodChangeExecutionDate)
        {
            DataTable odt = null;
            dalChangeExecutionDate odalChangeExecutionDate= new dalChangeExecutionDate(curModUser);
            odt = odalChangeExecutionDate.getChangeExecutionDate(vmodChangeExecutionDate);
            // A null or empty table is reported as "Execution Date Details Not Found" before any
            // mapping is tried.
            if (odt == null || odt.Rows.Count == 0)
                Model.ExceptionFormating.SendException("Execution Date Details Not Found");
            // Starts empty, so a Type that matches none of the branches below leaves zero items
            // and reaches the "Record Not Found" report.
            List<Model.Utility.Addon.modChangeExecutionDate> omodChangeExecutionDateList = new List<Model.Utility.Addon.modChangeExecutionDate>();
            // Each Type value selects which source columns fill the model; for 906 CMBPID comes
            // from CCBMPID and DPID is left unset.
            if (vmodChangeExecutionDate.Type == 906)
            {
                omodChangeExecutionDateList = (from dr in odt.Rows.Cast<DataRow>()
                                               select new Model.Utility.Addon.modChangeExecutionDate
                                               {
                                                   Serial = dr.GetDouble("NSERIALNO"),
                                                   BOID = dr.GetString("CCLIENTBOID"),
                                                   CName = dr.GetString("CCLIENTNAME"),
                                                   ISIN = dr.GetString("CISINCODE"),
                                                   ScripName = dr.GetString("CISINSHORTNAME"),
                                                   MarketType = dr.GetString("CMARKETTYPEDESC"),
                                                   CMBPID = dr.GetString("CCBMPID"),
                                                   Settlement = dr.GetString("CSETTLEMENTNO"),
                                                   Qty = dr.GetDouble("NQUANTITY")
                                               }).ToList();
            }
            else if (vmodChangeExecutionDate.Type == 904)
            {
                // For 904 the counterpart details are filled from COTHERDPID into DPID and from
                // COTHERCLIENTBOID into CMBPID.
                omodChangeExecutionDateList = (from dr in odt.Rows.Cast<DataRow>()
                                               select new Model.Utility.Addon.modChangeExecutionDate
                                               {
                                                   Serial = dr.GetDouble("NSERIALNO"),
                                                   BOID = dr.GetString("CCLIENTBOID"),
                                                   CName = dr.GetString("CCLIENTNAME"),
                                                   ISIN = dr.GetString("CISINCODE"),
                                                   ScripName = dr.GetString("CISINSHORTNAME"),
                                                   MarketType = dr.GetString("CMARKETTYPEDESC"),
                                                   DPID = dr.GetString("COTHERDPID"),
                                                   CMBPID = dr.GetString("COTHERCLIENTBOID"),
                                                   Settlement = dr.GetString("CSETTLEMENTNO"),
                                                   Qty = dr.GetDouble("NQUANTITY")
                                               }).ToList();
            }
            else if (vmodChangeExecutionDate.Type == 925)
            {

                // For 925 CMBPID is filled from CTARGETCLIENTID, and DPID is not set.
                omodChangeExecutionDateList = (from dr in odt.Rows.Cast<DataRow>()
                                               select new Model.Utility.Addon.modChangeExecutionDate
                                               {
                                                   Serial = dr.GetDouble("NSERIALNO"),
                                                   BOID = dr.GetString("CCLIENTBOID"),
                                                   CName = dr.GetString("CCLIENTNAME"),
                                                   ISIN = dr.GetString("CISINCODE"),
                                                   ScripName = dr.GetString("CISINSHORTNAME"),
                                                   MarketType = dr.GetString("CMARKETTYPEDESC"),
                                                   CMBPID = dr.GetString("CTARGETCLIENTID"),
                                                   Settlement = dr.GetString("CSETTLEMENTNO"),
                                                   Qty = dr.GetDouble("NQUANTITY")
                                               }).ToList();
            }
            else if (vmodChangeExecutionDate.Type == 907)
            {
                // For 907 BOID comes from CPOOLACCOUNTNO, and each row carries two
                // market/settlement pairs: CMARKETTYPEDESC with CFROMSETTLEMENTNO, and
                // CMARKETTYPEDESC1 with CTOSETTLEMENTNO. CMBPID is not set.
                omodChangeExecutionDateList = (from dr in odt.Rows.Cast<DataRow>()
                                               select new Model.Utility.Addon.modChangeExecutionDate
                                               {

                                                   Serial = dr.GetDouble("NSERIALNO"),
                                                   BOID = dr.GetString("CPOOLACCOUNTNO"),
                                                   CName = dr.GetString("CCLIENTNAME"),
                                                   ISIN = dr.GetString("CISINCODE"),
                                                   ScripName = dr.GetString("CISINSHORTNAME"),
                                                   MarketType = dr.GetString("CMARKETTYPEDESC"),
                                                   Settlement = dr.GetString("CFROMSETTLEMENTNO"),
                                                   MarketType2 = dr.GetString("CMARKETTYPEDESC1"),
                                                   Settlement2 = dr.GetString("CTOSETTLEMENTNO"),
                                                   Qty = dr.GetDouble("NQUANTITY")
                                               }).ToList();

                // Only this 907 branch writes the branch hit log. The message is the method name,
                // the list's full type name and the row count, separated by newlines, so twelve
                // rows give three lines ending in 12.
                if (curModUser.IsBranchLogin)
                {
                    string branchMsg = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, omodChangeExecutionDateList.GetType().FullName, omodChangeExecutionDateList.Count);
                    bllHelper.WriteBranchHitLog(curModUser.LoginName, branchMsg);
                }
            }
            if (omodChangeExecutionDateList.Count == 0)
                Model.ExceptionFormating.SendException("Record Not Found");
            // The list is serialized into the modZipClass that is returned to the caller.
            return Serialization.Server.Serialize(omodChangeExecutionDateList);
        }
    }
}
