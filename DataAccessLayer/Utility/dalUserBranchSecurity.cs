/*
 * Keeps the branches each user may log in to, in UserBranchSecurity. The get methods feed the
 * lists, and SaveUserBranchSecurity replaces one user's rows in a single transaction. The save
 * checks the user and every branch code before it deletes anything, then writes one row per branch
 * with the same settings and machine details.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.User;
using Model.Utility;
using Npgsql;

namespace DataAccessLayer.Utility
{
    /// <summary>
    /// The branches each user of the company may log in to, with login checks and machine binding.
    /// </summary>
    public class dalUserBranchSecurity : dalBase
    {
        public dalUserBranchSecurity(modUsers oUser) : base(oUser) { }

        public DataTable getBranchUserDetail()
        {
            // Gives all columns of the company's rows, one per user and branch, ordered by user.
            return GetDataTable("UserBranchSecurity", "SELECT * FROM UserBranchSecurity WHERE NFIRMNUMBER = @p0 ORDER BY COPERATOR, CBRANCHCODE", CurModUser.FirmNumber);
        }

        public DataTable getAllUsers()
        {
            // Lists every user in UserMaster, not only the company's, under the name COPERATOR so
            // it matches the security rows.
            return GetDataTable("UserMaster", "SELECT USERNAME AS COPERATOR FROM UserMaster ORDER BY USERNAME");
        }

        public DataTable getBranchCode()
        {
            return GetDataTable("BranchMaster", "SELECT CBRANCHCODE, CBRANCHNAME FROM BranchMaster ORDER BY CBRANCHCODE");
        }

        public DataTable getAssignedBranch(string vUserName)
        {
            // A null user name is sent as empty text.
            return GetDataTable("UserBranchSecurity", @"SELECT CBRANCHCODE, CALLOWDPLOGIN, NSUBHO, CSHOWSIGNATURE FROM UserBranchSecurity
                WHERE NFIRMNUMBER = @p0 AND COPERATOR = @p1 ORDER BY CBRANCHCODE", CurModUser.FirmNumber, vUserName ?? string.Empty);
        }

        /// <summary>
        /// Replaces the user's branches in the company with those of CBRANCHCODE (codes separated by
        /// commas; none leaves the user no branch login), each row with the settings given.
        /// </summary>
        public string SaveUserBranchSecurity(modUserBranchSecurity vSecurity)
        {
            // Codes are trimmed, blanks are dropped and repeats removed: " B01, B02,,B01" gives
            // B01 and B02.
            string[] vBranches = (vSecurity.CBRANCHCODE ?? string.Empty).Split(',').Select(b => b.Trim()).Where(b => b.Length > 0).Distinct().ToArray();
            return InTransaction((connection, transaction) =>
            {
                // These checks answer before any write, so returning here leaves the table as it
                // was.
                if (GetDataTable(connection, transaction, "UserMaster", "SELECT USERNAME FROM UserMaster WHERE USERNAME = @p0", vSecurity.COPERATOR ?? string.Empty).Rows.Count == 0)
                    return string.Format("01User {0} not found.", vSecurity.COPERATOR);
                // The cast keeps the array as the single parameter @p0, matched with ANY. An empty
                // array matches nothing and passes the check.
                List<string> vKnown = GetDataTable(connection, transaction, "BranchMaster", "SELECT CBRANCHCODE FROM BranchMaster WHERE CBRANCHCODE = ANY(@p0)", (object)vBranches)
                    .Rows.Cast<DataRow>().Select(dr => Convert.ToString(dr["CBRANCHCODE"])).ToList();
                // The first code, in the given order, that BranchMaster lacks is the one reported.
                string vUnknown = vBranches.FirstOrDefault(b => !vKnown.Contains(b));
                if (vUnknown != null)
                    return string.Format("01Branch {0} not found.", vUnknown);
                // Rows are deleted and written under vSecurity's NFIRMNUMBER and COPERATOR. With
                // no codes, only this delete runs.
                using (NpgsqlCommand command = Command(connection, transaction, "DELETE FROM UserBranchSecurity WHERE NFIRMNUMBER = @p0 AND COPERATOR = @p1",
                    new object[] { vSecurity.NFIRMNUMBER, vSecurity.COPERATOR }))
                    command.ExecuteNonQuery();
                // Each branch gets one row with identical settings. Null CALLOWDPLOGIN, CIPCHECK,
                // CSHOWSIGNATURE and CVPNLOGIN become 'N'. A DBIOSDATE of DateTime.MinValue is
                // stored as NULL, and any other date is stored without its time.
                foreach (string vBranch in vBranches)
                    using (NpgsqlCommand command = Command(connection, transaction, @"INSERT INTO UserBranchSecurity (NFIRMNUMBER, CFINANCIALYEAR, COPERATOR,
                            CBRANCHCODE, CALLOWDPLOGIN, CIPCHECK, CIPADDRESS, CACCOUNTCODEPREFIX, CFILEEXTENSION, NSUBHO, CSHOWSIGNATURE, CCOMPUTERNAME,
                            CDNSSERVERIPADDRESS, CMACADDRESS, CVPNLOGIN, CLOGINCREATEDBY, NPROCESSID, CFLOPPYDRIVENO, NPROCESSORSPEED, CNETWORKCARDDESCRIPTION,
                            NLARGEDISKSPACE, NMEMORYSIZE, NOSTYPE, NOSVERSION, NOSBUILD, NDRIVECAPACITY, NLOGICALDRIVECAPACITY, NCDROMPRESENT, CBIOSVERSION,
                            CBIOSVENDOR, DBIOSDATE, CMOTHERBOARDMANUFACTURER, CMAINBOARDNAME, CMAINBOARDVERSION, CMAINBOARDSERIALNO)
                        VALUES (@p0, @p1, @p2, @p3, COALESCE(@p4, 'N'), COALESCE(@p5, 'N'), @p6, @p7, @p8, @p9, COALESCE(@p10, 'N'), @p11, @p12, @p13,
                            COALESCE(@p14, 'N'), @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22, @p23, @p24, @p25, @p26, @p27, @p28, @p29, @p30, @p31, @p32, @p33, @p34)",
                        new object[] { vSecurity.NFIRMNUMBER, vSecurity.CFINANCIALYEAR, vSecurity.COPERATOR, vBranch, vSecurity.CALLOWDPLOGIN, vSecurity.CIPCHECK,
                            vSecurity.CIPADDRESS, vSecurity.CACCOUNTCODEPREFIX, vSecurity.CFILEEXTENSION, vSecurity.NSUBHO, vSecurity.CSHOWSIGNATURE,
                            vSecurity.CCOMPUTERNAME, vSecurity.CDNSSERVERIPADDRESS, vSecurity.CMACADDRESS, vSecurity.CVPNLOGIN, vSecurity.CLOGINCREATEDBY,
                            vSecurity.NPROCESSID, vSecurity.CFLOPPYDRIVENO, vSecurity.NPROCESSORSPEED, vSecurity.CNETWORKCARDDESCRIPTION, vSecurity.NLARGEDISKSPACE,
                            vSecurity.NMEMORYSIZE, vSecurity.NOSTYPE, vSecurity.NOSVERSION, vSecurity.NOSBUILD, vSecurity.NDRIVECAPACITY,
                            vSecurity.NLOGICALDRIVECAPACITY, vSecurity.NCDROMPRESENT, vSecurity.CBIOSVERSION, vSecurity.CBIOSVENDOR,
                            vSecurity.DBIOSDATE == DateTime.MinValue ? (object)null : vSecurity.DBIOSDATE.Date, vSecurity.CMOTHERBOARDMANUFACTURER,
                            vSecurity.CMAINBOARDNAME, vSecurity.CMAINBOARDVERSION, vSecurity.CMAINBOARDSERIALNO }))
                        command.ExecuteNonQuery();
                // This is reached only after every row is written; InTransaction commits after it
                // returns.
                return "99User branch security saved successfully.";
            });
        }
    }
}
