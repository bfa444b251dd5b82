/*
 * Builds the overdue report: dalOverDue returns a table for the given criteria, FillOverDue maps
 * its rows to modOverDue objects, and the list is serialized with Serialization.Server.Serialize.
 * No exception is raised for an empty result; when the table has no rows the list stays null and
 * null is what gets serialized. Branch hit logging happens inside FillOverDue, so it runs only
 * when rows exist.
 */
using Model;
using Model.MISReports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Reflection;

namespace BusinessLogicLayer.MISReports
{
    public class bllOverDue
    {
        private Model.User.modUsers pc;
        public Model.User.modUsers _CurrentUser
        {
            get { return this.pc; }
            set { this.pc = value; }
        }

        public bllOverDue(Model.User.modUsers CurrentUser)
        {
            this._CurrentUser = CurrentUser;
        }

        public Model.Settings.modZipClass getOverDueReport(modOverDueCriteria _modOverDueCriteria)
        {
            List<modOverDue> vModOverDue = null;
            DataTable dt = new DataTable();
            DataAccessLayer.MISReports.dalOverDue dalOverDue = new DataAccessLayer.MISReports.dalOverDue(_CurrentUser);
            dt = dalOverDue.getOverDue(_modOverDueCriteria);
            // FillOverDue is called only for a non-empty table, so vModOverDue remains null
            // otherwise.
            if (dt.Rows.Count > 0) vModOverDue = FillOverDue(dt);
            return Serialization.Server.Serialize(vModOverDue);
        }

        private List<modOverDue> FillOverDue(DataTable vDataTable)
        {
            List<modOverDue> vModOverDue = null;
            // An empty table gives null here, not an empty list.
            if (vDataTable.Rows.Count == 0) return null;
            // Two properties read differently named columns: CINSTRUCTION reads
            // CINSTRUCTIONREFERENCENO and CTRANSSTATUS reads CTRANSTATUS.
            vModOverDue = vDataTable.Rows.Cast<DataRow>().Select(dr => new modOverDue()
            {
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                NSERIALNO = dr.GetInt64("NSERIALNO"),
                DDATEOFISSUE = dr.GetDateTime("DDATEOFISSUE"),
                DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                CISINCODE = dr.GetString("CISINCODE"),
                CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                CMARKETCODE = dr.GetString("CMARKETCODE"),
                CMARKETTYPEDESC = dr.GetString("CMARKETTYPEDESC"),
                CSETTLEMENTNO = dr.GetString("CSETTLEMENTNO"),
                NBATCHNO = dr.GetInt32("NBATCHNO"),
                CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                CINSTRUCTION = dr.GetString("CINSTRUCTIONREFERENCENO"),
                CMAKER = dr.GetString("CMAKER"),
                CCHECKER = dr.GetString("CCHECKER"),
                CRECHECKER = dr.GetString("CRECHECKER"),
                CTRANSSTATUS = dr.GetString("CTRANSTATUS"),
                NQUANTITY = dr.GetDouble("NQUANTITY"),
            }).ToList();

            if (_CurrentUser.IsBranchLogin)
            {
                // GetCurrentMethod here names FillOverDue, not getOverDueReport, so the log's
                // first line is "FillOverDue", followed by the list type's full name and the row
                // count.
                string CommandDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vModOverDue.GetType().FullName, vModOverDue.Count);
                BusinessLogicLayer.bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, CommandDetails);
            }

            return vModOverDue;
        }
    }
}
