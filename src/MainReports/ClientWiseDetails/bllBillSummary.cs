/*
 * Builds bill summary report data: a client list plus two lists of bill rows, bills and charges,
 * all read through one data-access call and packed into a ListContainer. The list-with-details
 * path first calls the data layer with IsClientList set and turns the first table into clients. It
 * then narrows the parameter's client code range from those clients, clears IsClientList and calls
 * again for the bill tables. The parameter object is shared and changed along the way, so callers
 * see its new FromClientCode, ToClientCode and IsClientList afterwards. Screen callers get the
 * container zipped and serialized; the report path returns it as is, with an error string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model.Settings;
using Serialization;
using Model.MainReports.ClientWiseDetails;
using DataAccessLayer.MainReports.ClientWiseDetails;
using Model;
using Model.Masters;
using Model.User;
using DataAccessLayer;
using System.Reflection;

namespace BusinessLogicLayer.MainReports.ClientWiseDetails
{
    public sealed class bllBillSummary
    {
        /// <summary>
        /// The current user; its branch-login flag decides whether each fill writes a trail entry
        /// to the branch hit log.
        /// </summary>
        public Model.User.modUsers CurModUser { get; set; }

        public bllBillSummary(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// When IsClientList is set, the container holds the client list, then the bill list, then
        /// the charge list; otherwise it holds only the two bill lists. Missing data goes to
        /// ExceptionFormating.SendMessage with a not-found text.
        /// </summary>
        public modZipClass getBillSummaryClientlistWithDetails(BillSummaryParam vBillSummaryParam)
        {
            ListContainer _Container = new ListContainer();
            List<modCustomerBOID> _Client = new List<modCustomerBOID>();
            List<modBillSummary> _BillSummary = new List<modBillSummary>();
            string vCCLIENTBOID = string.Empty;
            DataSet ds = null;
            ListContainer objList = null;
            // This first call runs with whatever IsClientList the caller passed; only in the
            // client-list branch is its first table read as clients.
            ds = getBillSummaryClientList(vBillSummaryParam);
            if (vBillSummaryParam.IsClientList)
            {

                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    _Client = FillClientList(ds.Tables[0]);
                    _Container.Add(_Client);

                    // For a bill summary the range spans all listed clients by code; for other
                    // report types it is just the first client in name order. Example: clients A1
                    // named Zeta and B2 named Alpha give A1 to B2 for a bill summary, but B2 to B2
                    // otherwise, because FillClientList sorts by name, not code.
                    if (vBillSummaryParam.ReportType == ReportType.BillSummary)
                    {
                        vBillSummaryParam.FromClientCode = _Client.Min(x => x.CCLIENTBOID);
                        vBillSummaryParam.ToClientCode = _Client.Max(x => x.CCLIENTBOID);
                    }
                    else
                    {
                        vBillSummaryParam.FromClientCode = _Client[0].CCLIENTBOID;
                        vBillSummaryParam.ToClientCode = _Client[0].CCLIENTBOID;
                    }
                }
                else
                    ExceptionFormating.SendMessage("Bill Summary Details Not Found.");

                // Cleared before the second call so the data layer is asked for the bill tables
                // over the range just set, not for the client list again.
                vBillSummaryParam.IsClientList = false;
                objList = getBillSummaryLists(vBillSummaryParam);
                if (objList.Count > 0)
                {
                    // Bills go in before charges, keeping the order getBillSummaryLists produced.
                    _Container.Add(objList[0]);

                    if (objList.Count >= 1)
                        _Container.Add(objList[1]);
                }
                else
                    ExceptionFormating.SendMessage("Bill Summary Details Not Found.");
            }
            else
            {
                // Without the client-list step, the caller's own code range and flags go straight
                // to the bill query.
                objList = getBillSummaryLists(vBillSummaryParam);
                if (objList.Count > 0)
                {
                    _Container.Add(objList[0]);

                    if (objList.Count >= 1)
                        _Container.Add(objList[1]);
                }
                else
                    ExceptionFormating.SendMessage("Bill Summary Details Not Found.");
            }
            return bllBase.ZipWithSerialization(_Container);
        }

        /// <summary>
        /// Detail-only variant: there is no client list, and the parameter is passed through
        /// unchanged.
        /// </summary>
        public modZipClass getBillSummaryDetails(BillSummaryParam vBillSummaryParam)
        {
            ListContainer _Container = getBillSummaryLists(vBillSummaryParam);

            return bllBase.ZipWithSerialization(_Container);
        }

        /// <summary>
        /// Reads table 0 as bills and table 1 as charges, both through FillBillSummary. If table 0
        /// is empty the container stays empty, which is what callers test with Count. If only table
        /// 1 is empty, FillBillSummary returns null and that null is added as the second entry.
        /// </summary>
        public ListContainer getBillSummaryLists(BillSummaryParam vBillSummaryParam)
        {
            ListContainer _Container = new ListContainer();
            DataSet ds = getBillSummaryDatatable(vBillSummaryParam);
            List<modBillSummary> _BillSummary = new List<modBillSummary>();
            List<modBillSummary> _ChargeList = new List<modBillSummary>();
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                _BillSummary = FillBillSummary(ds.Tables[0]);
                _Container.Add(_BillSummary);

                _ChargeList = FillBillSummary(ds.Tables[1]);
                _Container.Add(_ChargeList);
            }

            return _Container;
        }

        /// <summary>
        /// This method and getBillSummaryDatatable make the same data-layer call with a fresh
        /// dalBillSummary for the current user. Which tables come back depends on the parameter,
        /// chiefly IsClientList, which callers set before each call.
        /// </summary>
        public DataSet getBillSummaryClientList(BillSummaryParam vBillSummaryParam)
        {
            dalBillSummary dalBillSum = new dalBillSummary(CurModUser);
            DataSet ds = dalBillSum.getBillSummary(vBillSummaryParam);
            return ds;
        }


        public DataSet getBillSummaryDatatable(BillSummaryParam vBillSummaryParam)
        {
            dalBillSummary dalBillSum = new dalBillSummary(CurModUser);
            DataSet ds = dalBillSum.getBillSummary(vBillSummaryParam);
            return ds;
        }

        /// <summary>
        /// Report variant of the list-with-details path. It forces IsClientList on and always takes
        /// the min-to-max code range, whatever the ReportType. A missing client list is reported
        /// through vError with a Message: prefix instead of SendMessage, and the container is
        /// returned unzipped.
        /// </summary>
        public ListContainer getBillSummary4XtraReport(BillSummaryParam vBillSummaryParam, out string vError)
        {
            DataSet dsBillSummary = new DataSet();
            vError = string.Empty;
            ListContainer _Container = new ListContainer();

            vBillSummaryParam.IsClientList = true;
            List<modCustomerBOID> _Client = new List<modCustomerBOID>();
            dsBillSummary = getBillSummaryClientList(vBillSummaryParam);
            if (dsBillSummary != null && dsBillSummary.Tables[0].Rows.Count > 0)
            {
                _Client = FillClientList(dsBillSummary.Tables[0]);
                _Container.Add(_Client);
                vBillSummaryParam.FromClientCode = _Client.Min(x => x.CCLIENTBOID);
                vBillSummaryParam.ToClientCode = _Client.Max(x => x.CCLIENTBOID);
                vBillSummaryParam.IsClientList = false;
                ListContainer objList = getBillSummaryLists(vBillSummaryParam);
                if (objList.Count > 0)
                    _Container.Add(objList[0]);
                if (objList.Count >= 1)
                    _Container.Add(objList[1]);
            }
            else
                vError = "Message:Bill Summary Details Not Found.";

            return _Container;
        }

        /// <summary>
        /// Maps bill or charge rows to modBillSummary, ordered by client code. Any absent column
        /// falls back to an empty string, zero or DateTime.MinValue, so one mapper serves tables of
        /// different shapes; NTOTAL and NBILLTOTAL are both read from the NBILLTOTAL column.
        /// Returns null, not an empty list, for a table with no rows.
        /// </summary>
        private List<modBillSummary> FillBillSummary(DataTable vDataTable)
        {
            List<modBillSummary> _BillSummary = null;
            DateTime mDate = DateTime.MinValue;

            if (vDataTable.Rows.Count == 0)
                return null;

            _BillSummary = new List<modBillSummary>();
            _BillSummary = (from DataRow dr in vDataTable.Rows
                            select new modBillSummary
                            {
                                CCLIENTBOID = vDataTable.Columns.Contains("CCLIENTBOID") ? dr.GetString("CCLIENTBOID") : "",
                                DBILLDATE = vDataTable.Columns.Contains("DBILLDATE") ? dr.GetDateTime("DBILLDATE") : mDate,
                                NBILLNO = vDataTable.Columns.Contains("NBILLNUMBER") ? dr.GetInt32("NBILLNUMBER") : 0,
                                DSTARTDATE = vDataTable.Columns.Contains("DSTARTTRANSACTIONDATE") ? dr.GetDateTime("DSTARTTRANSACTIONDATE") : mDate,
                                DENDDATE = vDataTable.Columns.Contains("DENDTRANSACTIONDATE") ? dr.GetDateTime("DENDTRANSACTIONDATE") : mDate,
                                NBILLTOTAL = vDataTable.Columns.Contains("NBILLTOTAL") ? dr.GetDouble("NBILLTOTAL") : 0,
                                NYEAR = vDataTable.Columns.Contains("YR") ? dr.GetInt32("YR") : 0,
                                CMONTH = vDataTable.Columns.Contains("MNTH") ? dr.GetString("MNTH") : "",
                                NTOTAL = vDataTable.Columns.Contains("NBILLTOTAL") ? dr.GetDouble("NBILLTOTAL") : 0
                            })
                              .ToList().OrderBy(x => x.CCLIENTBOID).ToList();

            // Branch logins get a trail entry of three parts joined by newlines: this method's
            // name, the list type's full name and the row count. For example: FillBillSummary,
            // then the type name, then 12.
            if (CurModUser.IsBranchLogin)
            {
                string strBranchTrailText = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, _BillSummary.GetType().FullName, _BillSummary.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strBranchTrailText);
            }

            return _BillSummary;
        }

        /// <summary>
        /// Maps client rows to modCustomerBOID sorted by client name, so all three columns must
        /// exist. Returns null for a null table and an empty list for a table with no rows.
        /// </summary>
        private List<modCustomerBOID> FillClientList(DataTable vDataTable)
        {
            List<modCustomerBOID> _Client = null;
            if (vDataTable != null)
            {
                DateTime date = DateTime.Now;
                _Client = new List<modCustomerBOID>();
                _Client = (from DataRow dr in vDataTable.Rows
                           select new modCustomerBOID
                           {
                               CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                               CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                               CBRANCHCODE = dr.GetString("CBRANCHCODE")
                           })
                          .ToList().OrderBy(o => o.CCLIENTNAME).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    string strBranchTrailText = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, _Client.GetType().FullName, _Client.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strBranchTrailText);
                }
            }

            return _Client;
        }
    }
}
