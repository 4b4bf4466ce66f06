using System;
using System.IO;
using System.Linq;
using Xunit;
using JalviNor.Framework;

namespace JalviNor.Tests
{
    /// <summary>The watchers keep the backup's copies and counts of the phone's photos, contacts and SMS.</summary>
    [Collection("Phone")]
    public class WatcherTests
    {
        static readonly string SelroLor = Path.Combine(Phone.Device, "Program Files", "SelroLor");

        /// <summary>The watcher's copy of a phone item, by its name in the backup folder of that kind; null if none.</summary>
        static string Copy(string kind, string name)
        {
            string folder = Path.Combine(SelroLor, "Backup", kind);
            return Directory.Exists(folder) ? Directory.GetFiles(folder, name, SearchOption.AllDirectories).SingleOrDefault() : null;
        }

        static string Log()
        {
            return File.Exists("/log.txt") ? File.ReadAllText("/log.txt") : "";
        }

        [Fact]
        public void NewPhotoIsCountedAndPromptsForUpload()
        {
            File.WriteAllText(Path.Combine(SelroLor, "le.txt"), "");
            Store.Set("SCAN_MEDIA", false); // no media index running (payment flows ask for one)
            int count = Store.GetI("PHOTOSCOUNT"), mark = Log().Length;
            long size = Store.GetL("PHOTOSSIZE");

            File.WriteAllBytes(Path.Combine(Phone.Device, "My Documents", "My Pictures", "Beach.JPG"), new byte[1234]);

            Phone.Until(() => Store.GetI("PHOTOSCOUNT") == count + 1 && Log().Substring(mark).Contains("get WM_PHOTOPROMPT"));
            Assert.Equal(size + 1234, Store.GetL("PHOTOSSIZE"));
            Assert.Contains(Directory.GetFiles(Path.Combine(SelroLor, "Backup", "Photo"), "*_0", SearchOption.AllDirectories),
                f => File.ReadAllText(f).Contains("<Name>Beach.JPG</Name>"));
        }

        /// <summary>A phone item written, then deleted: its watcher writes and counts its copy, then deletes and uncounts it.</summary>
        static void WrittenThenDeleted(string file, string text, string countKey, string kind, string copy, params string[] copyHas)
        {
            int count = Store.GetI(countKey);
            File.WriteAllText(file, text);
            Phone.Until(() => Store.GetI(countKey) == count + 1);
            foreach (string has in copyHas)
                Assert.Contains(has, File.ReadAllText(Copy(kind, copy)));

            File.Delete(file);
            Phone.Until(() => Store.GetI(countKey) == count);
            Assert.Null(Copy(kind, copy));
        }

        [Fact]
        public void NewAndDeletedContactWriteAndDeleteTheirBackup()
        {
            WrittenThenDeleted(Path.Combine(Phone.Device, "contacts", "7.txt"),
                "FirstName: Ada\nLastName: Lovelace\nMobileTelephoneNumber: +15550107\n",
                "CONTACTCOUNT", "Contact", "7", "N:Lovelace;Ada;", "TEL;CELL:+15550107");
        }

        [Fact]
        public void NewAndDeletedSmsWriteAndDeleteTheirBackup()
        {
            // the copy is named by the entry id "42" in hex
            WrittenThenDeleted(Path.Combine(Phone.Device, "sms", "42.txt"),
                "Folder: Inbox\nFrom: +15550123\nTime: 2024-03-01 10:00:00\n\nSee you at noon\n",
                "SMSCOUNT", "SMS", "34-32", "TEL:+15550123", "See you at noon");
        }
    }
}
