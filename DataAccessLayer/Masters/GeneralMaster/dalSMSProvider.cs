/*
 * Lists the SMS gateway settings (link, captions, user id, password, flash flag and sender) and
 * saves one gateway. New gateways are numbered by the insert itself.
 */
using System.Data;
using Model.Masters.GeneralMaster;
using Model.User;

namespace DataAccessLayer.Masters.GeneralMaster
{
    public class dalSMSProvider : dalBase
    {
        public dalSMSProvider(modUsers oUser) : base(oUser) { }

        public DataTable getSMSProviderData()
        {
            // Sorted by NSMSPROVIDER, which the insert hands out in rising order.
            return GetDataTable("SmsProvider", @"SELECT NSMSPROVIDER, CSMSPROVIDERLINK, CSMSUSERIDCAPTION, CSMSUSERID, CSMSUSERPWDCAPTION, CSMSUSERPWD,
                CPHONENOCAPTION, CTEXTCAPTION, CFLASHSMSCAPTION, CFLASHSMS, CMESSAGESENDER FROM SmsProvider ORDER BY NSMSPROVIDER");
        }

        /// <summary>
        /// NSMSPROVIDER 0 adds the gateway under the next number, any other number edits that one.
        /// </summary>
        public string AddEditDeleteDetails(modSMSProvider provider)
        {
            // NSMSPROVIDER 0 picks the insert, which ignores @p0 and numbers the row MAX+1: 1 on
            // an empty table, 4 when 3 is the highest. Any other number updates that row. Both
            // statements share one parameter list, so the eleven values must stay in this order; a
            // shift would write each value to a neighbouring column.
            return SaveByEntryCode(provider.NSMSPROVIDER == 0 ? "A" : "E",
                @"INSERT INTO SmsProvider (NSMSPROVIDER, CSMSPROVIDERLINK, CSMSUSERIDCAPTION, CSMSUSERID, CSMSUSERPWDCAPTION, CSMSUSERPWD,
                CPHONENOCAPTION, CTEXTCAPTION, CFLASHSMSCAPTION, CFLASHSMS, CMESSAGESENDER)
                VALUES ((SELECT COALESCE(MAX(NSMSPROVIDER), 0) + 1 FROM SmsProvider), @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)",
                @"UPDATE SmsProvider SET CSMSPROVIDERLINK = @p1, CSMSUSERIDCAPTION = @p2, CSMSUSERID = @p3, CSMSUSERPWDCAPTION = @p4, CSMSUSERPWD = @p5,
                CPHONENOCAPTION = @p6, CTEXTCAPTION = @p7, CFLASHSMSCAPTION = @p8, CFLASHSMS = @p9, CMESSAGESENDER = @p10 WHERE NSMSPROVIDER = @p0",
                "SMS provider", provider.NSMSPROVIDER, provider.CSMSPROVIDERLINK, provider.CSMSUSERIDCAPTION, provider.CSMSUSERID,
                provider.CSMSUSERPWDCAPTION, provider.CSMSUSERPWD, provider.CPHONENOCAPTION, provider.CTEXTCAPTION, provider.CFLASHSMSCAPTION,
                provider.CFLASHSMS, provider.CMESSAGESENDER);
        }
    }
}
