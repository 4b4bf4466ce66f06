using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;
using JalviNor.Framework.WindowCommands;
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

        /// <summary>The program in its own device, started with no service running: it starts the service, which starts it.</summary>
        static Process StartService()
        {
            Directory.CreateDirectory(device);
            File.WriteAllText(Path.Combine(device, "imsi.txt"), "234150000000001");
            return Mono("JalviNor1.exe", "");
        }

        /// <summary>Ends the service, the program and the program's pending timed start.</summary>
        static void StopService(Process service)
        {
            foreach (string win in Directory.GetFiles(Path.Combine(device, ".coredll", "win")).Where(f => !f.EndsWith(".sock")))
            {
                try { Process.GetProcessById(int.Parse(File.ReadLines(win).First())).Kill(); } catch (Exception) { }
                File.Delete(win); // the next start must not find the window of a dying instance
            }
            service.WaitForExit(10000);
            Phone.CancelTimers(device);
        }

        /// <summary>A window of the instance, in the device the service and program share.</summary>
        /// <summary>A live window of the started phone, read from its stand-in OS's window files.</summary>
        static IntPtr Find(string title)
        {
            string windows = Path.Combine(device, ".coredll", "win");
            if (!Directory.Exists(windows))
                return IntPtr.Zero;
            foreach (string win in Directory.GetFiles(windows).Where(f => !f.EndsWith(".sock")))
            {
                try
                {
                    string[] lines = File.ReadAllLines(win);
                    if (lines.Length > 2 && lines[2] == title && !Process.GetProcessById(int.Parse(lines[0])).HasExited)
                        return new IntPtr(long.Parse(Path.GetFileName(win)));
                }
                catch (Exception) { }
            }
            return IntPtr.Zero;
        }

        [Fact]
        public void ServiceStartsProgramAndSecondStartsReachIt()
        {
            Process service = StartService();
            try
            {
                Phone.Until(() => Find("SelroLorCommand") != IntPtr.Zero);

                int mark = Log().Length;
                Process second = Mono("JalviNor1.exe", "npn");
                Assert.True(second.WaitForExit(30000));
                LogSays(mark, "Begin execution of window command: WM_LAUNCH_NOCHECKS");

                mark = Log().Length;
                second = Mono("JalviNor1.exe", "");
                Assert.True(second.WaitForExit(30000));
                LogSays(mark, "Launch SplashScreen");

                // a start while another holds the settings' mutex goes on once it is let go
                Environment.SetEnvironmentVariable("JALVINOR_DEVICE", device);
                IntPtr mutex = JalviNor.Framework.Store.CreateMutex(IntPtr.Zero, true, "TC_WS_MUTEX");
                Environment.SetEnvironmentVariable("JALVINOR_DEVICE", Phone.Device);
                second = Mono("JalviNor1.exe", "npn");
                System.Threading.Thread.Sleep(2000);
                JalviNor.Framework.Store.ReleaseMutex(mutex);
                Win32.CloseHandle(mutex);
                Assert.True(second.WaitForExit(30000));
            }
            finally
            {
                StopService(service);
            }
        }

        /// <summary>WM_UNINSTALL (not activated: no PIN asked) tells the server and ends the program.</summary>
        [Fact]
        public void UninstallTellsServerAndEnds()
        {
            Server.Start();
            Process service = StartService();
            try
            {
                Phone.Until(() => Find("SelroLorCommand") != IntPtr.Zero);
                int pid = int.Parse(File.ReadLines(Directory.GetFiles(Path.Combine(device, ".coredll", "win"))
                    .First(f => !f.EndsWith(".sock") && File.ReadLines(f).Contains("SelroLorCommand"))).First());
                Assert.True(Mono("server.exe", "post " + ((int)WindowCommand.WM_UNINSTALL).ToString("x")).WaitForExit(30000));
                Phone.Until(() => Server.Received().Contains(" uninst\n"));
                Phone.Until(() => { try { return Process.GetProcessById(pid).HasExited; } catch (ArgumentException) { return true; } });
            }
            finally
            {
                StopService(service);
            }
        }

        /// <summary>
        /// The timed watchers: the started program keeps the phone awake and schedules its timer; the timed start
        /// (AppRunAtTime, as CeRunAppAtTime runs it) has the program run the timer, end the start's wait and reschedule.
        /// </summary>
        [Fact]
        public void TimedStartRunsTimerAndReschedules()
        {
            Process service = StartService();
            try
            {
                string runat = Path.Combine(device, ".coredll", "runat", "JalviNor.exe");
                string idle = Path.Combine(device, ".coredll", "idle");
                Phone.Until(() => Find("SelroLorCommand") != IntPtr.Zero && File.Exists(runat) && File.Exists(idle));
                DateTime reset = File.GetLastWriteTimeUtc(idle);
                Phone.Until(() => File.GetLastWriteTimeUtc(idle) > reset);
                string scheduled = File.ReadAllText(runat);

                int mark = Log().Length;
                Process timed = Mono("JalviNor1.exe", "AppRunAtTime");
                Assert.True(timed.WaitForExit(60000)); // not the 120 s it waits for WsHeartbeatEvent at most
                LogSays(mark, "TIMER: Notify other process");
                Assert.NotEqual(scheduled, File.ReadAllText(runat));
            }
            finally
            {
                StopService(service);
            }
        }
    }
}
