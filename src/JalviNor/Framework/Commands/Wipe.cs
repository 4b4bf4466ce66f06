using System;
using Microsoft.WindowsMobile.PocketOutlook;
using JalviNor.Utils;
using JalviNor.Forms.Functionality;
using System.IO;
using JalviNor.Framework.WindowCommands;
using JalviNor.Forms.Common;
using System.Text.RegularExpressions;
using System.Threading;
using JalviNor.Framework.Commands;
using JalviNor.Utils.SMS;
using System.Collections;
using System.Windows.Forms;

namespace JalviNor.Framework.Commands {
    /// <summary>
    /// Provides wipe command.
    /// </summary>
    [CommandKey ("wipe")]
    public class Wipe : DataCommand {

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public Wipe() {
            _Direction = CommandDirection.None;
        }

        /// <summary>
        /// Is this command to be executed in a background thread
        /// </summary>
        public override bool IsThreaded {
            get { return true; }
        }

        public override int RunLevel {
            get {
                return 1;
            }
        }

        private void WipePIM(bool contacts, bool appointments, bool tasks, bool emails, ProgressInfo pi, bool bAlerts) {
            OutlookSession os = new OutlookSession();

            if (contacts) {
                pi.Type = DataTypes.Contacts;
                pi.CurrentCount = 0;
                pi.CurrentTotal = os.Contacts.Items.Count;
                if (bAlerts) {
                    Progress.Update(pi);
                }
                int i = 1;
                for ( int j = os.Contacts.Items.Count - 1; j >= 0 ; j--) {
                    Contact contact = os.Contacts.Items[j];
                    contact.Delete();
                    pi.CurrentCount = i++;
                    if (bAlerts) {
                        Progress.Update(pi);
                    }
                    Application.DoEvents();
                }
            }
            pi.OverallCount++;
            if (bAlerts) {
                Progress.Update(pi);
                Application.DoEvents();
            }
            if (appointments) {
                pi.Type = DataTypes.Calendar;
                pi.CurrentCount = 0;
                pi.CurrentTotal = os.Appointments.Items.Count;
                if (bAlerts) {
                    Progress.Update(pi);
                }
                int i = 1;
                for (int j = os.Appointments.Items.Count - 1; j >= 0; j--) {
                    Appointment appointment = os.Appointments.Items[j];
                    appointment.Delete();
                   
                    pi.CurrentCount = i++;
                    if (bAlerts) {
                        Progress.Update(pi);
                    }
                    Application.DoEvents();
                }
            }
            pi.OverallCount++;
            if (bAlerts) {
                Progress.Update(pi);
            }
            if (tasks) {
                pi.Type = DataTypes.Tasks;
                pi.CurrentCount = 0;
                pi.CurrentTotal = os.Tasks.Items.Count;
                if (bAlerts) {
                    Progress.Update(pi);
                }
                int i = 1;
                for (int j = os.Tasks.Items.Count - 1; j >= 0; j--) {
                    Task task = os.Tasks.Items[j];
                    task.Delete();
                    pi.CurrentCount = i++;
                    if (bAlerts) {
                        Progress.Update(pi);
                        
                    }
                    Application.DoEvents();
                }
            }
            pi.OverallCount++;
            if (bAlerts) {
                Progress.Update(pi);
            }
            if (emails || _Direction == CommandDirection.None || _Direction == CommandDirection.PT_SMS) {
                pi.Type = DataTypes.Email;
                pi.CurrentCount = 0;
                pi.CurrentTotal = os.EmailAccounts.Count;
                if (bAlerts) {
                    Progress.Update(pi);
                }
                Logger.Log("Wipe ", "delete email ");
                int i = 1;
                foreach (EmailAccount ac in os.EmailAccounts) {
                   
                    Logger.Log("Wipe ", "delete email name ", ac.Name);
                     ac.Dispose();
                    pi.CurrentCount = i++;
                    if (bAlerts) {
                        Progress.Update(pi);
                    }
                    Application.DoEvents();
                }
            }
            pi.OverallCount++;
            if (bAlerts) {
                Progress.Update(pi);
            }

            os.Dispose();
        }


        #endregion

        #region Public Methods
        /// <summary>
        /// Execute implemention
        /// </summary>
        public override void ExecuteImplementation() {
            //Not allowed for HOPPER
            if (Main1.IsHopper)
                return;

            if(Store.GetB("WIPEHARDRESET")){
                // Report Success 
                if(this._Direction == CommandDirection.Incoming){
                    SMSPacket packet = new SMSPacket();
                    packet.Message = "ack -cm wipe -co ";
                    packet.Message += "success";
                    Messaging.SendSMS(packet);

                    //Sleep until computer get a change to receive ack
                    Thread.Sleep(5000);
                }
                Utils.Phone.HardResetPhone();
                return;
            }

            bool bAlert = false;
            if(_Direction == CommandDirection.None)
                bAlert = true;

            ProgressInfo piSkeleton = new ProgressInfo();
            piSkeleton.Operation = Operation.Wipe;
            if (bAlert) {
                piSkeleton.Operation = Operation.Wipe;
                piSkeleton.OverallTotal = 8;
                piSkeleton.OverallCount = 0;
            }

            try {
            // Wipe Operation
            try {
                bool wipeConatcts = Contacts;
                bool wipeCalendar = Calendar;
                bool wipeTasks = Tasks;
                bool wipeEmail = Email;

                Application.DoEvents();
                WipePIM(wipeConatcts, wipeCalendar, wipeTasks, wipeEmail, piSkeleton, bAlert);
                // Remove backup files
                if (wipeConatcts) {
                    if (Directory.Exists(FileSystem.SelroLorBackup + "Contact")) {
                        string[] files = Forms.Functionality.Utility.GetFilesRecursive(FileSystem.SelroLorBackup + "Contact");
                        for (int i = 0; i < files.Length; i++) {
                            try {
                                FileInfo fileInfo = new FileInfo(files[i]);
                                if (fileInfo.Exists) {
                                    
                                    File.Delete(files[i]);
                                    Forms.Functionality.Utility.DecrementCount(DataTypes.Contacts);
                                    Forms.Functionality.Utility.DecrementSize(DataTypes.Contacts, fileInfo.Length);
                                }
                                Application.DoEvents();
                            }
                            catch { }
                        }
                    }
                    Application.DoEvents();
                }
                if (wipeCalendar)
                    if (Directory.Exists(FileSystem.SelroLorBackup + "Appointment")) {
                        string[] files = Forms.Functionality.Utility.GetFilesRecursive(FileSystem.SelroLorBackup + "Appointment");
                        for (int i = 0; i < files.Length; i++) {
                            try {
                                FileInfo fileInfo = new FileInfo(files[i]);
                                if (fileInfo.Exists) {
                                    
                                    File.Delete(files[i]);
                                    Forms.Functionality.Utility.DecrementCount(DataTypes.Calendar);
                                    Forms.Functionality.Utility.DecrementSize(DataTypes.Calendar, fileInfo.Length);

                                }
                                Application.DoEvents();
                            }
                            catch { }
                        }
                    }

            }
            catch (Exception ex) {
                Logger.LogException(ex);
            }

            #region Call Logs
            Logger.Log("Wipe ", "Enter call logs");
            if (CallLogs) {
                piSkeleton.Type = DataTypes.CallLogs;
                piSkeleton.CurrentCount = 0;
                int callCount = piSkeleton.CurrentTotal = MessageSystem.CallLogCount();
                Logger.Log("Wipe ", "call count " + callCount);
                if (bAlert) {
                    Progress.Update(piSkeleton);
                }
                bool result = false;
                Logger.Log("Wipe ", "call logs");
                try {
                    if (bAlert) {
                        for (int i = 0; i < callCount; ) {
                            result = MessageSystem.WipeCallLogs(0);
                            piSkeleton.CurrentCount = ++i;
                            if (bAlert) {
                                Progress.Update(piSkeleton);
                            }
                            Application.DoEvents();
                            Logger.Log("Wipe ", "call logs wipped " + result);
                        }
                    }
                    else {
                        MessageSystem.WipeCallLogs(1);
                        Logger.Log("Wipe ", "call logs wipped " + result);
                    }
                }
                catch (Exception ex) {
                    Logger.LogException(ex);
                }
            }
            #endregion

            #region SMS
            if (SMS) {
                try {
                    IntPtr ptrProgressInfo = IntPtr.Zero;
                    if (bAlert) {
                        ptrProgressInfo = piSkeleton.ToIntPtr();
                    }
                    MessageSystem.WipeSMS(ptrProgressInfo);
                    if (bAlert) {
                        piSkeleton = ProgressInfo.FromPtr(ptrProgressInfo);
                    }
                }
                catch (Exception ex) {
                    Logger.LogException(ex);
                }

                // Removing SMS Backups
                if (Directory.Exists(FileSystem.SelroLorBackup + "SMS")) {
                    string[] files = Forms.Functionality.Utility.GetFilesRecursive(FileSystem.SelroLorBackup + "SMS");
                    for (int i = 0; i < files.Length; i++) {
                        try {
                            FileInfo fileInfo = new FileInfo(files[i]);
                            if (fileInfo.Exists) {
                                Forms.Functionality.Utility.DecrementCount(DataTypes.Sms);
                                Forms.Functionality.Utility.DecrementSize(DataTypes.Sms, fileInfo.Length);
                                File.Delete(files[i]);
                            }
                            Application.DoEvents();
                        }
                        catch (Exception ex) {
                            Logger.LogException(ex);
                        }
                    }
                }
            }
            #endregion

            if (bAlert) {
                piSkeleton.OverallCount++;
                Progress.Update(piSkeleton);
            }

            #region Email
            //Force this on Direction==0
            
            if (Email || _Direction == CommandDirection.None || _Direction == CommandDirection.PT_SMS) {
                try {
                    IntPtr ptrProgressInfo = IntPtr.Zero;
                    if (bAlert) {
                        ptrProgressInfo = piSkeleton.ToIntPtr();
                    }
                    MessageSystem.WipeEmail(ptrProgressInfo);
                   
                    if (bAlert) {
                        piSkeleton = ProgressInfo.FromPtr(ptrProgressInfo);
                    }
                }
                catch (Exception ex) {
                    Logger.LogException(ex);
                }
                Application.DoEvents();
            }

            if (bAlert) {
                piSkeleton.OverallCount++;
                Progress.Update(piSkeleton);
            }
            #endregion

            #region Photos
            //Media Secure on Wipe
            
            string filter = string.Empty;
            if (Photos) {
                filter += @"\.jpg$|\.jpeg$|\.bmp$|\.gif$|\.png$|\.tif$|\.tiff$|\.ico$";
            }
            if (Videos) {
                filter += (filter != "" ? "|" : "") + @"\.3gp$|\.asf$|\.asx$|\.qt$|\.rm$|\.swf$|\.wmv$|\.raw$|\.svg$|\.avi$|\.mpg$|\.mpeg$|\.dat$|\.mov$|\.mp4$";
            }
            if (filter.Length > 0) {
                ArrayList folders = new ArrayList();
                folders.Add(FileSystem.Device.Replace('/', '\\'));
                byte[] data = null;

                piSkeleton.Type = DataTypes.Photos;
                while (folders.Count > 0) {
                    string folder = folders[0] as string;
                    folders.RemoveAt(0);
                    try {
                        //Skipping system and backup folders
                        if (folder.StartsWith(@"\Windows") || folder.IndexOf("\\SelroLor") != -1)
                            continue;

                        string[] directories = Directory.GetDirectories(folder);
                        if (directories.Length > 0) {
                            for (int i = 0; i < directories.Length; i++) {
                                if (directories[i].IndexOf('.') < 0) {
                                    folders.Add(directories[i].Replace('/', '\\'));
                                }
                            }
                        }

                        string[] files = Directory.GetFiles(folder);
                        if (files.Length > 0 && data == null) {
                            data = new byte[1024];
                        }
                        for (int i = 0; i < files.Length; i++) {
                            if (bAlert) {
                                piSkeleton.FileName = "Scanning " + Path.GetFileName(files[i]);

                            }
                            if (Regex.Match(files[i], filter, RegexOptions.IgnoreCase).Success) {

                                try {
                                    FileInfo info = new FileInfo(files[i]);

                                    if ((info.Attributes & FileAttributes.Device) == FileAttributes.Device) {
                                        // Skip device files.
                                        continue;
                                    }

                                    // If the file is readonly, make it writable.
                                    if ((info.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
                                        info.Attributes = info.Attributes & (~FileAttributes.ReadOnly);
                                    }

                                    using (FileStream fs = File.Open(files[i], FileMode.Open, FileAccess.ReadWrite)) {
                                        long nFill = fs.Length / data.Length;
                                        int nRemainder = (int)(fs.Length % data.Length);

                                        // Fill up the file with 1024 byte blocks.
                                        for (long nCount = 0; nCount < nFill; nCount++) {
                                            fs.Write(data, 0, data.Length);
                                            fs.Flush();
                                        }
                                        // Fill up the remainder of the file with one more block.
                                        fs.Write(data, 0, data.Length);
                                        fs.Flush();
                                        fs.Close();
                                    }

                                    System.IO.File.Delete(files[i]);

                                    if (bAlert) {
                                        piSkeleton.FileName = Path.GetFileName(files[i]);
                                    }
                                }
                                catch (Exception ex) {
                                    Logger.LogException(ex);
                                }
                            }
                            // Update scanning files
                            if (bAlert) {
                                piSkeleton.CurrentCount = i;
                                piSkeleton.CurrentTotal = files.Length;
                                Progress.Update(piSkeleton);
                            }
                        }
                        Application.DoEvents();
                    }
                    catch (Exception ex) {
                        Logger.LogException(ex);
                    }
                }
            }

            if (bAlert) {
                piSkeleton.OverallCount += 2;
                Progress.Update(piSkeleton);
            }
            #endregion

            #region Memory Card
            if (MemoryCard) {
                try {
                    IntPtr ptrProgressInfo = IntPtr.Zero;
                    if (bAlert) {
                        ptrProgressInfo = piSkeleton.ToIntPtr();
                    }
                    FileSystem.FormatDisk(ptrProgressInfo);
                    if (bAlert) {
                        piSkeleton = ProgressInfo.FromPtr(ptrProgressInfo);
                    }
                }
                catch (Exception ex) {
                    Logger.LogException(ex);
                }
            }

            if (bAlert) {
                piSkeleton.OverallCount++;
                Progress.Update(piSkeleton);
            }

            // Yield to the main thread
            Application.DoEvents();
            #endregion

            // Wipe Operation did not throw any error
            _IsExecutionSuccessful = true;
            }
            catch{
                _IsExecutionSuccessful = false;
            }

            if (bAlert) {
                Progress.Close();
                Application.DoEvents();
                WindowCommands.CommandProcessor.Execute(WindowCommand.WM_COMPLETE, (this._IsExecutionSuccessful ? 1 : 0), (int)CompleteActivity.WIPE);
                Application.DoEvents();
            }

            }
        #endregion
    }
}
