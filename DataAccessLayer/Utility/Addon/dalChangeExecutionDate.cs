/*
 * Lists and reschedules instruction lines that are still pending export, for one firm and one
 * current execution date. TypeFilter turns the chosen type into a SQL condition that both the
 * listing and the update append, so SetProcedure can only move lines the listing would show. The
 * update goes by slip serial number, so every pending line of a selected slip moves together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.User;
using Model.Utility.Addon;

namespace DataAccessLayer.Utility.Addon
{
    /// <summary>
    /// Pending instruction lines (not yet exported: NBATCHNO empty) of type 904 (off market), 906
    /// (pay-in), 907 (inter settlement) or 925 (inter depository) and their execution dates.
    /// </summary>
    public class dalChangeExecutionDate : dalBase
    {
        public dalChangeExecutionDate(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Only constant SQL text is returned. 906 and 907 match on the slip book tag alone, so
        /// they take any file type of those books, and an unknown type yields FALSE, which lists
        /// and updates nothing.
        /// </summary>
        private static string TypeFilter(int vType)
        {
            switch (vType)
            {
                case 904: return "X.CSLIPBOOKTAG = 'L' AND X.NFILETYPE = 904";
                case 906: return "X.CSLIPBOOKTAG = 'S'";
                case 907: return "X.CSLIPBOOKTAG = 'SS'";
                case 925: return "X.NFILETYPE = 925";
                default: return "FALSE";
            }
        }

        /// <summary>
        /// The pending lines of the type executing on DEXECUTIONDATE.
        /// </summary>
        public DataTable getChangeExecutionDate(ChangeExecutionDateparam vChangeExecutionDateparam)
        {
            // CMARKETTYPEDESC falls back from the market code to the from-market code, then to
            // empty; CMARKETTYPEDESC1 is the to-market's description.
            return GetDataTable("ClientInstruction", @"SELECT X.NSERIALNO, X.CCLIENTBOID, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME, X.CISINCODE,
                COALESCE(I.CISINSHORTNAME, '') AS CISINSHORTNAME, COALESCE(M.CMARKETTYPEDESC, F.CMARKETTYPEDESC, '') AS CMARKETTYPEDESC,
                COALESCE(T.CMARKETTYPEDESC, '') AS CMARKETTYPEDESC1, X.CSETTLEMENTNO, X.CFROMSETTLEMENTNO, X.CTOSETTLEMENTNO, X.CPOOLACCOUNTNO,
                X.CCBMPID, X.COTHERDPID, X.COTHERCLIENTBOID, X.CTARGETCLIENTID, X.NQUANTITY
                FROM ClientInstruction X
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
                LEFT JOIN MarketTypeMaster M ON M.CCCID = X.CCCID AND M.CMARKETCODE = X.CMARKETCODE
                LEFT JOIN MarketTypeMaster F ON F.CCCID = X.CCCID AND F.CMARKETCODE = X.CFROMMARKETCODE
                LEFT JOIN MarketTypeMaster T ON T.CCCID = X.CCCID AND T.CMARKETCODE = X.CTOMARKETCODE
                WHERE X.NFIRMNUMBER = @p0 AND X.NBATCHNO IS NULL AND X.DEXECUTIONDATE = @p1 AND " + TypeFilter(vChangeExecutionDateparam.Type) + @"
                ORDER BY X.NSERIALNO, X.NTRANSACTION, X.NSUBTRANSACTION", CurModUser.FirmNumber, vChangeExecutionDateparam.DEXECUTIONDATE.Date);
        }

        /// <summary>
        /// Moves the pending lines of the slips of Details from DEXECUTIONDATE to DNEWEXECUTIONDATE
        /// (today or later).
        /// </summary>
        public string SetProcedure(ChangeExecutionDateparam vChangeExecutionDateparam)
        {
            // A null Details list counts as no selection, and several lines of one slip reduce to
            // one serial.
            long[] serials = (vChangeExecutionDateparam.Details ?? new List<modChangeExecutionDate>()).Select(d => (long)d.Serial).Distinct().ToArray();
            if (serials.Length == 0)
                return "01No instruction selected.";
            DateTime newDate = vChangeExecutionDateparam.DNEWEXECUTIONDATE.Date;
            // Only dates are compared, so today itself is allowed.
            if (newDate < DateTime.Today)
                return "02The new execution date is before today.";
            // Rechecks the old date, the type and NBATCHNO, so lines exported or moved since the
            // listing are left alone. The count is of lines, which can exceed the number of
            // serials chosen.
            int count = ExecuteNonQuery(@"UPDATE ClientInstruction X SET DEXECUTIONDATE = @p3 WHERE X.NFIRMNUMBER = @p0 AND X.NBATCHNO IS NULL
                AND X.DEXECUTIONDATE = @p1 AND X.NSERIALNO = ANY(@p2) AND " + TypeFilter(vChangeExecutionDateparam.Type),
                CurModUser.FirmNumber, vChangeExecutionDateparam.DEXECUTIONDATE.Date, serials, newDate);
            if (count == 0)
                return "03No pending instruction found.";
            return string.Format("99Execution date of {0} instruction(s) changed to {1:dd/MM/yyyy}.", count, newDate);
        }
    }
}
