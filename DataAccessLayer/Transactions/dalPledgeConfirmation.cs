using System;
using System.Data;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// The pledgee's acceptance ('A') or rejection ('R') of a verified pledge order
    /// (PledgeInstruction NFILETYPE 908, CACCEPTED_REJECTED).
    /// </summary>
    public class dalPledgeConfirmation : dalBase
    {
        public dalPledgeConfirmation(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The verified pledges of the order number (of the date of pledge when given) still to be
        /// confirmed, or already confirmed for CACTION "Edit".
        /// </summary>
        public DataTable getPledgeConfirmationDetail(modPledgeConfirmation vmodPledgeConfirmation)
        {
            modPledgeConfirmation m = vmodPledgeConfirmation;
            return GetDataTable("PledgeInstruction", @"SELECT X.CINSTRUCTIONREFERENCENO AS CINSTNO_PLEDGEORDERNO, X.DTRANSACTIONDATE AS DINSTRUCTIONDATE,
                    X.CAGREEMENTNO AS CAGREEMENTNUMBER, X.CPLEDGORBOID AS CPLEDGORCLIENT, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME,
                    COALESCE(X.CPLEDGORDPID, '') AS CPLEDGORDP, COALESCE(B.CBPNAME, '') AS CPLEDGORDPNAME, X.CPLEDGEECLIENTID AS CCLIENTBOID,
                    COALESCE(C.CCLIENTNAME, '') AS CPLEDGORCLIENTNAME, X.CISINCODE, COALESCE(I.CCOMPANYNAME, '') AS CISINNAME, X.NTRANSACTION, X.NSUBTRANSACTION,
                    X.NQUANTITY, COALESCE(X.DCLOSUREDATE, X.DPLEDGERELEASEDATE) AS DCLOSUREDATE, X.NSERIALNO AS NSLIPNO, X.DEXECUTIONDATE,
                    COALESCE(L.CLOCKINDESCRIPTION, '') AS CLOCKINREASON, X.DPLEDGERELEASEDATE AS DRELEASEDATE, X.DDATEOFPLEDGE AS DPLEDGEDATE,
                    COALESCE(X.CACCEPTED_REJECTED, '') AS CACCEPTED_REJECTED, COALESCE(X.CREJECTIONREASON, '') AS CREJECTEDNOTES,
                    COALESCE(X.NLOCKINCODE, 0) AS NLOCKINCODE, X.NTRANSACTION || '~' || X.NSUBTRANSACTION AS NTRAN_SUBTRAN
                FROM PledgeInstruction X
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CPLEDGORBOID
                LEFT JOIN BPMaster B ON B.CBPID = X.CPLEDGORDPID
                LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
                LEFT JOIN LockInMaster L ON L.NLOCKINCODE = X.NLOCKINCODE
                WHERE X.NFIRMNUMBER = @p0 AND X.NFILETYPE = 908 AND X.CSTATUS = 'V' AND X.CINSTRUCTIONREFERENCENO = @p1
                    AND (CAST(@p2 AS DATE) IS NULL OR X.DDATEOFPLEDGE = @p2) AND (@p3 = 'Edit' OR X.CACCEPTED_REJECTED IS NULL)
                ORDER BY X.DDATEOFPLEDGE, X.NTRANSACTION",
                CurModUser.FirmNumber, (m.CINSTNO_PLEDGEORDERNO ?? string.Empty).Trim(), dalPayInInstruction.Date(m.DPLEDGEDATE), m.CACTION ?? string.Empty);
        }

        /// <summary>
        /// Accepts ('A') or rejects ('R', with notes) the pledge; a rejected pledge no longer holds
        /// the pledgor's holding. Only verified pledges, and only once unless CACTION is "Edit"; never
        /// while the order has a closure or invocation that is not rejected.
        /// </summary>
        public string SavePledgeConfirmationDetail(modPledgeConfirmation vmodPledgeConfirmation)
        {
            modPledgeConfirmation m = vmodPledgeConfirmation;
            string ar = (m.CACCEPTED_REJECTED ?? string.Empty).Trim().ToUpper();
            if (ar != "A" && ar != "R")
                return "01Choose accept or reject.";
            if (ar == "R" && string.IsNullOrWhiteSpace(m.CREJECTEDNOTES))
                return "02Enter the rejection notes.";
            int done = ExecuteNonQuery(@"UPDATE PledgeInstruction SET CACCEPTED_REJECTED = @p3, CREJECTIONREASON = @p4, DEXECUTIONDATE = CURRENT_DATE
                WHERE NFIRMNUMBER = @p0 AND NTRANSACTION = @p1 AND NSUBTRANSACTION = @p2 AND NFILETYPE = 908 AND CSTATUS = 'V'
                    AND (@p5 = 'Edit' OR CACCEPTED_REJECTED IS NULL) AND NOT EXISTS (SELECT 1 FROM PledgeInstruction X WHERE X.NFIRMNUMBER = @p0
                    AND X.NFILETYPE IN (910, 916) AND X.CINSTRUCTIONREFERENCENO = PledgeInstruction.CINSTRUCTIONREFERENCENO AND COALESCE(X.CACCEPTED_REJECTED, '') <> 'R')",
                CurModUser.FirmNumber, Convert.ToInt64(m.NTRANSACTION), Convert.ToInt32(m.NSUBTRANSACTION == 0 ? 1 : m.NSUBTRANSACTION), ar,
                ar == "R" ? m.CREJECTEDNOTES.Trim() : null, m.CACTION ?? string.Empty);
            if (done == 0)
                return "03Pledge order not found, already confirmed, or already closed or invoked.";
            return string.Format("99Pledge order {0} {1} successfully.", m.CINSTNO_PLEDGEORDERNO, ar == "A" ? "accepted" : "rejected");
        }
    }
}
