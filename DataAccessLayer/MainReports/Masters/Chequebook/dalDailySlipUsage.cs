using System;
using System.Data;
using Model.MainReports.Masters.Chequebook;
using Model.User;

namespace DataAccessLayer.MainReports.Masters.Chequebook
{
    public class dalDailySlipUsage : dalBase
    {
        public dalDailySlipUsage(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// One row per slip used by the instructions executed from FromDate to ToDate, of the
        /// clients FromClientCode to ToClientCode of BranchCode (blank: all), by day and slip; the
        /// format is that of the issued book holding the slip.
        /// </summary>
        public DataTable getDailySlipUsageDetails(DailySlipUsageParam vParam)
        {
            return GetDataTable("ClientInstruction", @"SELECT DISTINCT I.DEXECUTIONDATE, I.NFILETYPE,
                CASE I.NFILETYPE WHEN 904 THEN 'Off Market' WHEN 925 THEN 'Inter Depository' WHEN 940 THEN 'Account Closure'
                    WHEN 941 THEN 'Account Transmission' ELSE COALESCE(T.CSLIPBOOK, '') END AS CDESCRIPTION,
                I.NSERIALNO, I.CCLIENTBOID, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME, I.CSERIALNOPFX, COALESCE(S.CDISFORMAT, 'Y') AS CDISFORMAT
                FROM ClientInstruction I LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = I.NFIRMNUMBER AND C.CCLIENTBOID = I.CCLIENTBOID
                LEFT JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = I.CSLIPBOOKTAG
                LEFT JOIN SlipBookIssue S ON S.NFIRMNUMBER = I.NFIRMNUMBER AND S.CSLIPBOOKTAG = I.CSLIPBOOKTAG
                    AND COALESCE(S.CSERIALNOPFX, '') = COALESCE(I.CSERIALNOPFX, '') AND I.NSERIALNO BETWEEN S.NSTARTCHEQUENO AND S.NENDCHEQUENO
                WHERE I.NFIRMNUMBER = @p0 AND I.DEXECUTIONDATE BETWEEN CAST(@p1 AS DATE) AND CAST(@p2 AS DATE)
                AND (@p3 = '' OR I.CCLIENTBOID >= @p3) AND (@p4 = '' OR I.CCLIENTBOID <= @p4) AND (@p5 = '' OR C.CBRANCHCODE = @p5)
                ORDER BY I.DEXECUTIONDATE, I.NSERIALNO, I.NFILETYPE",
                CurModUser.FirmNumber, vParam.FromDate, vParam.ToDate, (vParam.FromClientCode ?? string.Empty).Trim(),
                (vParam.ToClientCode ?? string.Empty).Trim(), (vParam.BranchCode ?? string.Empty).Trim());
        }
    }
}
