using System;

namespace Model.Utility.AuditTrail
{
    /// <summary>
    /// Criteria of the audit trail detail report: clients changed from DFROMDATE to DTODATE in the
    /// change category COPTION (a zoom option such as "Address"; blank: any).
    /// </summary>
    [Serializable]
    public class modDetailReportparam
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
        public string COPTION { get; set; }
    }

    [Serializable]
    public class modDetailReport
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CDPINTERNALREFERENCENO { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
    }

    /// <summary>
    /// Criteria of the audit trail summary: the changes of a client (blank: all) from DFROMDATE to
    /// DTODATE.
    /// </summary>
    [Serializable]
    public class modSummaryReportparam
    {
        public string CCLIENTBOID { get; set; }
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
    }

    [Serializable]
    public class modSummaryReport
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CDPINTERNALREFERENCENO { get; set; }
        public string CCLIENTSTATUS { get; set; }
        public string DatetimeChanges { get; set; }
        public string CMODIFIEDBY { get; set; }
    }

    /// <summary>
    /// One changed field: its label, new and old value, and both joined by '$'.
    /// </summary>
    [Serializable]
    public class modOldNewSummaryReport
    {
        public string Description { get; set; }
        public string NewValue { get; set; }
        public string OldValue { get; set; }
        public string CombinedValue { get; set; }
    }

    /// <summary>
    /// Criteria (USERNAME, the user whose rights changed, and the period) and rows of the user
    /// rights changes.
    /// </summary>
    [Serializable]
    public class modUserRightChanges
    {
        public string USERNAME { get; set; }
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
    }

    [Serializable]
    public class FillUserRightsChangesDetails
    {
        public string Timestamp { get; set; }
        public string Username { get; set; }
        public string Os_username { get; set; }
        public string Userhost { get; set; }
        public string Terminal { get; set; }
        public string Objectname { get; set; }
        public string Action_objectname { get; set; }
        public string Dba_audit_trail_sys_privilegs { get; set; }
        public string Dba_audit_trail_grantee { get; set; }
        public string Dba_audit_trail_priv_used { get; set; }
    }

    /// <summary>
    /// A tariff (criteria of the changed fee codes) and a changed fee code of the charges master.
    /// </summary>
    [Serializable]
    public class modChargesMasterAuditReport
    {
        public string CFEESMAINCODE { get; set; }
        public string CFEESMAINDESCRIPTION { get; set; }
        public int NFEESCODE { get; set; }
        public string CNEWFEESDESCRIPTION { get; set; }
        public string DMODIFIEDDATE { get; set; }
        public string COPERATOR { get; set; }
    }
}
