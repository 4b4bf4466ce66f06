using System;
using System.IO;
using System.Linq;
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

        [Fact]
        public void IndexCountsTheCopiesAndTheMediaSizes()
        {
            string copies = JalviNor.Utils.FileSystem.SelroLorBackup;
            Put(copies + "SMS/0/AB-CD", 30);
            File.WriteAllText(Put(copies + "Video/0/f00_0"), "<File>\n<Size>4321</Size>\n</File>\n");
            WaitScreen ws = Phone.Ui(() => { var w = new WaitScreen(WaitScreen.WaitMode.None); w.Show(); return w; });
            Store.Set("SCAN_DATA", true);
            new Index { ws = ws }.Start();

            Yes(Notice("indexed"));
            Assert.False(Store.GetB("SCAN_DATA"));
            long[] sms = Directory.GetFiles(copies + "SMS", "*", SearchOption.AllDirectories).Select(f => new FileInfo(f).Length).ToArray();
            Assert.Equal(sms.Length, Store.GetI("SMSCOUNT"));
            Assert.Equal(sms.Sum(), Store.GetL("SMSSIZE"));
            Assert.Equal(Directory.GetFiles(copies + "Video", "*", SearchOption.AllDirectories).Length, Store.GetI("VIDEOSCOUNT"));
            Assert.True(Store.GetL("VIDEOSSIZE") >= 4321);
        }

        static WaitScreen Wait()
        {
            return Phone.Ui(() => { var w = new WaitScreen(WaitScreen.WaitMode.None); w.Show(); return w; });
        }

        [Fact]
        public void BackupThenRestoreBringsDeletedContactsBack()
        {
            Server.Start();
            int count = Store.GetI("CONTACTCOUNT");
            string contact = Path.Combine(Phone.Device, "contacts", "21.txt");
            File.WriteAllText(contact, "FirstName: Grace\nLastName: Hopper\nMobileTelephoneNumber: +15550142\n\nAdmiral\n");
            string copies = JalviNor.Utils.FileSystem.SelroLorBackup + "Contact";
            Phone.Until(() => Directory.GetFiles(copies, "21", SearchOption.AllDirectories).Length == 1);

            new Backup { Contacts = true, waitScreen = Wait() }.Start();
            Yes(Notice("Backup completed successfully"));
            File.Delete(contact);
            Phone.Until(() => Directory.GetFiles(copies, "21", SearchOption.AllDirectories).Length == 0);

            new Restore { Contacts = true, waitScreen = Wait() }.Start();
            Yes(Notice("Restore completed successfully"));
            Assert.Contains(Directory.GetFiles(Path.Combine(Phone.Device, "contacts")).Select(File.ReadAllText),
                t => t.Contains("FirstName: Grace") && t.Contains("MobileTelephoneNumber: +15550142") && t.EndsWith("\n\nAdmiral"));
            foreach (string f in Directory.GetFiles(Path.Combine(Phone.Device, "contacts")).Where(f => File.ReadAllText(f).Contains("Grace")))
                File.Delete(f);
            Phone.Until(() => Store.GetI("CONTACTCOUNT") == count);
        }

        [Fact]
        public void PhotoPromptBacksUpThePhoto()
        {
            Server.Start();
            string photo = Put("My Documents/My Pictures/Snap.jpg", 77);
            CommandProcessor.Execute(WindowCommand.WM_PHOTOPROMPT, 0, (int)JalviNor.Utils.Marshal2.StringToHLocal(photo));
            Yes(Notice("Snap.jpg"));
            Yes(Notice("Backup completed successfully"));
            Assert.Equal(77, Directory.GetFiles(Server.Folder, "Snap.jpg", SearchOption.AllDirectories).Select(f => new FileInfo(f).Length).Single());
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
            Phone.Ui(() => { install.Menu.MenuItems[1].PerformClick(); return 0; });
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
