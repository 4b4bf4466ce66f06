/*
 * Runs the activation variant registered under the key SYNCNOPIN, and shares its state through
 * Store keys, mainly ACTIVATION_ERR_CODE. StartActivationExec collects an email first when the
 * build asks for one. It then calls GetPin, which uses the stored error code to choose one path:
 * ask for a new PIN with a message, show the matching notification, or send the compressed
 * activation and show ActivatingScreen. ProcessActivationResponseExec reads a fixed-position
 * response string. On success it stores the account fields and switches the device state. On
 * failure it stores a hex error code and issues a launch command. _ShowActivationNotification
 * turns the stored code into a message and clears the code for most errors.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using JalviNor.Forms.Functionality;

namespace JalviNor.Framework.Activation.SyncNoPin
{
    /// <summary>
    /// Registers this class under the activation key SYNCNOPIN.
    /// </summary>
    [ActivationdKey("SYNCNOPIN")]
    public class SyncNoPINactivation : ActivationBase
    {
        #region Private Members

        /// <summary>
        /// Guards StartActivationExec, while _NotificationSync separately guards response
        /// processing. Both locks belong to the instance.
        /// </summary>
        private object _Sync = new object();
        private object _NotificationSync = new object();

        #endregion

        #region Constructors
        public SyncNoPINactivation()
        {
            
        }
        #endregion

        #region Overriden Methods
        protected override void StartActivationExec()
        {
            lock (_Sync)
            {
                // Asks for an email only when the build flag is set and no email is stored yet.
                // Otherwise activation goes straight to GetPin. The lock covers only this
                // dispatch, because the EmailManager callback later runs GetPin outside it.
                if (Store.GetB("BUILD_HAS_EMAIL") && Store.GetS("USEREMAIL")=="")
                {
                    EmailManager eman=new EmailManager();
                    eman.HasResult += new EventHandler(eman_HasResult);
                    eman.GetEmail();
                }
                else
                {
                    GetPin();
                }
            }
        }

        /// <summary>
        /// Continues activation once EmailManager reports its result, whatever that result is.
        /// </summary>
        void eman_HasResult(object sender, EventArgs e)
        {
            GetPin();
        }

        private void GetPin()
        {
            // For NO_NETWORK and code 2, the PIN manager is shown with an explanatory message. Its
            // HasResult handler then sends the activation.
            int err = Store.GetI("ACTIVATION_ERR_CODE");
            PINManager pm = new PINManager();
            pm.HasResult += new EventHandler(_PinManager_HasResult);
            if (err == (int)Constants.ActivationErrors.NO_NETWORK)
            {
                pm.GetNewPIN(String.Format(
                    DorvoTia.Properties.values.Resources.Telco_ActivationErr3, DorvoTia.Properties.values.Resources.AppTitle));
                return;
            }
            if (err == 2)
            {
                pm.GetNewPIN(String.Format(
                           DorvoTia.Properties.values.Resources.Telco_ActivationErr2, DorvoTia.Properties.values.Resources.Telco_SupportNumber));
                return;

            }
            // Any other non-zero code shows its notification and sends nothing. A code is cleared
            // by that notification only in some cases, so an uncleared code leads here again on
            // the next start.
            if (err != 0)
            {
                _ShowActivationNotification();
                return;
            }
            
            // Error code 0: sends the compressed activation command and shows the waiting screen.
            // This is the same sequence _PinManager_HasResult runs.
            JalviNor.Framework.Commands.CompressedActivate cAct = new JalviNor.Framework.Commands.CompressedActivate();
            cAct.Start();
            ActivatingScreen af = new ActivatingScreen();
            af.Show();
            af.BringToFront();
            JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, af.Text));

            
        }

        /// <summary>
        /// Runs after the PIN manager finishes: sends the activation and shows the waiting screen
        /// in the foreground.
        /// </summary>
        void _PinManager_HasResult(object sender, EventArgs e)
        {
            JalviNor.Framework.Commands.CompressedActivate cAct = new JalviNor.Framework.Commands.CompressedActivate();
            cAct.Start();
            ActivatingScreen af = new ActivatingScreen();
            af.Show();
            af.BringToFront();
            JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, af.Text));
        }

        // NOTE : this method must be called from the UI THREAD
        private static void _ShowActivationNotification()
        {
            // Code 0 means success, so an info notice is shown. The server device state uses a
            // message that includes the short base URL instead.
            int er = Store.GetI("ACTIVATION_ERR_CODE");
            if (er == 0)
            {
                ulong ms = Store.GetUL("TRIAL_MILLISECONDS");
                string licType = Framework.Payment.PaymentBase.GetLicenseType().ToString();
                DeviceState state = Utility.GetState();
                string msg = String.Format(DorvoTia.Properties.values.Resources.AsyncActivation_Success, DorvoTia.Properties.values.Resources.AppTitle);
                if (state == DeviceState.Server)
                {
                    msg = String.Format(DorvoTia.Properties.values.Resources.AsyncActivation_SuccessServer, 
                        Utility.GetShortBaseURL());
                    
                }
                NotificationForm nf = new NotificationForm(msg,
                           DorvoTia.Properties.values.Resources.AppTitle,
                           NotificationForm.NotificationType.Info);
                nf.Show();
                nf.BringToFront();
                JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, nf.Text));
                return;
            }
            // Each error shows its own message. Cases other than INVALID_MCC, NO_SUBSCRIPTION and
            // the silent codes reset ACTIVATION_ERR_CODE to 0, so a later GetPin can send an
            // activation again.
            switch (er)
            {
                case (int)Constants.ActivationErrors.INVALID_MCC:
                    NotificationForm nf7 = new NotificationForm(
                            String.Format(DorvoTia.Properties.values.Resources.TelcoActivationError7,
                                DorvoTia.Properties.values.Resources.AppTitle,
                                DorvoTia.Properties.values.Resources.TelcoName,
                                DorvoTia.Properties.values.Resources.Telco_SupportNumber),
                           DorvoTia.Properties.values.Resources.AppTitle,
                           JalviNor.Forms.Functionality.NotificationForm.NotificationType.Error,
                           true);
                    nf7.Show();
                    nf7.BringToFront();
                    JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, nf7.Text));
                    break;
                case (int)Constants.ActivationErrors.NO_SUBSCRIPTION:                    
                    // In one build, the stored subscription URL is opened in a new browser
                    // process; other builds show an error notice. The stored code is not reset in
                    // either case.
                    if (Utility.isWELNERIABuild())
                    {
                        JalviNor.Utils.Win32.ProcessInfo pi = new JalviNor.Utils.Win32.ProcessInfo();
                        string url = Store.GetS("SUBSCRIPTION_URL");
                        JalviNor.Utils.Win32.CreateProcess(
                            "iexplore.exe",
                            url,
                            IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, new byte[128], pi);
                    }
                    else
                    {
                        NotificationForm nf4 = new NotificationForm(
                                String.Format(
                                DorvoTia.Properties.values.Resources.Telco_ActivationErr4,
                                DorvoTia.Properties.values.Resources.AppTitle),
                                DorvoTia.Properties.values.Resources.AppTitle,
                                JalviNor.Forms.Functionality.NotificationForm.NotificationType.Error,
                                true);
                        nf4.Show();
                        nf4.BringToFront();
                        JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, nf4.Text));

                    }
                    break;
                case (int)Constants.ActivationErrors.INVALID_LOGIN_URL:
                    string insSim = String.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr1,
                        DorvoTia.Properties.values.Resources.TelcoName,
                        Utility.GetShortBaseURL());
                    NotificationForm nf1 = new NotificationForm(insSim, DorvoTia.Properties.values.Resources.AppTitle,
                                NotificationForm.NotificationType.Error, true);
                    nf1.Show();
                    nf1.BringToFront();
                    JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, nf1.Text));
                    // The code is reset only after the notice has been shown.
                    Store.Set("ACTIVATION_ERR_CODE", 0);
                    break;
                case (int)Constants.ActivationErrors.INVALID_CLIENT:
                    NotificationForm nf9 = new NotificationForm(
                        String.Format(
                        DorvoTia.Properties.values.Resources.Telco_ActivationErr9,
                        DorvoTia.Properties.values.Resources.AppTitle),
                        DorvoTia.Properties.values.Resources.AppTitle,
                        JalviNor.Forms.Functionality.NotificationForm.NotificationType.Error,
                        true);
                    nf9.Show();
                    nf9.BringToFront();
                    JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, nf9.Text));
                    Store.Set("ACTIVATION_ERR_CODE", 0);
                    break;
                case (int)Constants.ActivationErrors.EMAIL_VALIDATION_ERROR:
                    // Clearing the stored email makes the next StartActivationExec ask for it
                    // again when the build flag is set.
                    Logger.Log("Set email to \"\"");
                    Store.Set("USEREMAIL", "");
                    NotificationForm nf10 = new NotificationForm(
                       String.Format(
                       DorvoTia.Properties.values.Resources.Telco_ActivationErr10,
                       DorvoTia.Properties.values.Resources.AppTitle),
                       DorvoTia.Properties.values.Resources.AppTitle,
                       JalviNor.Forms.Functionality.NotificationForm.NotificationType.Error,
                       true);
                    nf10.Show();
                    nf10.BringToFront();
                    JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, nf10.Text));
                    Store.Set("ACTIVATION_ERR_CODE", 0);
                    break;
                case (int)Constants.ActivationErrors.UNSUPPORTED_HANDSET:
                    NotificationForm nf11 = new NotificationForm(
                        String.Format(
                        DorvoTia.Properties.values.Resources.Telco_ActivationErr11,
                        DorvoTia.Properties.values.Resources.AppTitle),
                        DorvoTia.Properties.values.Resources.AppTitle,
                        JalviNor.Forms.Functionality.NotificationForm.NotificationType.Error,
                        true);
                    nf11.Show();
                    nf11.BringToFront();
                    JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, nf11.Text));
                    Store.Set("ACTIVATION_ERR_CODE", 0);
                    break;
                case (int)Constants.ActivationErrors.MULTIREGISTER:
                    string occSim = String.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr12,
                        DorvoTia.Properties.values.Resources.TelcoName,
                        Utility.GetShortBaseURL());
                    NotificationForm nf12 = new NotificationForm(occSim, DorvoTia.Properties.values.Resources.AppTitle,
                                NotificationForm.NotificationType.Error, true);
                    nf12.Show();
                    nf12.BringToFront();
                    JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, nf12.Text));
                    Store.Set("ACTIVATION_ERR_CODE", 0);
                    break;
                // These codes show nothing and leave the stored code unchanged.
                case 2:
                case 3:
                case 5:    
                case 6 :
                case 8 :
                    
                    break;
                case (int)Constants.ActivationErrors.UNSUPPORTED_PLATFORM:
                    // This case uses a blocking message box rather than a NotificationForm. Yes
                    // stores DISCONNECT_DEVICE = 1, and the code is reset whatever the answer.
                    DialogResult result = MessageBox.Show(
                        DorvoTia.Properties.values.Resources.Telco_ActivationErr13,
                        DorvoTia.Properties.values.Resources.AppTitle,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1);
                    if (result == DialogResult.Yes)
                    {
                        Store.Set("DISCONNECT_DEVICE", 1);
                    }
                    Store.Set("ACTIVATION_ERR_CODE", 0);
                    break;
            }
        }

        /// <summary>
        /// Reads decMsg by fixed character positions. It needs at least 2 characters, and the
        /// success branch reads up to index 69, so it needs at least 70 characters. Any response
        /// not starting with 'a' is ignored.
        /// </summary>
        protected override void ProcessActivationResponseExec(string decMsg)
        {
            Logger.Log("SyncNo Pin Actication ", "ProcessActicatoinResp");
            lock (_NotificationSync)
            {
                DeviceState state = Utility.GetState();
                if (decMsg[0] != 'a')
                {
                    return;
                }
                if (decMsg[1] == '1')
                {

                    Cursor.Current = Cursors.Default;
                    // Layout: KeyID at [3,7), server sequence at [7,10), client sequence at
                    // [10,13), UnlockPassword at [13,53) (40 characters), username at [53,68)
                    // (trimmed), licence type at 68, expiry flag at 69.
                    Store.Set("KeyID", decMsg.Substring(3, 4));
                    // The server sequence is decoded, incremented and re-encoded as 3 characters.
                    int serverseqno = JalviNor.Utils.NumberFormat.GetIntFromBaseNumberString(decMsg.Substring(7, 3));
                    serverseqno++;
                    Store.Set("serverseqno", JalviNor.Utils.NumberFormat.GetBaseNumberStringfromInt(
                        serverseqno, 3));
                    Store.Set("ClientSeqNo", decMsg.Substring(10, 3));
                    int isExpired = -1; 
                        // -1 unknown, 0 = Expired
                    string licType = "";
                    // After the state is set to Activated, RANDOM_KEY becomes ENCKEY and the
                    // heartbeat watcher restarts with it.
                    JalviNor.Forms.Functionality.Utility.SetState(DeviceState.Activated);
                    string random_key = Store.GetS("RANDOM_KEY");
                    Store.Set("ENCKEY", random_key);
                    JalviNor.Watchers.HeartbeatWatcher.Stop();
                    JalviNor.Watchers.HeartbeatWatcher.Start();
                    string unlockpwd = decMsg.Substring(13, 40);
                    Store.Set("UnlockPassword", unlockpwd);
                    Store.Set("USERNAME", decMsg.Substring(53, 15).Trim());
                    Store.Set("PAYMENT_MADE_MILLISECONDS", 0);
                    
                    licType = decMsg.Substring(68, 1);
                    isExpired = JalviNor.Utils.NumberFormat.GetIntFromBaseNumberString(decMsg.Substring(69, 1));
                    
                    // int.Parse throws if the licence type character is not a decimal digit.
                    Store.Set("LICENSETYPE", int.Parse(licType));
                    // An expiry flag of 0 sets the Expired state. A flag above 0 sets Activated
                    // again after MarkSafeSIM.
                    if (isExpired == 0)
                    {
                        JalviNor.Forms.Functionality.Utility.SetState(DeviceState.Expired);
                    }

                    Store.Set("IMEI", JalviNor.Utils.Phone.Imei);
                    Store.Set("LASTIMSI", JalviNor.Utils.Phone.Imsi);
                    JalviNor.Forms.Functionality.Utility.MarkSafeSIM();
                    if (isExpired > 0)
                    {
                        JalviNor.Forms.Functionality.Utility.SetState(DeviceState.Activated);
                    }
                    Store.Set("PREVIMSI", JalviNor.Utils.Phone.Imsi);
                    decMsg = DorvoTia.Properties.values.Resources.Main_ActivationSuccessful;
                    // All forms are closed, then either the main UI or the WM_EXPIRED command
                    // follows, depending on the expiry flag.
                    Forms.Functionality.WsForm.CloseAll();
                    if ((isExpired == -1) || (isExpired > 0))
                    {
                        JalviNor.Framework.UIController.UIControllerBase.Show();

                    }
                    else // expired 
                    {
                        JalviNor.Framework.WindowCommands.CommandProcessor.Execute(
                            JalviNor.Framework.WindowCommands.WindowCommand.WM_EXPIRED);
                    }
                }
                else
                {
                    Logger.Log("SyncNo PIN Acticaton", " Process Acticaton Resp");
                    // The error code is the single hex character at index 2; for example, 'c'
                    // gives 12. It is stored for _ShowActivationNotification, and WM_LAUNCH is
                    // then issued.
                    int err = int.Parse(decMsg.Substring(2, 1), System.Globalization.NumberStyles.HexNumber);
                    JalviNor.Forms.Functionality.Utility.SetState(DeviceState.Unknown);
                    Store.Set("ACTIVATION_ERR_CODE", err);
                    JalviNor.Framework.WindowCommands.CommandProcessor.Execute(JalviNor.Framework.WindowCommands.WindowCommand.WM_LAUNCH);
                    return;
                }

                
            }
        }

        /// <summary>
        /// Returns the text form of a new CompressedActivate command.
        /// </summary>
        protected override string GetActivationString()
        {
            JalviNor.Framework.Commands.CompressedActivate activate = new JalviNor.Framework.Commands.CompressedActivate();
            return activate.ToString();
        }

        /// <summary>
        /// Runs the stored-code notification, which must happen on the UI thread.
        /// </summary>
        protected override void ShowNotificationExec()
        {
            _ShowActivationNotification();
        }
        #endregion
    }

}
