/*
 * Exercises company and financial year creation, login, licences, menus, company parameters, user
 * and app settings, and grid layouts through their business classes. The constructor truncates
 * every table involved with CASCADE, so each test starts from an empty company and user setup and
 * assigns firm number 1 to its first company. SaveCompany and SaveYear seed the common rows, and
 * results are read back through TestDb.Unpack, which decodes the business layer's zipped payloads.
 * Several tests check the exact user-facing message of a refused operation as well as the stored
 * data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using Model;
using Model.User;
using Model.Utility;
using BusinessLogicLayer.Utility;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class LoginCompanyTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so the TRUNCATE runs before each one. Firm numbers
        /// and layout IDs therefore restart and can be asserted as 1 and 2.
        /// </summary>
        public LoginCompanyTests()
        {
            TestDb.Exec(@"TRUNCATE CompanyMaster, FinancialYear, CompanyParameter, AppConfig, UserConfig, GridControlLayout,
                UserMaster, MenuMaster, UserMenuRights, UserBranchSecurity CASCADE");
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// Asserting the success text here makes any test fail at setup if company creation breaks.
        /// The licence bytes 1, 2, 3 are checked later by the listing and login tests.
        /// </summary>
        private static void SaveCompany(string dpid = "IN300001", string name = "Sahyadri Securities")
        {
            Assert.Equal("Company created successfully.", new bllCreateCompany(TestDb.User()).InsertCompany(new modCreateCompany
            {
                DPID = dpid, CompanyName = name, Address1 = "12 FC Road", City = "Pune", Pincode = 411004, Telephone = "020-2555",
                CCIN = "U67120MH", CWEBSITE = "sahyadri.in", EmailAddress = "dp@sahyadri.in", LicenceByte = new byte[] { 1, 2, 3 }
            }));
        }

        /// <summary>
        /// Builds a year that runs from the first of April of from to the thirty-first of March of
        /// from + 1.
        /// </summary>
        private static void SaveYear(string year, int from)
        {
            new bllCreateFinancialYear(TestDb.User()).InsertFinancialYear(new modCreateFinancialYear
            {
                FinancialYear = year, StartDate = new DateTime(from, 4, 1), EndDate = new DateTime(from + 1, 3, 31)
            });
        }

        [Fact]
        public void CompaniesAreCreatedNumberedAndListedAndADuplicateDPIsRefused()
        {
            var companies = new bllCreateCompany(TestDb.User());
            // With no company rows, listing raises a fault rather than returning an empty list.
            Assert.Equal("Record not Found", Assert.Throws<FaultException>(() => companies.getCompanyList()).Message);
            SaveCompany();
            SaveCompany("IN300002", "Konkan Capital");

            var list = (List<modCreateCompany>)TestDb.Unpack<object>(companies.getCompanyList());
            // Firm numbers follow creation order, starting at 1 after the truncate.
            Assert.Equal(new[] { 1, 2 }, list.Select(c => c.CompanyFirmNumber));
            Assert.Equal(411004, list[0].Pincode);
            Assert.Equal(new byte[] { 1, 2, 3 }, list[0].LicenceByte);

            // A DPID that already exists is refused even under a different company name.
            var refused = Assert.Throws<FaultException>(() => companies.InsertCompany(new modCreateCompany { DPID = "IN300001", CompanyName = "Other" }));
            Assert.Equal("Company already exists.", refused.Message);
        }

        [Fact]
        public void FinancialYearsAreAddedToTheUsersCompanyAndMustNotOverlap()
        {
            SaveCompany();
            var years = new bllCreateFinancialYear(TestDb.User());
            // The year is attached to the current user's company, and the list later reports that
            // company's name.
            Assert.Equal("Financial year saved successfully.", years.InsertFinancialYear(new modCreateFinancialYear
            {
                FinancialYear = "2026-2027", StartDate = new DateTime(2026, 4, 1), EndDate = new DateTime(2027, 3, 31)
            }));

            var year = Assert.Single((List<modCreateFinancialYear>)TestDb.Unpack<object>(years.getFinancialList()));
            Assert.Equal("Sahyadri Securities", year.CompanyName);
            Assert.Equal(new DateTime(2027, 3, 31), year.EndDate);

            // The new year starts inside the saved year's range, and the message names the year it
            // clashes with.
            Assert.Equal("The dates overlap financial year 2026-2027.", Assert.Throws<FaultException>(() => years.InsertFinancialYear(new modCreateFinancialYear
            {
                FinancialYear = "2027-2028", StartDate = new DateTime(2027, 1, 1), EndDate = new DateTime(2028, 3, 31)
            })).Message);
            // Start and end are reversed here; the start falls after the end.
            Assert.Equal("The end date must be after the start date.", Assert.Throws<FaultException>(() => years.InsertFinancialYear(new modCreateFinancialYear
            {
                FinancialYear = "2028-2029", StartDate = new DateTime(2029, 3, 31), EndDate = new DateTime(2028, 4, 1)
            })).Message);
        }

        [Fact]
        public void TheLoginListsEveryCompanyYearWithItsLicence()
        {
            SaveCompany();
            SaveYear("2025-2026", 2025);
            SaveYear("2026-2027", 2026);

            var list = (List<modCompany>)TestDb.Unpack<object>(new bllLogin(TestDb.User()).GetAuthenticated());

            // The login list orders years newest first, and each entry carries today as its system
            // date and the company's licence bytes.
            Assert.Equal(new[] { "2026-2027", "2025-2026" }, list.Select(c => c.CFinancialYear));
            Assert.Equal(new DateTime(2026, 4, 1), list[0].StartDate);
            Assert.Equal(DateTime.Today, list[0].SystemDate);
            Assert.Equal(new byte[] { 1, 2, 3 }, list[0].PCOMPANYLICENCE);
        }

        [Fact]
        public void TheLoginChecksTheUserAndThenRefusesTheLicence()
        {
            SaveCompany();
            // The stored password is the MD5 of the password followed by the user name, matching
            // what the login check compares against.
            TestDb.Exec("INSERT INTO UserMaster (USERNAME, PASSWORD) VALUES ('tester', md5('secret' || 'tester'))");
            var company = new modCompany { CDPID = "IN300001", NFirmNumber = 1, PCOMPANYLICENCE = Encoding.ASCII.GetBytes("LICENCE") };
            // Every attempt is expected to fail with result false, zero days and no branch list,
            // so the helper returns only the error text for comparison.
            Func<string, string> login = password =>
            {
                var user = TestDb.User();
                user.Password = password;
                var branches = (modBranchLogin)TestDb.Unpack<object>(new bllLogin(user).getCheckLogin(company, out bool result, out string error, out int days, out bool signature));
                Assert.False(result);
                Assert.Equal(0, days);
                Assert.Null(branches.UserBranch);
                return error;
            };

            // With correct credentials, the user check passes and the failure moves on to licence
            // verification.
            Assert.Equal("The licence of DP IN300001 could not be verified.", login("secret"));
            // The company's licence bytes are written to Lic/<DPID>.Lic under the application base
            // directory before verification is reported.
            Assert.Equal("LICENCE", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lic", "IN300001.Lic")));
            Assert.Equal("Invalid user name or password.", login("wrong"));
            // A locked account is reported separately from bad credentials, and a deleted user
            // falls back to the generic message.
            TestDb.Exec("UPDATE UserMaster SET ACCOUNT_STATUS = 'LOCKED'");
            Assert.Equal("The account is locked.", login("secret"));
            TestDb.Exec("DELETE FROM UserMaster");
            Assert.Equal("Invalid user name or password.", login("secret"));

            // A DP ID containing relative path segments is refused outright instead of being used
            // to build the licence file path.
            company.CDPID = @"..\..\IN300001";
            Assert.Equal("Invalid DP ID.", login("secret"));
        }

        [Fact]
        public void ALicenceIsStoredOnItsCompanyAndAnUnknownDPIsRefused()
        {
            SaveCompany();
            // UpdateLicense returns the number of company rows changed.
            Assert.Equal(1, new bllLicenseApp(TestDb.User()).UpdateLicense("IN300001", new byte[] { 9 }));
            Assert.Equal(new byte[] { 9 }, ((List<modCreateCompany>)TestDb.Unpack<object>(new bllCreateCompany(TestDb.User()).getCompanyList()))[0].LicenceByte);
            // bllLogin.UpdateLic reports an unknown DP as 0 rows, whereas
            // bllLicenseApp.UpdateLicense raises a fault for the same input.
            Assert.Equal(0, new bllLogin(TestDb.User()).UpdateLic("IN399999", new byte[] { 9 }));
            Assert.Throws<FaultException>(() => new bllLicenseApp(TestDb.User()).UpdateLicense("IN399999", new byte[] { 9 }));
        }

        [Fact]
        public void TheMenuCarriesTheUsersRightsOrElseItsProfiles()
        {
            Assert.Equal("Menu not found.", Assert.Throws<FaultException>(() => bllLogin.GetAllMenu(TestDb.User())).Message);
            // tester has its own rights only on mnuZone. mnuBranch has rights only for the DEFAULT
            // profile. mnuBill has no rights at all. This covers the user rule, the fallback and
            // the unauthorized cases.
            TestDb.Exec(@"INSERT INTO UserMaster (USERNAME) VALUES ('tester');
                INSERT INTO MenuMaster (CCONTROLNAME, CCAPTIONPROMPT, NINDEXNUMBER) VALUES ('mnuZone', 'Zone Master', 1), ('mnuBranch', 'Branch Master', 2), ('mnuBill', 'Bills', 3);
                INSERT INTO UserMenuRights (COPERATOR, CCONTROLNAME, CISADD, CISEDIT, CQUICKLAUNCH) VALUES ('tester', 'mnuZone', 'Y', 'N', '4'), ('DEFAULT', 'mnuZone', 'N', 'N', NULL);
                INSERT INTO UserMenuRights (COPERATOR, CCONTROLNAME, CISADD) VALUES ('DEFAULT', 'mnuBranch', 'Y')");

            var menu = (List<modMenu>)TestDb.Unpack<object>(bllLogin.GetAllMenu(TestDb.User()));

            // The menu keeps all items in index order, including unauthorized ones.
            Assert.Equal(new[] { "mnuZone", "mnuBranch", "mnuBill" }, menu.Select(m => m.MenuName));
            // For mnuZone, the user row wins over DEFAULT: Add is Y and Edit is N, while VFEdit is
            // still expected true and VFDelete false. The quick launch value 4 is expected to
            // surface as the F7 key gesture.
            Assert.True(menu[0].IsAuthorized && menu[0].Add && menu[0].VFEdit && !menu[0].Edit && !menu[0].VFDelete);
            Assert.Equal("F7", menu[0].KeyGesture);
            Assert.True(menu[1].IsAuthorized && menu[1].Add);
            // A missing quick launch value yields an empty gesture, not null.
            Assert.Equal("", menu[1].KeyGesture);
            Assert.False(menu[2].IsAuthorized);
        }

        [Fact]
        public void TheSelectedCompanyComesWithItsContactAndParameters()
        {
            SaveCompany();
            var user = TestDb.User();
            // Only the 99 prefix of the returned message is checked.
            Assert.StartsWith("99", new bllCompanyParameter(user).UpdateCompanyParameter(new modCompanyParameter
            {
                NDORMANTDAYS = 180, NROUNDOFF = 1, CHOLIDAYCHECK = "Y", CFTPPATH = "ftp://dp/ ", CINVOICENOPREFIX = "GST", CISPRINTVOUCHER = "Y"
            }));

            // The container holds the company at index 0 and its parameters at index 1.
            var container = (ListContainer)TestDb.Unpack<object>(new bllLogin(user).GetSelectedCompanyDetails(new modCompany { NFirmNumber = 1, CFinancialYear = "2026-2027" }));

            var company = (modCompany)container[0];
            Assert.Equal("2026-2027", company.CFinancialYear);
            // CONTACT joins CIN, telephone, website and email with labels, a trailing space after
            // each value and a newline between lines.
            Assert.Equal("CIN :U67120MH " + Environment.NewLine + "Telephone :020-2555 " + Environment.NewLine + "Website :sahyadri.in Email :dp@sahyadri.in", company.CONTACT);
            var parameter = (modCompanyParameter)container[1];
            Assert.Equal(180, parameter.NDORMANTDAYS);
            Assert.Equal("Y", parameter.CHOLIDAYCHECK);
            Assert.Equal("GST", parameter.CINVOICENOPREFIX);
            Assert.Equal("Y", parameter.CISPRINTVOUCHER);
            // The FTP path is stored and returned as given, trailing space included.
            Assert.Equal("ftp://dp/ ", new bllLogin(user).getFTPRecords().Rows[0]["CFTPPATH"]);
        }

        [Fact]
        public void CompanyParametersAreReadBackAndAMissingRowGivesNull()
        {
            var user = TestDb.User();
            // Before any company exists, reading parameters yields null, and updating returns a
            // message with the 03 prefix instead of raising a fault.
            Assert.Null(TestDb.Unpack<object>(new bllCompanyParameter(user).getCompanyParameter()));
            Assert.Equal("03Company not found.", new bllCompanyParameter(user).UpdateCompanyParameter(new modCompanyParameter()));
            SaveCompany();
            new bllCompanyParameter(user).UpdateCompanyParameter(new modCompanyParameter { N908REVERIFICATIONAMOUNT = 500000, NROUNDOFF = 0.5, CFTPUSERID = " dp " });

            var parameter = (modCompanyParameter)TestDb.Unpack<object>(new bllCompanyParameter(user).getCompanyParameter());

            Assert.Equal(1, parameter.NFIRMNUMBER);
            // The large amount must come back as a long, the fractional round-off as a double, and
            // the padded user ID unchanged.
            Assert.Equal(500000L, parameter.N908REVERIFICATIONAMOUNT);
            Assert.Equal(0.5, parameter.NROUNDOFF);
            Assert.Equal(" dp ", parameter.CFTPUSERID);
        }

        [Fact]
        public void UserSettingsAreSavedAndTheMissingOnesDefaulted()
        {
            var login = new bllLogin(TestDb.User());
            login.UserConfig(new modUserConfig { CKEY = modUserConfig.Theme, CVALUE = "Office" });
            // Saving the same key twice keeps only the latest value.
            login.UserConfig(new modUserConfig { CKEY = modUserConfig.Theme, CVALUE = "Black" });

            var settings = (Dictionary<string, string>)TestDb.Unpack<object>(login.getUserConfigDetails());

            Assert.Equal("Black", settings[modUserConfig.Theme]);
            // Keys never saved are filled with defaults: a font name, and null for Excel settings.
            // Another user who saved nothing gets DeepBlue as the theme.
            Assert.Equal("Merriweather(Regular)", settings[modUserConfig.Font]);
            Assert.Null(settings[modUserConfig.ExcelSettings]);
            Assert.Equal("DeepBlue", ((Dictionary<string, string>)TestDb.Unpack<object>(new bllLogin(TestDb.User("other")).getUserConfigDetails()))[modUserConfig.Theme]);
        }

        [Fact]
        public void AppSettingsAreSavedWithAnEncryptedPasswordAndDefaultMailSettings()
        {
            var settings = new bllAppSettings(TestDb.User());
            Assert.Equal("App config details not found.", Assert.Throws<FaultException>(() => settings.getAppSettings()).Message);
            // The second argument is passed as null.
            Assert.StartsWith("99", settings.SetAppConfigdetails(new modUsers { DBFileDirectory = @"\\db\share", DBServerPassword = "s3cret", CDOWNLOADURL = "http://dp/dl" }, null));

            var container = (ListContainer)TestDb.Unpack<object>(settings.getAppSettings());

            var app = Assert.Single((List<modUsers>)container[0]);
            // The read-back returns the password in plain text, while the raw row read through the
            // data access layer below must differ from it, so the value is stored encrypted.
            Assert.Equal("s3cret", app.DBServerPassword);
            Assert.Equal(Model.Settings.DigitalSignatureType.i, app.DigitalSignatureType);
            // With no SMTP row saved, default mail settings are returned: port 25, and SSL off in
            // the login variant.
            Assert.Equal(25, ((modSMTPSettings)container[1]).NPORT);
            Assert.NotEqual("s3cret", new DataAccessLayer.Utility.dalAppSettings(TestDb.User()).getAppConfigDetails().Rows[0]["CDATABASEMAPPATHPASSWORD"]);

            // The login variant returns the database location list, mail settings and a non-empty
            // string at index 2.
            var login = (ListContainer)TestDb.Unpack<object>(new bllLogin(TestDb.User()).getDefaultDBLocation(TestDb.User()));
            Assert.Equal(@"\\db\share", ((List<modUsers>)login[0])[0].DBFileDirectory);
            Assert.False(((modSMTPSettings)login[1]).ENABLESSL);
            Assert.False(string.IsNullOrEmpty((string)login[2]));
        }

        [Fact]
        public void GridLayoutsAreSavedListedLoadedAsDefaultAndDeleted()
        {
            var layouts = new GridControlLayoutBLL(TestDb.User());
            var user = TestDb.User();
            // Layouts get IDs 1 and 2 in the order they are added.
            layouts.OperateLayoutConfig(new GridControlLayoutSC { CKEY = "grdClient", CLAYOUTNAME = "Short", ISDEFAULT = true, PLAYOUT = new byte[] { 1 } }, "Add", user);
            layouts.OperateLayoutConfig(new GridControlLayoutSC { CKEY = "grdClient", CLAYOUTNAME = "Wide", PLAYOUT = new byte[] { 2 } }, "Add", user);

            Assert.Equal(new byte[] { 2 }, layouts.GetUserLayoutConfig(new GridControlLayoutSC { CKEY = "grdClient", NLAYOUTID = 2 }, user));

            var list = (List<GridControlLayoutSC>)TestDb.Unpack<object>(layouts.GetUserAllLayoutConfig("grdClient", user));
            Assert.Equal(new[] { "Short", "Wide" }, list.Select(l => l.CLAYOUTNAME));
            // The layout added with ISDEFAULT is expected to list as not default, and the later
            // layout as default.
            Assert.Equal(new[] { false, true }, list.Select(l => l.ISDEFAULT));

            layouts.OperateLayoutConfig(new GridControlLayoutSC { CKEY = "grdClient", NLAYOUTID = 1 }, "Delete", user);
            // After deleting layout 1 and clearing defaults, the remaining layout must be the only
            // one and must not be default.
            layouts.ClearAllDefaultLayoutConfig("grdClient", user);
            Assert.False(Assert.Single((List<GridControlLayoutSC>)TestDb.Unpack<object>(layouts.GetUserAllLayoutConfig("grdClient", user))).ISDEFAULT);
            // A business object built for another user returns no layouts for this grid, even
            // though the tester user is passed.
            Assert.Empty((List<GridControlLayoutSC>)TestDb.Unpack<object>(new GridControlLayoutBLL(TestDb.User("other")).GetUserAllLayoutConfig("grdClient", user)));
        }
    }
}
