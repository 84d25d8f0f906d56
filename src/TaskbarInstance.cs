namespace PostgreSQLTEst
{
    public static partial class TaskbarProgress
    {
        /// <summary>
        /// The Windows shell's TaskbarList COM class; TaskbarProgress casts it to ITaskbarList3.
        /// </summary>
        [System.Runtime.InteropServices.ComImportAttribute()]
        [System.Runtime.InteropServices.GuidAttribute("56FDF344-FD6D-11D0-958A-006097C9A090")]
        [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
        private class TaskbarInstance
        {
        }
    }
}
