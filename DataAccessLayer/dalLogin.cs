/*
 * Reads and writes the data a user needs at login through the GetDataTable and ExecuteNonQuery
 * helpers of dalBase, with most queries keyed on the login name, password, firm number or DPID of
 * the user given to the constructor. getCheckLogin runs three steps in order: the account row,
 * then the licence file on disk, then the user's branches. It stops at the first failure with the
 * reason in vError. The other methods each run one query: companies and financial years, menu
 * rights, company details and parameters, per-user key/value settings and the database server's
 * data folder.
 */
using System;
using System.Data;
using System.Linq;
using Model.User;

namespace DataAccessLayer
{
    /// <summary>
    /// Login, licence and session set-up: companies, menu rights, company parameters, UI settings.
    /// </summary>
    public class dalLogin : dalBase
    {
        public dalLogin(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// One row per company and financial year.
        /// </summary>
        public DataTable GetAuthenticated()
        {
            // Rows are grouped by firm number, and within each firm the financial years run from
            // highest to lowest. SYSDATE carries the database server's clock, not the client's.
            return GetDataTable("CompanyMaster", @"SELECT C.CDPID, C.CCOMPANYNAME, F.CFINANCIALYEAR, C.NFIRMNUMBER, F.DSTARTDATE, F.DENDDATE,
                LOCALTIMESTAMP AS SYSDATE, C.PLICENSE, C.PLOGO
                FROM CompanyMaster C JOIN FinancialYear F ON F.NFIRMNUMBER = C.NFIRMNUMBER ORDER BY C.NFIRMNUMBER, F.CFINANCIALYEAR DESC");
        }

        /// <summary>
        /// Every menu option with the rights of the user, or else of the user's profile; an option
        /// with neither is restricted.
        /// </summary>
        public DataTable GetAllMenu()
        {
            // The lateral subquery keeps at most one rights row per menu option, taken from the
            // user's own rows or the profile's rows. Because COPERATOR = @p0 sorts true first, the
            // user's row wins when both exist. With no row, every R column is null, and COALESCE
            // turns CRESTRICT into 'Y'.
            return GetDataTable("MenuMaster", @"SELECT M.CCAPTIONPROMPT, M.CCONTROLNAME, M.NINDEXNUMBER, COALESCE(R.CRESTRICT, 'Y') AS CRESTRICT,
                R.CQUICKLAUNCH, R.CISIMPORT, R.CISADD, R.CISEXPORT, R.CISEDIT, R.CISDELETE, R.CISVERIFY, R.CISUNVERIFY, R.CISOTHER, R.CISDISABLEMASK
                FROM MenuMaster M LEFT JOIN LATERAL (SELECT * FROM UserMenuRights U WHERE U.CCONTROLNAME = M.CCONTROLNAME
                    AND U.COPERATOR IN (@p0, (SELECT PROFILE FROM UserMaster WHERE USERNAME = @p0)) ORDER BY U.COPERATOR = @p0 DESC LIMIT 1) R ON TRUE
                ORDER BY M.NINDEXNUMBER, M.CCONTROLNAME", CurModUser.LoginName);
        }

        /// <summary>
        /// Checks the user and password, then the licence file Lic\&lt;DPID&gt;.Lic that the caller
        /// has written; on success gives the days to expiry and the user's branches.
        /// </summary>
        public bool getCheckLogin(ref bool IsViewBranchLogin, ref bool IsBranchLogin, ref string[] BranchList, ref string vError, ref int vExpiryDays, ref bool IsShowSignatureToUser)
        {
            // The stored password is compared with md5 of the typed password followed by the user
            // name. COALESCE turns a null comparison into false. Null login name or password is
            // sent as an empty string.
            DataTable dtUser = GetDataTable("UserMaster", @"SELECT ACCOUNT_STATUS, COALESCE(PASSWORD = md5(@p1 || USERNAME), FALSE) AS LPASSWORDOK
                FROM UserMaster WHERE USERNAME = @p0", CurModUser.LoginName ?? string.Empty, CurModUser.Password ?? string.Empty);
            // An unknown user and a wrong password give the same message.
            if (dtUser.Rows.Count == 0 || !(bool)dtUser.Rows[0]["LPASSWORDOK"])
            {
                vError = "Invalid user name or password.";
                return false;
            }
            string vStatus = Convert.ToString(dtUser.Rows[0]["ACCOUNT_STATUS"]);
            // Contains matches a substring, so a status that holds both words is reported as
            // locked.
            if (vStatus.Contains("LOCKED"))
            {
                vError = "The account is locked.";
                return false;
            }
            if (vStatus.Contains("EXPIRED"))
            {
                vError = "The password has expired.";
                return false;
            }

            // For example, base folder C:\App\ and DPID A1 give C:\App\Lic\A1.Lic.
            string vLicenceFile = string.Format(@"{0}Lic\{1}.Lic", AppDomain.CurrentDomain.BaseDirectory, CurModUser.DPID);
            // When Verify fails, vError and vExpiryDays come from it, and the branch outputs keep
            // the values the caller passed in.
            if (!Licence.LicenceCheck.Verify(vLicenceFile, CurModUser.DPID, out vExpiryDays, out vError))
                return false;

            DataTable dtBranch = GetDataTable("UserBranchSecurity", @"SELECT CBRANCHCODE, CALLOWDPLOGIN, CSHOWSIGNATURE FROM UserBranchSecurity
                WHERE NFIRMNUMBER = @p0 AND COPERATOR = @p1 ORDER BY CBRANCHCODE", CurModUser.FirmNumber, CurModUser.LoginName);
            DataRow[] rows = dtBranch.Rows.Cast<DataRow>().ToArray();
            BranchList = rows.Select(dr => Convert.ToString(dr["CBRANCHCODE"])).ToArray();
            // With no branch rows, BranchList is empty and all three flags are false. The two Y
            // flags are true if any one branch allows it.
            IsBranchLogin = rows.Length > 0;
            IsViewBranchLogin = rows.Any(dr => Convert.ToString(dr["CALLOWDPLOGIN"]) == "Y");
            IsShowSignatureToUser = rows.Any(dr => Convert.ToString(dr["CSHOWSIGNATURE"]) == "Y");
            // vError is a ref, so it is cleared here in case it held earlier text.
            vError = string.Empty;
            return true;
        }

        public DataTable getSelectedCompanyDetails(modCompany vmodCompany)
        {
            // The firm comes from the given company model, which need not be the logged-in user's
            // firm.
            return GetDataTable("CompanyMaster", @"SELECT CDPID, CCOMPANYNAME, NFIRMNUMBER, CADDRESS1, CADDRESS2, CADDRESS3, CSTATE, CCITY, CPIN, CCIN,
                CTELEPHONE, CFAX, CEMAIL, CSEBINUMBER, CPANNUMBER, CSTREGNUMBER, DSTREGDATE, PLOGO, CTOLLFREENO, CWEBSITE
                FROM CompanyMaster WHERE NFIRMNUMBER = @p0", vmodCompany.NFirmNumber);
        }

        /// <summary>
        /// The logo of the user's company.
        /// </summary>
        public DataTable getLogo()
        {
            return GetDataTable("CompanyMaster", "SELECT PLOGO FROM CompanyMaster WHERE NFIRMNUMBER = @p0", CurModUser.FirmNumber);
        }

        public DataTable getCompanyParameter()
        {
            return GetDataTable("CompanyParameter", "SELECT * FROM CompanyParameter WHERE NFIRMNUMBER = @p0", CurModUser.FirmNumber);
        }

        public DataTable getFTPRecords()
        {
            return GetDataTable("CompanyParameter", "SELECT CFTPPATH, CFTPUSERID, CFTPPWD FROM CompanyParameter WHERE NFIRMNUMBER = @p0", CurModUser.FirmNumber);
        }

        public void UserConfig(modUserConfig vmodUserConfig)
        {
            // This is an upsert: saving a key the user already has replaces its value. It relies
            // on a unique constraint on (CUSERID, CKEY).
            ExecuteNonQuery(@"INSERT INTO UserConfig (CUSERID, CKEY, CVALUE) VALUES (@p0, @p1, @p2)
                ON CONFLICT (CUSERID, CKEY) DO UPDATE SET CVALUE = EXCLUDED.CVALUE", CurModUser.LoginName, vmodUserConfig.CKEY, vmodUserConfig.CVALUE);
        }

        public DataTable getUserConfigDetails()
        {
            return GetDataTable("UserConfig", "SELECT CKEY, CVALUE FROM UserConfig WHERE CUSERID = @p0 ORDER BY CKEY", CurModUser.LoginName);
        }

        /// <summary>
        /// The folder the database server keeps its files in.
        /// </summary>
        public DataTable getDefaultDBLocation()
        {
            // The value is read from PostgreSQL's pg_settings view and returned in a column named
            // VALUE.
            return GetDataTable("DBLocation", "SELECT SETTING AS VALUE FROM pg_settings WHERE NAME = 'data_directory'");
        }
    }
}
