using System;
using System.Runtime.InteropServices;

namespace JalviNor.Utils
{
    /// <summary>
    /// Local heap memory (coredll LocalAlloc), whose addresses fit in the int lParam of a window message
    /// </summary>
    public class Marshal2
    {
        private const int LMEM_ZEROINIT = 0x40;

        [DllImport("coredll.dll")]
        private static extern IntPtr LocalAlloc(int uFlags, int uBytes);

        [DllImport("coredll.dll")]
        private static extern IntPtr LocalFree(IntPtr hMem);

        public static IntPtr AllocHLocal(int cb)
        {
            return LocalAlloc(LMEM_ZEROINIT, cb);
        }

        public static void FreeHLocal(IntPtr hlocal)
        {
            LocalFree(hlocal);
        }

        public static IntPtr StringToHLocal(string s)
        {
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(s + "\0");
            IntPtr p = AllocHLocal(bytes.Length);
            Marshal.Copy(bytes, 0, p, bytes.Length);
            return p;
        }
    }
}
