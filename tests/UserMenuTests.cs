/*
 * Integration tests for the user and menu-rights business classes, run against the shared test
 * database. Each business object is built from TestDb.User(), whose rows the SQL checks show
 * belong to the logged-in user 'tester'. Results are unpacked with TestDb.Unpack and checked
 * against rows read back through TestDb.Scalar. The constructor resets the user, role, menu,
 * profile and branch tables and seeds two menu options and a CLERK profile, so every assertion
 * below depends on that starting state. Refusals surface as FaultException messages, and the tests
 * check that a refused save writes nothing.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BusinessLogicLayer.Utility;
using Model;
using Model.Helper;
using Model.User;
using Model.Utility;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    /// <summary>
    /// Because xUnit builds a new instance for every test, the constructor's reset runs before each
    /// test, and no test depends on rows left by another.
    /// </summary>
    public class UserMenuTests
    {
        public UserMenuTests()
        {
            // CASCADE clears dependent rows too. RoleMaster keeps DBA and CYLEDOR_ADMIN and
            // ProfileMaster keeps DEFAULT, which later assertions expect to find. mnuClient is
            // seeded with index 1 and mnuBill with index 2, and that index order is the order of
            // every menu list below. The single CLERK right makes mnuBill unrestricted ('N') with
            // add and edit but not delete, while mnuClient gets no CLERK row, so profile-based
            // menu lists read [false, true].
            TestDb.Exec(@"TRUNCATE UserMaster, UserRole, UserMenuRights, MenuMaster, UserBranchSecurity, UserSettings, BranchMaster CASCADE;
                DELETE FROM RoleMaster WHERE ROLENAME NOT IN ('DBA', 'CYLEDOR_ADMIN'); DELETE FROM ProfileMaster WHERE NAME <> 'DEFAULT';
                INSERT INTO MenuMaster (CCONTROLNAME, CCAPTIONPROMPT, NINDEXNUMBER, CMAINMENU, CSUBMENU1) VALUES
                    ('mnuClient', 'Client Master', 1, 'Masters', 'Client Master'), ('mnuBill', 'Bills', 2, 'Transactions', 'Bills');
                INSERT INTO ProfileMaster (NAME) VALUES ('CLERK');
                INSERT INTO UserMenuRights (COPERATOR, CCONTROLNAME, CRESTRICT, CISADD, CISEDIT, CISDELETE) VALUES ('CLERK', 'mnuBill', 'N', 'Y', 'Y', 'N')");
            // The flag is static and shared with other test classes, so it is set again for every
            // test instead of being trusted from an earlier one.
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// Passing a null menu makes InsertUpdateUser report "Menu rights unchanged.", so this
        /// helper adds a user row without writing any rights of its own. An empty profile is
        /// accepted as well, as the branch and rights tests show.
        /// </summary>
        private static void SaveUser(string name, string profile)
        {
            Assert.Equal("Menu rights unchanged.", new bllCreateUser(TestDb.User()).InsertUpdateUser(
                new modCreateUser { UserName = name, Password = "pw", ConfirmPassword = "pw", Profile = profile }, null));
        }

        [Fact]
        public void UserIsSavedWithMenuRightAndAdminRoleThenAltered()
        {
            var users = new bllCreateUser(TestDb.User());
            // With a menu right given, the reply is "saved successfully" instead of the
            // "unchanged" that SaveUser expects.
            Assert.Equal("Menu rights saved successfully.", users.InsertUpdateUser(new modCreateUser { UserName = "ravi", Password = "s3cret", ConfirmPassword = "s3cret",
                AccountStatus = "Y", IsPasswordExpired = "N", AdminRole = true }, new modMenu { MenuName = "mnuClient", IsAuthorized = true }));

            // The container holds the menu list at 0, the user at 1 and the user's roles at 2.
            var record = TestDb.Unpack<ListContainer>(users.getUserRecords("ravi"));
            // Only mnuClient was granted, and mnuBill follows it by index number as not
            // authorised.
            Assert.Equal(new[] { true, false }, ((List<modMenu>)record[0]).ConvertAll(m => m.IsAuthorized));
            var user = (modCreateUser)record[1];
            // No profile was given, so DEFAULT is stored.
            Assert.Equal(new[] { "ravi", "DEFAULT", "Y", "N" }, new[] { user.UserName, user.Profile, user.AccountStatus, user.IsPasswordExpired });
            Assert.True(user.AdminRole);
            // Setting AdminRole yields exactly one role, and that role is flagged as the default.
            Assert.True(Assert.Single((List<Model.Utility.modUserRoles>)record[2]).IsDefaultRole);
            // The password is kept as MD5 of the password followed by the user name, and
            // AccountStatus "Y" is written as 'LOCKED'.
            Assert.Equal(1L, TestDb.Scalar("SELECT COUNT(*) FROM UserMaster WHERE PASSWORD = md5('s3cret' || 'ravi') AND ACCOUNT_STATUS = 'LOCKED'"));

            // The stored hash given back keeps the password; expired only, admin role revoked.
            user.AccountStatus = "N"; user.IsPasswordExpired = "Y"; user.AdminRole = false;
            // The user read back carries the stored hash in Password. Saving it again keeps the
            // same hash, as the next check on md5('s3cret' || 'ravi') shows, instead of hashing
            // the hash.
            Assert.Equal("Menu rights unchanged.", users.InsertUpdateUser(user, null));
            // AccountStatus "N" with IsPasswordExpired "Y" is stored as 'EXPIRED'.
            Assert.Equal(1L, TestDb.Scalar("SELECT COUNT(*) FROM UserMaster WHERE PASSWORD = md5('s3cret' || 'ravi') AND ACCOUNT_STATUS = 'EXPIRED'"));
            Assert.Empty(users.getUserRoles("ravi"));
            // getUserDetails reports "Y" for the EXPIRED status, even though "N" was saved.
            Assert.Equal("Y", users.getUserDetails("ravi").AccountStatus);
        }

        [Fact]
        public void ScreenLoadsRolesByOptionProfilesUsersAndMenusFromTheProfile()
        {
            // Roles named with an ADD, EDIT or ALL suffix are grouped below under the single role
            // name CLIENT.
            TestDb.Exec("INSERT INTO RoleMaster (ROLENAME) VALUES ('CLIENTADD'), ('CLIENTEDIT'), ('CLIENTALL')");
            // The user saved under CLERK takes that profile's menu rights, which the load checks
            // below read back.
            SaveUser("asha", "CLERK");
            var users = new bllCreateUser(TestDb.User());

            var load = TestDb.Unpack<ListContainer>(users.getRecordsOnLoaded("asha"));
            // The Indexer maps section names to positions in the container, and the tests read
            // sections by these positions.
            Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { load.Indexer["Role"], load.Indexer["Profile"], load.Indexer["Users"], load.Indexer["Menus"] });
            var client = ((List<modRoles>)load[0]).Find(r => r.RoleName == "CLIENT");
            // No CLIENTDELETE role exists, so RoleDelete comes back as an empty string rather than
            // null.
            Assert.Equal(new[] { "CLIENTALL", "CLIENTADD", "CLIENTEDIT", "" }, new[] { client.RoleAll, client.RoleAdd, client.RoleEdit, client.RoleDelete });
            Assert.True(client.IsAccessEdit && !client.IsAccessDelete);
            // Roles without a suffix, such as the kept DBA row, are still listed.
            Assert.Contains(((List<modRoles>)load[0]), r => r.RoleName == "DBA");
            // Profiles come back sorted by name, CLERK before DEFAULT.
            Assert.Equal(new[] { "CLERK", "DEFAULT" }, ((List<ComboboxCollectionMenu>)load[1]).ConvertAll(p => p.DisplayMember));
            Assert.Equal("asha", Assert.Single((List<ComboboxCollectionMenu>)load[2]).DisplayMember);
            // The user's menus follow the CLERK profile: mnuClient has no right and mnuBill is
            // authorised.
            Assert.Equal(new[] { false, true }, ((List<modMenu>)load[3]).ConvertAll(m => m.IsAuthorized));

            // Asking by profile name gives the same result as loading the user who holds that
            // profile.
            Assert.Equal(new[] { false, true }, TestDb.Unpack<List<modMenu>>(users.getMenubyUser("CLERK", true)).ConvertAll(m => m.IsAuthorized));
            Assert.Equal("asha", Assert.Single(TestDb.Unpack<List<ComboboxCollectionMenu>>(users.getUser())).DisplayMember);
        }

        [Fact]
        public void BadUserSavesAndUnknownUsersAreRefused()
        {
            var users = new bllCreateUser(TestDb.User());
            // Each refused save also carries an mnuBill right, so the count checks below prove
            // that neither the user nor the right was written.
            Func<modCreateUser, string> refused = u => Assert.Throws<FaultException>(() => users.InsertUpdateUser(u, new modMenu { MenuName = "mnuBill" })).Message;
            // The password mismatch is reported with its own message.
            Assert.Equal("Password and confirm password do not match.", refused(new modCreateUser { UserName = "x", Password = "a", ConfirmPassword = "b" }));
            // A user with no password at all is refused with "Password is required."
            Assert.Equal("Password is required.", refused(new modCreateUser { UserName = "x" }));
            // The profile name is checked against ProfileMaster, and an unknown one is named in
            // the message.
            Assert.Equal("Profile NOPE not found.", refused(new modCreateUser { UserName = "x", Password = "a", ConfirmPassword = "a", Profile = "NOPE" }));
            Assert.Equal(0L, TestDb.Scalar("SELECT COUNT(*) FROM UserMaster"));
            // Only the seeded CLERK row may remain after the refusals.
            Assert.Equal(0L, TestDb.Scalar("SELECT COUNT(*) FROM UserMenuRights WHERE COPERATOR <> 'CLERK'"));

            // An unknown user raises a fault instead of returning an empty record.
            Assert.Equal("Record not Found", Assert.Throws<FaultException>(() => users.getUserRecords("nobody")).Message);
            // InsertUpdateMenu checks the control name against MenuMaster before it writes
            // anything.
            Assert.Equal("Menu option mnuNone not found.", Assert.Throws<FaultException>(() => users.InsertUpdateMenu(new modMenu { MenuName = "mnuNone" })).Message);
        }

        [Fact]
        public void MultiCastScreenSavesTheMenuRightsWithTheUser()
        {
            // This screen names the menu by CControlName and takes a separate VF/value flag pair
            // for each of add, edit and delete.
            var screen = new bllMultiCastMenu(TestDb.User());
            Assert.Equal("Menu rights saved successfully.", screen.InsertUpdateUserDetails(
                new modMultiCastMenu { UserName = "meena", Password = "pw", ConfirmPassword = "pw", Profile = "CLERK" },
                new modMenu { CControlName = "mnuClient", IsAuthorized = true, VFAdd = true, Add = true, VFEdit = true, Edit = false }));
            // The disable mask is set only on the CLERK rows, so it shows up on the
            // profile-derived menu and not on the user's own right.
            TestDb.Exec("UPDATE UserMenuRights SET CISDISABLEMASK = 'Y' WHERE COPERATOR = 'CLERK'");

            var menus = TestDb.Unpack<List<modMenu>>(screen.getMenuByUserDetails("meena"));
            // For mnuClient, VFAdd with Add gives "Y", VFEdit without Edit gives "N", and an unset
            // VFDelete gives "".
            Assert.Equal(new[] { "Y", "N", "" }, new[] { menus[0].CAdd, menus[0].CEdit, menus[0].CDelete });
            Assert.True(menus[0].IsAuthorized && menus[0].Add && menus[0].VFEdit && !menus[0].Edit && !menus[0].VFDelete);
            // mnuBill comes from the CLERK row: CISDELETE 'N' sets VFDelete but leaves Delete
            // false, and the mask set above is reported.
            Assert.True(menus[1].IsAuthorized && menus[1].VFDelete && !menus[1].Delete && menus[1].IsDisableMask);

            // The menu save alone writes the rights of the logged-in user.
            Assert.Equal("Menu rights saved successfully.", screen.InsertUpdateMenuDetails(new modMenu { MenuName = "mnuBill", IsAuthorized = false }));
            // IsAuthorized false is stored as CRESTRICT 'Y' on the 'tester' row.
            Assert.Equal("Y", TestDb.Scalar("SELECT CRESTRICT FROM UserMenuRights WHERE COPERATOR = 'tester' AND CCONTROLNAME = 'mnuBill'"));

            var load = TestDb.Unpack<ListContainer>(screen.getRecordsOnLoad("meena"));
            // Unlike getRecordsOnLoaded, this load has no Role section, so Profile moves to
            // position 0.
            Assert.Equal(new[] { 0, 1, 2 }, new[] { load.Indexer["Profile"], load.Indexer["Users"], load.Indexer["Menus"] });
            // This screen's combo type spells its member DisplyMember.
            Assert.Equal("meena", Assert.Single((List<ComboboxCollection>)load[1]).DisplyMember);
            Assert.Equal("CLERK", ((modMultiCastMenu)TestDb.Unpack<ListContainer>(screen.getUserRecord("meena"))[0]).Profile);
            Assert.Equal("meena", Assert.Single(TestDb.Unpack<List<ComboboxCollection>>(screen.getAllUserDetail())).DisplyMember);
        }

        [Fact]
        public void ChangedPasswordEndsTheExpiryButNotTheLock()
        {
            // The composite status 'EXPIRED & LOCKED' is seeded for the logged-in user so one
            // password change can be shown to affect only part of it.
            TestDb.Exec("INSERT INTO UserMaster (USERNAME, PASSWORD, ACCOUNT_STATUS) VALUES ('tester', md5('old' || 'tester'), 'EXPIRED & LOCKED')");
            new bllChangePassword(TestDb.User()).ChangePassword("new");
            // The new hash uses the same password-plus-user-name rule, and only the expiry part of
            // the status is dropped.
            Assert.Equal("LOCKED", TestDb.Scalar("SELECT ACCOUNT_STATUS FROM UserMaster WHERE PASSWORD = md5('new' || 'tester')"));
        }

        [Fact]
        public void ProfileSetupStartsBlankAndKeepsWhatIsSaved()
        {
            var setup = new bllProfileSetup(TestDb.User());
            // With nothing saved, the setup comes back filled with firm 1, the logged-in user,
            // sorting 0 and an empty autosave flag.
            var blank = TestDb.Unpack<modProfileSetup>(setup.getProfileSetup());
            Assert.Equal(new object[] { 1, "tester", 0, "" }, new object[] { blank.NFIRMNUMBER, blank.CUSERID, blank.NMASTERSORTING, blank.CAUTOSAVE });

            blank.NMASTERSORTING = 2; blank.CDOWNLOADDIRECTORY = @"C:\dl"; blank.NSMSPROVIDER = 3; blank.CSMSUSER = "sms"; blank.CAUTOSAVE = "Y"; blank.CSHOWINSTDET = "Y";
            Assert.Equal("Profile saved successfully.", setup.SaveProfileSetup(blank));
            var saved = TestDb.Unpack<modProfileSetup>(setup.getProfileSetup());
            Assert.Equal(new object[] { 2, @"C:\dl", 3, "sms", "Y", "Y" }, new object[] { saved.NMASTERSORTING, saved.CDOWNLOADDIRECTORY, saved.NSMSPROVIDER, saved.CSMSUSER, saved.CAUTOSAVE, saved.CSHOWINSTDET });

            // An autosave value of "YES" instead of "Y" makes the save fail with a fault.
            saved.CAUTOSAVE = "YES";
            Assert.StartsWith("Profile not saved", Assert.Throws<FaultException>(() => setup.SaveProfileSetup(saved)).Message);
        }

        [Fact]
        public void QuickLaunchListIsReplacedAndKeepsTheRightsFromTheProfile()
        {
            // The logged-in user needs a user row under CLERK before quick launch rows can be
            // written for it.
            SaveUser("tester", "CLERK");
            var quick = new bllSetupQuickLaunch(TestDb.User());
            // The reply carries a two-character prefix before the message, and the success case
            // asserted here is 99.
            Assert.Equal("99Quick launch saved successfully.", quick.UpdateQuickLaunchOption(new List<modMenu> {
                new modMenu { MenuName = "mnuBill", CQUICKLAUNCHID = "1" }, new modMenu { MenuName = "mnuClient", CQUICKLAUNCHID = "2" } }));
            // The mnuBill row created for the logged-in user takes the quick launch key along with
            // CLERK's restrict 'N' and add 'Y'.
            Assert.Equal("1 N Y", TestDb.Scalar("SELECT CQUICKLAUNCH || ' ' || CRESTRICT || ' ' || CISADD FROM UserMenuRights WHERE COPERATOR = 'tester' AND CCONTROLNAME = 'mnuBill'"));

            // Each call replaces the whole list, so mnuBill's key 1 is cleared when only mnuClient
            // is sent.
            quick.UpdateQuickLaunchOption(new List<modMenu> { new modMenu { MenuName = "mnuClient", CQUICKLAUNCHID = "3" } });
            Assert.Equal("3", TestDb.Scalar("SELECT STRING_AGG(CQUICKLAUNCH, ',') FROM UserMenuRights WHERE COPERATOR = 'tester'"));

            // Key 9 is refused with prefix 01.
            Assert.StartsWith("01Quick launch key '9'", quick.UpdateQuickLaunchOption(new List<modMenu> { new modMenu { MenuName = "mnuBill", CQUICKLAUNCHID = "9" } }));
            // A key given to two options in one list is refused before anything is saved.
            Assert.StartsWith("01Quick launch key 4 is given twice", quick.UpdateQuickLaunchOption(new List<modMenu> {
                new modMenu { MenuName = "mnuBill", CQUICKLAUNCHID = "4" }, new modMenu { MenuName = "mnuClient", CQUICKLAUNCHID = "4" } }));
            // The unknown option is reported with prefix 02, and mnuBill's key 5, listed before
            // it, is not written either.
            Assert.Equal("02Menu option mnuNone not found.", quick.UpdateQuickLaunchOption(new List<modMenu> {
                new modMenu { MenuName = "mnuBill", CQUICKLAUNCHID = "5" }, new modMenu { MenuName = "mnuNone", CQUICKLAUNCHID = "6" } }));
            // All three refused calls left the earlier list of "3" in place.
            Assert.Equal("3", TestDb.Scalar("SELECT STRING_AGG(CQUICKLAUNCH, ',') FROM UserMenuRights WHERE COPERATOR = 'tester'"));
        }

        [Fact]
        public void BranchSecurityReplacesTheUsersBranchesAndRefusesUnknownOnes()
        {
            TestDb.Exec("INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('HO', 'Head Office'), ('PN', 'Pune')");
            // An empty profile is enough for a user row that branch security can refer to.
            SaveUser("ravi", "");
            var security = new bllUserBranchSecurity(TestDb.User());
            // The branch list is comma separated, and the space after the comma does not stop PN
            // from being matched.
            Assert.Equal("User branch security saved successfully.", security.SaveUserBranchSecurity(new modUserBranchSecurity {
                COPERATOR = "ravi", CBRANCHCODE = "HO, PN", CALLOWDPLOGIN = "Y", CSHOWSIGNATURE = "Y", CMACADDRESS = "00-11", NFIRMNUMBER = 9, DBIOSDATE = new DateTime(2020, 5, 1) }));

            var assigned = TestDb.Unpack<ListContainer>(security.getAssignedBranch("ravi"));
            // Each assigned branch comes back with PERMIT "Y".
            Assert.Equal(new[] { "HO Y", "PN Y" }, ((List<modBranchDetail>)assigned[0]).ConvertAll(b => b.CBRANCHCODE + " " + b.PERMIT));
            var settings = (modUserBranchSecurity)assigned[1];
            // NSUBHO was not given and stays null.
            Assert.Null(settings.NSUBHO);
            Assert.Equal("Y", settings.CSHOWSIGNATURE);

            // The second save replaces the earlier branches, leaving PN only. Fields it omits take
            // defaults, such as CALLOWDPLOGIN "N" and firm number 1, instead of keeping the values
            // saved before.
            security.SaveUserBranchSecurity(new modUserBranchSecurity { COPERATOR = "ravi", CBRANCHCODE = "PN", NSUBHO = 1 });
            var all = TestDb.Unpack<ListContainer>(security.getAllBranchUserDetail());
            Assert.Equal("ravi", Assert.Single((List<modBranchUser>)all[0]).COPERATOR);
            var row = Assert.Single((List<modUserBranchSecurity>)all[1]);
            Assert.Equal(new object[] { 1, "2026-2027", "PN", "N", 1 }, new object[] { row.NFIRMNUMBER, row.CFINANCIALYEAR, row.CBRANCHCODE, row.CALLOWDPLOGIN, row.NSUBHO });
            Assert.Equal(new[] { "HO", "PN" }, ((List<modBranchDetail>)all[2]).ConvertAll(b => b.CBRANCHCODE));
            // An unknown user yields an empty container instead of a fault.
            Assert.Empty(TestDb.Unpack<ListContainer>(security.getAssignedBranch("nobody")));

            // One unknown code refuses the whole list, so HO is not added back either, as the
            // final check shows.
            Assert.Equal("Branch XX not found.", Assert.Throws<FaultException>(() => security.SaveUserBranchSecurity(new modUserBranchSecurity { COPERATOR = "ravi", CBRANCHCODE = "HO,XX" })).Message);
            Assert.Equal("User nobody not found.", Assert.Throws<FaultException>(() => security.SaveUserBranchSecurity(new modUserBranchSecurity { COPERATOR = "nobody", CBRANCHCODE = "HO" })).Message);
            // Both refused saves left only the PN row.
            Assert.Equal("PN", TestDb.Scalar("SELECT STRING_AGG(CBRANCHCODE, ',') FROM UserBranchSecurity"));
        }

        [Fact]
        public void UserRightsListTheOptionsAUserMayOpen()
        {
            SaveUser("asha", "CLERK");
            SaveUser("ravi", "");
            var rights = new bllUserRightsDetails(TestDb.User());
            // A null filter lists every user, ordered by name.
            Assert.Equal(new[] { "asha", "ravi" }, TestDb.Unpack<List<FillAllComboBox>>(rights.getUserList(null)).ConvertAll(u => u.StringValueMember));

            // Only options the user may open are listed. Under CLERK that is just mnuBill, and
            // CRIGHTS joins the granted add and edit flags with ", ".
            var row = Assert.Single(TestDb.Unpack<List<modUserRightsDetails>>(rights.getUserRightsDetails(new UserRightsDetailsParam { COPERATOR = "asha" })));
            Assert.Equal(new[] { "asha", "Transactions", "Bills", "", "Add, Edit" }, new[] { row.COPERATOR, row.CMAINMENU, row.CSUBMENU1, row.CSUBMENU2, row.CRIGHTS });
            // A user with no granted option raises "Record Not Found" instead of returning an
            // empty list.
            Assert.Equal("Record Not Found", Assert.Throws<FaultException>(() => rights.getUserRightsDetails(new UserRightsDetailsParam { COPERATOR = "ravi" })).Message);
        }
    }
}
