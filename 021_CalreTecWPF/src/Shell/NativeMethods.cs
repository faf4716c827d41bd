/*
 * Turns a raw command-line string into a managed string array by calling the shell's splitter. The
 * native pointer array it returns is then released with LocalFree.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.ComponentModel;




namespace CalreTec.WPF.Shell
{
    [SuppressUnmanagedCodeSecurity]
    internal static class NativeMethods
    {

        [DllImport("shell32.dll", EntryPoint = "CommandLineToArgvW", CharSet = CharSet.Unicode)]
        static extern IntPtr _CommandLineToArgvW(
            [MarshalAs(UnmanagedType.LPWStr)] string cmdLine, out int numArgs);

        [DllImport("kernel32.dll", EntryPoint = "LocalFree", SetLastError = true)]
        static extern IntPtr _LocalFree(IntPtr hMem);

        /// <summary>
        /// Reads each argument pointer at offset i times the pointer size. For example, on a 64-bit
        /// process the third argument is read at offset 16, and each one is copied into a managed
        /// string.
        /// </summary>
        public static string[] CommandLineToArgvW(string cmdLine)
        {
            IntPtr argv = IntPtr.Zero;
            try
            {
                int numArgs = 0;

                argv = _CommandLineToArgvW(cmdLine, out numArgs);
                if (argv == IntPtr.Zero)
                {
                    // A null result from the native call means the split failed, and this reports
                    // it as an exception.
                    throw new Win32Exception();
                }
                var result = new string[numArgs];

                for (int i = 0; i < numArgs; i++)
                {
                    var currArg = Marshal.ReadIntPtr(argv, i * Marshal.SizeOf(typeof(IntPtr)));
                    result[i] = Marshal.PtrToStringUni(currArg);
                }

                return result;
            }
            finally
            {
                // Sits in finally so the native buffer is released even when marshalling throws.
                // The strings were already copied, so freeing the buffer here does not affect the
                // result.
                _LocalFree(argv);
            }
        }

        public delegate IntPtr MessageHandler(WinMsg uMsg, IntPtr wParam, IntPtr lParam, out bool handled);
    }
}
