// Stand-in for the Windows taskbar, compiled where there is no COM (Mono on Linux). It takes the
// place of the shell's TaskbarList class and writes to standard output what the taskbar would show.
namespace PostgreSQLTEst
{
    public static partial class TaskbarProgress
    {
        private class TaskbarInstance : ITaskbarList3
        {
            public void HrInit() { }
            public void AddTab(System.IntPtr hwnd) { }
            public void DeleteTab(System.IntPtr hwnd) { }
            public void ActivateTab(System.IntPtr hwnd) { }
            public void SetActiveAlt(System.IntPtr hwnd) { }
            public void MarkFullscreenWindow(System.IntPtr hwnd, bool fFullscreen) { }

            public void SetProgressValue(System.IntPtr hwnd, ulong ullCompleted, ulong ullTotal)
            {
                System.Console.WriteLine("Taskbar {0}: progress {1} of {2}", hwnd, ullCompleted, ullTotal);
            }

            public void SetProgressState(System.IntPtr hwnd, TaskbarStates state)
            {
                System.Console.WriteLine("Taskbar {0}: state {1}", hwnd, state);
            }
        }
    }
}
