using System;
using System.Drawing;
using System.Windows.Forms;
using JalviNor.Framework;
using JalviNor.Framework.PlainTextCommands;
using JalviNor.Framework.UIController;
using JalviNor.Framework.WindowCommands;
using JalviNor.Forms.Functionality;
using JalviNor.Utils;
using JalviNor.Watchers;
using DorvoTia.Properties.values;

namespace JalviNor
{
    /// <summary>
    /// The running program: owns the command window and the message loop
    /// </summary>
    public class Main1
    {
        private const string Tag = "Main1 ";

        private static CommandProcessor _CommandProcessor;

        public static bool IsSIMNotReady = false;
        public static bool IsHopper = false;

        /// <summary>
        /// Last answer of the update check and the address of the update
        /// </summary>
        public static string UpdateResponse = "";
        public static string UpdateUrl = "";

        public static void Main(string[] args)
        {
            Logger.Log(Tag, "EXEC: Main1 entry");
            _CommandProcessor = new CommandProcessor();
            StartWatchers();

            if (Store.GetB("LOCKED") || (Store.GetB("LOCKONSIMCHANGE") && Utility.GetState() != DeviceState.NotActivated && !Utility.IsSafeSIM()))
                PhoneLock.Lock();
            TimedWatcher.TimerEvent += HeartbeatWatcher.TimerEvent;

            ShowSplashScreen();
            Application.Run();
            Logger.Log(Tag, "EXEC: Main1 exit");
        }

        /// <summary>
        /// Shows the product logo for a moment, then launches; an activated phone then asks the server for an update
        /// </summary>
        public static void ShowSplashScreen()
        {
            Form splash = new Form();
            splash.Text = Resources.AppTitle;
            splash.BackColor = Color.White;
            splash.ClientSize = new Size(240, 294);
            splash.BackgroundImage = Utility.GetProductLogo(splash.Width, splash.Height);
            splash.BackgroundImageLayout = ImageLayout.Center;

            Timer timer = new Timer();
            timer.Interval = 1500;
            timer.Tick += delegate
            {
                timer.Stop();
                splash.Close();
                Launch();
                DeviceState state = Utility.GetState();
                if (state != DeviceState.NotActivated && state != DeviceState.Unknown && state != DeviceState.AsyncActivated)
                    new JalviNor.Framework.Commands.UpdateCheck().Start();
            };
            splash.Show();
            timer.Start();
        }

        /// <summary>
        /// Launches the user interface, checking the SIM first
        /// </summary>
        public static void Launch()
        {
            if (Phone.IsSIMNotReady(true, Resources.SIMError_General))
            {
                Logger.Log(Tag, "Launch: SIM not ready");
                IsSIMNotReady = true;
                return;
            }
            _LaunchMain();
        }

        public static void _LaunchMain()
        {
            UIControllerBase.Show();
        }

        public static void Shutdown()
        {
            Logger.Log(Tag, "EXEC: Shutdown");
            WsForm.CloseAll();
            StopWatchers();
            HeartbeatWatcher.Stop();
            LocationWatcher.Stop();
            Application.Exit();
        }

        #region Incoming SMS
        /// <summary>
        /// An SMS from the server: its commands are executed
        /// </summary>
        public static void _SMSInterceptor_MessageReceived(string body, string address)
        {
            Logger.Log(Tag, "SMS from server ", address);
            Messaging.Receive(body, ChannelType.SMS);
        }

        /// <summary>
        /// A plain-text command from the user's other phone, when the licence allows them
        /// </summary>
        public static void _SMSInterceptorPT_MessageReceived(string body, string address)
        {
            if (!FeatureManager.IsEnabled(Feature.ESystem_PlainTextCommands))
                return;
            CommandParseFailureReason reason;
            CommandBase command = SelroLorCommandProcessor.Parse(body, out reason);
            Logger.Log(Tag, "Plain-text command from " + address + ": ", reason);
            if (command != null)
                command.Start();
        }
        #endregion

        #region Temporary PIN
        /// <summary>
        /// Minutes a temporary PIN (sent to the buddies when the PIN is forgotten) stays valid; no other is sent meanwhile
        /// </summary>
        private const int TempPINMinutes = 30;

        /// <summary>
        /// A new 6-digit temporary PIN: its hash and expiry time are stored
        /// </summary>
        public static string GenTempPIN()
        {
            string pin = new Random().Next(1000000).ToString("000000");
            Store.Set("TEMPPIN", SHA.GetSHA1Hash(pin));
            Store.Set("TEMPPIN_EXPIRY", DateTime.Now.AddMinutes(TempPINMinutes).Ticks);
            return pin;
        }

        public static bool IsValidTempPIN(string pin)
        {
            return GetMinutesToTempPINExpiry() > 0 && SHA.GetSHA1Hash(pin) == Store.GetS("TEMPPIN");
        }

        /// <summary>
        /// Minutes (rounded up) until the temporary PIN expires; 0 when there is none
        /// </summary>
        public static int GetMinutesToTempPINExpiry()
        {
            long expiry = Store.GetL("TEMPPIN_EXPIRY");
            if (expiry <= DateTime.Now.Ticks)
                return 0;
            return (int)Math.Ceiling(new TimeSpan(expiry - DateTime.Now.Ticks).TotalMinutes);
        }
        #endregion

        #region Watchers
        /// <summary>
        /// Starts the watchers of the phone's data; the timed ones start with the timer command
        /// </summary>
        private static void StartWatchers()
        {
            FileWatcher.Start();
            POOMWatcher.Start();
            SMSWatcher.Start();
            CommandProcessor.Execute(WindowCommand.WM_TIMED_EVENT);
        }

        private static void StopWatchers()
        {
            FileWatcher.Stop();
            POOMWatcher.Stop();
            SMSWatcher.Stop();
            SleepPreventWatcher.Stop();
        }
        #endregion
    }
}
