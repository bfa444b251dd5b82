/*
 * Lists the SMS output types with their description, message and legend in type order, and saves
 * one as an upsert keyed on the numeric type.
 */
using System.Data;
using Model.Masters.GeneralMaster;
using Model.User;

namespace DataAccessLayer.Masters.GeneralMaster
{
    public class dalSMSMsgDetails : dalBase
    {
        public dalSMSMsgDetails(modUsers oUser) : base(oUser) { }

        public DataTable GetSMSMsgDetails()
        {
            return GetDataTable("SmsOutputType", "SELECT NSMSOUTPUTTYPE, CSMSOUTPUTDESC, CSMSMESSAGE, CSMSLEGEND FROM SmsOutputType ORDER BY NSMSOUTPUTTYPE");
        }

        /// <summary>
        /// Adds the message type with its template, or edits the one of the same type.
        /// </summary>
        public string ConfigSMSMsgdetails(modSMSMsgDetails message)
        {
            // The numeric type goes in as given. For an existing type, the description, message
            // and legend are all overwritten by the model's values.
            return SaveByEntryCode("E", null, @"INSERT INTO SmsOutputType (NSMSOUTPUTTYPE, CSMSOUTPUTDESC, CSMSMESSAGE, CSMSLEGEND) VALUES (@p0, @p1, @p2, @p3)
                ON CONFLICT (NSMSOUTPUTTYPE) DO UPDATE SET CSMSOUTPUTDESC = @p1, CSMSMESSAGE = @p2, CSMSLEGEND = @p3",
                "SMS message", message.NSMSOUTPUTTYPE, message.CSMSOUTPUTDESC, message.CSMSMESSAGE, message.CSMSLEGEND);
        }
    }
}
