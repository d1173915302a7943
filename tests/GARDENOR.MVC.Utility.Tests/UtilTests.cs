/*
 * Tests the static helpers: JSON to DataSet conversion and the serializer round trip, string
 * cutting and wrapping, Sunday-based week numbers, GPS distance, and token signatures.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;

namespace GARDENOR.MVC.Utility.Tests
{
    public class UtilTests
    {
        [Fact]
        public void JsonToMakesOneTablePerArrayAndSerializerRoundTrips()
        {
            // The key "a" appears twice, and each array becomes its own table.
            var set = JsonUtil.JsonTo("{\"a\":[{\"x\":\"1\",\"y\":\"2\"},{\"x\":\"3\",\"y\":\"4\"}],\"a\":[{\"x\":\"5\",\"y\":\"6\"}]}");
            Assert.Equal(2, set.Tables.Count);
            Assert.Equal("a", set.Tables[0].TableName);
            // The second "a" table gets a four-character alphanumeric suffix, so table names stay
            // unique.
            Assert.Matches("^a[A-Za-z0-9]{4}$", set.Tables[1].TableName);
            Assert.Equal(new[] { "x", "y" }, set.Tables[0].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { "3", "4" }, set.Tables[0].Rows[1].ItemArray);
            Assert.Equal(new object[] { "5", "6" }, set.Tables[1].Rows.Cast<DataRow>().Single().ItemArray);
            // A comma inside a value stays in that cell and does not split it.
            Assert.Equal(new object[] { "1,5", "2" }, JsonUtil.JsonTo("{\"b\":[{\"x\":\"1,5\",\"y\":\"2\"}]}").Tables[0].Rows[0].ItemArray);

            var value = new Dictionary<string, int[]> { { "k", new[] { 1, 2 } } };
            string json = JsonUtil.Serializer(value);
            Assert.Equal("{\"k\":[1,2]}", json);
            Assert.Equal(value["k"], JsonUtil.Deserialize<Dictionary<string, int[]>>(json)["k"]);
            Assert.Equal(2, JsonUtil.DeserializeAnonymousType("{\"n\":2}", new { n = 0 }).n);
        }

        [Fact]
        public void StringsAreCutByDisplayWidthAndWrapped()
        {
            Assert.Equal("中文a...", StrUtil.Left("中文abcdef", 6, "..."));
            // Together with the line above, this fixes the exact limit where cutting starts: 6
            // cuts the text, 7 returns the input unchanged.
            Assert.Equal("中文abcdef", StrUtil.Left("中文abcdef", 7, "..."));
            Assert.Equal("Hello W", StrUtil.HtmlLeft("<p>Hello <b>World</b></p>", 7));
            Assert.Equal("中文中<br>文中文<br>中文中文", StrUtil.LineWrap("中文中文中文中文中文", 8));
            // The space before "dddd" is kept after the last break.
            Assert.Equal("aaaa<br>bbbb<br>cccc<br> dddd", StrUtil.LineWrap("aaaa bbbb cccc dddd", 6));
        }

        [Fact]
        public void WeeksStartOnSunday()
        {
            // 1 January 2017 was a Sunday, and Sunday maps to 0.
            Assert.Equal(0, TimeUtil.YearStartWeekDay(2017));
            Assert.Equal(new[] { 1, 1, 2 }, new[] { 1, 7, 8 }.Select(d => TimeUtil.WeekOfYear(new DateTime(2017, 1, d))));
            // 1 January 2022 was a Saturday, so week 1 holds only that day and Sunday the 2nd
            // starts week 2.
            Assert.Equal(new[] { 1, 2, 2, 3 }, new[] { 1, 2, 8, 9 }.Select(d => TimeUtil.WeekOfYear(new DateTime(2022, 1, d))));
            // 2017 has 365 days starting on a Sunday, which is 52 full weeks and one extra day, so
            // 53. 2000 is a leap year starting on a Saturday: week 1 is one day, and the other 365
            // days make 52 weeks and one more, so 54.
            Assert.Equal(53, TimeUtil.WeeksInYear(2017));
            Assert.Equal(54, TimeUtil.WeeksInYear(2000));
        }

        [Fact]
        public void DistanceBetweenGpsPoints()
        {
            // One degree of longitude on the equator is compared exactly, with no tolerance.
            Assert.Equal(111.3195, GPSUtil.GetDistance(0, 0, 0, 1));
            Assert.InRange(GPSUtil.SzToBj(), 1900, 2000);
        }

        [Fact]
        public void SignatureFromGetSignaturePassesAndChangedFieldsFail()
        {
            var sign = SingatureUtil.GetSignature("token");
            Assert.True(SingatureUtil.CheckSignature("token", sign.signature, sign.timestamp, sign.nonce));
            // Changing the token, the timestamp or the nonce each makes the check fail.
            Assert.False(SingatureUtil.CheckSignature("other", sign.signature, sign.timestamp, sign.nonce));
            Assert.False(SingatureUtil.CheckSignature("token", sign.signature, sign.timestamp + "1", sign.nonce));
            Assert.False(SingatureUtil.CheckSignature("token", sign.signature, sign.timestamp, sign.nonce + "1"));
            // The query holds 40 lowercase hex characters and a numeric timestamp and nonce.
            Assert.Matches("^signature=[0-9a-f]{40}&timestamp=[0-9]+&nonce=[0-9]+$", SingatureUtil.GetSignatureQuery("token"));
        }
    }
}
