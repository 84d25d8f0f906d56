/*
 * Checks Utilities' text helpers against fixed inputs: the day-month-year date conversions, the
 * right-hand substring helpers and the trimming of string cells in a DataTable. It also checks
 * that ScrollTb.ScrollToBottom returns on a real multiline TextBox.
 */
using System.Data;
using System.Windows.Forms;
using Xunit;
using PostgreSQLTEst;

public class HelperTests
{
    [Fact]
    public void DatesConvertBetweenTextAndNumber()
    {
        string err, text;
        // Surrounding spaces are accepted, so " 31.12.2012 " becomes the yyyyMMdd number 20121231
        // with an empty error text. A single-digit day or month, a missing year or non-digits each
        // give -1.
        Assert.Equal(20121231, Utilities.IntDnevikFromStr(" 31.12.2012 ", out err));
        Assert.Equal("", err);
        Assert.Equal(-1, Utilities.IntDnevikFromStr("1.1.2012", out err));
        Assert.Equal(-1, Utilities.IntDnevikFromStr("31.12", out err));
        Assert.Equal(-1, Utilities.IntDnevikFromStr("ab.cd.2012", out err));
        Assert.NotEqual("", err);

        Assert.Equal("31.12.2012", Utilities.StrDnevikFromInt(20121231, out text));
        Assert.Equal("31.12.2012", text);
        // 2012123 has only seven digits, so both the return value and the out text are "Error".
        Assert.Equal("Error", Utilities.StrDnevikFromInt(2012123, out text));
        Assert.Equal("Error", text);

        Assert.Equal("2012-12-31", Utilities.StrToSqlDate("31.12.2012"));
    }

    [Fact]
    public void RightAndGetTemYearKeepTheLastCharacters()
    {
        string tem;
        // GetTemYear appends the last two digits of the year, so 2012 with "ab" gives "ab12".
        Utilities.GetTemYear(2012, "ab", out tem);
        Assert.Equal("ab12", tem);
        // Right returns "" for null, and the whole string when it is shorter than the count asked
        // for.
        Assert.Equal("", Utilities.Right(null, 2));
        Assert.Equal("x", "x".Right(2));
    }

    [Fact]
    public void TrimAllStringFieldTrimsOnlyStringCells()
    {
        DataTable dt = new DataTable();
        dt.Columns.Add("name", typeof(string));
        dt.Columns.Add("qty", typeof(int));
        dt.Rows.Add("  a  ", 1);
        dt.Rows.Add(System.DBNull.Value, 2);

        // The same table comes back, changed in place, while DBNull cells and the int column stay
        // as they were.
        Assert.Same(dt, Utilities.TrimAllStringField(dt));
        Assert.Equal("a", dt.Rows[0]["name"]);
        Assert.Equal(System.DBNull.Value, dt.Rows[1]["name"]);
        Assert.Equal(2, dt.Rows[1]["qty"]);
    }

    [Fact]
    public void ScrollToBottomReturnsOnUnix()
    {
        using (var tb = new TextBox { Multiline = true, Text = "one\r\ntwo" })
        {
            tb.CreateControl();
            ScrollTb.ScrollToBottom(tb);
        }
    }
}
