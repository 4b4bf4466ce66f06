using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
using JalviNor.Forms.SelroLor_Main;
using JalviNor.Framework;
using JalviNor.Framework.WindowCommands;
using JalviNor.Utils;
using WC = JalviNor.Framework.WindowCommands.WindowCommand;

namespace JalviNor.Tests
{
    /// <summary>Window commands that show notices, prompts and screens (jobs 2, 3, 5-8, 14).</summary>
    [Collection("Phone")]
    public class NoticeTests
    {
        /// <summary>Waits for a shown form of the type that matches.</summary>
        internal static T Shown<T>(Func<T, bool> match) where T : Form
        {
            T form = null;
            Phone.Until(() => (form = Phone.Ui(() => Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible && match(f)))) != null);
            return form;
        }

        /// <summary>Whether the display shows a colour that matches somewhere in the area.</summary>
        internal static bool ScreenShows(Rectangle area, Func<Color, bool> match)
        {
            using (var shot = new Bitmap(area.Width, area.Height))
            {
                using (Graphics g = Graphics.FromImage(shot))
                    g.CopyFromScreen(area.Location, Point.Empty, area.Size);
                for (int x = 0; x < area.Width; x++)
                    for (int y = 0; y < area.Height; y++)
                        if (match(shot.GetPixel(x, y)))
                            return true;
            }
            return false;
        }

        internal static NotificationForm Notice(WC command, string text)
        {
            CommandProcessor.Execute(command);
            return Shown<NotificationForm>(f => f.NotificationText.Contains(text));
        }

        /// <summary>Clicks the soft key (the submenu's item when sub is given).</summary>
        internal static void Key(Form form, int index, int sub = -1)
        {
            Phone.Ui(() =>
            {
                MenuItem item = form.Menu.MenuItems[index];
                (sub < 0 ? item : item.MenuItems[sub]).PerformClick();
                return 0;
            });
        }

        internal static void Enter(TextInputForm prompt, string text)
        {
            Phone.Ui(() => { prompt.InputText = text; prompt.OK(); return 0; });
        }

        [Fact]
        public void PlainNoticesShowTheirText()
        {
            Key(Notice(WC.WM_UPDATE_UP_TO_DATE, "latest version"), 0);
            Key(Notice(WC.WM_UPDATE_COULD_NOT_CONNECT, "Could not connect"), 0);
            Key(Notice(WC.WM_USER_SERVER_PIN_UPDATE, "changed from the web site"), 0);
            Key(Notice(WC.WM_INDEXCOMPLETE, "indexed"), 0);
            Key(Notice(WC.WM_MARK_SAFE_SIM, "marked as safe"), 0);
            Assert.True(Utility.IsSafeSIM());
        }

        [Fact]
        public void StateNoticesRelaunchAndRenewalBubbleOutlivesTheScreens()
        {
            Store.Set("AGREEDEULA", true);
            Notice(WC.WM_DISCONNECTED, "disconnected");
            Assert.False(Store.GetB("AGREEDEULA"));
            Notice(WC.WM_GRACE_TIMEOUT, "grace period");
            Assert.Equal(1, Phone.Ui(() => Application.OpenForms.OfType<NotificationForm>().Count()));

            CommandProcessor.Execute(WC.WM_RENEWED, 10, 1);
            Shown<Notification>(f => f.Controls[1].Text.Contains("trial has been extended by 10 days"));
            Assert.Equal(DeviceState.Activated, Utility.GetState());

            Phone.Until(() => Phone.Ui(() => !Application.OpenForms.OfType<NotificationForm>().Any()));
            Shown<MainScreen>(f => true);
            Key(Shown<Notification>(f => true), 0);
        }

        [Fact]
        public void ProgressFromAThreadShowsUpdatesAndOutlivesALaunch()
        {
            CommandProcessor.Execute(WC.WM_PROGRESSSHOW);
            ProgressScreen screen = Shown<ProgressScreen>(f => true);
            Progress.Update(new ProgressInfo { Operation = Operation.Backup, CurrentCount = 3, CurrentTotal = 10, FileName = "a.vcf" });
            Phone.Until(() => Phone.Ui(() => screen.Controls["_LabelCurrent"].Text) == "3 / 10");
            Assert.Equal("a.vcf", Phone.Ui(() => screen.Controls["_LabelFile"].Text));
            NotificationForm above = Notice(WC.WM_UPDATE_UP_TO_DATE, "latest version");
            CommandProcessor.Execute(WC.WM_LAUNCH_NO_PIN);   // closes only what is above the progress
            Phone.Until(() => Phone.Ui(() => above.IsDisposed));
            Assert.True(Phone.Ui(() => screen.Visible));
            Progress.Close();
            Phone.Until(() => Phone.Ui(() => screen.IsDisposed));
        }

        [Fact]
        public void InvalidEmailAsksAgainAndKeepsTheConfirmedOne()
        {
            Key(Notice(WC.WM_USER_INVALID_EMAIL, "e-mail address is not valid"), 0);
            TextInputForm prompt = Shown<TextInputForm>(f => true);
            Enter(prompt, "nobody");
            Assert.Contains("valid e-mail", Phone.Ui(() => prompt.ErrorText));
            Enter(prompt, "Me@Example.museum");
            Key(Shown<NotificationForm>(f => f.NotificationText.Contains("Me@Example.museum")), 0);
            Assert.Equal("me@example.museum", Store.GetS("USEREMAIL"));
            Assert.Contains("me@example.museum", UIConfig.GetPastEmails());
            Assert.True(Phone.Ui(() => prompt.IsDisposed));
        }

        [Fact]
        public void InvalidPinAsksForANewSixDigitPin()
        {
            Key(Notice(WC.WM_USER_INVALID_PIN, "The PIN is not valid."), 0);
            TextInputForm prompt = Shown<TextInputForm>(f => true);
            Enter(prompt, "12a");
            Assert.Contains("6 digits", Phone.Ui(() => prompt.ErrorText));
            Phone.Ui(() => { prompt.Back(); return 0; });
            Key(Shown<NotificationForm>(f => f.NotificationText.Contains("No PIN")), 0);
            Enter(Shown<TextInputForm>(f => f != prompt), "654321");
            Key(Shown<NotificationForm>(f => f.NotificationText.Contains("PIN has been changed")), 0);
            Assert.Equal(SHA.GetSHA1Hash("654321"), Store.GetS("UNLOCKPASSWORD"));
        }

        [Fact]
        public void TempPinUsedChangesThePinThenRelaunches()
        {
            Key(Notice(WC.WM_TEMP_PIN_USED, "temporary PIN"), 0);
            Enter(Shown<TextInputForm>(f => true), "112233");
            Phone.Until(() => Store.GetS("UNLOCKPASSWORD") == SHA.GetSHA1Hash("112233"));
            Shown<MainScreen>(f => true);
        }

        [Fact]
        public void SettingsChangeThePin()
        {
            CommandProcessor.Execute(WC.WM_LAUNCH_NO_PIN);
            Key(Shown<MainScreen>(f => true), 1, 1);
            MainSettingsScreen settings = Shown<MainSettingsScreen>(f => true);
            Key(settings, 1);
            Key(Shown<SecuritySettingsScreen>(f => true), 1);
            Enter(Shown<TextInputForm>(f => true), "998877");
            Key(Shown<NotificationForm>(f => f.NotificationText.Contains("PIN has been changed")), 0);
            Assert.Equal(SHA.GetSHA1Hash("998877"), Store.GetS("UNLOCKPASSWORD"));
        }
    }
}
