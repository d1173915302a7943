/*
 * Integration tests for the MySQL and SQL Server helpers. One runs a full drop, create, insert,
 * query and close cycle against the TestDb database through an EntityConnection. The other checks
 * parameter building and cloning without any server.
 */
using System;
using System.Data;
using System.Data.EntityClient;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using Xunit;

namespace GARDENOR.MVC.Utility.Tests
{
    public class DataTests
    {
        [Fact]
        public void MySqlUtilQueriesThroughAnEntityConnection()
        {
            var db = new EntityConnection(Settings.TestDb);
            MySqlUtil.ExecuteNonQuery(db, "DROP TABLE IF EXISTS fruit");
            MySqlUtil.ExecuteNonQuery(db, "CREATE TABLE fruit (id INT PRIMARY KEY, name VARCHAR(20))");
            // The two-row INSERT must report 2 affected rows; its parameters come from both
            // builder overloads, one of them with a size of 20.
            Assert.Equal(2, MySqlUtil.ExecuteNonQuery(db, "INSERT INTO fruit VALUES (1, @a), (2, @b)",
                MySqlUtil.GetMySqlParam("@a", MySqlDbType.VarChar, "苹果"), MySqlUtil.GetParam("@b", MySqlDbType.VarChar, "pear", 20)));

            // Convert.ToInt64 lets the comparison hold whatever integer type the provider returns
            // for COUNT(*).
            Assert.Equal(2L, Convert.ToInt64(MySqlUtil.ExecuteScalar(db, "SELECT COUNT(*) FROM fruit")));
            var table = MySqlUtil.ExecuteDataTable(db, "SELECT name FROM fruit WHERE id = @id", MySqlUtil.GetParam("@id", MySqlDbType.Int32, 1));
            Assert.Equal("苹果", table.Rows[0]["name"]);
            Assert.Equal(2, MySqlUtil.ExecuteDataSet(db, "SELECT * FROM fruit").Tables[0].Rows.Count);

            // The reader is disposed by the using block before Close is called on the connection.
            using (var reader = MySqlUtil.ExecuteReader(db, "SELECT name FROM fruit WHERE id > @id", MySqlUtil.GetParam("@id", MySqlDbType.Int32, 1)))
            {
                Assert.True(reader.Read());
                Assert.Equal("pear", reader.GetString(0));
            }
            MySqlUtil.Close(db);
            // After Close, GetConn on the same EntityConnection must report Closed.
            Assert.Equal(ConnectionState.Closed, MySqlUtil.GetConn(db).State);
        }

        [Fact]
        public void MsSqlParamsAreClonedAndNullBecomesDBNull()
        {
            Assert.Equal(DBNull.Value, MsSqlUtil.GetMsSqlParam("@n", SqlDbType.Int, null).Value);
            var source = new[] { MsSqlUtil.GetParam("@name", SqlDbType.NVarChar, "x", 30) };
            var clone = MsSqlUtil.CloneSqlParams(source)[0];
            Assert.NotSame(source[0], clone);
            // Comparing the four properties as one array reports all of them together when one
            // differs.
            Assert.Equal(new object[] { "@name", SqlDbType.NVarChar, "x", 30 }, new object[] { clone.ParameterName, clone.SqlDbType, clone.Value, clone.Size });
        }
    }
}
