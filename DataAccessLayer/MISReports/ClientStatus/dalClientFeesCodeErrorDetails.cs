/*
 * Lists a firm's open accounts that have no tariff in force today, showing each account's latest
 * tariff.
 */
using System;
using System.Data;
using Model.User;

namespace DataAccessLayer.MISReports.ClientStatus
{
    public class dalClientFeesCodeErrorDetails : dalBase
    {
        public dalClientFeesCodeErrorDetails(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The open accounts with no tariff in force today, with their latest tariff if any.
        /// </summary>
        public DataTable getClientFeesCodeErrorDetails()
        {
            // An account is open with no closure date or one after today. A tariff is in force
            // when DFROMDATE ≤ today and DTODATE is null or ≥ today. A tariff that ended yesterday
            // is shown as the latest, and an account with no tariff shows null columns.
            return GetDataTable("FeesClientDetails", @"SELECT C.CCLIENTBOID, C.CCLIENTNAME, L.CFEESMAINCODE, L.DFROMDATE, L.DTODATE
                FROM ClientMaster C
                    LEFT JOIN LATERAL (SELECT F.CFEESMAINCODE, F.DFROMDATE, F.DTODATE FROM FeesClientDetails F WHERE F.CCLIENTBOID = C.CCLIENTBOID
                        ORDER BY F.DFROMDATE DESC LIMIT 1) L ON TRUE
                WHERE C.NFIRMNUMBER = @p0 AND (C.DACCOUNTCLOSUREDATE IS NULL OR C.DACCOUNTCLOSUREDATE > CURRENT_DATE)
                    AND NOT EXISTS (SELECT 1 FROM FeesClientDetails F WHERE F.CCLIENTBOID = C.CCLIENTBOID AND F.DFROMDATE <= CURRENT_DATE
                        AND (F.DTODATE IS NULL OR F.DTODATE >= CURRENT_DATE))
                ORDER BY C.CCLIENTBOID", CurModUser.FirmNumber);
        }
    }
}
