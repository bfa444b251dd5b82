/*
 * Four read-only reports over the firm's client instruction lines, each running one parameterised
 * query through the base class and returning its DataTable. The pending and summary reports work
 * per slip, grouping lines on slip book tag, serial number, file type and execution date. The
 * detail and POA reports keep one row per line. The three slip reports filter by client branch
 * through the client-master join, where a null or blank branch means every branch; the POA report
 * filters by POA id the same way.
 */
using System;
using System.Data;
using Model.MainReports.SlipReconciliation;
using Model.User;

namespace DataAccessLayer.MainReports.SlipReconciliation
{
    /// <summary>
    /// Slips not yet reconciled, executed up to the date (today when not given), one row a slip.
    /// </summary>
    public class dalSlipPending : dalBase
    {
        public dalSlipPending(modUsers oUser) : base(oUser) { }

        public DataTable getSlipPendingDetails(SlipPendingParam vParam)
        {
            // DateTime.MinValue, the default of an unset date, stands for today. The time of day
            // is dropped so the query compares whole dates.
            DateTime asOn = vParam.dAsOnDate == DateTime.MinValue ? DateTime.Today : vParam.dAsOnDate.Date;
            // Lines with no reconcile flag count as not reconciled. NOOFDAYS subtracts two dates
            // and so gives whole days: a slip executed 12 days before the as-on date shows 12.
            // When a branch is given, slips whose client has no client-master row drop out,
            // because their branch is null.
            return GetDataTable("SlipPending", @"SELECT X.NSERIALNO AS SLIPNO, CAST(X.NFILETYPE AS TEXT) AS IT, MAX(C.CBRANCHCODE) AS BRCODE,
                CAST(MAX(X.NENTRYMETHOD) AS TEXT) AS CMODE, X.DEXECUTIONDATE AS EXECDATE, X.CCLIENTBOID AS BOID, MAX(C.CCLIENTNAME) AS BONAME,
                CAST(@p1 AS DATE) - X.DEXECUTIONDATE AS NOOFDAYS, X.CSLIPBOOKTAG AS SLIPBOOKTAG
                FROM ClientInstruction X LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CCLIENTBOID
                WHERE X.NFIRMNUMBER = @p0 AND COALESCE(X.CRECO, 'N') <> 'Y' AND X.DEXECUTIONDATE <= @p1 AND (COALESCE(@p2, '') = '' OR C.CBRANCHCODE = @p2)
                GROUP BY X.CSLIPBOOKTAG, X.NSERIALNO, X.NFILETYPE, X.DEXECUTIONDATE, X.CCLIENTBOID
                ORDER BY X.NSERIALNO", CurModUser.FirmNumber, asOn, vParam.BranchCode);
        }
    }

    /// <summary>
    /// Slips executed in the date range by issue date, branch, execution date, type and entry
    /// method: total slips, reconciled and pending, with the last reconciler.
    /// </summary>
    public class dalSlipReconciliationSummary : dalBase
    {
        public dalSlipReconciliationSummary(modUsers oUser) : base(oUser) { }

        public DataTable getSlipReconciliationSummarys(SlipReconciliationSummaryParam vParam)
        {
            // The inner query makes one row per slip. When the flags are 'Y' or 'N' (nulls read as
            // 'N'), MIN gives 'Y' only if every line is 'Y', so a slip with any 'N' line counts as
            // pending. The flag is never null at that point, so NTOTAL equals NRECODONE plus
            // NRECOPENDING: 3 slips with 2 fully reconciled give 3, 2 and 1. BETWEEN includes both
            // ends of the range.
            return GetDataTable("SlipReconciliationSummary", @"SELECT S.DDATEOFISSUE, S.CBRANCHCODE, S.DEXECUTIONDATE, CAST(S.NFILETYPE AS TEXT) AS CFILETYPE,
                CAST(S.NENTRYMETHOD AS TEXT) AS CENTRYMETHOD, CAST(COUNT(*) AS DOUBLE PRECISION) AS NTOTAL,
                CAST(COUNT(*) FILTER (WHERE S.CRECO = 'Y') AS DOUBLE PRECISION) AS NRECODONE,
                CAST(COUNT(*) FILTER (WHERE S.CRECO <> 'Y') AS DOUBLE PRECISION) AS NRECOPENDING,
                MAX(S.CRECONCILEDBY) AS CRECONCILEDBY, MAX(S.DRECONCILEDON) AS DRECONCILEDON
                FROM (SELECT X.CSLIPBOOKTAG, X.NSERIALNO, X.NFILETYPE, X.DEXECUTIONDATE, MAX(X.DDATEOFISSUE) AS DDATEOFISSUE, MAX(C.CBRANCHCODE) AS CBRANCHCODE,
                      MAX(X.NENTRYMETHOD) AS NENTRYMETHOD, MIN(COALESCE(X.CRECO, 'N')) AS CRECO, MAX(X.CRECONCILEDBY) AS CRECONCILEDBY, MAX(X.DRECONCILEDON) AS DRECONCILEDON
                      FROM ClientInstruction X LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CCLIENTBOID
                      WHERE X.NFIRMNUMBER = @p0 AND X.DEXECUTIONDATE BETWEEN @p1 AND @p2 AND (COALESCE(@p3, '') = '' OR C.CBRANCHCODE = @p3)
                      GROUP BY X.CSLIPBOOKTAG, X.NSERIALNO, X.NFILETYPE, X.DEXECUTIONDATE) S
                GROUP BY S.DDATEOFISSUE, S.CBRANCHCODE, S.DEXECUTIONDATE, S.NFILETYPE, S.NENTRYMETHOD
                ORDER BY S.DDATEOFISSUE, S.CBRANCHCODE, S.DEXECUTIONDATE", CurModUser.FirmNumber, vParam.dFromDate.Date, vParam.dToDate.Date, vParam.BranchCode);
        }
    }

    /// <summary>
    /// Reconciled instruction lines executed in the date range, with the holder the slip book was
    /// issued to and the value at the execution date's and the latest closing rate.
    /// </summary>
    public class dalSlipReconciliationDetail : dalBase
    {
        public dalSlipReconciliationDetail(modUsers oUser) : base(oUser) { }

        public DataTable getSlipReconciliationDetails(SlipReconciliationDetailParam vParam)
        {
            // ISSUEDTO is the holder of the slip book issue whose cheque range holds the serial
            // number. It is null when no range holds it, and the first match when ranges overlap.
            // ASONVAL uses the latest rate on or before execution, while TODAYVAL uses the latest
            // rate of any date. A missing rate gives 0, and 100 shares at 12.5 give 1250.
            return GetDataTable("SlipReconciliationDetail", @"SELECT TO_CHAR(X.DEXECUTIONDATE, 'DD/MM/YYYY') AS CDATE, C.CBRANCHCODE, CAST(X.NFILETYPE AS TEXT) AS CTYPE,
                X.NSERIALNO, X.CCLIENTBOID, C.CCLIENTNAME AS CLIENTNAME,
                (SELECT B.CCLIENTBOID FROM SlipBookIssue B WHERE B.NFIRMNUMBER = X.NFIRMNUMBER AND B.CSLIPBOOKTAG = X.CSLIPBOOKTAG
                   AND X.NSERIALNO BETWEEN B.NSTARTCHEQUENO AND B.NENDCHEQUENO LIMIT 1) AS ISSUEDTO,
                CAST(X.NQUANTITY AS DOUBLE PRECISION) AS NQTY,
                CAST(X.NQUANTITY * COALESCE((SELECT R.CLOSINGRATE FROM ClosingRateMaster R WHERE R.CISINCODE = X.CISINCODE AND R.DTRANSACTIONDATE <= X.DEXECUTIONDATE
                   ORDER BY R.DTRANSACTIONDATE DESC LIMIT 1), 0) AS DOUBLE PRECISION) AS ASONVAL,
                CAST(X.NQUANTITY * COALESCE((SELECT R.CLOSINGRATE FROM ClosingRateMaster R WHERE R.CISINCODE = X.CISINCODE
                   ORDER BY R.DTRANSACTIONDATE DESC LIMIT 1), 0) AS DOUBLE PRECISION) AS TODAYVAL,
                X.CISINCODE, I.CCOMPANYNAME AS ISINNAME
                FROM ClientInstruction X LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
                WHERE X.NFIRMNUMBER = @p0 AND X.CRECO = 'Y' AND X.DEXECUTIONDATE BETWEEN @p1 AND @p2 AND (COALESCE(@p3, '') = '' OR C.CBRANCHCODE = @p3)
                ORDER BY X.DEXECUTIONDATE, X.NSERIALNO, X.NSUBTRANSACTION", CurModUser.FirmNumber, vParam.dFromDate.Date, vParam.dToDate.Date, vParam.BranchCode);
        }
    }

    /// <summary>
    /// Instruction lines executed under a POA in the date range (of one POA when given), valued at
    /// the closing rate on or before the execution date.
    /// </summary>
    public class dalPOAListReport : dalBase
    {
        public dalPOAListReport(modUsers oUser) : base(oUser) { }

        public DataTable getPOAListDetails(modPOAList vParam)
        {
            // Lines with a null or empty POA id are left out, and a blank @p3 keeps every POA. The
            // market description joins on both CCID and market code, so it is null when either
            // does not match. VALUE is quantity times the closing rate on or before the execution
            // date, or 0 when there is no such rate.
            return GetDataTable("POAList", @"SELECT CAST(X.NSERIALNO AS INTEGER) AS NSERIALNO, X.DDATEOFISSUE, X.DEXECUTIONDATE, X.CCLIENTBOID, C.CCLIENTNAME, X.CISINCODE,
                I.CCOMPANYNAME AS CISINNAME, X.NQUANTITY, X.CINSTRUCTIONREFERENCENO, X.CMARKETCODE, M.CMARKETTYPEDESC, X.CSETTLEMENTNO,
                CAST(X.NQUANTITY * COALESCE((SELECT R.CLOSINGRATE FROM ClosingRateMaster R WHERE R.CISINCODE = X.CISINCODE AND R.DTRANSACTIONDATE <= X.DEXECUTIONDATE
                   ORDER BY R.DTRANSACTIONDATE DESC LIMIT 1), 0) AS DOUBLE PRECISION) AS VALUE, X.CMAKER
                FROM ClientInstruction X LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
                LEFT JOIN MarketTypeMaster M ON M.CCCID = X.CCCID AND M.CMARKETCODE = X.CMARKETCODE
                WHERE X.NFIRMNUMBER = @p0 AND COALESCE(X.CPOAID, '') <> '' AND X.DEXECUTIONDATE BETWEEN @p1 AND @p2
                AND (COALESCE(@p3, '') = '' OR X.CPOAID = @p3)
                ORDER BY X.NSERIALNO, X.NSUBTRANSACTION", CurModUser.FirmNumber, vParam.dFromDate.Date, vParam.dToDate.Date, vParam.cPOAID);
        }
    }
}
