/*
 * Counts a firm's accounts per billing frequency and lists the accounts billed at one chosen
 * frequency.
 */
using System;
using System.Data;
using Model.MISReports.ClientStatus;
using Model.User;

namespace DataAccessLayer.MISReports.ClientStatus
{
    public class dalClientBillingFrequencyDetails : dalBase
    {
        public dalClientBillingFrequencyDetails(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The number of accounts per billing frequency.
        /// </summary>
        public DataTable getClientBillingFrequencyDetails()
        {
            // Accounts without a frequency are left out. A code with no BillingFrequency row still
            // counts, with a null description.
            return GetDataTable("ClientMaster", @"SELECT C.NBILLFREQUENCY, B.CBILLINGDESCRIPTION, COUNT(*) AS NCOUNT
                FROM ClientMaster C LEFT JOIN BillingFrequency B ON B.NBILLINGFREQUENCY = C.NBILLFREQUENCY
                WHERE C.NFIRMNUMBER = @p0 AND C.NBILLFREQUENCY IS NOT NULL
                GROUP BY C.NBILLFREQUENCY, B.CBILLINGDESCRIPTION ORDER BY C.NBILLFREQUENCY", CurModUser.FirmNumber);
        }

        /// <summary>
        /// The accounts billed at the frequency given.
        /// </summary>
        public DataTable getBillingFrequencyClientDetails(modClientBillingFrequency BillingFrequency)
        {
            // The frequency value is cast to short before binding; rows come in BOID order.
            return GetDataTable("ClientMaster", @"SELECT CLDCLIENTCODE, CCLIENTBOID, CBRANCHCODE, CFAMILYCODE, CCLIENTNAME FROM ClientMaster
                WHERE NFIRMNUMBER = @p0 AND NBILLFREQUENCY = @p1 ORDER BY CCLIENTBOID", CurModUser.FirmNumber, (short)BillingFrequency.NBILLFREQUENCY);
        }
    }
}
