using System;
using System.Data;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// The saved instruction slips (ClientInstruction, one row a slip) with their scanned images
    /// (InstructionScan, filed under the slip's first transaction).
    /// </summary>
    public class dalInstructionsScan : dalBase
    {
        public dalInstructionsScan(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The slips executed between DFROMDATE and DTODATE; a slip already scanned carries its
        /// file name and number of annexures.
        /// </summary>
        public DataTable GetInstrutionsDetails(InstructionsScanParam vInstructionsScanParam)
        {
            return GetDataTable("ClientInstruction", @"SELECT CAST(X.NFILETYPE AS TEXT) AS CINSTTYPE, TRIM(X.CSERIALNOPFX) || CAST(X.NSERIALNO AS TEXT) AS CSERIALNO,
                    X.NTRANSACTION, X.NFILETYPE AS NINSTTYPE, X.CSLIPBOOKTAG, S.CFILENAME, COALESCE(S.NNOOFANNEXURE, 0) AS NNOOFANNEXURE,
                    X.DEXECUTIONDATE, CAST(X.NTRANSACTION AS TEXT) AS CROWID
                FROM (SELECT NFIRMNUMBER, MIN(NTRANSACTION) AS NTRANSACTION, NSERIALNO, CSERIALNOPFX, CSLIPBOOKTAG, MIN(NFILETYPE) AS NFILETYPE, MIN(DEXECUTIONDATE) AS DEXECUTIONDATE
                    FROM ClientInstruction WHERE NFIRMNUMBER = @p0 AND DEXECUTIONDATE BETWEEN @p1 AND @p2
                    GROUP BY NFIRMNUMBER, NSERIALNO, CSERIALNOPFX, CSLIPBOOKTAG) X
                LEFT JOIN InstructionScan S ON S.NFIRMNUMBER = X.NFIRMNUMBER AND S.NTRANSACTION = X.NTRANSACTION
                ORDER BY X.DEXECUTIONDATE, X.NSERIALNO",
                CurModUser.FirmNumber, vInstructionsScanParam.DFROMDATE.Date, vInstructionsScanParam.DTODATE.Date);
        }

        /// <summary>
        /// Stores the scanned image of each row (columns named as modInstructionsScan), replacing an
        /// earlier scan of the same slip, in one transaction.
        /// </summary>
        public string SetInstrutionsDetails(DataTable vDataTable)
        {
            if (vDataTable == null || vDataTable.Rows.Count == 0) return "01No scanned instruction to save.";
            return InTransaction((connection, transaction) =>
            {
                foreach (DataRow dr in vDataTable.Rows)
                {
                    object[] values = { CurModUser.FirmNumber, dr["NTRANSACTION"], dr["CINSTTYPE"], dr["NINSTTYPE"], dr["CSLIPBOOKTAG"], dr["CFILENAME"],
                        dr["PSCANNEDIMAGE"], dr["NNOOFANNEXURE"], dr["DEXECUTIONDATE"] };
                    ExecuteNonQuery(connection, transaction, "DELETE FROM InstructionScan WHERE NFIRMNUMBER = @p0 AND NTRANSACTION = @p1", values);
                    Command(connection, transaction, @"INSERT INTO InstructionScan (NFIRMNUMBER, NTRANSACTION, CSERIALNO, CSERIALNOPFX, CSLIPBOOKTAG, CINSTTYPE, NINSTTYPE,
                            CFILENAME, PSCANNEDIMAGE, NNOOFANNEXURE, DEXECUTIONDATE, CSTATUS)
                        SELECT @p0, @p1, CAST(X.NSERIALNO AS TEXT), X.CSERIALNOPFX, X.CSLIPBOOKTAG, @p2, CAST(@p3 AS INTEGER), @p5, @p6, CAST(@p7 AS INTEGER), X.DEXECUTIONDATE, 'Success'
                        FROM ClientInstruction X WHERE X.NFIRMNUMBER = @p0 AND X.NTRANSACTION = @p1 AND X.NSUBTRANSACTION = (SELECT MIN(NSUBTRANSACTION)
                            FROM ClientInstruction WHERE NTRANSACTION = @p1)", values).ExecuteNonQuery();
                }
                return "99Scanned instructions saved successfully.";
            });
        }
    }
}
