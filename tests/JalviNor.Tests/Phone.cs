using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace JalviNor.Tests
{
    /// <summary>
    /// Test helper: one fresh device folder for this test run, and the running program (Main1.Main) on its own UI thread.
    /// </summary>
    public static class Phone
    {
        public static readonly string Device = Path.Combine(Path.GetTempPath(), "jalvinor-test-" + Process.GetCurrentProcess().Id);
        public static readonly string Bin = Path.GetDirectoryName(typeof(Phone).Assembly.Location);
        static Thread ui;
        static Control invoker;
        /// <summary>SCAN_DATA as the program ships it: a fresh phone has no index</summary>
        public static bool ShippedScanData;

        static Phone()
        {
            // process ids come round again: a folder of an earlier run under this id is not a fresh phone
            foreach (string old in new[] { Device, Device + "-started", Device + "-server" })
                if (Directory.Exists(old))
                    Directory.Delete(old, true);
            Directory.CreateDirectory(Device);
            File.WriteAllText(Path.Combine(Device, "imei.txt"), "350000000000001");
            File.WriteAllText(Path.Combine(Device, "imsi.txt"), "234150000000001");
            Environment.SetEnvironmentVariable("JALVINOR_DEVICE", Device);
            // what the service lays out on a fresh phone: the picture folder and the power timeouts
            Directory.CreateDirectory(Path.Combine(Device, "My Documents", "My Pictures"));
            var power = JalviNor.Utils.Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\Power");
            power.SetValue("BattPowerOff", 180);
            power.Close();
        }

        /// <summary>Starts Main1.Main once, as Program.Main does, and waits for its command window.</summary>
        public static void Start()
        {
            if (ui != null)
                return;
            // the tests run on an activated phone; the activation tests unset it
            JalviNor.Forms.Functionality.Utility.SetState(JalviNor.Forms.Functionality.DeviceState.Activated);
            JalviNor.Forms.Functionality.Utility.MarkSafeSIM();
            // and it has been indexed, so that its watchers keep their copies; the index test starts from the shipped value
            ShippedScanData = JalviNor.Framework.Store.GetB("SCAN_DATA");
            JalviNor.Framework.Store.Set("SCAN_DATA", false);
            var ready = new ManualResetEvent(false);
            ui = new Thread(() =>
            {
                invoker = new Control();
                IntPtr unused = invoker.Handle;
                ready.Set();
                JalviNor.Main1.Main(new string[0]);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            ready.WaitOne();
            Until(() => JalviNor.Utils.Win32.FindWindow(null, "SelroLorCommand") != IntPtr.Zero);
            // the start launches once its splash is gone: no test may begin before
            NoticeTests.Shown<JalviNor.Forms.SelroLor_Main.MainScreen>(f => true);
            // then its update check finds no server yet (the tests start it when they need it)
            NoticeTests.Key(NoticeTests.Shown<JalviNor.Forms.Functionality.NotificationForm>(f => f.NotificationText.Contains("Could not connect")), 0);
        }

        /// <summary>Ends the program as its Shutdown does, so that the test run can exit.</summary>
        public static void Stop()
        {
            if (ui == null)
                return;
            Ui(() =>
            {
                Main1.Shutdown();
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    form.Dispose();
                return 0;
            });
            GC.Collect();
            GC.WaitForPendingFinalizers();
            ui.Join(10000);
            ui = null;
            CancelTimers(Device);
        }

        /// <summary>Cancels the pending timed starts of the program (CeRunAppAtTime) in a device, so that none outlives the tests.</summary>
        public static void CancelTimers(string device)
        {
            string runat = Path.Combine(device, ".coredll", "runat");
            foreach (string file in Directory.Exists(runat) ? Directory.GetFiles(runat) : new string[0])
            {
                try { Process.GetProcessById(int.Parse(File.ReadAllText(file).Split(' ')[0])).Kill(); } catch (Exception) { }
                File.Delete(file);
            }
        }

        /// <summary>Runs f on the program's UI thread.</summary>
        public static T Ui<T>(Func<T> f)
        {
            return (T)invoker.Invoke(f);
        }

        public static T Form<T>() where T : Form
        {
            return Ui(() => Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible));
        }

        /// <summary>Waits up to 20 s for a condition.</summary>
        public static void Until(Func<bool> condition)
        {
            var sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.Elapsed > TimeSpan.FromSeconds(20))
                    throw new TimeoutException("condition not met");
                Thread.Sleep(50);
            }
        }
    }

    /// <summary>The tests share one running program, stopped when they are done.</summary>
    [CollectionDefinition("Phone")]
    public class PhoneCollection : ICollectionFixture<PhoneCollection.Running>
    {
        public class Running : IDisposable
        {
            public Running() { Phone.Start(); }
            public void Dispose() { Phone.Stop(); Server.Stop(); }
        }
    }

    /// <summary>The server stand-in for this test run, started once when a test needs it.</summary>
    public static class Server
    {
        public static readonly string Folder = Phone.Device + "-server";
        static Process server;

        public static void Start()
        {
            if (server != null)
                return;
            var psi = new ProcessStartInfo("mono", "server.exe") { UseShellExecute = false, WorkingDirectory = Phone.Bin };
            psi.EnvironmentVariables["JALVINOR_SERVER"] = Folder;
            server = Process.Start(psi);
            Phone.Until(() =>
            {
                try { new System.Net.Sockets.TcpClient("127.0.0.1", 8631).Close(); return true; }
                catch (Exception) { return false; }
            });
        }

        public static void Stop()
        {
            if (server != null && !server.HasExited)
                server.Kill();
            server = null;
        }

        /// <summary>The command texts the server received.</summary>
        public static string Received()
        {
            string file = Path.Combine(Folder, "received.txt");
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }
    }
}
