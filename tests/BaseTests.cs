/*
 * Unit tests of bllBase's value conversions and the DataRow getters, and of a ListContainer zipped
 * on the server and unzipped on the client. Only the last test touches shared state, setting the
 * process-wide IsBranch flag to Y.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class BaseTests
    {
        [Fact]
        public void DoubleNullableRoundsToThePointAndGivesZeroOutsideTwoToSix()
        {
            Assert.Equal(12.35, bllBase.DoubleNullable(12.3456, 2));
            Assert.Equal(12.346, bllBase.DoubleNullable(12.3456, 3));
            // 12.3456 to 2 places gives 12.35 and to 3 places 12.346; 7 places is outside two to
            // six and gives 0, as DBNull does.
            Assert.Equal(0, bllBase.DoubleNullable(12.3456, 7));
            Assert.Equal(0, bllBase.DoubleNullable(DBNull.Value, 2));
        }

        [Fact]
        public void DatesAreReadDayFirstAndBooleanIsTrueForAnythingButY()
        {
            // 05/03/2024 is read day first, so it is 5 March, not 3 May, and IndianDate writes the
            // same form back.
            Assert.Equal(new DateTime(2024, 3, 5), bllBase.DateTime("05/03/2024"));
            Assert.Equal(new DateTime(), bllBase.DateTime(DBNull.Value));
            Assert.Equal("05/03/2024", bllBase.IndianDate(new DateTime(2024, 3, 5)));
            // Boolean gives false for Y and true for N, and false for DBNull.
            Assert.False(bllBase.Boolean("Y"));
            Assert.True(bllBase.Boolean("N"));
            Assert.False(bllBase.Boolean(DBNull.Value));
        }

        [Fact]
        public void NullableGettersTreatZeroAndBlankAsNull()
        {
            DataTable table = new DataTable();
            table.Columns.Add("N", typeof(int));
            table.Columns.Add("D", typeof(double));
            table.Columns.Add("S", typeof(string));
            table.Columns.Add("T", typeof(DateTime));
            // The first row holds 0, 0.004, an empty string and DBNull; each nullable getter reads
            // its column as null, including 0.004 as a double.
            DataRow zero = table.Rows.Add(0, 0.004, "", DBNull.Value);
            DataRow value = table.Rows.Add(7, 1.005, "05/03/2024", new DateTime(2024, 3, 5, 10, 30, 0));

            Assert.Null(zero.GetNullableInt32("N"));
            Assert.Null(zero.GetNullableDouble("D"));
            Assert.Null(zero.GetNullableDateTime("S"));
            Assert.Null(zero.GetNullableDateTime("T"));
            Assert.Equal(7, value.GetNullableInt32("N"));
            // A string column is parsed day first, and GetDateTime drops the 10:30 time that
            // GetCompleteDateTime keeps.
            Assert.Equal(new DateTime(2024, 3, 5), value.GetNullableDateTime("S"));
            Assert.Equal(new DateTime(2024, 3, 5), value.GetDateTime("T"));
            Assert.Equal(new DateTime(2024, 3, 5, 10, 30, 0), value.GetCompleteDateTime("T"));
        }

        [Fact]
        public void ZippedContainerCarriesItsIndexer()
        {
            CYLEDOR.Global.IsBranch = "Y";
            ListContainer container = new ListContainer { AllowIndexing = true };
            container.Add("From", new DateTime(2024, 4, 1));
            container.Add("To", new DateTime(2025, 3, 31));

            // Zipping a container with AllowIndexing adds a third item, a name-to-position
            // dictionary, after the two values; the asserts read To back through it.
            var unzipped = Serialization.Client.UnZipFile<ListContainer>(bllBase.ZipListContainer(container));

            Assert.Equal(3, unzipped.Count);
            var indexer = (Dictionary<string, int>)unzipped[2];
            Assert.Equal(new DateTime(2025, 3, 31), unzipped[indexer["To"]]);
        }
    }
}
