using System.IO;

using JalviNor.Framework.Commands;

namespace JalviNor.Framework
{
    public class BackupInfo
    {
        public static int GetContactCount()
        {
            string[] files = Directory.GetFiles(JalviNor.Utils.FileSystem.SelroLorBackup + @"Contact");
            return files.Length;
        }
        public static int GetAppointmentCount()
        {
            string[] files = Directory.GetFiles(JalviNor.Utils.FileSystem.SelroLorBackup + @"Appointments");
            return files.Length;
        }
        public static int GetSMSCount()
        {
            string[] files = Directory.GetFiles(JalviNor.Utils.FileSystem.SelroLorBackup + @"SMS");
            return files.Length;
        }
        public static int GetPhotoCount()
        {
            string[] files = Directory.GetFiles(JalviNor.Utils.FileSystem.SelroLorBackup + @"Photo");
            return files.Length;
        }
        public static int GetVideoCount()
        {
            string[] files = Directory.GetFiles(JalviNor.Utils.FileSystem.SelroLorBackup + @"Video");
            return files.Length;
        }
        public static int GetCallLogCount()
        {
            string[] files = Directory.GetFiles(JalviNor.Utils.FileSystem.SelroLorBackup + @"CallLogs");
            return files.Length;
        }
    }
}
