/*
 * Runs bllHelper against the test database: rights per role, list-to-table conversion, masking,
 * lookup of accounts sharing a PAN, and the gathering of signature images. Each test first seeds
 * or clears the tables it reads through TestDb and then asserts on the returned or deserialized
 * result, so each outcome depends on the rows inserted just before the call.
 */
using System;
using System.Collections.Generic;
using Model;
using Model.Helper;
using Model.Masters;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Leaves only DBA, CYLEDOR_ADMIN and the four ZONE roles in RoleMaster, grants the listed
        /// roles to roleuser, and then asks for that user's rights on the option. It returns the
        /// first deserialized row, or null when the list is empty.
        /// </summary>
        private static modUserRoles Rights(string option, params string[] grants)
        {
            var user = TestDb.User("roleuser");
            // UserRole is cleared first so grants from an earlier call cannot carry into this one;
            // DBA stays in RoleMaster so it can still be granted.
            TestDb.Exec("DELETE FROM UserRole; DELETE FROM RoleMaster WHERE ROLENAME NOT IN ('DBA', 'CYLEDOR_ADMIN')");
            TestDb.Exec("INSERT INTO RoleMaster VALUES ('ZONEADD'), ('ZONEEDIT'), ('ZONEDEL'), ('ZONEALL')");
            foreach (string role in grants)
                TestDb.Exec("INSERT INTO UserRole VALUES ('roleuser', @p0)", role);
            var roles = (List<modUserRoles>)Serialization.Client.Deserialize(new bllHelper(user).CheckRoleOfUser(option));
            return roles.Count == 0 ? null : roles[0];
        }

        [Fact]
        public void RoleSuffixesGiveTheirRights()
        {
            // Each suffix gives one right: ZONEADD gives add only and ZONEDEL gives delete only.
            // ADD with EDIT gives both without delete, while ZONEALL and the DBA role give all
            // three.
            var add = Rights("ZONE", "ZONEADD");
            Assert.True(add.bAllowAdd && !add.bAllowEdit && !add.bAllowDelete);
            var del = Rights("ZONE", "ZONEDEL");
            Assert.True(!del.bAllowAdd && !del.bAllowEdit && del.bAllowDelete);
            var addEdit = Rights("ZONE", "ZONEADD", "ZONEEDIT");
            Assert.True(addEdit.bAllowAdd && addEdit.bAllowEdit && !addEdit.bAllowDelete);
            var all = Rights("ZONE", "ZONEALL");
            Assert.True(all.bAllowAdd && all.bAllowEdit && all.bAllowDelete);
            var dba = Rights("ZONE", "DBA");
            Assert.True(dba.bAllowAdd && dba.bAllowEdit && dba.bAllowDelete);
        }

        [Fact]
        public void AnOptionWithoutRolesIsOpenAndAUserWithoutGrantsGetsNone()
        {
            // BRANCH has no roles in RoleMaster, so every right is granted. ZONE does have roles,
            // so a user without grants gets an empty list and Rights returns null.
            var open = Rights("BRANCH");
            Assert.True(open.bAllowAdd && open.bAllowEdit && open.bAllowDelete);
            Assert.Null(Rights("ZONE"));
        }

        [Fact]
        public void AListBecomesATableWithEveryPropertyButTheExcludedColumns()
        {
            // The second argument is a comma-separated list of property names that are left out of
            // the table.
            var table = bllHelper.ConvertListToDataTable(new List<Model.Transactions.modInstructionsScan> {
                new Model.Transactions.modInstructionsScan { CSERIALNO = "7", CSTATUS = "Success" } }, "PSCANNEDIMAGE,CROWID");

            Assert.False(table.Columns.Contains("PSCANNEDIMAGE") || table.Columns.Contains("CROWID"));
            Assert.Equal("Success", table.Rows[0]["CSTATUS"]);
        }

        [Fact]
        public void MaskingHidesTheMiddleUnlessDisabled()
        {
            var user = TestDb.User();
            // PAN keeps the first two and last three characters, so ABCDE1234F gives AB, five
            // stars and 34F. Mobile keeps the first digit and the last two. Email keeps the first
            // and last characters before the at sign, plus the domain. A blank Aadhaar gives an
            // empty string.
            Assert.Equal("AB*****34F", bllHelper.MaskPANNumber("ABCDE1234F"));
            Assert.Equal("9*******10", bllHelper.MaskMobileNumber("9876543210"));
            Assert.Equal("j******e@mail.com", bllHelper.MaskEmailId("john.doe@mail.com"));
            Assert.Equal(string.Empty, bllHelper.MaskAadharNumber(" "));
            // The flag is set on the test user and is not passed to the static call, yet the next
            // call returns the PAN unchanged.
            user.IsDisableMask = true;
            Assert.Equal("ABCDE1234F", bllHelper.MaskPANNumber("ABCDE1234F"));
        }

        [Fact]
        public void ClientsSharingAPanAreFound()
        {
            TestDb.Exec("DELETE FROM ClientMaster");
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE, CFAMILYCODE, CITPANNUMBER, DACCOUNTOPENINGDATE)
                VALUES (1, '1000000000000001', 'Asha', 'HO', 'F1', 'ABCDE1234F', '2024-04-01'),
                       (1, '1000000000000002', 'Asha Joint', 'HO', 'F1', 'ABCDE1234F', '2025-01-15')");
            var helper = new bllHelper(TestDb.User());

            // The lower-case PAN still matches the stored upper-case one, and the BOID that is
            // passed in is left out. Only the joint account comes back, with its opening date as
            // DACCTOPDATE. An unmatched PAN gives null, not an empty list.
            var found = (List<modClientPanCard>)Serialization.Client.Deserialize(helper.FillClientPanCard("abcde1234f", "1000000000000001"));

            Assert.Equal("1000000000000002", Assert.Single(found).CCLIENTBOID);
            Assert.Equal(new DateTime(2025, 1, 15), found[0].DACCTOPDATE);
            Assert.Null(helper.FillClientPanCard("ZZZZZ9999Z", null));
        }

        [Fact]
        public void SignaturesComeWithPoaScansAndAuthorisedSignatories()
        {
            const string boid = "1000000000000009";
            // One row is seeded per source for the same BOID, and the scan's NTRANSACTION 55 is
            // the value later passed to GetSignature.
            TestDb.Exec("TRUNCATE CustomerSignMaster, POADetails, POASignatory, POAMaster, InstructionScan, AuthoSign, CorporateSignatory CASCADE");
            TestDb.Exec("INSERT INTO CustomerSignMaster (CCLIENTBOID, PSCANNEDIMAGE) VALUES (@p0, @p1)", boid, TestDb.Png());
            TestDb.Exec("INSERT INTO POAMaster VALUES ('2000000000000001', 'Broker POA', 'C')");
            TestDb.Exec("INSERT INTO POASignatory VALUES ('2000000000000001', 'S1', @p0)", TestDb.Png());
            TestDb.Exec("INSERT INTO POADetails (CCLIENTBOID, CPOAID) VALUES (@p0, '2000000000000001')", boid);
            TestDb.Exec("INSERT INTO InstructionScan (NFIRMNUMBER, NTRANSACTION, PSCANNEDIMAGE) VALUES (1, 55, @p0)", TestDb.Png());
            TestDb.Exec("INSERT INTO AuthoSign VALUES (@p0, 1, 'A', 10, 'Director', 'Board')", boid);
            TestDb.Exec("INSERT INTO CorporateSignatory VALUES (@p0, 1, 'Ravi', 'Single', '2024-01-01', 1, @p1)", boid, TestDb.Png());
            CYLEDOR.Global.IsBranch = "N";

            // The container holds one entry per source, read back by type: the customer image as
            // bytes, plus lists of authorised signatories, POA signatures, instruction scans and
            // corporate signatories.
            var container = (ListContainer)new bllHelper(TestDb.User()).GetSignature(boid, "55").Data;

            Assert.NotNull(container.GetSourceOfType<byte[]>(0));
            Assert.Equal("Director", container.GetSourceOfType<List<modAuthoriseSign>>(0)[0].CSIGNATORYNAME);
            Assert.Equal("Broker POA", container.GetSourceOfType<List<modPOASignature>>(0)[0].cPoaName);
            Assert.Single(container.GetSourceOfType<List<Model.Transactions.InstructionScan>>(0));
            Assert.Equal("Ravi", container.GetSourceOfType<List<modCorporateSignature>>(0)[0].CSIGNATORYNAME);
        }
    }
}
