using Microsoft.WindowsMobile.PocketOutlook;
using JalviNor;
using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
using JalviNor.Watchers;
using Microsoft.WindowsMobile;
using System;
using JalviNor.Utils;
using JalviNor.Framework.Commands;
using System.Windows.Forms;
using DorvoTia.Properties.values;
using JalviNor.Framework.WindowCommands;
using JalviNor.Framework.Payment;
using JalviNor.Framework;
using System.Diagnostics;

namespace JalviNor.Framework.Activation.Async
{
    [ActivationdKey("LOOPBACK")]
    public class LoopbackActivation : ActivationBase
    {
       
        private const string Tag = "LoopbackActivation ";
        private object _Sync = new object();

        // To handle User Intervention notification from servers
        private object _NotificationSync = new object();

        // Executed for generating async activation request
        public LoopbackActivation() { }

        protected override void StartActivationExec()
        {
          if (Store.GetB("LOCKED"))
            {
            PhoneLock.Unlock();
            }
            Logger.Log(Tag, "StarActivationExec");
            Action();
        }

     
        // Launch user interaction steps for collecting necessary informatoin for async activation
       
        private void Action()
        {
            lock (_Sync)
            {
                string number = Store.GetS("IMSI_" + Phone.Imsi);
                if (number != null && number != "")
                {
                    Logger.Log(Tag ,"number is: " + number);
                    if (Store.GetB("BUILD_HAS_EMAIL") && Store.GetS("USEREMAIL") == "")
                    {
                        Logger.Log(Tag, "number is not null and going to email page");
                        EmailManager eman = new EmailManager();
                        eman.HasResult += new EventHandler(eman_HasResult);
                        eman.GetEmail();
                        return;
                    }
                }
                GetPnNPin(true);
            }
        }

        private void GetPnNPin(bool bPnChk)
        {
         Logger.Log(Tag, "GetPnNPin ", bPnChk);
         String number = Store.GetS("IMSI_"+Phone.Imsi);
         int errCode = Store.GetI("ACTIVATION_ERR_CODE");
         PINManager pm = new PINManager();
         pm.HasResult += new EventHandler(_PinManager_HasResult);
         Logger.Log(Tag, "GetPnNPin ", bPnChk + " number " + number +"errCode " + errCode);
         if (errCode == (int)Constants.ActivationErrors.NO_NETWORK)
         {
            Store.Set("ACTIVATION_ERR_CODE", 0);
            pm.GetNewPIN(string.Format(Resources.Telco_ActivationErr3, Resources.AppTitle), '\0');
         }
         else if (errCode == 2) // Network error
         {
            pm.GetNewPIN(string.Format(Resources.Telco_ActivationErr2, Resources.Telco_SupportNumber), '\0');
         }
         else if (errCode == 0)
         {
            if (bPnChk)
            {
               if (number == null || number == "")
               {
                  Logger.Log(Tag, "open Phone number page");
                  GetPhoneNumber();
                  return;
               }
            }
            if (Store.GetS("UNLOCKPASSWORD") == null || Store.GetS("UNLOCKPASSWORD") == "" ||
                (Store.GetS("UNLOCKPASSWORD")).Equals("7c823c1ddd340d38026b9262b73043c4591dd1b0"))
            {
             Logger.Log(Tag, " open pin page");
             pm.GetNewPIN(string.Format(Resources.AsyncActivation_GetNewPIN, Resources.AppTitle), '\0');
            }
            else if (Store.GetS("UNLOCKPASSWORD") != null && Utility.GetState() == DeviceState.Unknown)
            {
                Logger.Log(Tag, "Pin is already set....UNLOCKPWD ");
                pm.GetNewPIN(string.Format(Resources.AsyncActivation_GetNewPIN, Resources.AppTitle), '\0');
            }
         }
         else  //Error please display it to user 
         {
            Logger.Log(Tag, "Error please display it to user");
            _ShowActivationNotification();
         }
        }

        private void TutorialClosed(object sender, EventArgs args)
        {
            DorvoTia.Forms.Common.InfoScreen screen = (DorvoTia.Forms.Common.InfoScreen)sender;
            if (screen.IsCancelled)
                return;
            Action();
        }

        
        private void GetPhoneNumber()
        {
            PhoneNumberManager pm = new PhoneNumberManager();
            pm.HasResult += new EventHandler(pm_HasResult);
            pm.GetPhoneNumber();
        }
        
        private void pm_HasResult(object sender, EventArgs e)
        {
            EmailManager eman = new EmailManager();
            eman.HasResult += new EventHandler(eman_HasResult);
            eman.GetEmail();
        }
       
        private void _PinManager_HasResult(object sender, EventArgs e)
        {
            // Use pin as password
            PINManager pm = (PINManager)sender;
            string pin = pm.Pin;
            if (pin == "")
                return;
            Store.Set("UNLOCKPASSWORD", SHA.GetSHA1Hash(pin));
            // Store the PIN of the process if any password fails by the user in the future
            Store.Set("PT_PIN", pin);
            string number = Store.GetS("IMSI_"+Phone.Imsi);

            // Wait till server contact is confirmed
            if (number == "" || number == null)
            {
                WaitScreen ws = new WaitScreen();
                ws.HasResult += new EventHandler(ws_HasResult);
                ws.Prompt = Resources.LoopbackActivation_Wait;
                ws.Show();
                ws.BringToFront();
                Win32.SetForegroundWindow(Win32.FindWindow(null, ws.Text));
                return; 
            }
            int type = Store.GetI("LICENSETYPE");
            if (type != 4)
                Store.Set("LICENSETYPE", 1);
            ulong trialTime = Store.GetUL("TRIAL_PERIOD");
            Store.Set("TRIAL_MILLISECONDS", trialTime);
            ActivationWatcher.Mode = ChannelType.HTTP;
            ActivationWatcher.Stop();
            ActivationWatcher.Start();   
           
            if (FeatureManager.IsEnabled(Feature.ETrack_BuddyNotification, TWsSubscriptionLicense.EWsLicenseFullUnlimited)
                && Store.GetS("BUDLIST") == "")
            {
                Logger.Log(Tag, " _PinManager_HasResult");

                BuddyManager bman = new BuddyManager();
                bman.HasResult += new EventHandler(bman_HasResult);
                bman.GetNewBuddyNumber(false); // Let the server decide to make buddy number mandatory
            }
            else
            {
                if (Store.GetB("BUILD_HAS_EMAIL"))
                {
                    string email = Store.GetS("USEREMAIL");
                    if (email != null && email != "")
                    {
                        new UserUpdate { Email = email, Channel = ChannelType.ANY }.Start(); //First User Profile Update
                        //If there is any error in sending user profile update, we will notify user from there and move on
                    }
                }
                else
                {
                    _HandleNotification();
                }
            }
          
        }
       
        private void ws_HasResult(object sender, EventArgs e)
        {
            Logger.Log(Tag, "Waitscreen has result");
            WaitScreen ws = (WaitScreen)sender;
            if (ws.IsTimedOut)
            {
                Logger.Log(Tag, "Timed out show notification");
                
                //Show notification for taking to server
                NotificationForm nf = new NotificationForm(
                    Resources.LoopbackActivation_TimedOut,
                    Resources.AppTitle,
                    NotificationForm.NotificationType.Error);
                nf.HasResult +=new EventHandler(nfLoopbackTimedOut_HasResult);
                nf.Show();
                nf.BringToFront();
                Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
                
                return;
            }
            
            Logger.Log(Tag, "Not timed out, set license info: trial");
            Store.Set("LICENSETYPE", 1);
            ulong trialTime = Store.GetUL("TRIAL_PERIOD");
            Store.Set("TRIAL_MILLISECONDS", trialTime);
            Logger.Log(Tag, "Send activation");
            ActivationWatcher.Mode = ChannelType.HTTP;
            ActivationWatcher.Stop();
            ActivationWatcher.Start();
            
            if (FeatureManager.IsEnabled(Feature.ETrack_BuddyNotification, TWsSubscriptionLicense.EWsLicenseFullUnlimited)
                && Store.GetS("BUDLIST") == "")
            {
                Logger.Log(Tag, "ws_HasResult");
                
                BuddyManager bman = new BuddyManager();
                bman.HasResult += new EventHandler(bman_HasResult);
                bman.GetNewBuddyNumber(false); // Let the server decide to make buddy number mandatory
            }
            else
            {
                if (Store.GetB("BUILD_HAS_EMAIL"))
                {
                    string email = Store.GetS("USEREMAIL");
                    if (email != null && email != "")
                    {
                        new UserUpdate { Email = email, Channel = ChannelType.ANY }.Start(); //First User Profile Update
                        //If there is any error in sending user profile update, we will notify user from there and move on
                    }
                }
                else
                {
                    _HandleNotification();
                }
            }
           
        }
       
        private void nfLoopbackTimedOut_HasResult(object sender, EventArgs e)
        {
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH);
        }

        private void eman_HasResult(object sender, EventArgs e)
        {
        GetPnNPin(false);
        }

        private void _HandleNotification()
        {
            lock (_NotificationSync)
            {
                DeviceState oldstate = Utility.GetState();
                if (oldstate == DeviceState.Unknown && Store.GetI("ACTIVATION_ERR_CODE") == 0)
                    Utility.SetState(DeviceState.AsyncActivated);

                // Normally this won't happen, just in case of any error
                if (oldstate != DeviceState.Expired && Store.GetI("ACTIVATION_ERR_CODE") == 0)
                {
                    Logger.Log(Tag, "_handleNotification device state " +oldstate);
                    _ShowActivationNotification();
                }
                else
                {
                    CommandProcessor.Execute(WindowCommand.WM_LAUNCH);
                }
            }

        }
        
        
        private void bman_HasResult(object sender, EventArgs e)
        {

            //Buddy number return to main
          
            if (Store.GetB("BUILD_HAS_EMAIL"))
            {
                string email = Store.GetS("USEREMAIL");
                if (email != null && email != "")
                {
                    new UserUpdate { Email = email, Channel = ChannelType.ANY }.Start();
                } 
            }
            //return to async activation activity, activationbase
            _HandleNotification();
        }
        
       
        protected override void ShowNotificationExec()
        {
            Logger.Log(Tag, "show notificatoin exec");
            _ShowActivationNotification();
        }

        // Show the reply messages to the user
        private static void _ShowActivationNotification()
        {
            if (Engine.IsBusy(EngineActor.Message))
            {
                ActivationBase.NeedsAlerting = true;
                return;
            }
            else
            {
                ActivationBase.NeedsAlerting = false;
                WsForm.CloseAll();
                int errCode = Store.GetI("ACTIVATION_ERR_CODE");
                Logger.Log(Tag, "Error code " + errCode);
                if (errCode == 0)
                {
                    DeviceState state = Utility.GetState();
                    
                    String msg = string.Format(Resources.AsyncActivation_Success, Resources.AppTitle);
                    
                    if (state == DeviceState.UnManaged)
                    {
                        msg = string.Format(Resources.AsyncActivation_SuccessServer, Utility.GetShortBaseURL());
                    }
                    if (Utility.GetState() == DeviceState.UnManaged)//this is ZERO
                    {
                        Notification.NotifyDialog(IntPtr.Zero, Resources.AppTitle,
                            string.Format(Resources.Common_ServerRegSuccess, Utility.GetBaseURL()),
                            DateTime.Now);
                        CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NOCHECKS);
                        if (Store.GetS("VSM_URL").Length > 10)
                        {
                            Notification.NotifyDialog(IntPtr.Zero, Resources.AppTitle,
                                                     string.Format(Resources.Download_VSM, Store.GetS("VSM_URL")),
                                                     DateTime.Now);
                            sendVSMDownloadSMS();
                        }
                    }
                    else
                    {
                        NotificationForm nf = new NotificationForm(
                                msg,
                                Resources.AppTitle,
                                NotificationForm.NotificationType.Info);
                        // To exit the application
                        nf.HasResult += new EventHandler(nf0_HasResult);
                        nf.Show();
                        nf.BringToFront();
                        Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
                    }
                }
                else
                {
                    switch (errCode)
                    {
                        case (int)TActivationErrors.Subscription_Lapsed:
                            NotificationForm nf0 = new NotificationForm(
                                            string.Format(Resources.Telco_ActivationErr4, Resources.AppTitle),
                                            Resources.AppTitle,
                                            NotificationForm.NotificationType.Error, true);
                            nf0.Show();
                            nf0.BringToFront();
                            Win32.SetForegroundWindow(Win32.FindWindow(null, nf0.Text));
                            Store.Set("ACTIVATION_ERR_CODE", 0);
                            break;
                        case (int)TActivationErrors.Internal_Error_1:
                            if (!Utility.isWELNERIABuild())
                            {
                                string msg = string.Format(Resources.Telco_ActivationErr1, Resources.TelcoName,Utility.GetShortBaseURL());
                                NotificationForm nf = new NotificationForm(
                                    msg,
                                    Resources.AppTitle,
                                    NotificationForm.NotificationType.Error, true);
                                nf.Show();
                                nf.BringToFront();
                                Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
                                Store.Set("ACTIVATION_ERR_CODE", 0);
                            }
                            else
                            {
                                Win32.ProcessInfo PInfo = new Win32.ProcessInfo();
                                String url= Store.GetS("SUBSCRIPTION_URL");
                                   Win32.CreateProcess("iexplore.exe", url, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, new byte[128], PInfo);
                                
                            }
                            break;
                        case (int)TActivationErrors.Demo_Lapsed:
                            NotificationForm nf1 = new NotificationForm(
                                           string.Format(Resources.Telco_ActivationErr9, Resources.AppTitle),
                                           Resources.AppTitle,
                                           NotificationForm.NotificationType.Error, true);
                            nf1.Show();
                            nf1.BringToFront();
                            Win32.SetForegroundWindow(Win32.FindWindow(null, nf1.Text));
                            Store.Set("ACTIVATION_ERR_CODE", 0);
                           
                            break;
                        case (int)TActivationErrors.Email_Exists:
                            Logger.Log(Tag, "Set email to \"\"");
                            Store.Set("USEREMAIL", "");
                            NotificationForm nf2 = new NotificationForm(
                                           string.Format(Resources.Telco_ActivationErr10, Resources.AppTitle),
                                           Resources.AppTitle,
                                           NotificationForm.NotificationType.Error, true);
                            nf2.Show();
                            nf2.BringToFront();
                            Win32.SetForegroundWindow(Win32.FindWindow(null, nf2.Text));
                            Store.Set("ACTIVATION_ERR_CODE", 0);
                            break;
                        case (int)TActivationErrors.ElIDExpired:
                            NotificationForm nf3 = new NotificationForm(
                                           string.Format(Resources.Telco_ActivationErr11, Resources.AppTitle),
                                           Resources.AppTitle,
                                           NotificationForm.NotificationType.Error, true);
                            nf3.Show();
                            nf3.BringToFront();
                            Win32.SetForegroundWindow(Win32.FindWindow(null, nf3.Text));
                            Store.Set("ACTIVATION_ERR_CODE", 0);
                            break;

                        case (int)TActivationErrors.Demo_Restricted:
                           
                            string msg1 = string.Format(Resources.Telco_ActivationErr12, Resources.TelcoName,Utility.GetShortBaseURL());
                            NotificationForm nf4 = new NotificationForm(
                                msg1,
                                Resources.AppTitle,
                                NotificationForm.NotificationType.Error, true);
                            nf4.Show();
                            nf4.BringToFront();
                            Win32.SetForegroundWindow(Win32.FindWindow(null, nf4.Text));
                            Store.Set("ACTIVATION_ERR_CODE", 0);
                            break;
                          
                        case (int)TActivationErrors.Unable_To_Authenticate:
                            DialogResult dr = MessageBox.Show(Resources.Telco_ActivationErr13, Resources.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                            if (dr == DialogResult.Yes)
                            {
                                Store.Set("DISCONNECT_DEVICE", 1); 
                            }
                            Store.Set("ACTIVATION_ERR_CODE", 0);
                            break;
                    }
                }
            }
        }
       
        private static void nf0_HasResult(object sender, EventArgs e)
        {
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NOCHECKS);
        }

        // Show the reply messages to the user
        protected override void ProcessActivationResponseExec(string decMsg)
        {
            Logger.Log(Tag, "Process Actication Resp");
            lock (_NotificationSync)
            {
                DeviceState oldstate = Utility.GetState();
                ActivationWatcher.Stop();
                Logger.Log(Tag, "Dec msg ", " device state " + oldstate);

                if (decMsg[0] != 'a')
                {
                    Logger.Log(Tag, "Malformed Response");
                    return;
                }
Logger.Log(Tag, "Dec msg 2# ", " device state " + oldstate);
                if (decMsg[1] == '1')
                {
                    // Special case 2: 
                    // We are already activated (UNMANAGED) but the msg is coming from a device that claims to be a standalone device.
                    
                    
                    if (Utility.GetState() == DeviceState.UnManaged && Store.GetS("USERNAME") != Phone.Imei)
                    {
                        Logger.Log(Tag, "EXEC: Ignoring activation response as already activated and username is phone number not IMEI", 
                            " show the last active view");
                        // already activated device comes to here when ws server goes down and clients attempt to set async parameters remotely....
                        CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NO_PIN);
                        return;
                    }
                    Logger.Log(Tag, "Process Actication Resp decmsg");
                    Store.Set("PT_PIN", "");
                    Store.Set("KEYID", decMsg.Substring(3, 4)); //KEYID
                    int sequence = NumberFormat.GetIntFromBaseNumberString(decMsg.Substring(7, 3)); //SEQUENCE NUMBER
                    sequence++;
                    Store.Set("SERVERSEQNO", NumberFormat.GetBaseNumberStringfromInt(sequence, 3));

                    Store.Set("CLIENTSEQNO", decMsg.Substring(10, 3));
                    Store.Set("ENCKEY", decMsg.Substring(13, 32));

                    ulong numDays = 0;

                    int licenseType = 0;
                  
                    Logger.Log(Tag, "EXEC: receive activation response");
                    String unlockpassword = decMsg.Substring(45, 40); // UNLOCK PASSWORD
                   Store.Set("UNLOCKPASSWORD", unlockpassword);
                 
                    // There was a problem with the sim serial number assignment.
                    // The length of the username may be small always. The phone number is inactivated
                    string username = decMsg.Substring(85, 15).Trim();
                    if (username.StartsWith("00")&& username.Length >=12)
                        username = Phone.Imei;
                    Store.Set("USERNAME", username);
                    
                    Store.Set("PAYMENT_MADE_MILLISECONDS", 0);
                    
                   
                    licenseType = int.Parse(decMsg.Substring(100, 1));
                    numDays = (ulong)NumberFormat.GetIntFromBaseNumberString(decMsg.Substring(101, 3)); //DAYS
                    // For new license types, the server has to send number of minutes. Here you get number of days
                    ulong trialMills = numDays * 24ul * 60ul * 60ul * 1000ul;

                    if (licenseType != 0)
                    {
                        int oldSubType = Store.GetI("LICENSETYPE");
                        if (oldSubType != 4) // Don't update license type if it's platinum
                        {
                            Logger.Log(Tag, "EXEC: Current license type is " + oldSubType);
                            Logger.Log(Tag, "EXEC: Setting license type to " + licenseType);
                            Logger.Log(Tag, "EXEC: Setting trial milliseconds to " + trialMills);
                            Store.Set("TRIAL_MILLISECONDS", trialMills);
                            Store.Set("LICENSETYPE", licenseType);
                        }
                    }
                    else
                    {
                        Logger.Log(Tag, "EXEC: License type is zero");
                    }

                    Store.Set("LASTIMSI", "0");
                    Utility.MarkSafeSIM();
                    
                    Store.Set("PREVIMSI", Phone.Imsi);
                    
                    Store.Set("ACTIVATION_ERR_CODE", 0);

                    switch (licenseType)
                    {
                        // Trial, Full or platinum license
                        case 0:
                        case 2:
                        case 4:
                            Utility.SetState(DeviceState.Activated);
                            if (oldstate == DeviceState.AsyncActivated)
                            {
                                Logger.Log(Tag, "device state asynactivated, show activation notification");

                                _ShowActivationNotification();
                            }
                            AuthSIM authsim1 = new AuthSIM();
                            authsim1.Start();
                            break;
                        // Expired license
                        default:
                            if (numDays == 0)
                            {
                                if (oldstate == DeviceState.Unknown)
                                    Utility.SetState(DeviceState.Expired);
                                if (oldstate == DeviceState.AsyncActivated)
                                    CommandProcessor.Execute(WindowCommand.WM_EXPIRED);
                            }
                            else
                            {
                                Utility.SetState(DeviceState.Activated);
                                if (oldstate == DeviceState.AsyncActivated)
                                {
                                    Logger.Log(Tag, " number of days not = 0 device state asynactivated, show activation notification");

                                    _ShowActivationNotification();
                                }
                                
                                AuthSIM authsim = new AuthSIM();
                                authsim.Start();
                                
                            }
                            break;
                    }
                }
                else
                {
                    int errorCode = int.Parse(decMsg.Substring(2, 1), System.Globalization.NumberStyles.HexNumber);
                    Utility.SetState(DeviceState.Unknown);
                    Store.Set("ACTIVATION_ERR_CODE", errorCode);
                    Logger.Log(Tag, "Device old State ", oldstate + "error code " + errorCode);
                    CommandProcessor.Execute(WindowCommand.WM_LAUNCH);
                    return;
                }
            }
            Logger.Log(Tag, "ProcessActivation Response Exit...");

        }
       

        protected override String GetActivationString()
        {
            TActivate act = new TActivate();
            if (Utility.GetState() == DeviceState.AsyncActivated)
                act.PIN = Store.GetS("PT_PIN");
            
            return act.ToString();
        }

       
        private static void sendVSMDownloadSMS()
        {
            if (Store.GetS("VSM_URL").Length > 10)
            {
                Logger.Log(Tag, "SendVSMDownloadSMS");
                String message = string.Format(Resources.Download_VSM, Store.GetS("VSM_URL"));
                Utils.SMS.SMSMessage sms = new Utils.SMS.SMSMessage("ZenleRen SelroLor", "ZenleRen SelroLor",
                                                         string.Empty, string.Empty, message,
                                                         Utils.SMS.FolderType.Inbox, string.Empty);
                sms.CreateUnread();
            }
        }
       
    }
}
