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

        [StructLayout(LayoutKind.Sequential)]
        public struct MSG
        {
            public IntPtr hwnd;
            public int message;
            public int wParam;
            public int lParam;
            public int time;
            public int ptX;
            public int ptY;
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

        #region Thread messages
        [DllImport("coredll.dll", EntryPoint = "GetMessage")]
        private static extern bool _GetMessage(out MSG lpMsg, IntPtr hWnd, int wMsgFilterMin, int wMsgFilterMax);

        [DllImport("coredll.dll")]
        private static extern bool PeekMessage(out MSG lpMsg, IntPtr hWnd, int wMsgFilterMin, int wMsgFilterMax, int wRemoveMsg);

        /// <summary>
        /// Waits for the next message of the calling thread; on a thread that runs windows (the lock screen's
        /// own loop) their events go on being handled meanwhile, as the phone's GetMessage dispatches them
        /// </summary>
        public static bool GetMessage(out MSG lpMsg, IntPtr hWnd, int wMsgFilterMin, int wMsgFilterMax)
        {
            if (!System.Windows.Forms.Application.MessageLoop)
                return _GetMessage(out lpMsg, hWnd, wMsgFilterMin, wMsgFilterMax);
            while (!PeekMessage(out lpMsg, hWnd, wMsgFilterMin, wMsgFilterMax, 1))
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }
            return lpMsg.message != WM_QUIT;
        }

        [DllImport("coredll.dll")]
        public static extern bool TranslateMessage(ref MSG lpMsg);

        [DllImport("coredll.dll")]
        public static extern int DispatchMessage(ref MSG lpMsg);

        [DllImport("coredll.dll")]
        public static extern bool PostThreadMessage(int idThread, int Msg, int wParam, int lParam);

        [DllImport("coredll.dll")]
        private static extern void WsSetThreadId(int id);
        #endregion

        #region Strings and times
        public static IntPtr SysAllocString(string s)
        {
            return Marshal.StringToBSTR(s);
        }

        /// <summary>
        /// Characters in a BSTR: its byte count is kept just before it
        /// </summary>
        public static int SysStringLen(IntPtr bstr)
        {
            return bstr == IntPtr.Zero ? 0 : Marshal.ReadInt32(bstr, -4) / 2;
        }

        public static void SysFreeString(IntPtr bstr)
        {
            Marshal.FreeBSTR(bstr);
        }

        public static SYSTEMTIME ConvertToSystemTime(DateTime time)
        {
            return new SYSTEMTIME { Year = (ushort)time.Year, Month = (ushort)time.Month, DayOfWeek = (ushort)time.DayOfWeek,
                Day = (ushort)time.Day, Hour = (ushort)time.Hour, Minute = (ushort)time.Minute,
                Second = (ushort)time.Second, MilliSecond = (ushort)time.Millisecond };
        }
        #endregion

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
            WsSetThreadId(Thread.CurrentThread.ManagedThreadId); // the id coredll's thread messages go by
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

        #region Shell: input panel, task bar, keys, ActiveSync (the lock screen's)
        public const int SIPF_OFF = 0;
        public const int SIPF_ON = 1;

        [DllImport("coredll.dll")]
        public static extern bool SipShowIM(int dwFlag);

        [DllImport("coredll.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, int uFlags);

        /// <summary>
        /// Shows or hides the phone's task bar; this phone has none
        /// </summary>
        public static void EnableTaskBar(bool enable)
        {
        }

        /// <summary>
        /// Starts/stops swallowing the hardware keys that would leave the lock screen; this phone has none
        /// </summary>
        public static void StartKeyPressWatcher()
        {
        }

        public static void StopKeyPressWatcher()
        {
        }

        /// <summary>
        /// Closes an ActiveSync session that would reach the locked phone's data; this phone has no ActiveSync
        /// </summary>
        public static void CloseActiveSync()
        {
        }
        #endregion

        #region Processes
        public class ProcessInfo
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public int ProcessId;
            public int ThreadId;
        }

        /// <summary>
        /// Starts a program of the phone with its command line; false when there is none of that name
        /// </summary>
        public static bool CreateProcess(string imageName, string cmdLine, IntPtr lpProcessAttributes, IntPtr lpThreadAttributes,
            int boolInheritHandles, int dwCreationFlags, IntPtr lpEnvironment, IntPtr lpszCurrentDir, byte[] si, ProcessInfo pi)
        {
            try
            {
                System.Diagnostics.Process process = System.Diagnostics.Process.Start(imageName, cmdLine);
                pi.ProcessId = process.Id;
                process.Dispose();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
