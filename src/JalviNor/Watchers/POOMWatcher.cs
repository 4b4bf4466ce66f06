using System.IO;
using System.Text;

using JalviNor.Utils;
using JalviNor.Utils.POOM;
using JalviNor.Framework;
using JalviNor.Forms.Functionality;
using System.Windows.Forms;
using JalviNor.Framework.WindowCommands;

namespace JalviNor.Watchers
{
    public class POOMWatcher
    {
        static object sync = new object();
        static POOMWindow _POOMWin;

        public static void Start()
        {
            lock (sync)
            {
                if (!Directory.Exists(FileSystem.SelroLorBackup))
                {
                    Directory.CreateDirectory(FileSystem.SelroLorBackup);
                }
                if (_POOMWin == null)
                {
                    _POOMWin = new POOMWindow();
                    _POOMWin.PimItemCreatedOrChanged += new PimItemHandler(POOMWin_PimItemCreatedOrChanged);
                    _POOMWin.PimItemDeleted += new PimItemHandler(POOMWin_PimItemDeleted);
                }
            }
        }

        public static void Stop()
        {
            lock (sync)
            {
                if (_POOMWin != null)
                {
                    _POOMWin.Dispose();
                    _POOMWin = null;
                }
            }
        }

        static void POOMWin_PimItemDeleted(int id, int db)
        {
            if (Store.GetB("SCAN_DATA"))
                return;

            string path = string.Empty;
            if (db == (int)DataType.DB_CONTACT)
            {
                path = FileSystem.SelroLorBackup + "Contact\\";

            }

            if (db == (int)DataType.DB_APPOINTMENT)
            {
                path = FileSystem.SelroLorBackup + "Appointment\\";
            }


            if (path.Length > 0)
            {
                string oldFile = Utility.FindFileRecursive(path, id.ToString());
                if (oldFile != "")
                {
                    try
                    {
                        FileInfo oldfileInfo = new FileInfo(oldFile);
                        long length = oldfileInfo.Length;
                        oldfileInfo.Delete();
                        if (db == (int)DataType.DB_APPOINTMENT)
                        {
                            Utility.DecrementCount(DataTypes.Calendar);
                            Utility.DecrementSize(DataTypes.Calendar, length);
                        }
                        else
                        {
                            Utility.DecrementCount(DataTypes.Contacts);
                            Utility.DecrementSize(DataTypes.Contacts, length);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        private static void POOMWin_PimItemCreatedOrChanged(int id, int db)
        {
            if (Store.GetB("SCAN_DATA"))
                return;

            if (db == (int)DataType.DB_CONTACT)
            {
                if (!Directory.Exists(FileSystem.SelroLorBackup + "Contact\\"))
                {
                    Directory.CreateDirectory(FileSystem.SelroLorBackup + "Contact\\");
                }

                string path = Utility.FindFileRecursive(FileSystem.SelroLorBackup + "Contact\\", id.ToString());

                if (path == "")
                {
                    try
                    {
                        string fname = Utility.GetSubFolderNameForWatcher(FileSystem.SelroLorBackup + "Contact\\");
                        path = Path.Combine(fname, id.ToString());
                    }
                    catch
                    {
                        return;
                    }
                }
                else
                {
                    try
                    {
                        FileInfo oldfileInfo = new FileInfo(path);
                        Utility.DecrementSize(DataTypes.Contacts, oldfileInfo.Length);
                        Utility.DecrementCount(DataTypes.Contacts);
                        oldfileInfo.Delete();
                    }
                    catch
                    {
                    }
                }
                Contact cnt = Contact.GetContactById(id);
                string vCard = VCard.GetVCard(cnt);
                cnt.Dispose();

                using (StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8))
                {
                    sw.Write(vCard);
                    sw.Close();
                }
                FileInfo newFileInfo = new FileInfo(path);

                Utility.IncrementSize(DataTypes.Contacts, newFileInfo.Length);
                Utility.IncrementCount(DataTypes.Contacts);
            }

            if (db == (int)DataType.DB_APPOINTMENT)
            {
                if (!Directory.Exists(FileSystem.SelroLorBackup + "Appointment\\"))
                {
                    Directory.CreateDirectory(FileSystem.SelroLorBackup + "Appointment\\");
                }
                string path = Utility.FindFileRecursive(FileSystem.SelroLorBackup + "Appointment\\", id.ToString());

                if (path == "")
                {
                    try
                    {
                        string fname = Utility.GetSubFolderNameForWatcher(FileSystem.SelroLorBackup + "Appointment\\");
                        path = Path.Combine(fname, id.ToString());
                    }
                    catch
                    {
                        return;
                    }
                }
                else
                {
                    try
                    {
                        FileInfo oldfileInfo = new FileInfo(path);
                        Utility.DecrementSize(DataTypes.Calendar, oldfileInfo.Length);
                        Utility.DecrementCount(DataTypes.Calendar);
                        oldfileInfo.Delete();
                    }
                    catch
                    {
                    }
                }
                Calendar appt = Calendar.GetAppointmentById(id);
                string vCal = vCalendar.GetVCal(appt);
                appt.Dispose();

                using (StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8))
                {
                    sw.Write(vCal);
                    sw.Close();
                }
                FileInfo newFileInfo = new FileInfo(path);

                Utility.IncrementSize(DataTypes.Calendar, newFileInfo.Length);
                Utility.IncrementCount(DataTypes.Calendar);
            }
        }
    }
}
