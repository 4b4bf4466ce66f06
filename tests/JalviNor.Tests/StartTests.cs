using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;
using Win32 = JalviNor.Utils.Win32;

namespace JalviNor.Tests
{
    /// <summary>Job 1: the service starts the program; later starts reach the running instance.</summary>
    [Collection("Phone")]
    public class StartTests
    {
        static readonly string device = Phone.Device + "-started";

        static Process Mono(string exe, string args)
        {
            var psi = new ProcessStartInfo("mono", exe + " " + args) { UseShellExecute = false, WorkingDirectory = Phone.Bin };
            psi.EnvironmentVariables["JALVINOR_DEVICE"] = device;
            return Process.Start(psi);
        }

        static string Log()
        {
            return File.Exists("/log.txt") ? File.ReadAllText("/log.txt") : "";
        }

        static void LogSays(int from, string text)
        {
            Phone.Until(() => Log().Length > from && Log().Substring(from).Contains(text));
        }

        [Fact]
        public void ServiceStartsProgramAndSecondStartsReachIt()
        {
            Directory.CreateDirectory(device);
            File.WriteAllText(Path.Combine(device, "imsi.txt"), "234150000000001");
            Process service = Mono("wsservice.exe", "1");
            try
            {
                // the instance's command window, in the device the service and program share
                Func<string, IntPtr> find = title =>
                {
                    string old = Environment.GetEnvironmentVariable("JALVINOR_DEVICE");
                    Environment.SetEnvironmentVariable("JALVINOR_DEVICE", device);
                    try { return Win32.FindWindow(null, title); }
                    finally { Environment.SetEnvironmentVariable("JALVINOR_DEVICE", old); }
                };
                Phone.Until(() => find("SelroLorCommand") != IntPtr.Zero);

                int mark = Log().Length;
                Process second = Mono("JalviNor1.exe", "npn");
                Assert.True(second.WaitForExit(30000));
                LogSays(mark, "Begin execution of window command: WM_LAUNCH_NOCHECKS");

                mark = Log().Length;
                second = Mono("JalviNor1.exe", "");
                Assert.True(second.WaitForExit(30000));
                LogSays(mark, "Launch SplashScreen");
            }
            finally
            {
                foreach (string win in Directory.GetFiles(Path.Combine(device, ".coredll", "win")).Where(f => !f.EndsWith(".sock")))
                    try { Process.GetProcessById(int.Parse(File.ReadLines(win).First())).Kill(); } catch (Exception) { }
                service.WaitForExit(10000);
            }
        }
    }
}
