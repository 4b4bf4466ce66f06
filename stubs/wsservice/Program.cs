// Stand-in for the phone's background service "WSService": it owns a message window
// titled "WSService" (the app finds it with FindWindow), starts the app JalviNor1.exe
// from its own folder, and runs until it gets WM_CLOSE or is killed.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Message = Microsoft.WindowsCE.Forms.Message;

static class Program
{
    const int WM_CLOSE = 0x10;

    [DllImport("coredll.dll")]
    static extern bool SetWindowText(IntPtr hwnd, string text);

    class ServiceWindow : MessageWindow
    {
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_CLOSE)
                Application.Exit();
        }
    }

    [STAThread]
    static void Main(string[] args)
    {
        using (var window = new ServiceWindow())
        {
            SetWindowText(window.Hwnd, "WSService");
            string dir = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            // a first argument "1" is how the app asks for the service; it is not passed on
            var appArgs = args.Length > 0 && args[0] == "1" ? args.Skip(1) : args;
            try
            {
                Process.Start(new ProcessStartInfo(Path.Combine(dir, "JalviNor1.exe"), string.Join(" ", appArgs.Select(Quote)))
                {
                    UseShellExecute = false,
                    WorkingDirectory = dir,
                });
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("wsservice: cannot start JalviNor1.exe: " + e.Message);
            }
            Application.Run(); // no form: keeps the message window alive
        }
    }

    static string Quote(string arg)
    {
        return arg.Length > 0 && arg.IndexOfAny(new[] { ' ', '\t', '"' }) < 0 ? arg : "\"" + arg.Replace("\"", "\\\"") + "\"";
    }
}
