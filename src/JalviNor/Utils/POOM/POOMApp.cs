using System;
using System.Runtime.InteropServices;

namespace JalviNor.Utils.POOM
{
    /// <summary>
    /// Pocket Outlook (wscore.dll): its application object, made on first use, and its items' properties
    /// </summary>
    public class POOMApp
    {
        [DllImport("wscore.dll")]
        private static extern IntPtr InitPOOM();

        [DllImport("wscore.dll")]
        private static extern void GetItemProperty(IntPtr pItem, string name, out IntPtr b);

        private static IntPtr _Application = IntPtr.Zero;

        public static IntPtr Application
        {
            get
            {
                if (_Application == IntPtr.Zero)
                    _Application = InitPOOM();
                return _Application;
            }
        }

        /// <summary>
        /// A property of an item of wscore.dll (appointment, SMS) by its name; "" when it has none
        /// </summary>
        internal static string GetProperty(IntPtr pItem, string name)
        {
            IntPtr b;
            GetItemProperty(pItem, name, out b);
            string value = Marshal.PtrToStringUni(b, Win32.SysStringLen(b));
            Win32.SysFreeString(b);
            return value;
        }
    }
}
