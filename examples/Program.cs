/*
 * Reads the saved settings, takes a print job from the command-line arguments, builds the
 * connection string, prints the job and server details, then lists the public schema's table
 * names. It returns 1 when TprnImport reports no job, otherwise 0.
 */
using System;
using System.Data;
using Npgsql;
using PostgreSQLTEst;

/// <summary>
/// Loads the settings and a print job as the program does, then lists the tables of the
/// connected database's public schema.
/// </summary>
static class Program
{
    static int Main()
    {
        Utilities.GetRegParamsPg();
        if (!Utilities.TprnImport("004", Environment.GetCommandLineArgs()))
        {
            Console.WriteLine("No print job.");
            return 1;
        }
        // Called after GetRegParamsPg, the same order Support.Connect uses.
        Utilities.GetConStringPg();
        Console.WriteLine("Module {0}, document {1}, PDF {2}, szStr2 {3}", TprnParameters.szIdModul,
            TprnParameters.szIdDocument, TprnParameters.szStr1, TprnParameters.szStr2);
        Console.WriteLine("Host {0}, database {1}", AppParameters.szHost, AppParameters.szDatabase);

        SqlHelperPG db = new SqlHelperPG();
        db.OpenConnection();
        // The cast makes the column plain text rather than information_schema's identifier type.
        DataTable tables = Utilities.TrimAllStringField(db.ExecuteDataTable(
            "SELECT table_name::text FROM information_schema.tables WHERE table_schema = @schema ORDER BY 1",
            CommandType.Text, new NpgsqlParameter("schema", "public")));
        foreach (DataRow row in tables.Rows) Console.WriteLine("Table {0}", row[0]);
        db.CloseConnection();
        return 0;
    }
}
