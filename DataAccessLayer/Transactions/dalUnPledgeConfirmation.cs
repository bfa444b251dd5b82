using System;
using System.Data;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// The pledgee's answer to an unpledge closure slip (PledgeInstruction 910): accepted rows no
    /// longer count as pledged; the free balance, which a pledge leaves as it is, does not change.
    /// </summary>
    public class dalUnPledgeConfirmation : dalBase
    {
        public dalUnPledgeConfirmation(modUsers oUser) : base(oUser) { }

        public DataTable getUnPledgeConfirmation(modPledgeConfirmation vmodPledgeConfirmation)
        {
            return GetDataTable("PledgeInstruction", @"SELECT CAST(X.CINSTRUCTIONREFERENCENO AS TEXT) AS NORDERREFNO, X.CINSTRUCTIONREFERENCENO, X.CAGREEMENTNO, X.CPLEDGORBOID,
                    COALESCE(C.CCLIENTNAME, '') AS CLNAME, X.CPLEDGEEDPID, COALESCE(B.CBPNAME, '') AS DPNAME, X.CPLEDGEECLIENTID, X.CISINCODE,
                    COALESCE(I.CCOMPANYNAME, '') AS ISINNAME, X.NQUANTITY, X.DTRANSACTIONDATE, X.NSERIALNO, X.DEXECUTIONDATE, X.DPLEDGERELEASEDATE, X.DDATEOFPLEDGE,
                    COALESCE(X.CACCEPTED_REJECTED, '') AS AR, COALESCE(X.CREJECTIONREASON, '') AS CREJECTIONREASON, X.NLOCKINCODE,
                    X.NTRANSACTION || '-' || X.NSUBTRANSACTION AS TRAN_SUBTRAN
                FROM PledgeInstruction X
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CPLEDGORBOID
                LEFT JOIN BPMaster B ON B.CBPID = X.CPLEDGEEDPID
                LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
                WHERE X.NFIRMNUMBER = @p0 AND X.NFILETYPE = 910 AND X.NSERIALNO = @p1 ORDER BY X.NTRANSACTION",
                CurModUser.FirmNumber, vmodPledgeConfirmation.NSLIPNO);
        }

        /// <summary>
        /// CACCEPTED_REJECTED "R" rejects the slip's pending rows with CREJECTEDNOTES; anything
        /// else accepts them.
        /// </summary>
        public string SaveUnPledgeConfirmation(modPledgeConfirmation vmodPledgeConfirmation)
        {
            bool bReject = (vmodPledgeConfirmation.CACCEPTED_REJECTED ?? string.Empty).Trim().ToUpper() == "R";
            return InTransaction((con, tran) =>
            {
                DataTable dt = GetDataTable(con, tran, "P", @"UPDATE PledgeInstruction SET CACCEPTED_REJECTED = @p2, CREJECTIONREASON = @p3, CCHECKER = @p4
                    WHERE NFIRMNUMBER = @p0 AND NFILETYPE = 910 AND NSERIALNO = @p1 AND CACCEPTED_REJECTED IS NULL RETURNING CPLEDGORBOID, CISINCODE, NQUANTITY",
                    CurModUser.FirmNumber, vmodPledgeConfirmation.NSLIPNO, bReject ? "R" : "A", bReject ? vmodPledgeConfirmation.CREJECTEDNOTES : null, CurModUser.LoginName);
                if (dt.Rows.Count == 0)
                    return "02No pending closure on this slip.";
                return bReject ? "99Unpledge closure rejected." : "99Unpledge closure confirmed.";
            });
        }

        /// <summary>
        /// Changes the free holding row (type 11) of a client and ISIN on the current holding date: @p0 firm, @p1 client, @p2 ISIN.
        /// </summary>
        internal static string HoldingSql(string setClause)
        {
            return @"UPDATE Holding H SET " + setClause + @" WHERE H.NFIRMNUMBER = @p0 AND H.CCLIENTBOID = @p1 AND H.CISINCODE = @p2
                AND H.NBENACCOUNTTYPE = 11 AND H.DHOLDINGDATE = " + dalHolding.CurrentDate("@p0");
        }
    }
}
