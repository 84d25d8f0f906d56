using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PostgreSQLTEst;

// The library keeps its settings in statics and works in the current directory.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Support
{
    /// <summary>
    /// Runs the action and closes every dialog the library shows meanwhile, from a timer on the
    /// same thread (it ticks inside the dialog's modal loop). Returns how many were closed.
    /// </summary>
    public static int ClosingDialogs(Action action)
    {
        int closed = 0;
        using (var timer = new Timer { Interval = 100 })
        {
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray()) { form.Close(); closed++; }
            };
            timer.Start();
            action();
        }
        return closed;
    }

    /// <summary>
    /// Makes a new empty folder the working directory, where the library's C:\1XSERVIS paths
    /// land, and points the error log there too.
    /// </summary>
    public static void Scratch()
    {
        string dir = Path.Combine(Path.GetTempPath(), "pgtest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Directory.SetCurrentDirectory(dir);
        AppParameters.sDflDir = Path.Combine(dir, "log") + Path.DirectorySeparatorChar;
    }

    /// <summary>
    /// Writes the five connection settings to the registry as the program's settings form does.
    /// </summary>
    public static void Store(string host, string port, string user, string password, string database)
    {
        AppParameters.szHost = host;
        AppParameters.szPort = port;
        AppParameters.szUid = user;
        AppParameters.szSfr = password;
        AppParameters.szDatabase = database;
        Xunit.Assert.True(Utilities.SetRegParamsPg());
    }

    /// <summary>
    /// Stores the test database's settings in the registry and connects as a caller does.
    /// </summary>
    public static SqlHelperPG Connect()
    {
        Store("127.0.0.1", "5432", "pgtest", "pgtest", "pgtest");
        Utilities.GetRegParamsPg();
        Utilities.GetConStringPg();
        var db = new SqlHelperPG();
        db.OpenConnection();
        return db;
    }
}
