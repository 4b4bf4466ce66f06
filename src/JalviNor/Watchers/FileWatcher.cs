using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.WindowsCE.Forms;

using JalviNor.Utils;
using JalviNor.Framework;
using JalviNor.Forms.Functionality;
using JalviNor.Framework.WindowCommands;


namespace JalviNor.Watchers
{
    public class FileWatcher : MessageWindow
    {
        static object sync = new object();
        static FileWatcher _Watcher = null;

        public static void Start()
        {
            if (_Watcher == null)
            {
                if (!Directory.Exists(FileSystem.SelroLorBackup + "Photo"))
                    Directory.CreateDirectory(FileSystem.SelroLorBackup + "Photo");

                if (!Directory.Exists(FileSystem.SelroLorBackup + "Video"))
                    Directory.CreateDirectory(FileSystem.SelroLorBackup + "Video");

                _Watcher = new FileWatcher();
                FileSystem.SHCHANGENOTIFYENTRY shCNE = new FileSystem.SHCHANGENOTIFYENTRY();
                shCNE.dwEventMask = 0x7FFFFFFF; //NOTE - Monitor all events
                shCNE.fRecursive = 1; //NOTE - Recurse the sub folders
                shCNE.pszWatchDir = IntPtr.Zero; //NOTE - Monitor all the folders
                FileSystem.SHChangeNotifyRegister(_Watcher.Hwnd, ref shCNE);
            }
        }

        protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message m)
        {
            if (m.Msg == 33025)
            {
                if (m.LParam == IntPtr.Zero)
                    return;

                if (Store.GetB("SCAN_MEDIA"))
                    return;

                // NOTE: Extract the File changed notify 
                FileSystem.FILECHANGENOTIFY fcn = (FileSystem.FILECHANGENOTIFY)Marshal.PtrToStructure(m.LParam, typeof(FileSystem.FILECHANGENOTIFY));

                string filename = Marshal.PtrToStringUni((IntPtr)fcn.dwItem1) + "";
                string newfilename = Marshal.PtrToStringUni((IntPtr)fcn.dwItem2) + "";

                // NOTE: Free the memory allocated (the names above point into it)
                FileSystem.SHChangeNotifyFree(m.LParam);

                string name = filename, newname = newfilename; // opened by their own names: this file system minds case

                filename = filename.ToLower();
                newfilename = newfilename.ToLower();

                RegexOptions regOp = RegexOptions.IgnoreCase | RegexOptions.Singleline;


                if (filename.StartsWith(FileSystem.SHGetSpecialFolderPath((int)FileSystem.SpecialFolders.CSIDL_PROGRAM_FILES).ToLower()) || filename.StartsWith(FileSystem.SHGetSpecialFolderPath((int)FileSystem.SpecialFolders.CSIDL_WINDOWS).ToLower()))
                    return;

                const string imagePattern = "\\.jpg$|\\.jpeg$|\\.bmp$|\\.gif$|\\.png$|\\.tif$|\\.tiff$|\\.ico$";
                const string mediaPattern = "\\.3gp$|\\.asf$|\\.asx$|\\.qt$|\\.rm$|\\.swf$|\\.wmv$|\\.raw$|\\.svg$|\\.avi$|\\.mpg$|\\.mpeg$|\\.dat$|\\.mov$|\\.mp4$";

                string path = string.Empty;

                try
                {
                    if (fcn.wEventId == 0x0000002)
                    {
                        // NOTE: IGNORE the Content folder of service book
                        if (filename.IndexOf("uacontents") > 0)
                            return;

                        string fileId = SHA.GetSHA1Hash(filename);

                        if (Regex.Match(filename, imagePattern, regOp).Success)
                        {
                            path = FileSystem.SelroLorBackup + "Photo\\";
                            
                            if (!File.Exists(Path.Combine(path, fileId + "_0")))
                            {
                                FileInfo file = new FileInfo(name);
                                Utility.IncrementCount(DataTypes.Photos);
                                Utility.IncrementSize(DataTypes.Photos, file.Length);
                                WriteMetaData(name, path, fileId);
                            }
                        }
                        else if (Regex.Match(filename, mediaPattern, regOp).Success)
                        {
                            path = FileSystem.SelroLorBackup + "Video\\";
                            if (!File.Exists(Path.Combine(path, fileId + "_0")))
                            {
                                FileInfo file = new FileInfo(name);
                                Utility.IncrementCount(DataTypes.Videos);
                                Utility.IncrementSize(DataTypes.Videos, file.Length);
                                WriteMetaData(name, path, fileId);
                            }
                        }
                    }
                    else if (fcn.wEventId == 0x00000001)
                    {
                        string oldFileId = SHA.GetSHA1Hash(filename);

                        if (Regex.Match(filename, imagePattern, regOp).Success)
                            path = FileSystem.SelroLorBackup + "Photo\\";
                        else if (Regex.Match(filename, mediaPattern, regOp).Success)
                            path = FileSystem.SelroLorBackup + "Video\\";

                        string fileId = SHA.GetSHA1Hash(newfilename);

                        FileInfo newFile = new FileInfo(newname);

                        if (path.Length > 0)
                        {
                            string strfoundfile = Utility.FindFileRecursive(path, oldFileId + "_0");
                            if (strfoundfile != "")
                            {
                                FileInfo oldFile = new FileInfo(strfoundfile);

                                if (oldFile.Exists)
                                {
                                    if (Regex.Match(filename, imagePattern, regOp).Success)
                                    {
                                        Utility.DecrementCount(DataTypes.Photos);
                                        Utility.DecrementSize(DataTypes.Photos, newFile.Length);
                                    }
                                    else if (Regex.Match(filename, mediaPattern, regOp).Success)
                                    {
                                        Utility.DecrementCount(DataTypes.Videos);
                                        Utility.DecrementSize(DataTypes.Videos, newFile.Length);
                                    }
                                    oldFile.Delete();
                                }
                            }
                        }

                        // NOTE: IGNORE the Content folder of service book
                        if (newfilename.IndexOf("uacontents") > 0)
                            return;

                        if (Regex.Match(newfilename, imagePattern, regOp).Success)
                        {
                            path = FileSystem.SelroLorBackup + "Photo\\";
                            if (!File.Exists(Path.Combine(path, fileId + "_0")))
                            {
                                Utility.IncrementCount(DataTypes.Photos);
                                Utility.IncrementSize(DataTypes.Photos, newFile.Length);
                                WriteMetaData(newname, path, fileId);
                            }
                        }
                        else if (Regex.Match(newfilename, mediaPattern, regOp).Success)
                        {
                            path = FileSystem.SelroLorBackup + "Video\\";
                            if (!File.Exists(Path.Combine(path, fileId + "_0")))
                            {
                                Utility.IncrementCount(DataTypes.Videos);
                                Utility.IncrementSize(DataTypes.Videos, newFile.Length);
                                WriteMetaData(newname, path, fileId);
                            }
                        }
                    }
                    else if (fcn.wEventId == 0x00000004)
                    {
                        string oldFileId = SHA.GetSHA1Hash(filename);

                        if (Regex.Match(filename, imagePattern, regOp).Success)
                            path = FileSystem.SelroLorBackup + "Photo\\";
                        else if (Regex.Match(filename, mediaPattern, regOp).Success)
                            path = FileSystem.SelroLorBackup + "Video\\";

                        if (path.Length > 0)
                        {
                            string strfoundfile = Utility.FindFileRecursive(path, oldFileId + "_0");
                            if (strfoundfile != "")
                            {
                                string tagSize = "<Size>(?<Value>[0-9]+)</Size>";

                                StreamReader file = File.OpenText(strfoundfile);
                                string strdata = file.ReadToEnd();
                                file.Close();
                                long fileSize = long.Parse(Regex.Match(strdata, tagSize).Groups["Value"].Value);

                                File.Delete(strfoundfile);

                                if (path.EndsWith("Photo\\"))
                                {
                                    Utility.DecrementCount(DataTypes.Photos);
                                    Utility.DecrementSize(DataTypes.Photos, fileSize);
                                }
                                else
                                {
                                    Utility.DecrementCount(DataTypes.Videos);
                                    Utility.DecrementSize(DataTypes.Videos, fileSize);
                                }
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    Logger.LogException(exp);
                }
            }
            m.Result = IntPtr.Zero;

            base.WndProc(ref m);
        }

        public static void WriteMetaData(string strFileName, string strMetaPath, string fileid)
        {
            const string imagePattern = "\\.jpg$|\\.jpeg$|\\.bmp$|\\.gif$|\\.png$|\\.tif$|\\.tiff$|\\.ico$";
            RegexOptions regOp = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            StringBuilder strbXML = new StringBuilder();
            strbXML.Append("<File>\n");
            strbXML.Append("<Id>" + fileid + "</Id>\n");
            strbXML.Append("<Name>" + Path.GetFileName(strFileName) + "</Name>\n");
            strbXML.Append("<Path>" + Path.GetDirectoryName(strFileName) + "</Path>\n");
            FileInfo fileInfo = new FileInfo(strFileName);
            strbXML.Append("<Time>" + fileInfo.CreationTime.ToString("MM/dd/yyyy HH:mm:ss") + "</Time>\n");
            strbXML.Append("<Size>" + fileInfo.Length + "</Size>\n");
            strbXML.Append("<CRC>0</CRC>\n"); // 0 is undefined
            strbXML.Append("<Action>undefined</Action>\n");
            strbXML.Append("</File>\n");

            string strSubFolder = Utility.GetSubFolderNameForWatcher(strMetaPath);
            if (!Directory.Exists(strSubFolder))
            {
                Directory.CreateDirectory(strSubFolder);
            }

            string metaFileName = Path.Combine(strSubFolder, fileid + "_0");
            StreamWriter sw = new StreamWriter(metaFileName, false);
            sw.Write(strbXML.ToString());
            sw.Close();

            if (Regex.Match(strFileName, imagePattern, regOp).Success)
            {
                DataTypes autobackupFlag = (DataTypes)Store.GetI("AUTOBACKUP_MEDIA_FLAGS");
                if ((autobackupFlag & JalviNor.Framework.DataTypes.Prompt) == JalviNor.Framework.DataTypes.Prompt)
                {
                    if (!Store.GetB("SCAN_MEDIA"))
                    {
                        CommandProcessor.Execute(WindowCommand.WM_PHOTOPROMPT, 0, (int)Marshal2.StringToHLocal(strFileName));
                    }
                }
            }
        }

        public static void Stop()
        {
            if (_Watcher != null)
            {
                FileSystem.SHChangeNotifyDeregister(_Watcher.Hwnd);
                _Watcher.Dispose();
                _Watcher = null;
            }
        }
    }
}
