/*
 * Checks that Utilities.strToDataTable turns a comma-separated list of name=value pairs into
 * DataTable columns, one per pair, each with a type and a default.
 */
using System;
using System.Data;
using Xunit;
using PostgreSQLTEst;

public class StrToDataTableTests
{
    [Fact]
    public void EachTypeLetterGivesItsColumnTypeAndDefault()
    {
        DataTable dt = Utilities.strToDataTable(
            "Qty=d5,Amount=d,Name=SAbc,Count=I7,Zero=I,Ok=b0,No=b,Day=D2012-12-31,NoDay=D,Time=T9,Pic=BAb,NoPic=B,Other=XYz,Plain=");
        var expected = new object[][]
        {
            new object[] { "Qty", typeof(decimal), 5m },
            new object[] { "Amount", typeof(decimal), 0m },
            new object[] { "Name", typeof(string), "Abc" },
            new object[] { "Count", typeof(int), 7 },
            new object[] { "Zero", typeof(int), 0 },
            new object[] { "Ok", typeof(bool), true },
            new object[] { "No", typeof(bool), false },
            new object[] { "Day", typeof(DateTime), new DateTime(2012, 12, 31) },
            new object[] { "NoDay", typeof(DateTime), new DateTime(1900, 1, 1) },
            new object[] { "Time", typeof(TimeSpan), TimeSpan.Zero },
            new object[] { "Pic", typeof(byte[]), new byte[] { 65, 98 } },
            new object[] { "NoPic", typeof(byte[]), new byte[0] },
            new object[] { "Other", typeof(string), "Yz" },
            new object[] { "Plain", typeof(string), "" },
        };
        // A new row takes each column's DefaultValue, so the loop checks that the defaults reach
        // rows and that no column allows DBNull.
        DataRow row = dt.NewRow();
        dt.Rows.Add(row);
        Assert.Equal(expected.Length, dt.Columns.Count);
        foreach (object[] column in expected)
        {
            DataColumn dc = dt.Columns[(string)column[0]];
            Assert.Equal(column[1], dc.DataType);
            Assert.False(dc.AllowDBNull);
            Assert.Equal(column[2], dc.DefaultValue);
            Assert.Equal(column[2], row[dc]);
        }
    }
}
