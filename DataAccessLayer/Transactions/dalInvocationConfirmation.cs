/*
 * Lists the pledge invocations (file type 916) of a pledgor that are still undecided, and records
 * the checker's decision on one of them. The decision is made by an update that only hits rows
 * whose CACCEPTED_REJECTED is still null. That update and, for a confirmation, the holding debit
 * run in the one callback passed to InTransaction, sharing its connection and transaction.
 */
using System;
using System.Data;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Confirmation of pledge invocations (PledgeInstruction 916): a confirmed invocation takes its
    /// quantity out of the pledgor's holding, free and ledger balance.
    /// </summary>
    public class dalInvocationConfirmation : dalBase
    {
        public dalInvocationConfirmation(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Pending invocations where the client is the pledgor.
        /// </summary>
        public DataTable getInvokConfirm(string _ClientID)
        {
            // Rows already accepted or rejected are left out by the null CACCEPTED_REJECTED test.
            // The four rejection-code columns are empty constants, and the reference number is
            // returned a second time as NORDERREFNO.
            return GetDataTable("PledgeInstruction", @"SELECT X.CAGREEMENTNO, X.CISINCODE, COALESCE(I.CCOMPANYNAME, '') AS ISINNAME, X.CPLEDGORBOID,
                    COALESCE(C.CCLIENTNAME, '') AS CLIENTNAME, X.DTRANSACTIONDATE, X.DPLEDGERELEASEDATE, X.CMAKER, X.CCHECKER, X.NSERIALNO,
                    CAST(X.NFILETYPE AS TEXT) AS CINSTRUCTIONTYPE, COALESCE(X.CSTATUS, '') AS CSTATUSFLAG, X.CPLEDGEEDPID, X.DDATEOFPLEDGE, X.DLOCKINDATE,
                    X.NBATCHNO, X.NFILETYPE, X.NLOCKINCODE, X.NQUANTITY, X.NSUBTRANSACTION, X.NTRANSACTION, X.CINSTRUCTIONREFERENCENO,
                    X.CINSTRUCTIONREFERENCENO AS NORDERREFNO, '' AS CREJECTIONCODE1, '' AS CREJECTIONCODE2, '' AS CREJECTIONCODE3, '' AS CREJECTIONCODE4
                FROM PledgeInstruction X
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CPLEDGORBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
                WHERE X.NFIRMNUMBER = @p0 AND X.NFILETYPE = 916 AND X.CPLEDGORBOID = @p1 AND X.CACCEPTED_REJECTED IS NULL ORDER BY X.NTRANSACTION",
                CurModUser.FirmNumber, (_ClientID ?? string.Empty).Trim());
        }

        /// <summary>
        /// CSTATUSFLAG "R" rejects the invocation; anything else confirms it and debits the
        /// pledgor's free holding on the current holding date.
        /// </summary>
        public string SaveInvokConfirm(modInvocationConfirmation objInvokConfirm)
        {
            // The check trims and upper-cases the flag, so "r" also rejects, while a null flag
            // confirms.
            bool bReject = (objInvokConfirm.CSTATUSFLAG ?? string.Empty).Trim().ToUpper() == "R";
            return InTransaction((con, tran) =>
            {
                // Because of the null guard, a second decision on the same invocation updates no
                // rows. RETURNING hands back the pledgor, ISIN and quantity of each row that was
                // updated. A subtransaction of 0 is looked up as 1.
                DataTable dt = GetDataTable(con, tran, "P", @"UPDATE PledgeInstruction SET CACCEPTED_REJECTED = @p3, CCHECKER = @p4
                    WHERE NFIRMNUMBER = @p0 AND NFILETYPE = 916 AND NTRANSACTION = @p1 AND NSUBTRANSACTION = @p2 AND CACCEPTED_REJECTED IS NULL
                    RETURNING CPLEDGORBOID, CISINCODE, NQUANTITY",
                    CurModUser.FirmNumber, (long)objInvokConfirm.NTRANSACTION, objInvokConfirm.NSUBTRANSACTION == 0 ? 1 : objInvokConfirm.NSUBTRANSACTION, bReject ? "R" : "A", CurModUser.LoginName);
                // When nothing was updated, the message goes back without touching any holding.
                if (dt.Rows.Count == 0)
                    return "02Invocation not found or already confirmed.";
                // Each returned row debits its own quantity, which is passed fourth and bound to
                // @p3. For example, 100 confirmed against a free and ledger balance of 500 leaves
                // both at 400.
                if (!bReject)
                    foreach (DataRow dr in dt.Rows)
                        GetDataTable(con, tran, "H", dalUnPledgeConfirmation.HoldingSql("NFREEBALANCE = NFREEBALANCE - @p3, NLEDBALANCE = NLEDBALANCE - @p3"), CurModUser.FirmNumber, dr["CPLEDGORBOID"], dr["CISINCODE"], dr["NQUANTITY"]);
                return bReject ? "99Invocation rejected." : "99Invocation confirmed.";
            });
        }
    }
}
