using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;
using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using JalviNor.Framework.WindowCommands;
using JalviNor.Utils.Cryptography;
using static JalviNor.Tests.NoticeTests;

namespace JalviNor.Tests
{
    /// <summary>The commands on the phone's data: wipe, backup and restore, index, update download (issue 5).</summary>
    [Collection("Phone")]
    public class DataTests
    {
        static string Put(string path, int bytes = 10)
        {
            path = Path.Combine(Phone.Device, path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[bytes]);
            return path;
        }

        static NotificationForm Notice(string text)
        {
            return Shown<NotificationForm>(f => f.NotificationText.Contains(text));
        }

        [Fact]
        public void WipeSmsDeletesExactlyTheFlaggedData()
        {
            string[] wiped = { Put("contacts/1.txt"), Put("sms/7.txt"), Put("calllog/3.txt"), Put("My Documents/My Pictures/a.jpg") };
            string[] kept = { Put("appointments/2.txt"), Put("tasks/4.txt"), Put("email/Work/9.txt"), Put("My Documents/v.mp4"), Put("Storage Card/x.doc") };
            string key = Store.GetS("ENCKEY") != "" ? Store.GetS("ENCKEY") : Store.GetS("BASEENCKEY");
            CommandTests.Sms(Store.GetS("WS_MSG_PREFIX") + AESEncryption.CBCEncryptAndBase64Encode("002wipe -c 1 -s 1 -cl 1 -p 1", key));

            Phone.Until(() => CommandTests.SentToServer().Contains("ack -cm wipe -co success"));
            Assert.DoesNotContain(wiped, File.Exists);
            Assert.All(kept, f => Assert.True(File.Exists(f), f));
            // the watchers have caught up with the wipe (the tests after count on it)
            Phone.Until(() => Directory.GetFiles(Path.Combine(Phone.Device, "sms")).Length == Files(JalviNor.Utils.FileSystem.SelroLorBackup + "SMS"));
        }

        static int Files(string folder)
        {
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Length : 0;
        }

        [Fact]
        public void LocalWipeShowsProgressAndItsNotice()
        {
            for (int i = 1; i <= 200; i++)
                Put("appointments/" + i + ".txt");
            string card = Put("Storage Card/big.bin", 20000000);
            bool progressShown = false;
            new Wipe { Calendar = true, MemoryCard = true }.Start();

            NotificationForm nf = null;
            Phone.Until(() =>
            {
                progressShown |= Application.OpenForms.OfType<ProgressScreen>().Any();
                nf = Application.OpenForms.OfType<NotificationForm>().LastOrDefault(f => f.NotificationText.Contains("Wipe"));
                return nf != null;
            });
            Assert.True(progressShown);
            Assert.Empty(Directory.GetFiles(Path.Combine(Phone.Device, "appointments")));
            Assert.False(File.Exists(card));
            Phone.Ui(() => { nf.Close(); return 0; });
        }

        /// <summary>
        /// A phone with no index (SCAN_DATA as shipped) offers one when automatic backup is turned on in Backup settings;
        /// the index copies and counts what the phone holds, which the watchers did not see (SCAN_MEDIA on too).
        /// </summary>
        [Fact]
        public void IndexCopiesAndCountsWhatThePhoneHolds()
        {
            Store.Set("SCAN_DATA", Phone.ShippedScanData);
            Store.Set("SCAN_MEDIA", true);
            string[] items = { Put("contacts/31.txt"), Put("appointments/32.txt"), Put("calllog/33.txt", 30), Put("My Documents/Clip.mp4", 4321), Put("sms/34.txt") };
            File.WriteAllText(items[4], "Folder: Inbox\nFrom: +15550134\n\nHi"); // the SMS watcher sees it and ends
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NOCHECKS);
            ScreenTests.Open(Shown<JalviNor.Forms.SelroLor_Main.MainScreen>(f => true), 2);
            Key(Shown<DataTypesScreen>(f => true), 1, 3);
            BackupSettingsScreen settings = Shown<BackupSettingsScreen>(f => true);
            ScreenTests.Open(settings, 0);  // Automatic backup: Off to Wi-Fi only
            Yes(Notice("not been indexed yet"));

            Yes(Notice("indexed"));
            ScreenTests.Open(settings, 0);  // and on to Off again
            ScreenTests.Open(settings, 0);
            Assert.False(Store.GetB("SCAN_DATA") || Store.GetB("SCAN_MEDIA"));
            Assert.Equal(Files(Path.Combine(Phone.Device, "contacts")), Store.GetI("CONTACTCOUNT"));
            Assert.Equal(Files(Path.Combine(Phone.Device, "appointments")), Store.GetI("CALENDARCOUNT"));
            Assert.Equal(Files(Path.Combine(Phone.Device, "calllog")), Store.GetI("CALLLOGSCOUNT"));
            Assert.True(Store.GetL("CALLLOGSSIZE") >= 30 && Store.GetL("VIDEOSSIZE") >= 4321);
            Assert.Contains(Texts(Copies + "Backup/Video"), t => t.Contains("<Name>Clip.mp4</Name>"));
            int sms = Store.GetI("SMSCOUNT");
            foreach (string item in items)
                File.Delete(item);
            Phone.Until(() => Store.GetI("CONTACTCOUNT") == Files(Path.Combine(Phone.Device, "contacts")) && Store.GetI("SMSCOUNT") == sms - 1);
        }

        static WaitScreen Wait()
        {
            return Phone.Ui(() => { var w = new WaitScreen(WaitScreen.WaitMode.None); w.Show(); return w; });
        }

        const string Copies = "Program Files/SelroLor/";

        /// <summary>The texts of the files under a folder of the device</summary>
        static string[] Texts(string folder)
        {
            folder = Path.Combine(Phone.Device, folder);
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(File.ReadAllText).ToArray() : new string[0];
        }

        /// <summary>Backed-up contacts, appointments and SMS that were deleted come back, once however often one restores.</summary>
        [Fact]
        public void BackupThenRestoreBringsDeletedDataBackOnce()
        {
            Server.Start();
            string[] keys = { "CONTACTCOUNT", "CALENDARCOUNT", "SMSCOUNT" };
            int[] counts = keys.Select(Store.GetI).ToArray();
            Func<int, bool> copied = more => keys.Select(Store.GetI).SequenceEqual(counts.Select((c, i) => c + (i == 0 ? 2 : 1) * more));
            string[] items = { "contacts/21.txt", "appointments/22.txt", "sms/23.txt", "contacts/24.txt" };
            string[] texts = { "FirstName: Grace\nLastName: Hopper\nMobileTelephoneNumber: +15550142\n\nAdmiral",
                "Subject: Launch\nLocation: Pad 39A\nStart: 2024-07-16 13:32:00\nEnd: 2024-07-16 15:00:00\n\nApollo 11",
                "Folder: Inbox\nFrom: +15550143\nTime: 2024-03-01 10:00:00\n\nSee you at noon", "FirstName: Ada\nBirthday: 1815-12-10\n\n" };
            for (int i = 0; i < 4; i++)
                File.WriteAllText(Path.Combine(Phone.Device, items[i]), texts[i]);
            Phone.Until(() => copied(1));

            new Backup { Contacts = true, Calendar = true, SMS = true, waitScreen = Wait() }.Start();
            Yes(Notice("Backup completed successfully"));
            foreach (string item in items)
                File.Delete(Path.Combine(Phone.Device, item));
            Phone.Until(() => copied(0));

            for (int restore = 0; restore < 2; restore++)
            {
                new Restore { Contacts = true, Calendar = true, SMS = true, waitScreen = Wait() }.Start();
                Yes(Notice("Restore completed successfully"));
                Phone.Until(() => copied(1));
            }
            Assert.Single(Texts("contacts"), t => t.Contains("FirstName: Grace") && t.Contains("MobileTelephoneNumber: +15550142") && t.EndsWith("\n\nAdmiral"));
            Assert.Single(Texts("appointments"), t => t.Contains("Start: 2024-07-16 13:32:00") && t.EndsWith("\n\nApollo 11"));
            Assert.Single(Texts("sms"), t => t.Contains("From: +15550143") && t.Contains("Time: 2024-03-01 10:00:00") && t.EndsWith("\n\nSee you at noon"));
            Assert.Single(Texts("contacts"), t => t.Contains("FirstName: Ada") && t.Contains("Birthday: 1815-12-10"));
            foreach (string kind in new[] { "contacts", "appointments", "sms" })
                foreach (string f in Directory.GetFiles(Path.Combine(Phone.Device, kind)).Where(f => Regex.IsMatch(File.ReadAllText(f), "Grace|Apollo|noon|Ada")))
                    File.Delete(f);
            Phone.Until(() => copied(0));
        }

        /// <summary>The photo prompt backs the photo up; the server took it, so it moves from the new photos to the uploaded ones.</summary>
        [Fact]
        public void PhotoPromptBacksUpThePhoto()
        {
            Server.Start();
            string photo = Put("My Documents/My Pictures/Snap.jpg", 77);
            CommandProcessor.Execute(WindowCommand.WM_PHOTOPROMPT, 0, (int)JalviNor.Utils.Marshal2.StringToHLocal(photo));
            Yes(Notice("Snap.jpg"));
            Yes(Notice("Backup completed successfully"));
            Assert.Equal(77, Directory.GetFiles(Server.Folder, "Snap.jpg", SearchOption.AllDirectories).Select(f => new FileInfo(f).Length).Single());
            Assert.DoesNotContain(Texts(Copies + "Backup/Photo"), t => t.Contains("<Name>Snap.jpg</Name>"));
            Assert.Contains(Texts(Copies + "Uploaded/Photo"), t => t.Contains("<Name>Snap.jpg</Name>"));
        }

        static void Yes(Form form)
        {
            Key(form, 0);
        }

        /// <summary>
        /// The server offers the file as update 4.3.0; a start of the program (WM_STARTUP, as a second start sends)
        /// asks for it, and its prompt shows the version and size.
        /// </summary>
        static NotificationForm OfferUpdate(byte[] cab, string size)
        {
            Server.Start();
            Directory.CreateDirectory(Path.Combine(Server.Folder, "updates"));
            File.WriteAllBytes(Path.Combine(Server.Folder, "updates", "SelroLor-4.3.0.cab"), cab);
            CommandProcessor.Execute(WindowCommand.WM_STARTUP);
            return Notice("version 4.3.0 (" + size + ")");
        }

        [Fact]
        public void UpdateDownloadLandsTheFileAndAsksToInstall()
        {
            byte[] cab = Enumerable.Range(0, 30000).Select(i => (byte)i).ToArray();
            Yes(OfferUpdate(cab, "30KB"));

            NotificationForm install = Notice("has been downloaded");
            Assert.Equal(cab, File.ReadAllBytes(Path.Combine(Phone.Device, "My Documents", "SelroLor.cab")));
            Service service = Phone.Ui(() => new Service());
            Yes(install);
            Phone.Until(() => service.Request == 0x8000 + (int)JalviNor.Framework.LocalRequests.LocalRequestCode.InstallUpdate);
            Phone.Ui(() => { service.Dispose(); return 0; });
        }

        /// <summary>The phone's service window, which takes the program's local requests (WM_APP + code).</summary>
        class Service : Microsoft.WindowsCE.Forms.MessageWindow
        {
            public int Request;
            public Service() { JalviNor.Utils.Win32.SetWindowText(Hwnd, "WSService"); }
            protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message m) { Request = m.Msg; }
        }

        [Fact]
        public void FailedUpdateDownloadShowsTheFailureNotice()
        {
            NotificationForm prompt = OfferUpdate(new byte[10], "1KB");
            File.Delete(Path.Combine(Server.Folder, "updates", "SelroLor-4.3.0.cab"));  // withdrawn before the download
            Yes(prompt);
            Yes(Notice("could not be downloaded"));
            Assert.False(File.Exists(Path.Combine(Phone.Device, "My Documents", "SelroLor.cab")));
        }
    }
}
