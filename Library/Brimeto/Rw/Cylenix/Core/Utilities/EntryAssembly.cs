/*
 * Returns the entry assembly of the running process by forwarding to Assembly.GetEntryAssembly,
 * which can be null when the process was not started from managed code.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Brimeto.Rw.Cylenix.Core.Utilities
{
    public static class EntryAssembly
    {

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern Int32 GetModuleFileName(
            IntPtr hModule,
            byte[] lpFilename, Int32 nSize);

        public static Assembly GetEntryAssembly()
        {
            return Assembly.GetEntryAssembly();
        }
    }
}
