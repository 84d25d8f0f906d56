/*
 * Captures standard output, where the TaskbarInstance compiled without COM writes each taskbar
 * call. It then checks that TaskbarProgress passes the state and the value through for a real
 * window handle.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using PostgreSQLTEst;

public class TaskbarProgressTests
{
    [Fact]
    public void SetStateAndSetValueReachTheTaskbar()
    {
        var output = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(output);
        try
        {
            using (var form = new Form())
            {
                TaskbarProgress.SetState(form.Handle, TaskbarProgress.TaskbarStates.Normal);
                // 12.7 reaches the taskbar as 12, because the fraction is dropped when it becomes
                // the ulong completed count.
                TaskbarProgress.SetValue(form.Handle, 12.7, 100);
            }
        }
        finally { Console.SetOut(stdout); }
        string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(2, lines.Length);
        Assert.EndsWith("state Normal", lines[0]);
        Assert.EndsWith("progress 12 of 100", lines[1]);
    }
}
