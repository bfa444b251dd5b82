using System.Collections.Generic;
using Model.Masters;
using Model.Settings;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class ZonalMasterTests
    {
        [Fact]
        public void SavedZonesAreListedAsObjectsAndZippedForBranches()
        {
            // Clearing the table first makes the expected names and their order exact.
            TestDb.Exec("DELETE FROM ZoneMaster");
            var zones = new bllZonalMaster(TestDb.User());
            Assert.StartsWith("99", zones.ConfigurationZonalMaster(new modZonalMaster { CZOCODE = "N", CZONAME = "North", CCITY = "Delhi" }));
            Assert.StartsWith("99", zones.ConfigurationZonalMaster(new modZonalMaster { CZOCODE = "W", CZONAME = "West", CCITY = "Mumbai" }));

            // IsBranch is static global state and changes what GetZonalMaster returns, so each
            // test sets it before the call. "N" gives the list directly in Data.
            CYLEDOR.Global.IsBranch = "N";
            var listed = (List<modZonalMaster>)zones.GetZonalMaster().Data;
            Assert.Equal(new[] { "North", "West" }, listed.ConvertAll(z => z.CZONAME));

            // With "Y" the same list comes back compressed and must go through UnZipFile.
            CYLEDOR.Global.IsBranch = "Y";
            modZipClass zipped = zones.GetZonalMaster();
            Assert.True(zipped.IsCompressed);
            var unzipped = Serialization.Client.UnZipFile<List<modZonalMaster>>(zipped);
            Assert.Equal(new[] { "Delhi", "Mumbai" }, unzipped.ConvertAll(z => z.CCITY));
        }

        [Fact]
        public void NoZonesGiveNull()
        {
            TestDb.Exec("DELETE FROM ZoneMaster");
            CYLEDOR.Global.IsBranch = "N";
            // An empty table gives null Data, not an empty list.
            Assert.Null(new bllZonalMaster(TestDb.User()).GetZonalMaster().Data);
        }
    }
}
