// Stand-in for Microsoft.WindowsCE.Forms.MessageWindow of the .NET Compact Framework.
// The window lives in libcoredll.so (WsCreateWindow): other processes find it with
// FindWindow and PostMessage to it. A background thread waits for its messages and
// hands each to WndProc on the thread that created the window (that thread must run
// a Windows Forms message loop: Application.Run or DoEvents).
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class MessageWindow : IDisposable
    {
        [DllImport("coredll.dll")]
        static extern IntPtr WsCreateWindow(string className);

        [DllImport("coredll.dll")]
        static extern int WsGetMessage(IntPtr hwnd, out int msg, out int wParam, out int lParam);

        [DllImport("coredll.dll")]
        static extern void WsDestroyWindow(IntPtr hwnd);

        readonly Control control; // its handle ties BeginInvoke to the creating thread
        IntPtr hwnd;

        public MessageWindow()
        {
            control = new Control();
            IntPtr unused = control.Handle; // creates the handle on this thread
            hwnd = WsCreateWindow(GetType().Name);
            if (hwnd == IntPtr.Zero)
                throw new InvalidOperationException("WsCreateWindow failed");
            var reader = new Thread(ReadMessages) { IsBackground = true, Name = "MessageWindow " + GetType().Name };
            reader.Start(hwnd);
        }

        public IntPtr Hwnd => hwnd;

        protected virtual void WndProc(ref Message m)
        {
        }

        void ReadMessages(object window)
        {
            var h = (IntPtr)window;
            int got;
            while ((got = WsGetMessage(h, out int msg, out int wParam, out int lParam)) != 0)
            {
                if (got < 0) // interrupted by a signal: ask again
                    continue;
                Message m = Message.Create(h, msg, (IntPtr)wParam, (IntPtr)lParam);
                try
                {
                    control.BeginInvoke((MethodInvoker)(() => WndProc(ref m)));
                }
                catch (Exception) // the control is gone: nobody to deliver to
                {
                    return;
                }
            }
        }

        public void Dispose()
        {
            if (hwnd == IntPtr.Zero)
                return;
            WsDestroyWindow(hwnd); // ends ReadMessages
            hwnd = IntPtr.Zero;
            if (control.InvokeRequired)
                try { control.BeginInvoke((MethodInvoker)control.Dispose); } catch (Exception) { }
            else
                control.Dispose();
        }
    }
}
