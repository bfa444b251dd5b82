using System;
using System.Data;
using Model.Settings;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Pledge instructions (PledgeInstruction, NFILETYPE the instruction code) waiting for the checker.
    /// </summary>
    public class dalPledgeVerify : dalBase
    {
        public dalPledgeVerify(modUsers oUser) : base(oUser) { }

        // Every column the pledge lists read, on PledgeInstruction X: @p0 firm.
        internal const string PledgeSql = @"SELECT CAST(X.NSERIALNO AS TEXT) AS NSERIALNO, X.DDATEOFPLEDGE, X.CPLEDGORBOID, X.CPLEDGEEDPID, X.CPLEDGEECLIENTID,
                CAST(X.NFILETYPE AS TEXT) AS CINSTRUCTIONTYPE, '' AS CLOCKINDESCRIPTION, X.DPLEDGERELEASEDATE, CAST(NULL AS DATE) AS DLOCKINDATE,
                X.CISINCODE, X.NQUANTITY, COALESCE(C.CCLIENTNAME, '') AS CLIENTNAME, COALESCE(I.CCOMPANYNAME, '') AS ISINNAME, X.CAGREEMENTNO,
                X.CMAKER, X.CCHECKER, X.CINSTRUCTIONREFERENCENO AS NORDERREFNO, X.NTRANSACTION, X.NSUBTRANSACTION, X.NFILETYPE, X.DINSTDATETIME
            FROM PledgeInstruction X
            LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CPLEDGORBOID
            LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
            WHERE X.NFIRMNUMBER = @p0 AND ";

        /// <summary>
        /// Entered, unchecked pledges of the instruction code, of the date when one is given.
        /// </summary>
        public DataTable getPledgeList(string InstructionAction, DateTime? date, Pledge PledgeType, string CurrDPID)
        {
            return GetDataTable("PledgeInstruction", PledgeSql + @"CAST(X.NFILETYPE AS TEXT) = @p1 AND COALESCE(X.CSTATUS, 'A') = 'A' AND X.CCHECKER IS NULL
                AND (CAST(@p2 AS DATE) IS NULL OR X.DDATEOFPLEDGE = @p2) ORDER BY X.NTRANSACTION, X.NSUBTRANSACTION",
                CurModUser.FirmNumber, InstructionAction ?? string.Empty, date.HasValue ? (object)date.Value.Date : DBNull.Value);
        }
    }
}
