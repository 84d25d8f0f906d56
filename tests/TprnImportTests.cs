/*
 * Drives Utilities.TprnImport, which takes its parameters either from the command line or from the
 * newest TPRN004 job file in C:\1XSERVIS, and TrcLog, which appends trace lines. The statics in
 * TprnParameters and AppParameters are shared, so each test sets what it checks.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using PostgreSQLTEst;

public class TprnImportTests
{
    const string Folder = @"C:\1XSERVIS";

    static string Job(string name, DateTime written, params string[] lines)
    {
        // The job file is written with a chosen write time, so the tests control which file counts
        // as newest.
        string path = Path.Combine(Folder, name);
        File.WriteAllLines(path, lines);
        File.SetLastWriteTime(path, written);
        return path;
    }

    [Fact]
    public void CommandLineGivesTheDocumentAndClearsLeftoverJobs()
    {
        Support.Scratch();
        Directory.CreateDirectory(Folder);
        string leftover = Job("TPRN004old.PRN", DateTime.Now, "Tprn004", "99");
        AppParameters.szHost = "dbhost";
        AppParameters.szDatabase = "shop";

        // "1234/Invoice" splits at the slash into the document and the first string, and "B" gives
        // "Local" for the second. The host and database are cleared, and leftover TPRN004 files
        // are deleted.
        Assert.True(Utilities.TprnImport("004", new[] { "program", "1234/Invoice", "B" }));
        Assert.Equal("Tprn004", TprnParameters.szIdModul);
        Assert.Equal("1234", TprnParameters.szIdDocument);
        Assert.Equal("Invoice", TprnParameters.szStr1);
        Assert.Equal("Local", TprnParameters.szStr2);
        Assert.Equal("", AppParameters.szHost + AppParameters.szDatabase);
        Assert.False(File.Exists(leftover));

        Job("TPRN004new.PRN", DateTime.Now, "Tprn004", "5678");
        // With three arguments after the program name, the values come from the job file instead.
        Assert.True(Utilities.TprnImport("004", new[] { "program", "1", "2", "3" }));
        Assert.Equal("5678", TprnParameters.szIdDocument);
    }

    [Fact]
    public void JobFileIsReadByLinePositionAndEveryJobFileDeleted()
    {
        Support.Scratch();
        Directory.CreateDirectory(Folder);
        string[] lines = Enumerable.Range(1, 38).Select(i => "line" + i).ToArray();
        lines[0] = "Tprn004";
        lines[2] = "skipped";
        lines[5] = "";
        Job("TPRN004a.PRN", DateTime.Now.AddMinutes(-5), "Tprn004", "old");
        Job("TPRN004b.PRN", DateTime.Now, lines);
        string other = Job("OTHER.PRN", DateTime.Now, "x");
        TprnParameters.szDatumOd = "kept";

        Assert.True(Utilities.TprnImport("004", new[] { "program" }));
        Assert.Equal("Tprn004", TprnParameters.szIdModul);
        Assert.Equal("line2", TprnParameters.szIdDocument);
        Assert.Equal("line4", AppParameters.szHost);
        Assert.Equal("line5", AppParameters.szDatabase);
        Assert.Equal("kept", TprnParameters.szDatumOd);
        Assert.Equal("line7", TprnParameters.szDatumDo);
        Assert.Equal("line34", TprnParameters.szStr1);
        Assert.Equal("line37", TprnParameters.szStr4);
        Assert.Equal(new[] { other }, Directory.GetFiles(Folder));

        // With no job file left, the import reports false.
        Assert.False(Utilities.TprnImport("004", new[] { "program" }));

        Support.Scratch();
        bool imported = true;
        // Once only the working directory has changed, the same call shows one dialog before
        // returning false.
        Assert.Equal(1, Support.ClosingDialogs(() => imported = Utilities.TprnImport("004", new[] { "program" })));
        Assert.False(imported);
    }

    [Fact]
    public void TrcLogAppendsPrefixTimestampAndText()
    {
        Support.Scratch();
        Utilities.TrcLog("START", "job 1234");
        Utilities.TrcLog("END", "done");
        // Right after Scratch the log is expected to hold exactly the two new lines.
        string[] log = File.ReadAllLines(@"C:\1XSERVIS\DATA\Tprn004.log");
        Assert.Equal(2, log.Length);
        // Each line is the prefix, a space, a timestamp to the second in ISO form, another space
        // and then the text.
        Assert.Matches(@"^START \d{4}-\d\d-\d\dT\d\d:\d\d:\d\d job 1234$", log[0]);
        Assert.Matches(@"^END \d{4}-\d\d-\d\dT\d\d:\d\d:\d\d done$", log[1]);
    }
}
