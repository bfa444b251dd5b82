/*
 * Reads and saves the courier master. CourierMaster returns every courier ordered by code.
 * ConfigCourierMaster hands SaveByEntryCode the entry code, an insert and an update statement
 * built over the same fifteen values, and the "Courier" label.
 */
using System.Data;
using Model.User;

namespace DataAccessLayer
{
    public class dalCourierMaster : dalBase
    {
        public dalCourierMaster(modUsers oUser) : base(oUser) { }

        public DataTable CourierMaster()
        {
            return GetDataTable("CourierMaster", "SELECT * FROM CourierMaster ORDER BY CCOURIERCODE");
        }

        public string ConfigCourierMaster(string EntryCode, string CourierCode, string CourierName, string CourierAddress1, string CourierAddress2,
            string CourierAddress3, string CourierCountry, string CourierState, string CourierCity, string CourierPin, string CourierPhone1,
            string CourierPhone2, string CourierFax, string CourierEmail, string CourierContactPersonName, string CourierContactPersonDesignation)
        {
            return SaveByEntryCode(EntryCode,
                @"INSERT INTO CourierMaster (CCOURIERCODE, CCOURIERNAME, CCOURIERADDRESS1, CCOURIERADDRESS2, CCOURIERADDRESS3, CCOURIERCOUNTRY, CCOURIERSTATE,
                  CCOURIERCITY, CCOURIERZIP, CCOURIERPHONE1, CCOURIERPHONE2, CCOURIERFAX, CCOURIEREMAIL, CCOURIERCONTACTPERSONNAME, CCOURIERCONTACTPERSONDESG)
                  VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14)",
                @"UPDATE CourierMaster SET CCOURIERNAME = @p1, CCOURIERADDRESS1 = @p2, CCOURIERADDRESS2 = @p3, CCOURIERADDRESS3 = @p4, CCOURIERCOUNTRY = @p5,
                  CCOURIERSTATE = @p6, CCOURIERCITY = @p7, CCOURIERZIP = @p8, CCOURIERPHONE1 = @p9, CCOURIERPHONE2 = @p10, CCOURIERFAX = @p11,
                  CCOURIEREMAIL = @p12, CCOURIERCONTACTPERSONNAME = @p13, CCOURIERCONTACTPERSONDESG = @p14 WHERE CCOURIERCODE = @p0", "Courier",
                CourierCode, CourierName, CourierAddress1, CourierAddress2, CourierAddress3, CourierCountry, CourierState, CourierCity, CourierPin,
                CourierPhone1, CourierPhone2, CourierFax, CourierEmail, CourierContactPersonName, CourierContactPersonDesignation);
        }
    }
}
