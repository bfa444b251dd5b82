using System;
using System.Data;
using Model.MainReports;
using Model.User;

namespace DataAccessLayer.MainReports
{
    public class dalBankStatement : dalBase
    {
        public dalBankStatement(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The statement lines of the bank account in the period with the running balance
        /// (credits less debits, from the first line of the account).
        /// </summary>
        public DataTable getBankStatement(modBankStatement vmodBankStatement)
        {
            DateTime toDate = vmodBankStatement.ToDate == default(DateTime) ? DateTime.MaxValue.Date : vmodBankStatement.ToDate.Date;
            return GetDataTable("BankStatement", @"SELECT DTRANDATE, CCHEQUENO, CPARTICULARS, CDEPOSITBRANCH, NCREDITAMOUNT, NDEBITAMOUNT, CVOUCHERNUMBER, RBALANCE
                FROM (SELECT S.*, SUM(S.NCREDITAMOUNT - S.NDEBITAMOUNT) OVER (ORDER BY S.DTRANDATE, S.NENTRYNUMBER) AS RBALANCE
                    FROM BankStatement S WHERE S.NFIRMNUMBER = @p0 AND S.CBANKCODE = @p1 AND S.DTRANDATE <= @p3) X
                WHERE DTRANDATE >= @p2 ORDER BY DTRANDATE, NENTRYNUMBER",
                CurModUser.FirmNumber, (vmodBankStatement.CACCOUNTCODE ?? string.Empty).Trim(), vmodBankStatement.FromDate.Date, toDate);
        }
    }
}
