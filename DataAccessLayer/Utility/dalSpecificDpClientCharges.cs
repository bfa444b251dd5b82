/*
 * Lists and saves DP id and BOID pairs in SpecificDPClientCharges, where ROWID picks the entry to
 * edit.
 */
using System.Data;
using Model.User;
using Model.Utility;
using Npgsql;

namespace DataAccessLayer.Utility
{
    public class dalSpecificDpClientCharges : dalBase
    {
        public dalSpecificDpClientCharges(modUsers oUser) : base(oUser) { }

        public DataTable GetSpecificDpClientCharges()
        {
            return GetDataTable("SpecificDPClientCharges", "SELECT CCDSLDPID, CCLIENTBOID, ROWID FROM SpecificDPClientCharges ORDER BY CCDSLDPID, CCLIENTBOID");
        }

        /// <summary>
        /// Adds the entry (CROWID blank) or edits the one of that CROWID; a DP id has 8 characters
        /// and a BOID 16.
        /// </summary>
        public string SetSpecificDpClientCharges(modSpecificDpClientCharges vSpecificDpClientCharges)
        {
            string dpId = (vSpecificDpClientCharges.CCDSLDPID ?? string.Empty).Trim();
            string boid = (vSpecificDpClientCharges.CCLIENTBOID ?? string.Empty).Trim();
            if (dpId == string.Empty && boid == string.Empty)
                return "01DP id or BOID is required.";
            // Either value may be blank, and is then stored as an empty string, but not both. For
            // example, DP id "12345678" with a blank BOID passes.
            if ((dpId != string.Empty && dpId.Length != 8) || (boid != string.Empty && boid.Length != 16))
                return "02A DP id has 8 characters and a BOID 16.";
            long rowId = 0;
            // A blank CROWID, or "0", leaves rowId at 0 and adds a row. Text that is not a number
            // is answered as not found.
            if (!string.IsNullOrWhiteSpace(vSpecificDpClientCharges.CROWID) && !long.TryParse(vSpecificDpClientCharges.CROWID.Trim(), out rowId))
                return "03Specific Dp/Client charges not found.";
            try
            {
                // An edit that matches no ROWID affects zero rows and is answered with 03.
                if (rowId == 0)
                    ExecuteNonQuery("INSERT INTO SpecificDPClientCharges (CCDSLDPID, CCLIENTBOID) VALUES (@p0, @p1)", dpId, boid);
                else if (ExecuteNonQuery("UPDATE SpecificDPClientCharges SET CCDSLDPID = @p0, CCLIENTBOID = @p1 WHERE ROWID = @p2", dpId, boid, rowId) == 0)
                    return "03Specific Dp/Client charges not found.";
                return "99Specific Dp/Client charges saved successfully.";
            }
            catch (PostgresException ex) when (ex.SqlState == "23505")
            {
                // Only a unique-key violation (23505) is answered here; other database errors
                // reach the caller.
                return "04Specific Dp/Client charges already exist.";
            }
        }
    }
}
