/*
 * Lists the firm's clients that have a non-blank password, with name, postal address, phone and
 * password, optionally bounded by a BOID range, in BOID order.
 */
using System.Data;
using Model.Masters.SetupAccounts.BoAccounts;
using Model.User;

namespace DataAccessLayer.Masters.SetupAcccounts.BoAccounts
{
    public class dalClientPasswordMailer : dalBase
    {
        public dalClientPasswordMailer(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The address and password of the clients in the BOID range that have a password.
        /// </summary>
        public DataTable getClPassMailerDetails(modClientPasswordMailerparam vParam)
        {
            // A null or blank bound becomes '', which makes its test true and leaves that side
            // open; given bounds are inclusive.
            return GetDataTable("ClientMaster", @"SELECT CCLIENTBOID, CCLIENTNAME, CCLIENTADDRESS1, CCLIENTADDRESS2, CCLIENTADDRESS3, CCLIENTADDRESS4, CCLIENTPINCODE,
                CCLIENTTELEPHONENO, CPASSWORD FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND TRIM(COALESCE(CPASSWORD, '')) <> ''
                AND (@p1 = '' OR CCLIENTBOID >= @p1) AND (@p2 = '' OR CCLIENTBOID <= @p2) ORDER BY CCLIENTBOID",
                CurModUser.FirmNumber, (vParam.FromClientCode ?? string.Empty).Trim(), (vParam.ToClientCode ?? string.Empty).Trim());
        }
    }
}
