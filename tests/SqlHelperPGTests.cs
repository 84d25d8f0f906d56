/*
 * Runs SqlHelperPG against a live PostgreSQL database reached through Support.Connect with the
 * pgtest settings. Failures are expected to show a dialog, which Support.ClosingDialogs closes and
 * counts, and to append to the day's log file under AppParameters.sDflDir. Support.Scratch gives
 * each such test a fresh log folder, so the file holds only its own lines.
 */
using System;
using System.Data;
using System.IO;
using Npgsql;
using Xunit;
using PostgreSQLTEst;

public class SqlHelperPGTests
{
    [Fact]
    public void StatementsAndQueriesRunOnTheConnection()
    {
        SqlHelperPG db = Support.Connect();
        // A TEMP table lives only in this session, so the tests don't clash and nothing is left
        // behind.
        db.ExecuteNonQuery("CREATE TEMP TABLE job (id int, name char(10), note text)", CommandType.Text);
        // generate_series(1, 2) inserts two rows with one statement, hence the count of 2.
        int rows = db.ExecuteNonQuery("INSERT INTO job SELECT g, @name, @note FROM generate_series(1, 2) g", CommandType.Text,
            new NpgsqlParameter("name", "first"), new NpgsqlParameter("note", ""));
        Assert.Equal(2, rows);

        // Both rows match "note IS NULL", so the empty string passed for note is stored as NULL.
        DataTable dt = db.ExecuteDataTable("SELECT id FROM job WHERE note IS NULL AND id >= @id", CommandType.Text, new NpgsqlParameter("id", 1));
        Assert.Equal(2, dt.Rows.Count);
        DataSet ds = db.ExecuteDataSet("SELECT id FROM job WHERE id = 2", CommandType.Text);
        Assert.Equal(2, ds.Tables[0].Rows[0]["id"]);
        // count(*) is bigint in PostgreSQL, so ExecuteScalar yields a long, 2L.
        Assert.Equal(2L, db.ExecuteScalar("SELECT count(*) FROM job", CommandType.Text));
        // The name column is char(10), yet the value comes back as "first" without padding.
        Assert.Equal("first", db.ExecuteToString("SELECT name FROM job WHERE id = 1", CommandType.Text));

        db.CloseConnection();
        Assert.Null(db.Connection);
    }

    [Fact]
    public void CommitKeepsRollbackDropsAndASecondBeginIsRefused()
    {
        Support.Scratch();
        SqlHelperPG db = Support.Connect();
        db.ExecuteNonQuery("CREATE TEMP TABLE t (id int)", CommandType.Text);
        db.BeginTransaction();
        db.ExecuteNonQuery("INSERT INTO t VALUES (1)", CommandType.Text);
        db.CommitTransaction();

        db.BeginTransaction();
        db.ExecuteNonQuery("INSERT INTO t VALUES (2)", CommandType.Text);
        // While a transaction is open, a second BeginTransaction shows one dialog, logs
        // "Transaction has already begin" and leaves the first transaction running, so the
        // rollback drops both 2 and 3.
        Assert.Equal(1, Support.ClosingDialogs(() => db.BeginTransaction()));
        db.ExecuteNonQuery("INSERT INTO t VALUES (3)", CommandType.Text);
        db.RollbackTransaction();

        // string_agg over the remaining ids gives "1", because only the committed row survives.
        Assert.Equal("1", db.ExecuteToString("SELECT string_agg(id::text, ',') FROM t", CommandType.Text));
        db.CloseConnection();
        Assert.Contains("Transaction has already begin", File.ReadAllText(AppParameters.sDflDir + DateTime.Now.ToString("yyyyMMdd") + ".log"));
    }

    [Fact]
    public void AFailingStatementIsLoggedAndGivesTheDefault()
    {
        Support.Scratch();
        SqlHelperPG db = Support.Connect();
        int rows = -1;
        DataSet ds = new DataSet();
        // Each failing call shows one dialog, two in all. ExecuteNonQuery then gives 0 and
        // ExecuteDataSet gives null, and each writes an "Error Message: " line naming the table.
        Assert.Equal(2, Support.ClosingDialogs(() =>
        {
            rows = db.ExecuteNonQuery("INSERT INTO no_such_table VALUES (1)", CommandType.Text);
            ds = db.ExecuteDataSet("SELECT * FROM no_such_table", CommandType.Text);
        }));
        db.CloseConnection();
        Assert.Equal(0, rows);
        Assert.Null(ds);
        string[] log = File.ReadAllLines(AppParameters.sDflDir + DateTime.Now.ToString("yyyyMMdd") + ".log");
        Assert.Equal(2, Array.FindAll(log, l => l.StartsWith("Error Message: ") && l.Contains("no_such_table")).Length);
    }

    [Fact]
    public void ClosingDropsTheLastCommandAndTheTransaction()
    {
        Support.Scratch();
        SqlHelperPG db = Support.Connect();
        Assert.Equal("1", db.ExecuteToString("SELECT 1", CommandType.Text));
        db.CloseConnection();
        DataTable dt = new DataTable();
        // After CloseConnection the helper has no connection, so the query shows a dialog and
        // returns null.
        Support.ClosingDialogs(() => dt = db.ExecuteDataTable("SELECT 2", CommandType.Text));
        Assert.Null(dt);

        db.OpenConnection();
        db.BeginTransaction();
        // Closing with an open transaction discards it, so after reopening a new BeginTransaction
        // is accepted without any dialog.
        db.CloseConnection();
        db.OpenConnection();
        Assert.Equal(0, Support.ClosingDialogs(() =>
        {
            db.BeginTransaction();
            Assert.Equal("3", db.ExecuteToString("SELECT 3", CommandType.Text));
            db.CommitTransaction();
        }));
        db.CloseConnection();
    }
}
