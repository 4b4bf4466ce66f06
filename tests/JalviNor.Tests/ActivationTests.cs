using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
using JalviNor.Framework;
using JalviNor.Framework.WindowCommands;
using SHA = JalviNor.Utils.SHA;
using static JalviNor.Tests.NoticeTests;

namespace JalviNor.Tests
{
    /// <summary>Each activation flow, chosen by ACTIVATION_METHOD, from the PIN prompt to the stored keys.</summary>
    [Collection("Phone")]
    public class ActivationTests : IDisposable
    {
        static readonly string Sms = Path.Combine(Phone.Device, "sms");
        readonly string[] sent = Directory.Exists(Sms) ? Directory.GetFiles(Sms) : new string[0];

        /// <summary>An unactivated phone with the flow chosen; the server answers with the error code given ("" = success).</summary>
        static void Unactivated(string method, string error)
        {
            Server.Start();
            Directory.CreateDirectory(Server.Folder);
            File.WriteAllText(Path.Combine(Server.Folder, "activation-error.txt"), error);
            Store.Set("ACTIVATION_METHOD", method);
            Store.Set("USEREMAIL", "owner@example.com");
            Store.Set("KEYID", "0000");
            Store.Set("ENCKEY", "");
            Store.Set("UNLOCKPASSWORD", "");
            Store.Set("ACTIVATION_ERR_CODE", 0);
            Utility.SetState(DeviceState.NotActivated);
        }

        static void EnterPin(string pin)
        {
            TextInputForm prompt = Shown<TextInputForm>(f => true);
            Phone.Ui(() => { prompt.InputText = pin; prompt.OK(); return 0; });
        }

        /// <summary>The user names a buddy and lets the phone tell them.</summary>
        static void Buddy()
        {
            TextInputForm buddy = Shown<TextInputForm>(f => f.InputText.StartsWith("+"));
            Phone.Ui(() => { buddy.InputText = "+447700900123"; buddy.Done(); return 0; });
            NotificationForm tell = Shown<NotificationForm>(f => f.NotificationText.Contains("buddy"));
            Phone.Ui(() => { tell.MainMenu.MenuItems[0].PerformClick(); return 0; });
        }

        public void Dispose()
        {
            Phone.Ui(() => { WsForm.CloseAll(); return 0; });
            Store.Set("ACTIVATION_ERR_CODE", 0);
            Store.Set("KEYID", "0000");
            Store.Set("ENCKEY", "");
            Store.Set("ACTIVATION_METHOD", "ASYNC");
            Store.Set("BUDLIST", "");
            Store.Set("IMSI_234150000000001", "");
            Utility.SetState(DeviceState.Activated);
            // the launches the flow posted meet an activated phone
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NOCHECKS);
            Shown<JalviNor.Forms.SelroLor_Main.MainScreen>(f => true);
            // what this flow sent, sealed with keys the other tests don't hold
            foreach (string file in Directory.GetFiles(Sms).Except(sent))
                File.Delete(file);
        }

        [Fact]
        public void SyncTelco2ActivatesBySms()
        {
            Unactivated("SYNCTELCO2", "");
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NOCHECKS);
            EnterPin("");
            Phone.Until(() => Shown<TextInputForm>(f => true).ErrorText != "");
            EnterPin("123456");
            Shown<NotificationForm>(f => f.NotificationText.Contains("activated"));
            Assert.Equal(DeviceState.Activated, Utility.GetState());
            Assert.True(Store.GetB("ACTIVATED"));  // its ActivatingScreen, hidden, reads it when its timer ends, and closes
            var screen = Phone.Ui(() => Application.OpenForms.OfType<JalviNor.Framework.Activation.SyncTelco.ActivatingScreen>().Single());
            var timer = (Timer)screen.GetType().GetField("timer1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
            Phone.Ui(() => typeof(Timer).GetMethod("OnTick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(timer, new object[] { EventArgs.Empty }));
            Assert.True(Phone.Ui(() => screen.IsDisposed));
            Assert.NotEqual("0000", Store.GetS("KEYID"));
            Assert.Equal(32, Store.GetS("ENCKEY").Length);
            Assert.Equal("350000000000001", Store.GetS("USERNAME"));
            Assert.Equal(4, Store.GetI("LICENSETYPE"));
        }

        [Fact]
        public void SyncTelcoShowsTheServersError()
        {
            Unactivated("SYNCTELCO", "a");
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NOCHECKS);
            EnterPin("123456");
            Shown<NotificationForm>(f => f.NotificationText.Contains("already registered"));
            Assert.Equal("", Store.GetS("USEREMAIL"));
            Assert.Equal("0000", Store.GetS("KEYID"));
            // a start asks for another e-mail; a phone with no keys asks for no update, whose notice would cover it
            CommandProcessor.Execute(WindowCommand.WM_STARTUP);
            Shown<TextInputForm>(f => f.InputText == "");
            System.Threading.Thread.Sleep(1500);
            Assert.DoesNotContain(" clu", Server.Received());
            Assert.Empty(Phone.Ui(() => Application.OpenForms.OfType<NotificationForm>().Where(f => f.Visible && f.NotificationText.Contains("latest version")).ToList()));
        }

        [Fact]
        public void SyncNoPinActivatesWithoutPin()
        {
            Unactivated("SYNCNOPIN", "");
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NOCHECKS);  // the request goes over HTTP
            Phone.Until(() => Utility.GetState() == DeviceState.Activated);
            Shown<JalviNor.Forms.SelroLor_Main.MainScreen>(f => true);
            // the reply comes after the flow shows its screen, and closes it
            Assert.False(WsForm.HasType(typeof(JalviNor.Framework.Activation.SyncNoPin.ActivatingScreen)));
            Assert.Equal(Store.GetS("RANDOM_KEY"), Store.GetS("ENCKEY"));
            Assert.Equal(SHA.GetSHA1Hash(""), Store.GetS("UNLOCKPASSWORD"));
            Assert.Equal(1, Store.GetI("LICENSETYPE"));
        }

        [Fact]
        public void LoopbackVerifiesTheNumberBySmsThenActivatesOverHttp()
        {
            Unactivated("LOOPBACK", "");
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NOCHECKS);
            Enter(Shown<TextInputForm>(f => f.InputText == "+44"), "+447700900001");
            Key(Shown<NotificationForm>(f => f.NotificationText.Contains("+447700900001")), 0);
            Enter(Shown<TextInputForm>(f => f.InputText == ""), "owner@example.com");
            Key(Shown<NotificationForm>(f => f.NotificationText.Contains("owner@example.com")), 0);
            EnterPin("123456");
            Shown<WaitScreen>(f => true);
            // the SMS the phone sent its own number comes back
            CommandTests.Sms(ScreenTests.SmsTo("+447700900001").Last());
            Phone.Until(() => Store.GetS("ENCKEY") != "");
            // its own number is refused as a buddy: the prompt stays for another
            Enter(Shown<TextInputForm>(f => f.InputText == "+44"), "+447700900001");
            Key(Shown<NotificationForm>(f => f.NotificationText.Contains("own phone number")), 0);
            Buddy();
            Shown<NotificationForm>(f => f.NotificationText.Contains("has been activated"));
            Assert.Equal(DeviceState.Activated, Utility.GetState());
            Assert.Equal("+447700900001", Store.GetS("USERNAME"));
            Assert.Equal(1, Store.GetI("LICENSETYPE"));
            Assert.Equal(14ul * 24 * 60 * 60 * 1000, Store.GetUL("TRIAL_MILLISECONDS"));
        }

        [Fact]
        public void LoopbackSQTakesTheServersStateThenActivates()
        {
            Unactivated("LOOPBACKSQ", "");
            int bubbles = Phone.Ui(() => Application.OpenForms.OfType<JalviNor.Utils.Notification>().Count());
            File.WriteAllText(Path.Combine(Server.Folder, "push-sq.txt"), "sq -n +447700900001");
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NOCHECKS);
            EnterPin("123456");  // the number came with the state: no number prompt
            Buddy();  // none came with it: asked before the activated notice, which comes once
            Assert.Equal(bubbles + 1, Phone.Ui(() => Application.OpenForms.OfType<JalviNor.Utils.Notification>().Count()));
            Assert.Equal(DeviceState.Activated, Utility.GetState());
            Assert.Equal("+447700900001", Store.GetS("USERNAME"));
            Assert.Equal("+447700900123", Store.GetS("BUDLIST"));
            Assert.Equal(1, Store.GetI("LICENSETYPE"));
        }

        [Fact]
        public void AsyncActivatesThroughTheServersSmsGateway()
        {
            Unactivated("ASYNC", "");
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NOCHECKS);
            EnterPin("123456");
            Buddy();
            Phone.Until(() => Utility.GetState() == DeviceState.Activated);  // with an e-mail, no notice
            Assert.NotEqual("0000", Store.GetS("KEYID"));
            Assert.Equal(1, Store.GetI("LICENSETYPE"));
        }

        [Fact]
        public void SilentMigrationTakesNewKeysOverHttp()
        {
            Unactivated("ASYNC", "");
            Utility.SetState(DeviceState.Activated);
            Store.Set("UNLOCKPASSWORD", SHA.GetSHA1Hash("123456"));
            Store.Set("MIGRATION_REQUIRED", true);
            CommandProcessor.Execute(WindowCommand.WM_CLIENT_MIGRATION);
            Phone.Until(() => !Store.GetB("MIGRATION_REQUIRED"));
            Assert.NotEqual("0000", Store.GetS("KEYID"));
            Assert.Equal(32, Store.GetS("ENCKEY").Length);
            Assert.Equal(SHA.GetSHA1Hash("123456"), Store.GetS("UNLOCKPASSWORD"));
        }
    }
}
