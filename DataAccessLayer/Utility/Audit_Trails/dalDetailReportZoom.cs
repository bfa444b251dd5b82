using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.User;
using Model.Utility.AuditTrail;

namespace DataAccessLayer.Utility.Audit_Trails
{
    public class dalDetailReportZoom : dalBase
    {
        public dalDetailReportZoom(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The audited client columns (ClientMasterAudit holds X+OLD and X+NEW) of each change
        /// category of the zoom.
        /// </summary>
        internal static readonly Dictionary<string, string[]> Options = new Dictionary<string, string[]>
        {
            { "Address", new[] { "CCLIENTADDRESS1", "CCLIENTADDRESS2", "CCLIENTADDRESS3", "CCLIENTADDRESS4", "CCLIENTPINCODE", "CCLIENTFAXNO", "CCLIENTMOBILENO", "CCLIENTTELEPHONENO" } },
            { "Bank Details", new[] { "CBANKADDRESS1", "CBANKADDRESS2", "CBANKADDRESS3", "CBANKADDRESS4", "CBANKPINCODE", "CBANKACCOUNTNUMBER", "NBANKACCOUNTTYPE", "CBANKNAME", "CBANKMICRCODE" } },
            { "Branch/Family", new[] { "CBRANCHCODE", "CFAMILYCODE" } },
            { "Client Name", new[] { "CCLIENTNAME" } },
            { "Foreign/Corresspondance", new[] { "CFORCORRADDRESS1", "CFORCORRADDRESS2", "CFORCORRADDRESS3", "CFORCORRADDRESS4", "CFORCORRPINCODE", "CFORCORRFLAG" } },
            { "Guardian Details", new[] { "CGUARDIANADDRESS1", "CGUARDIANADDRESS2", "CGUARDIANADDRESS3", "CGUARDIANADDRESS4", "CGUARDIANPINCODE", "CGUARDIANNAME", "DGUARDIANDOB" } },
            { "IIIrd Holder Details", new[] { "CTHIRDHOLDERNAME", "CTHFATHERHUSBANDNAME", "CTHEMAIL", "CTHSMSFLAG" } },
            { "IInd  Holder Details", new[] { "CSECONDHOLDERNAME", "CSHFATHERHUSBANDNAME", "CSHEMAIL", "CSHSMSFLAG" } },
            { "Nominee Details", new[] { "CNOMINEEADDRESS1", "CNOMINEEADDRESS2", "CNOMINEEADDRESS3", "CNOMINEEADDRESS4", "CNOMINEEPINCODE", "CNOMINEENAME", "DNOMINEEMINORDOB" } }
        };

        /// <summary>
        /// SQL true when one of the option's columns changed in audit row A.
        /// </summary>
        internal static string Changed(string[] vColumns)
        {
            return string.Format("(({0}) IS DISTINCT FROM ({1}))", string.Join(", ", vColumns.Select(c => "A." + c + "OLD")), string.Join(", ", vColumns.Select(c => "A." + c + "NEW")));
        }

        /// <summary>
        /// The client's changes of the option's category, oldest first, with the old and new value
        /// of each of its columns; for another option, the times of all the client's changes.
        /// </summary>
        public DataTable getDetailReportZoomDetails(string _cboOption, modDetailReport _currentrow)
        {
            string[] columns;
            string select = "A.TMODIFIEDTIME AS DMODIFIEDDATE", filter = string.Empty;
            if (_cboOption != null && Options.TryGetValue(_cboOption, out columns))
            {
                select = string.Join(", ", columns.Select(c => string.Format("A.{0}OLD, A.{0}NEW", c))) + ", " + select;
                filter = " AND " + Changed(columns);
            }
            return GetDataTable("ClientMasterAudit", string.Format("SELECT {0} FROM ClientMasterAudit A WHERE A.NFIRMNUMBER = @p0 AND A.CCLIENTBOID = @p1{1} ORDER BY A.TMODIFIEDTIME, A.NAUDITID",
                select, filter), CurModUser.FirmNumber, _currentrow.CCLIENTBOID ?? string.Empty);
        }
    }
}
