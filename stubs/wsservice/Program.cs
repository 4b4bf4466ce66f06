// Stand-in for the phone's background service "WSService": it owns a message window
// titled "WSService" (the app finds it with FindWindow), starts the app JalviNor1.exe
// from its own folder, and runs until it gets WM_CLOSE or is killed.
// Starting first on the phone, it also lays out what a fresh phone has (LayOutDevice).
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
        LayOutDevice();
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

    /// <summary>
    /// A fresh phone has its identity and a SIM, its picture folder and its power timeouts (seconds) in the
    /// registry: Mono's registry kept in the device folder, as JalviNor.Utils.Registry reads it.
    /// </summary>
    static void LayOutDevice()
    {
        string device = Environment.GetEnvironmentVariable("JALVINOR_DEVICE") ?? "/tmp/jalvinor-device";
        Directory.CreateDirectory(Path.Combine(device, "My Documents", "My Pictures"));
        if (!File.Exists(Path.Combine(device, "imei.txt")))
        {
            File.WriteAllText(Path.Combine(device, "imei.txt"), "350000000000001");
            File.WriteAllText(Path.Combine(device, "imsi.txt"), "234150000000001");
        }
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(device, "registry"));
        using (var power = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\Power"))
        {
            if (power.GetValue("BattPowerOff") == null)
            {
                power.SetValue("BattPowerOff", 180);
                power.SetValue("ExtPowerOff", 300);
                power.SetValue("ScreenPowerOff", 60);
            }
        }
    }

    static string Quote(string arg)
    {
        return arg.Length > 0 && arg.IndexOfAny(new[] { ' ', '\t', '"' }) < 0 ? arg : "\"" + arg.Replace("\"", "\\\"") + "\"";
    }
}
