/*
 * Lists the DP companies and adds new ones with their logo and licence, and can later replace a
 * company's licence. InsertCompany checks the DP ID and name, then works inside one InTransaction
 * call. There it picks a firm number and inserts the CompanyMaster row and a CompanyParameter row
 * with that same number. A unique-key violation comes back as the "01" status. UpdateLic writes a
 * licence by DP ID on its own.
 */
using System.Data;
using Model.User;
using Model.Utility;
using Npgsql;

namespace DataAccessLayer.Utility
{
    /// <summary>
    /// The DP companies and their licences.
    /// </summary>
    public class dalCreateCompany : dalBase
    {
        public dalCreateCompany(modUsers oUser) : base(oUser) { }

        public DataTable getCompanyList()
        {
            // The logo and licence bytes are read for every company; rows come in firm-number
            // order.
            return GetDataTable("CompanyMaster", @"SELECT CDPID, CCOMPANYNAME, CADDRESS1, CADDRESS2, CADDRESS3, CCITY, CEMAIL, CFAX, CTELEPHONE, CPIN,
                CSTATE, CSEBINUMBER, CPANNUMBER, PLOGO, PLICENSE, NFIRMNUMBER, CSTREGNUMBER, DSTREGDATE, CTOLLFREENO, CWEBSITE, CCIN
                FROM CompanyMaster ORDER BY NFIRMNUMBER");
        }

        /// <summary>
        /// Adds the company under its firm number, or the next one when it has none, with its
        /// parameter row.
        /// </summary>
        public string InsertCompany(modCreateCompany vmodCreateCompany)
        {
            // Whitespace-only values count as missing.
            if (string.IsNullOrWhiteSpace(vmodCreateCompany.DPID) || string.IsNullOrWhiteSpace(vmodCreateCompany.CompanyName))
                return "02DP ID and company name are required.";
            try
            {
                InTransaction((connection, transaction) =>
                {
                    // A positive firm number is used as given. Otherwise the next one is highest
                    // plus one, so firms 1, 2, 5 give 6 and an empty table gives 1.
                    int vFirmNumber = vmodCreateCompany.CompanyFirmNumber > 0 ? vmodCreateCompany.CompanyFirmNumber
                        : (int)Command(connection, transaction, "SELECT COALESCE(MAX(NFIRMNUMBER), 0) + 1 FROM CompanyMaster", new object[0]).ExecuteScalar();
                    // Only the DP ID and name are trimmed, and the other fields are stored as
                    // given. A pincode of 0 or less is stored as null.
                    Command(connection, transaction, @"INSERT INTO CompanyMaster (NFIRMNUMBER, CDPID, CCOMPANYNAME, CADDRESS1, CADDRESS2, CADDRESS3, CCITY,
                        CSTATE, CPIN, CEMAIL, CFAX, CTELEPHONE, CSEBINUMBER, CPANNUMBER, CSTREGNUMBER, DSTREGDATE, CTOLLFREENO, CWEBSITE, CCIN, PLOGO, PLICENSE)
                        VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20)",
                        new object[] { vFirmNumber, vmodCreateCompany.DPID.Trim(), vmodCreateCompany.CompanyName.Trim(), vmodCreateCompany.Address1,
                            vmodCreateCompany.Address2, vmodCreateCompany.Address3, vmodCreateCompany.City, vmodCreateCompany.State,
                            vmodCreateCompany.Pincode > 0 ? vmodCreateCompany.Pincode.ToString() : null, vmodCreateCompany.EmailAddress,
                            vmodCreateCompany.Fax, vmodCreateCompany.Telephone, vmodCreateCompany.SEBINo, vmodCreateCompany.PANNo, vmodCreateCompany.STRegNo,
                            vmodCreateCompany.STRegDate, vmodCreateCompany.CTOLLFREENO, vmodCreateCompany.CWEBSITE, vmodCreateCompany.CCIN,
                            vmodCreateCompany.LogoByte, vmodCreateCompany.LicenceByte }).ExecuteNonQuery();
                    // The parameter row takes the same firm number, whether it was given or
                    // computed.
                    return ExecuteNonQuery(connection, transaction, "INSERT INTO CompanyParameter (NFIRMNUMBER) VALUES (@p0)", vFirmNumber);
                });
            }
            catch (PostgresException ex) when (ex.SqlState == "23505")
            {
                // SQLSTATE 23505 is PostgreSQL's unique violation; other database errors are not
                // caught here.
                return "01Company already exists.";
            }
            return "99Company created successfully.";
        }

        /// <summary>
        /// Stores the licence on the company of the DP ID; gives the rows changed (1 = done).
        /// </summary>
        public int UpdateLic(string vDPID, byte[] vLicencefile)
        {
            // Gives 0 when no company has this DP ID, and every company with that DP ID gets the
            // licence.
            return ExecuteNonQuery("UPDATE CompanyMaster SET PLICENSE = @p1 WHERE CDPID = @p0", vDPID, vLicencefile);
        }
    }
}
