using System;
using System.Text;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;

using JalviNor.Utils;
using JalviNor.Utils.SMS;
using JalviNor.Framework;
using JalviNor.Forms.Functionality;


namespace JalviNor.Watchers
{
    public class SMSWatcher
    {
        static int _ThreadID = 0;
        static object sync = new object();

        public static void Start()
        {
            lock (sync)
            {
                if (!Directory.Exists(FileSystem.SelroLorBackup))
                {
                    Directory.CreateDirectory(FileSystem.SelroLorBackup);
                }
                if (!Directory.Exists(FileSystem.SelroLorBackup + "SMS"))
                {
                    Directory.CreateDirectory(FileSystem.SelroLorBackup + "SMS");
                }

                if (_ThreadID == 0)
                {
                    Thread smsThread = new Thread(new ThreadStart(_Start));
                    smsThread.Start();
                }
            }
        }

        private static void _Start()
        {
            _ThreadID = Win32.GetCurrentThread();
            MessageSystem.SmsChangeNotifyRegister(MessageSystem.SMS, 44);

            Win32.MSG m;
            while (Win32.GetMessage(out m, (IntPtr)0, 0, 0))
            {
                if (m.message == Win32.WM_QUIT)
                {
                    return;
                }
                else if (m.message == 0x8102 || m.message == 0x8103)
                {
                    // NOTE: We need to return, because the IDS does not stop during uninstall
                    if (Store.GetB("SCAN_DATA"))
                        return;

                    byte[] msgid = new byte[m.wParam];
                    Marshal.Copy((IntPtr)m.lParam, msgid, 0, msgid.Length);
                    String strId = BitConverter.ToString(msgid);

                    if (m.message == 0x8103)
                    {
                        string oldFile = Utility.FindFileRecursive(FileSystem.SelroLorBackup + "SMS\\", strId);
                        if (oldFile != "")
                        {
                            try
                            {
                                FileInfo oldfileInfo = new FileInfo(oldFile);
                                Utility.DecrementSize(DataTypes.Sms, oldfileInfo.Length);
                                Utility.DecrementCount(DataTypes.Sms);
                                oldfileInfo.Delete();
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        string path = Utility.FindFileRecursive(FileSystem.SelroLorBackup + "SMS\\", strId);

                        if (path == "")
                        {
                            try
                            {
                                string fname = Utility.GetSubFolderNameForWatcher(FileSystem.SelroLorBackup + "SMS\\");
                                path = Path.Combine(fname, strId);
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            try
                            {
                                FileInfo oldfileInfo = new FileInfo(path);

                                Utility.DecrementSize(DataTypes.Sms, oldfileInfo.Length);
                                Utility.DecrementCount(DataTypes.Sms);

                                oldfileInfo.Delete();
                            }
                            catch
                            {
                            }
                        }

                        SMSMessage msg = SMSMessage.Get(ref msgid);
                        if (msg != null && msg.Folder != FolderType.Invalid)
                        {
                            string sms = VSms.GetSMS(ref msg);
                            if (msg.Folder != FolderType.Invalid)
                            {
                                try
                                {
                                    FileInfo newFileInfo = new FileInfo(path);
                                    if (!newFileInfo.Exists)
                                    {
                                        using (StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8))
                                        {
                                            writer.Write(sms);
                                            writer.Flush();
                                            writer.Close();
                                        }
                                        newFileInfo = new FileInfo(path);
                                        Utility.IncrementSize(DataTypes.Sms, newFileInfo.Length);
                                        Utility.IncrementCount(DataTypes.Sms);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    MessageSystem.SmsChangeNotifyFree((IntPtr)m.lParam);
                }
                else
                {
                    Win32.TranslateMessage(ref m);
                    Win32.DispatchMessage(ref m);
                }
            }
        }

        public static void Stop()
        {
            lock (sync)
            {
                MessageSystem.SmsChangeNotifyDeRegister(MessageSystem.SMS);
                Win32.PostThreadMessage(_ThreadID, Win32.WM_QUIT, 0, 0);
                Win32.TerminateThread(_ThreadID, 0);
                _ThreadID = 0;
            }
        }
    }
}
