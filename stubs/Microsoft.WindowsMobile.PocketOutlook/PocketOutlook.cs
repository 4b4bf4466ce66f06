// Stand-in for Microsoft.WindowsMobile.PocketOutlook (Windows Mobile): the Pocket Outlook session with its
// contacts, appointments, tasks and e-mail accounts, over the device folder's data files
// (JALVINOR_DEVICE, else /tmp/jalvinor-device): contacts/<id>.txt, appointments/<id>.txt, tasks/<id>.txt,
// and one folder per e-mail account under email/. Only the members the program calls; a new appointment
// (a restore) is added as the next id's file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class OutlookSession : IDisposable
    {
        internal static string Device
        {
            get { return Environment.GetEnvironmentVariable("JALVINOR_DEVICE") ?? "/tmp/jalvinor-device"; }
        }

        public ContactFolder Contacts { get { return new ContactFolder(); } }
        public AppointmentFolder Appointments { get { return new AppointmentFolder(); } }
        public TaskFolder Tasks { get { return new TaskFolder(); } }
        public EmailAccountCollection EmailAccounts { get { return new EmailAccountCollection(); } }

        public void Dispose()
        {
        }
    }

    /// <summary>An item of Pocket Outlook: one data file of its kind</summary>
    public abstract class PimItem
    {
        internal string File;

        public void Delete()
        {
            System.IO.File.Delete(File);
        }

        /// <summary>The data file's text of a new item</summary>
        internal virtual string Text()
        {
            return "";
        }
    }

    /// <summary>An appointment: its file's Subject, Location, Start, End lines and its body (set only, for a new one)</summary>
    public class Appointment : PimItem
    {
        public string Subject, Location, Body;
        public DateTime Start, End;

        internal override string Text()
        {
            return "Subject: " + Subject + "\nLocation: " + Location + "\nStart: " + Start.ToString("yyyy-MM-dd HH:mm:ss")
                + "\nEnd: " + End.ToString("yyyy-MM-dd HH:mm:ss") + "\n\n" + Body;
        }
    }

    public class Task : PimItem { }

    /// <summary>The items of one kind, in the order of their ids</summary>
    public class PimItemCollection<T> where T : PimItem, new()
    {
        private readonly string[] _Files;
        private readonly string _Folder;

        internal PimItemCollection(string kind)
        {
            string folder = _Folder = Path.Combine(OutlookSession.Device, kind);
            _Files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.txt") : new string[0];
            _Files = _Files.OrderBy(f => int.TryParse(Path.GetFileNameWithoutExtension(f), out int id) ? id : int.MaxValue).ToArray();
        }

        public int Count { get { return _Files.Length; } }

        public T this[int index] { get { return new T { File = _Files[index] }; } }

        /// <summary>Saves a new item: its data file under the next id</summary>
        public void Add(T item)
        {
            int id = _Files.Select(f => int.TryParse(Path.GetFileNameWithoutExtension(f), out int n) ? n : 0).DefaultIfEmpty().Max() + 1;
            Directory.CreateDirectory(_Folder);
            item.File = Path.Combine(_Folder, id + ".txt");
            System.IO.File.WriteAllText(item.File, item.Text());
        }
    }

    public class ContactFolder { public PimItemCollection<Contact> Items { get { return new PimItemCollection<Contact>("contacts"); } } }
    public class AppointmentFolder { public PimItemCollection<Appointment> Items { get { return new PimItemCollection<Appointment>("appointments"); } } }
    public class TaskFolder { public PimItemCollection<Task> Items { get { return new PimItemCollection<Task>("tasks"); } } }

    /// <summary>An e-mail account: a folder under email/ holding its messages</summary>
    public class EmailAccount : IDisposable
    {
        public string Name { get; internal set; }

        public void Dispose()
        {
        }
    }

    public class EmailAccountCollection : IEnumerable
    {
        private readonly List<EmailAccount> _Accounts = new List<EmailAccount>();

        internal EmailAccountCollection()
        {
            string folder = Path.Combine(OutlookSession.Device, "email");
            if (Directory.Exists(folder))
                foreach (string account in Directory.GetDirectories(folder))
                    _Accounts.Add(new EmailAccount { Name = Path.GetFileName(account) });
        }

        public int Count { get { return _Accounts.Count; } }

        public IEnumerator GetEnumerator()
        {
            return _Accounts.GetEnumerator();
        }
    }
}
