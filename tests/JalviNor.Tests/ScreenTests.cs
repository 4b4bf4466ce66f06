using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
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
    /// <summary>The buddy list, lock, data and photo screens (job 14).</summary>
    [Collection("Phone")]
    public class ScreenTests
    {
        /// <summary>The texts of the SMS sent to a number.</summary>
        internal static string[] SmsTo(string number)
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
            Open(Shown<MainScreen>(f => true), 1);
            BuddyListScreen buddies = Shown<BuddyListScreen>(f => true);
            Key(buddies, 1, 1);
            Enter(Shown<TextInputForm>(f => f.InputText == "+44"), "+447900123456");
            Key(Shown<NotificationForm>(f => f.NotificationText.Contains("+447900123456")), 0);
            Phone.Until(() => Store.GetS("BUDLIST") == "+447900123456");
            Phone.Until(() => SmsTo("+447900123456").Any(t => t.Contains("buddy")));

            Assert.True(Phone.Ui(() => buddies.Menu.MenuItems[1].MenuItems[0].Enabled));
            Key(buddies, 1, 0);
            Key(buddies, 1, 2);
            Key(Shown<NotificationForm>(f => f.NotificationText.Contains("At least one buddy")), 0);
            Assert.Equal("+447900123456", Store.GetS("BUDLIST"));
            Phone.Ui(() => { buddies.Close(); return 0; });
        }

        [Fact]
        public void LockScreenStaysOverALaunchRefusesAWrongPinAndOpensWithTheTempPinSentToTheBuddies()
        {
            Store.Set("UNLOCKPASSWORD", SHA.GetSHA1Hash("123456"));
            Store.Set("BUDLIST", "+447900123456");
            Store.Set("TEMPPIN_EXPIRY", 0L);
            Phone.Ui(() => { PhoneLock.Lock(); return 0; });
            LockScreen lockScreen = Shown<LockScreen>(f => true);
            MainScreen main = Shown<MainScreen>(f => true);
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NO_PIN);
            Shown<MainScreen>(f => f != main);
            // and the notice a start shows after its launch (the update check's)
            NotificationForm notice = Notice(WindowCommand.WM_UPDATE_UP_TO_DATE, "latest version");
            // the lock screen's "Device Locked" (maroon) is seen at the top of the phone's screen, before its timer brings it back
            System.Threading.Thread.Sleep(500);
            Assert.True(ScreenShows(new Rectangle(80, 30, 120, 14), c => c.R > 100 && c.G < 80 && c.B < 80));
            TextBox pin = Phone.Ui(() => lockScreen.Controls.OfType<Panel>().First().Controls.OfType<TextBox>().First());
            Action<string> type = text => Phone.Ui(() => pin.BeginInvoke(new Action(() => pin.Text = text)));

            type("000000");
            Answer(DialogResult.OK);
            Assert.True(Phone.Ui(() => lockScreen.Visible));

            // a tap on "Forgot PIN"
            Label forgot = Phone.Ui(() => lockScreen.Controls.OfType<Label>().First(l => l.Text == "Forgot PIN"));
            Phone.Ui(() => forgot.BeginInvoke(new Action(() => typeof(Control).GetMethod("OnMouseUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(forgot, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) }))));
            Answer(DialogResult.Yes);
            Answer(DialogResult.OK);
            string temp = SmsTo("+447900123456").Select(t => System.Text.RegularExpressions.Regex.Match(t, @"\b\d{6}\b").Value).Last(v => v != "");

            type(temp);
            Phone.Until(() => !Phone.Ui(() => lockScreen.Visible));
            Assert.False(Store.GetB("LOCKED"));
            Key(Shown<NotificationForm>(f => f.NotificationText.Contains("temporary PIN")), 1);
            Key(notice, 0);
        }

        /// <summary>Options, Select on the list's item.</summary>
        internal static void Open(Form screen, int index)
        {
            Phone.Ui(() => screen.Controls.OfType<WsListView>().First().SelectedIndex = index);
            Key(screen, 1, 0);
        }

        static string[] Items(Form screen, Func<WsListItem, string> field)
        {
            return Phone.Ui(() => screen.Controls.OfType<WsListView>().First().Items.Cast<WsListItem>().Select(field).ToArray());
        }

        [Fact]
        public void DataScreenFromTheMainScreenOpensBackupSettingsAndFindsNoDataToBackUp()
        {
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NOCHECKS);
            Open(Shown<MainScreen>(f => true), 2);
            DataTypesScreen data = Shown<DataTypesScreen>(f => true);
            Assert.Equal("Contacts", Items(data, i => i.title)[0]);

            Key(data, 1, 3);
            BackupSettingsScreen settings = Shown<BackupSettingsScreen>(f => true);
            Phone.Ui(() => { settings.Close(); return 0; });
            Key(data, 1, 0);
            Key(data, 1, 1);
            Key(Shown<NotificationForm>(f => f.NotificationText.Contains("contain no data")), 0);
            Phone.Ui(() => { data.Close(); return 0; });
        }

        [Fact]
        public void PhotoScreenListsTheNewPhotoAsksForASelectionAndRemovesItFromTheList()
        {
            // a photo the file watcher has taken in (its copy in the backup folder), as it does for a new one
            string photo = Path.Combine(Phone.Device, "My Documents", "My Pictures", "Screen.png");
            using (var picture = new Bitmap(8, 8))
                picture.Save(photo, ImageFormat.Png);
            JalviNor.Watchers.FileWatcher.WriteMetaData(photo, JalviNor.Utils.FileSystem.SelroLorBackup + "Photo", SHA.GetSHA1Hash(photo.ToLower()));
            // as the media upload screen opens it when photos are licensed
            PhotoScreen photos = Phone.Ui(() => { var p = new PhotoScreen(PhotoScreen.Mode.Photos); p.Show(); p.ImageRefresh(); p.TestSelection(); return p; });
            int index = Array.FindIndex(Items(photos, i => i.itemData), d => d.EndsWith("Screen.png"));
            Assert.True(index >= 0);

            Key(photos, 1, 3);
            Key(Shown<NotificationForm>(f => f.NotificationText == "No files selected."), 0);
            Open(photos, index);
            Key(photos, 1, Phone.Ui(() => photos.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().ToList().FindIndex(m => m.Text == "Remove from list")));
            int count = Store.GetI("PHOTOSCOUNT");
            Key(Shown<NotificationForm>(f => f.NotificationText.Contains("Remove the selected")), 0);
            Assert.Equal(count - 1, Store.GetI("PHOTOSCOUNT"));
            Assert.DoesNotContain(Items(photos, i => i.itemData), d => d.EndsWith("Screen.png"));
            Phone.Ui(() => { photos.Close(); return 0; });
        }

        [Fact]
        public void MediaUploadFromTheMainScreenOffersTheUnlicensedPhotosAsPremium()
        {
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NOCHECKS);
            Open(Shown<MainScreen>(f => true), 3);
            MediaUploadScreen media = Shown<MediaUploadScreen>(f => true);
            Assert.Equal("Photos", Items(media, i => i.title)[0]);
            Open(media, 0);
            Key(Shown<NotificationForm>(f => f.NotificationText.Contains("premium feature")), 1);
            Phone.Ui(() => { media.Close(); return 0; });
        }
    }
}
