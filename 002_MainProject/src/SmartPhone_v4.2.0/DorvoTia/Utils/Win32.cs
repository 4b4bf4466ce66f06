using System;
using System.Diagnostics;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;

namespace JalviNor.Utils
{
    public enum RegistryValueKind
    {
        Binary = 3,
        DWord = 4,
        ExpandString = 2,
        MultiString = 7,
        String = 1,
        Unknown = 0
    }
    public enum ProcessWindowStyle
    {
        Hidden = 0,
        Maximized = 3,
        Minimized = 2,
        Normal = 1
    }
    /// <summary>
    /// Calls into the operating system (coredll)
    /// </summary>
    public class Win32
    {
        public const int WM_CLOSE = 0x0010;
        public const int WM_QUIT = 0x0012;

        public enum PPNMessage
        {
            PPNMSG_PRESENT_BUSY = 0
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEMTIME
        {
            public ushort Year;
            public ushort Month;
            public ushort DayOfWeek;
            public ushort Day;
            public ushort Hour;
            public ushort Minute;
            public ushort Second;
            public ushort MilliSecond;
        }

        public class Event
        {
            [DllImport("coredll.dll", SetLastError = true)]
            public static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

            [DllImport("coredll.dll", SetLastError = true)]
            public static extern IntPtr OpenEvent(int dwDesiredAccess, bool bInheritHandle, string lpName);

            [DllImport("coredll.dll", SetLastError = true)]
            public static extern bool SetEvent(IntPtr hEvent);

            [DllImport("coredll.dll", SetLastError = true)]
            public static extern uint WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);
        }

        [DllImport("coredll.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("coredll.dll")]
        public static extern bool SetWindowText(IntPtr hWnd, string lpString);

        [DllImport("coredll.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("coredll.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        [DllImport("coredll.dll")]
        public static extern bool PowerPolicyNotify(PPNMessage dwMessage, int dwData);

        [DllImport("coredll.dll")]
        public static extern void SystemIdleTimerReset();

        #region Threads
        private static Hashtable _Threads = new Hashtable();

        /// <summary>
        /// An id of the calling thread that TerminateThread accepts
        /// </summary>
        public static int GetCurrentThread()
        {
            lock (_Threads)
            {
                _Threads[Thread.CurrentThread.ManagedThreadId] = Thread.CurrentThread;
            }
            return Thread.CurrentThread.ManagedThreadId;
        }

        public static bool TerminateThread(int hThread, int dwExitCode)
        {
            Thread thread;
            lock (_Threads)
            {
                thread = (Thread)_Threads[hThread];
                _Threads.Remove(hThread);
            }
            if (thread == null)
                return false;
            thread.Abort();
            return true;
        }
        #endregion
    }
}
