/*
 * Lists executed instruction lines for slip reconciliation and sets their reconciled mark. The
 * list and zoom queries read ClientInstruction with client, ISIN and reason descriptions joined
 * in. SetSlipReconciliation writes CRECO, CRECONCILEDBY and DRECONCILEDON on every line of each
 * chosen slip, finding a slip by book tag and by serial number compared as text. The write returns
 * a string whose first two characters are a status code, 99 on success.
 */
using System;
using System.Data;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    public class dalSlipReconciliation : dalBase
    {
        public dalSlipReconciliation(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The instruction lines executed on the date, of the branch's clients (all branches when
        /// none is given), with their reconciliation mark RECO (Y/N).
        /// </summary>
        public DataTable getSlipReconciliationDetails(SlipReconciliationParam vParam)
        {
            // SLIPNO pads the prefix to two characters before the serial: prefix A with serial
            // 1234 gives 'A 1234', and no prefix gives two spaces then 1234. The from and to
            // market and settlement columns fall back to the other pair when the first is null. A
            // null or empty branch keeps every line. With a branch given, lines whose client is
            // missing from ClientMaster drop out, because C.CBRANCHCODE is then null.
            return GetDataTable("ClientInstruction", @"SELECT RPAD(COALESCE(X.CSERIALNOPFX, ''), 2) || CAST(X.NSERIALNO AS TEXT) AS SLIPNO, CAST(X.NFILETYPE AS TEXT) AS IT,
                C.CBRANCHCODE AS BRCODE, CAST(X.NENTRYMETHOD AS TEXT) AS CMODE, X.DEXECUTIONDATE AS EXECDATE, X.CCLIENTBOID AS BOID, C.CCLIENTNAME AS BONAME,
                COALESCE(X.CFROMMARKETCODE, X.CMARKETCODE) AS FMKTTYPE, COALESCE(X.CFROMSETTLEMENTNO, X.CSETTLEMENTNO) AS FROMSETT,
                COALESCE(X.CTOMARKETCODE, X.COTHERMARKETCODE) AS TMKTTYPE, COALESCE(X.CTOSETTLEMENTNO, X.COTHERSETTLEMENTNO) AS TOSETT,
                COALESCE(X.CRECO, 'N') AS RECO, CAST(X.NSERIALNO AS TEXT) AS SERIALNO, X.NENTRYMETHOD AS ENTRYMETHOD, CAST(X.NFILETYPE AS TEXT) AS FILETYPE,
                X.CSLIPBOOKTAG AS SLIPBOOKTAG, X.DDATEOFISSUE, X.NBATCHNO, R.CREASONDESCRIPTION AS CTRANSFERREASON, X.NCONSIDERATION, X.CISINCODE,
                I.CCOMPANYNAME, X.NQUANTITY, X.COTHERDPID AS DPID, X.COTHERCLIENTBOID AS OTHERCLIENTID, X.CSTATUS, X.CLDINSTREFNO, X.CBOINSTRUCTIONREF,
                X.DINSTDATETIME, X.CMAKER, X.CCHECKER, X.CRECHECKER, CASE WHEN COALESCE(X.CPOAID, '') <> '' THEN 'Y' ELSE 'N' END AS CPOA
                FROM ClientInstruction X LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
                LEFT JOIN ReasonMaster R ON R.CREASONTYPE = 'T' AND R.NFILETYPE = X.NFILETYPE AND R.NREASONCODE = X.NTRANSFERREASONCODE
                WHERE X.NFIRMNUMBER = @p0 AND X.DEXECUTIONDATE = @p1 AND (COALESCE(@p2, '') = '' OR C.CBRANCHCODE = @p2)
                ORDER BY X.NSERIALNO, X.NSUBTRANSACTION", CurModUser.FirmNumber, vParam.dExecutionDate.Date, vParam.BranchCode);
        }

        /// <summary>
        /// The lines of one slip (book tag, serial, instruction type, execution date).
        /// </summary>
        public DataTable getSlipReconciliationZoom(SlipReconciliationParam vParam)
        {
            // The serial is compared as text with the trimmed input, so ' 1234 ' finds serial
            // 1234. A null or empty cIT takes every instruction type. A null book tag becomes ''
            // and matches only rows whose tag is the empty string.
            return GetDataTable("ClientInstruction", @"SELECT CAST(X.NSERIALNO AS TEXT) AS NSERIALNO, X.CISINCODE, I.CCOMPANYNAME, X.NQUANTITY, X.COTHERDPID AS DPID,
                X.COTHERCLIENTBOID AS OTHERCLIENTID, X.CSTATUS, X.CLDINSTREFNO, X.CBOINSTRUCTIONREF, X.DINSTDATETIME, X.NENTRYMETHOD, X.CMAKER, X.CCHECKER, X.CRECHECKER
                FROM ClientInstruction X LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
                WHERE X.NFIRMNUMBER = @p0 AND X.CSLIPBOOKTAG = @p1 AND CAST(X.NSERIALNO AS TEXT) = TRIM(@p2)
                AND (COALESCE(@p3, '') = '' OR CAST(X.NFILETYPE AS TEXT) = @p3) AND X.DEXECUTIONDATE = @p4
                ORDER BY X.NSUBTRANSACTION", CurModUser.FirmNumber, vParam.cSlipBookTag ?? string.Empty, vParam.cSerialNo ?? string.Empty, vParam.cIT, vParam.dExecutionDate.Date);
        }

        /// <summary>
        /// Marks (Select) or unmarks every line of each listed slip, with who and when, in one
        /// transaction.
        /// </summary>
        public string SetSlipReconciliation(SlipReconciliationParam vParam)
        {
            // A null or empty list returns status 01 before any transaction is opened.
            if (vParam.SlipList == null || vParam.SlipList.Count == 0)
                return "01No slips to reconcile.";
            try
            {
                return InTransaction((c, t) =>
                {
                    foreach (modSlipReconciliation slip in vParam.SlipList)
                    {
                        // There is no date or type filter, so every line of the firm with that tag
                        // and serial is updated. Selecting sets Y with the user and the current
                        // time. Unselecting sets N and, since the CASE has no ELSE, clears both
                        // fields to null. A slip listed twice is written twice, and the last entry
                        // wins.
                        int rows = Command(c, t, @"UPDATE ClientInstruction SET CRECO = @p3, CRECONCILEDBY = CASE WHEN @p3 = 'Y' THEN @p4 END,
                            DRECONCILEDON = CASE WHEN @p3 = 'Y' THEN CURRENT_TIMESTAMP END
                            WHERE NFIRMNUMBER = @p0 AND CSLIPBOOKTAG = @p1 AND CAST(NSERIALNO AS TEXT) = TRIM(@p2)",
                            new object[] { CurModUser.FirmNumber, slip.cSLIPBOOKTAG ?? string.Empty, slip.cSERIALNO ?? string.Empty, slip.Select ? "Y" : "N", CurModUser.LoginName }).ExecuteNonQuery();
                        // Zero rows means no line has that tag and serial. The exception leaves
                        // the loop at once, so later slips in the list are not attempted.
                        if (rows == 0)
                            throw new InvalidOperationException(string.Format("02Slip {0} {1} not found.", slip.cSLIPBOOKTAG, slip.cSERIALNO));
                    }
                    return "99Slip reconciliation saved successfully.";
                });
            }
            catch (InvalidOperationException ex)
            {
                // Returns the coded text for the missing slip. Any other InvalidOperationException
                // raised inside the transaction also comes back here as its message.
                return ex.Message;
            }
        }
    }
}
