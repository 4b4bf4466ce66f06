using System;
using System.IO;
using System.Linq;
using Xunit;
using JalviNor.Framework;
using JalviNor.Framework.PlainTextCommands;
using JalviNor.Framework.WindowCommands;
using JalviNor.Utils.Cryptography;
using Registry = JalviNor.Utils.Registry;
using SHA = JalviNor.Utils.SHA;

namespace JalviNor.Tests
{
    /// <summary>Remote commands arrive by SMS, are executed and acknowledged.</summary>
    [Collection("Phone")]
    public class CommandTests
    {
        static string Key
        {
            get { return Store.GetS("ENCKEY") != "" ? Store.GetS("ENCKEY") : Store.GetS("BASEENCKEY"); }
        }

        /// <summary>Delivers an SMS as the phone does: registry values, then WM_SMS_RECEIVED.</summary>
        public static void Sms(string body)
        {
            var key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\selrolor\\SMS");
            key.SetValue("Address", "+15550199");
            key.SetValue("Body", body);
            key.Flush();
            CommandProcessor.Execute(WindowCommand.WM_SMS_RECEIVED);
        }

        /// <summary>The texts the phone sent to the server, opened.</summary>
        public static string[] SentToServer()
        {
            string prefix = Store.GetS("WS_MSG_PREFIX");
            return Directory.GetFiles(Path.Combine(Phone.Device, "sms"), "out*.txt")
                .Select(f => File.ReadAllText(f).Split(new[] { "\n\n" }, 2, StringSplitOptions.None))
                .Where(m => m.Length == 2 && m[1].StartsWith(prefix)).Select(m => m[1])
                .Select(b => AESEncryption.Base64DecodeAndCBCDecrypt(b.Substring(prefix.Length + 4), Key).Substring(3))
                .ToArray();
        }

        [Fact]
        public void EncryptedSmsCommandRunsAndIsAcknowledged()
        {
            Sms(Store.GetS("WS_MSG_PREFIX") + AESEncryption.CBCEncryptAndBase64Encode("001uu -p 654321", Key));
            Phone.Until(() => Store.GetS("UNLOCKPASSWORD") == SHA.GetSHA1Hash("654321"));
            Phone.Until(() => SentToServer().Contains("ack -cm uu -co success"));
        }

        [Fact]
        public void PlainTextCommandNeedsThePin()
        {
            Store.Set("UNLOCKPASSWORD", SHA.GetSHA1Hash("123456"));
            CommandParseFailureReason reason;
            Assert.Null(SelroLorCommandProcessor.Parse("ws: 000000 uu -p 111111", out reason));
            Assert.Equal(CommandParseFailureReason.IncorrectPIN, reason);
            Assert.Null(SelroLorCommandProcessor.Parse("ws: 123456", out reason));
            Assert.Equal(CommandParseFailureReason.IncorrectFormat, reason);
            Assert.Null(SelroLorCommandProcessor.Parse("ws: 123456 l -sf x", out reason));
            Assert.Equal(CommandParseFailureReason.IncorrectFormat, reason);

            int acks = SentToServer().Count(t => t == "ack -cm uu -co success");
            Sms("ws: 123456 uu");
            Phone.Until(() => SentToServer().Count(t => t == "ack -cm uu -co success") == acks + 1);
        }

        static void FromServer(string text)
        {
            Sms(Store.GetS("WS_MSG_PREFIX") + AESEncryption.CBCEncryptAndBase64Encode("002" + text, Key));
        }

        static int Heartbeats()
        {
            return Server.Received().Split('\n').Count(t => t.Contains(" hb -l "));
        }

        /// <summary>The timed wake-up of an activated phone sends the heartbeat; the settings of its answer restart it without another.</summary>
        [Fact]
        public void HeartbeatGoesToServerAndTakesItsSettings()
        {
            Server.Start();
            File.WriteAllText(Path.Combine(Server.Folder, "push-hb.txt"), "hb -hbi 2");
            JalviNor.Watchers.HeartbeatWatcher.Stop();
            int beats = Heartbeats();
            CommandProcessor.Execute(WindowCommand.WM_TIMED_EVENT);
            Phone.Until(() => Store.GetI("HB_INTERVAL") == 2 * 15 * 60 * 1000 && Heartbeats() == beats + 1);
            System.Threading.Thread.Sleep(2000);
            Assert.Equal(beats + 1, Heartbeats());
            JalviNor.Watchers.HeartbeatWatcher.Stop();
        }

        [Fact]
        public void UnlockSmsEndsTheLock()
        {
            Phone.Ui(() => { PhoneLock.Lock(); return 0; });
            Phone.Until(() => Phone.Form<JalviNor.Forms.LockScreen>() != null);
            FromServer("ulk");
            Phone.Until(() => Phone.Form<JalviNor.Forms.LockScreen>() == null && !Store.GetB("LOCKED"));
        }

        [Fact]
        public void ExpireSmsExpiresTheLicenceWithANoticeAboveTheRelaunchedScreen()
        {
            var state = JalviNor.Forms.Functionality.Utility.GetState();
            Phone.Ui(() => { JalviNor.Forms.Functionality.Utility.SetState(JalviNor.Forms.Functionality.DeviceState.Activated); return 0; });
            var main = Phone.Form<JalviNor.Forms.SelroLor_Main.MainScreen>();
            FromServer("expire");
            Phone.Until(() => JalviNor.Forms.Functionality.Utility.GetState() == JalviNor.Forms.Functionality.DeviceState.Expired);
            var notice = NoticeTests.Shown<JalviNor.Utils.Notification>(f => f.Controls[1].Text.Contains("expired"));
            NoticeTests.Shown<JalviNor.Forms.SelroLor_Main.MainScreen>(f => f != main);
            Phone.Until(() => NoticeTests.ScreenShows(new System.Drawing.Rectangle(200, 150, 1, 1), c => c.ToArgb() != System.Drawing.Color.White.ToArgb()));
            NoticeTests.Key(notice, 0);
            Phone.Ui(() => { JalviNor.Forms.Functionality.Utility.SetState(state); return 0; });
        }

        /// <summary>
        /// The location SMS sets the frequencies, is acknowledged with the list and starts the recording; a position
        /// recorded as the list is sent (equal periods) reaches the server once, with this packet or the next.
        /// </summary>
        [Fact]
        public void LocationSmsSetsFrequenciesAndAcksWithTheList()
        {
            Server.Start();
            File.WriteAllText(Path.Combine(Phone.Device, "gps.txt"), "-0.1276,51.5072,35,0,");
            Func<int> sent = () => Server.Received().Split('\n').Count(t => t.Contains(" l -sf ") && t.Contains("51.5072"))
                + (Store.GetS("LOCATION_LIST").Contains("51.5072") ? 1 : 0);
            FromServer("l -sf 0 -lf 0 -ts 1");
            Phone.Until(() => Store.GetI("LOCATION_TIMES_TO_SEND") == 0 && sent() == 1);
            System.Threading.Thread.Sleep(1000);
            Assert.Equal(1, sent());
            Phone.Until(() => SentToServer().Any(t => t.StartsWith("ack -cm l -co success -li")));
            File.Delete(Path.Combine(Phone.Device, "gps.txt"));
        }
    }
}
