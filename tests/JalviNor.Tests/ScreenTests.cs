using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using JalviNor.Forms;
using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
using JalviNor.Forms.SelroLor_Main;
using JalviNor.Framework;
using JalviNor.Framework.WindowCommands;
using SHA = JalviNor.Utils.SHA;
using static JalviNor.Tests.NoticeTests;

namespace JalviNor.Tests
{
    /// <summary>The buddy list and lock screens (job 14).</summary>
    [Collection("Phone")]
    public class ScreenTests
    {
        /// <summary>The texts of the SMS sent to a number.</summary>
        static string[] SmsTo(string number)
        {
            return Directory.GetFiles(Path.Combine(Phone.Device, "sms"), "out*.txt").Select(File.ReadAllText)
                .Where(t => t.Contains("To: " + number + "\n")).Select(t => t.Split(new[] { "\n\n" }, 2, StringSplitOptions.None)[1]).ToArray();
        }

        /// <summary>Mono's message box, shown modally by the screen (its nested loop keeps the UI thread answering).</summary>
        static void Answer(DialogResult result)
        {
            Form box = Shown<Form>(f => f.GetType().Name == "MessageBoxForm");
            Phone.Ui(() => box.DialogResult = result);
            Phone.Until(() => !Phone.Ui(() => box.Visible));
        }

        [Fact]
        public void BuddyAddedFromTheMainScreenIsToldAndTheLastOneCannotBeRemoved()
        {
            Store.Set("BUDLIST", "");
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NOCHECKS);
            Key(Shown<MainScreen>(f => true), 1, 0);
            BuddyListScreen buddies = Shown<BuddyListScreen>(f => true);
            Key(buddies, 1, 1);
            Enter(Shown<TextInputForm>(f => f.InputText == "+44"), "+447900123456");
            Key(Shown<NotificationForm>(f => f.NotificationText.Contains("+447900123456")), 0);
            Phone.Until(() => Store.GetS("BUDLIST") == "+447900123456");
            Phone.Until(() => SmsTo("+447900123456").Any(t => t.Contains("buddy")));

            Key(buddies, 1, 0);
            Key(buddies, 1, 2);
            Key(Shown<NotificationForm>(f => f.NotificationText.Contains("At least one buddy")), 0);
            Assert.Equal("+447900123456", Store.GetS("BUDLIST"));
            Phone.Ui(() => { buddies.Close(); return 0; });
        }

        [Fact]
        public void LockScreenRefusesAWrongPinAndOpensWithTheTempPinSentToTheBuddies()
        {
            Store.Set("UNLOCKPASSWORD", SHA.GetSHA1Hash("123456"));
            Store.Set("BUDLIST", "+447900123456");
            Store.Set("TEMPPIN_EXPIRY", 0L);
            LockScreen lockScreen = Phone.Ui(() => { var l = new LockScreen(); l.Show(); return l; });
            TextBox pin = Phone.Ui(() => lockScreen.Controls.OfType<Panel>().First().Controls.OfType<TextBox>().First());
            Action<string> type = text => Phone.Ui(() => pin.BeginInvoke(new Action(() => pin.Text = text)));

            type("000000");
            Answer(DialogResult.OK);
            Assert.True(Phone.Ui(() => lockScreen.Visible));

            Phone.Ui(() => lockScreen.BeginInvoke(new Action(() => lockScreen.GetType().GetMethod("LockScreen_KeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(lockScreen, new object[] { null, new KeyEventArgs(Keys.F1) }))));
            Answer(DialogResult.Yes);
            Answer(DialogResult.OK);
            string temp = SmsTo("+447900123456").Select(t => System.Text.RegularExpressions.Regex.Match(t, @"\b\d{6}\b").Value).Last(v => v != "");

            type(temp);
            Phone.Until(() => !Phone.Ui(() => lockScreen.Visible));
            Assert.True(lockScreen._TempPINUsed);
        }
    }
}
