/*
 * Reads and rewrites the AppConfig settings, which SetAppConfigdetails keeps as one row by
 * deleting all rows before inserting the new one.
 */
using System.Data;
using Model.Helper;
using Model.User;

namespace DataAccessLayer.Utility
{
    /// <summary>
    /// The installation settings: one row.
    /// </summary>
    public class dalAppSettings : dalBase
    {
        public dalAppSettings(modUsers oUser) : base(oUser) { }

        public DataTable getAppConfigDetails()
        {
            // Every row of AppConfig is returned, and CDATABASEMAPPATHPASSWORD comes back in its
            // stored, encrypted form.
            return GetDataTable("AppConfig", @"SELECT CDIGITALSIGNATUREFILETYPE, CDATABASEMAPPATH, CDATABASEMAPPATHUSERID, CDATABASEMAPPATHPASSWORD,
                CLDCONNECTIONSTRING, CDOWNLOADURL, CDOWNLOADBRANCHURL, CDOMAINNAME, CHOSTEMAILID, NENABLESSL, NPORT, CHOSTPASSWORD,
                CHOSTUSERNAME, CHOSTNAME, CTOEMAILID FROM AppConfig");
        }

        /// <summary>
        /// Replaces the settings row; the shared-folder password is stored encrypted.
        /// </summary>
        public string SetAppConfigdetails(modUsers vmodUsers, modSMTPSettings vmodSMTPSettings)
        {
            // The delete and the insert share one connection and one transaction, so the table is
            // emptied and refilled as one unit of work.
            InTransaction((connection, transaction) =>
            {
                ExecuteNonQuery(connection, transaction, "DELETE FROM AppConfig");
                // Values go in the order of the column list, and ENABLESSL is stored as 1 or 0 in
                // a short. The reply does not depend on the row count the insert returns; it is
                // fixed once InTransaction returns.
                return Command(connection, transaction, @"INSERT INTO AppConfig (CDIGITALSIGNATUREFILETYPE, CDATABASEMAPPATH, CDATABASEMAPPATHUSERID,
                    CDATABASEMAPPATHPASSWORD, CLDCONNECTIONSTRING, CDOWNLOADURL, CDOWNLOADBRANCHURL, CDOMAINNAME, CHOSTNAME, NPORT, NENABLESSL,
                    CHOSTUSERNAME, CHOSTPASSWORD, CHOSTEMAILID, CTOEMAILID)
                    VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14)",
                    new object[] { vmodUsers.DigitalSignatureType.ToString(), vmodUsers.DBFileDirectory, vmodUsers.DBServerUserName,
                        EncryptionUtility.Encrypt(vmodUsers.DBServerPassword), vmodUsers.CLDCONNECTIONSTRING, vmodUsers.CDOWNLOADURL,
                        vmodUsers.CBRANCHDOWNLOADURL, vmodUsers.CDOMAINNAME, vmodSMTPSettings.CHOSTNAME, vmodSMTPSettings.NPORT,
                        (short)(vmodSMTPSettings.ENABLESSL ? 1 : 0), vmodSMTPSettings.CHOSTUSERNAME, vmodSMTPSettings.CHOSTPASSWORD,
                        vmodSMTPSettings.CHOSTEMAILID, vmodSMTPSettings.CTOEMAILID }).ExecuteNonQuery();
            });
            return "99App settings saved successfully.";
        }
    }
}
