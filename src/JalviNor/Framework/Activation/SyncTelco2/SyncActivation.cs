/*
 * Runs the activation flow registered under the key SYNCTELCO2. `StartActivationExec` either
 * re-shows a live waiting screen, or clears other forms and collects an e-mail address if the
 * build needs one, then a PIN. A non-empty PIN restarts the activation watcher in SMS mode and
 * shows an `ActivatingScreen`, held in the static `_Acs` field. The server reply arrives in
 * `ProcessActivationResponseExec`. It closes that screen, then parses the fixed-position fields
 * into the store and marks the device activated. On failure it stores an error code instead.
 * `_ShowActivationNotification` reads the stored ACTIVATION_ERR_CODE to pick the message. Most
 * error branches reset the code to 0, so the next start asks for a PIN again.
 */
using System;

using JalviNor.Forms.Functionality;
using JalviNor.Framework.Activation;
using JalviNor.Utils;
using JalviNor.Framework.Activation.SyncTelco;
using JalviNor.Framework.Commands;
using JalviNor.Framework.WindowCommands;
using System.Windows.Forms;
using JalviNor.Framework.Payment;
using DorvoTia.Properties.values;

namespace JalviNor.Framework.Activation.SyncTelco2
{
    [ActivationdKey("SYNCTELCO2")]
    public class SyncActivationTelco2 : ActivationBase
    {
        /// <summary>
        /// Shared by every instance and by the static handlers. It is cleared by `_Acs_Closed`, by
        /// a reply, or when the screen has timed out.
        /// </summary>
        static ActivatingScreen _Acs = null;        
        static object _Sync = new object();
        /// <summary>
        /// Used only by the reply handler, separately from `_Sync`.
        /// </summary>
        static object _NotificationSync = new object();

        public SyncActivationTelco2()
        {
        }
        protected override void StartActivationExec()
        {
            lock (_Sync)
            {
                // A live screen that has not timed out is simply brought back and the flow stops
                // here. An expired one is dropped so the flow below starts over. When there is no
                // screen, all `WsForm` windows are closed first.
                if (_Acs != null)
                {
                    if (_Acs.TimerExpired)
                        _Acs = null;
                    else
                    {
                        _Acs.Show();
                        _Acs.BringToFront(); Win32.SetForegroundWindow(Win32.FindWindow(null, _Acs.Text));
                        return;
                    }
                }
                else
                    WsForm.CloseAll();

                // Ask for the email address if the build needs one and none is stored yet
                if (Store.GetB("BUILD_HAS_EMAIL")&& Store.GetS("USEREMAIL") == "")
                {
                    EmailManager eman = new EmailManager();
                    // The PIN step runs only after the e-mail manager reports a result.
                    eman.HasResult += new EventHandler(eman_HasResult);
                    eman.GetEmail();
                }
                else
                    GetPin();
            }
        }
        void eman_HasResult(object sender, EventArgs e)
        {
            GetPin();
        }
        private void GetPin()
        {
            // The error code stored by an earlier reply decides the PIN prompt's message. A
            // nonzero code outside the two handled here shows the activation notification instead,
            // and no PIN is asked for.
            int errCode = Store.GetI("ACTIVATION_ERR_CODE");
            PINManager pm = new PINManager();
            pm.HasResult += new EventHandler(_PinManager_HasResult);
            if (errCode == (int)Constants.ActivationErrors.NO_NETWORK)
            {
                string msg = string.Format(Resources.Telco_ActivationErr3, Resources.AppTitle);
                pm.GetNewPIN(msg);
            }
            else if (errCode == 2)
            {
                string msg = string.Format(Resources.Telco_ActivationErr2, Resources.Telco_SupportNumber);
                pm.GetNewPIN(msg);
            }
            else if (errCode != 0)
            {
                _ShowActivationNotification();
            }
            else
            {
                string msg = string.Format(Resources.AsyncActivation_GetNewPIN, Resources.AppTitle);
                // This is the normal prompt, used when no error is stored.
                pm.GetNewPIN(msg, '\0');
            }
        }
        static void nfPreloaded_HasResult(object sender, EventArgs e)
        {
            NotificationForm nf0 = (NotificationForm)sender;
            if (nf0.DialogResult == DialogResult.Yes)
            {
                // The Yes answer on the preload prompt sends "REG" by SMS to the stored
                // PL_SHORTCODE. It then restarts the watcher in SMS mode and shows a new waiting
                // screen, as the PIN path does. No answers bring the DesktopExplorerWindow-class
                // window to the foreground instead.
                Messaging.SendSMS(Store.GetS("PL_SHORTCODE"), "REG");
                JalviNor.Watchers.ActivationWatcher.Mode = ChannelType.SMS;
                JalviNor.Watchers.ActivationWatcher.Stop();
                JalviNor.Watchers.ActivationWatcher.Start();

                _Acs = new ActivatingScreen();
                _Acs.Closed += new EventHandler(_Acs_Closed);
                _Acs.Show();
                _Acs.BringToFront(); Win32.SetForegroundWindow(Win32.FindWindow(null, _Acs.Text));
            }
            else
                Win32.SetForegroundWindow(Win32.FindWindow("DesktopExplorerWindow", null));
        }

        static void _PinManager_HasResult(object sender, EventArgs e)
        {
            PINManager pm = (PINManager)sender;
            string pin = pm.Pin;
            // An empty PIN ends the flow without starting the watcher or showing a screen.
            if (pin == "")
            {
                return;
            }
            // Both the SHA-1 hash and the plain PIN are stored. A successful reply later
            // overwrites UNLOCKPASSWORD with its own field and clears PT_PIN.
            Store.Set("UNLOCKPASSWORD", SHA.GetSHA1Hash(pin));
            Store.Set("PT_PIN", pin);

            JalviNor.Watchers.ActivationWatcher.Mode = ChannelType.SMS;
            // Stop then Start restarts the watcher with the SMS mode just set.
            JalviNor.Watchers.ActivationWatcher.Stop();
            JalviNor.Watchers.ActivationWatcher.Start();

            _Acs = new ActivatingScreen();
            // Hooking Closed lets `_Acs_Closed` clear the shared field, so the next start does not
            // reuse a closed form.
            _Acs.Closed += new EventHandler(_Acs_Closed);
            _Acs.Show();
            _Acs.BringToFront(); Win32.SetForegroundWindow(Win32.FindWindow(null, _Acs.Text));
        }
        static void _Acs_Closed(object sender, EventArgs e)
        {
            lock (_Sync)
            {
                _Acs = null;
            }
        }
        static void _ShowActivationNotification()
        {
            int errorCode = Store.GetI("ACTIVATION_ERR_CODE");
            
            // Check if activation was a success?
            if (errorCode == 0)
            {
                // On success the license type is queried first. The message is then the plain
                // success text, or the server variant naming the short base URL when the device
                // state is Activated. Acknowledging it executes WM_LAUNCH_NO_PIN.
                PaymentBase.GetLicenseType();
                {
                    string msg; 
                    DeviceState state = Utility.GetState();
                    msg = string.Format(Resources.AsyncActivation_Success, Resources.AppTitle);
                    if (state == DeviceState.Activated)
                        msg = string.Format(Resources.AsyncActivation_SuccessServer, Utility.GetShortBaseURL());
                    {
                        NotificationForm nf0 = new NotificationForm(msg, Resources.AppTitle, NotificationForm.NotificationType.Info);
                        nf0.HasResult += new EventHandler(nf0_HasResult);
                        nf0.Show();
                        nf0.BringToFront(); Win32.SetForegroundWindow(Win32.FindWindow(null, nf0.Text));
                        return;
                    }
                }
            }
            else
            {
                string msg;
                switch (errorCode)
                {
                    // This branch returns without resetting the stored code. `GetPin` on the next
                    // start will therefore show this notification again rather than ask for a PIN.
                    case (int)Constants.ActivationErrors.INVALID_MCC:
                        {
                            NotificationForm nf7 = new NotificationForm(
                                string.Format(Resources.TelcoActivationError7, Resources.AppTitle, Resources.TelcoLoginUrl_ErrorCode7),
                                Resources.AppTitle, NotificationForm.NotificationType.Error, true);
                            nf7.Show();
                            nf7.BringToFront(); Win32.SetForegroundWindow(Win32.FindWindow(null, nf7.Text));
                            return;
                        }
                    case (int)Constants.ActivationErrors.NO_SUBSCRIPTION:
                        // On WELNERIA builds the stored SUBSCRIPTION_URL is opened with
                        // iexplore.exe and the code is left as is. Other builds show an error and
                        // reset the code to 0.
                        if (Utility.isWELNERIABuild())
                        {
                            Win32.ProcessInfo pi = new Win32.ProcessInfo();
                            string SubscriptionUrl = Store.GetS("SUBSCRIPTION_URL");
                            Win32.CreateProcess("iexplore.exe", SubscriptionUrl, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, new byte[128], pi);
                        }
                        else
                        {
                            NotificationForm nf4 = new NotificationForm(
                                string.Format(Resources.Telco_ActivationErr4, Resources.AppTitle), Resources.AppTitle, NotificationForm.NotificationType.Error, true);
                            nf4.Show();
                            nf4.BringToFront(); Win32.SetForegroundWindow(Win32.FindWindow(null, nf4.Text));
                            Store.Set("ACTIVATION_ERR_CODE", 0);
                        }
                        break;
                    case (int)Constants.ActivationErrors.INVALID_LOGIN_URL:

                        // Only when both the preloaded-build and preload-prompt flags are set does
                        // the user get the question handled by `nfPreloaded_HasResult`. The code
                        // is then kept. Otherwise an error with the support number is shown and
                        // the code is reset.
                        if (Store.GetB("BUILD_IS_PRELOADED") && Store.GetB("PRELOAD_PROMPT"))
                        {
                            NotificationForm nf0 = new NotificationForm(
                                string.Format(Resources.SyncTelco2_Err1_Preload, Resources.AppTitle, Resources.TelcoName),
                                Resources.AppTitle, NotificationForm.NotificationType.Question);
                            nf0.HasResult += new EventHandler(nfPreloaded_HasResult);
                            nf0.Show();
                            nf0.BringToFront(); Win32.SetForegroundWindow(Win32.FindWindow(null, nf0.Text));
                            return;
                        }
                        else
                        {
                            msg = string.Format(Resources.Telco_ActivationErr1, Resources.AppTitle, Resources.Telco_SupportNumber);
                            NotificationForm nf1 = new NotificationForm(
                                        msg, Resources.AppTitle, NotificationForm.NotificationType.Error, true);
                            nf1.Show();
                            nf1.BringToFront(); Win32.SetForegroundWindow(Win32.FindWindow(null, nf1.Text));
                            Store.Set("ACTIVATION_ERR_CODE", 0);
                        }
                        break;
                    case (int)Constants.ActivationErrors.INVALID_CLIENT:
                        NotificationForm nf9 = new NotificationForm(
                                string.Format(Resources.Telco_ActivationErr9, Resources.AppTitle), Resources.AppTitle, NotificationForm.NotificationType.Error, true);
                        nf9.Show();
                        nf9.BringToFront(); Win32.SetForegroundWindow(Win32.FindWindow(null, nf9.Text));
                        Store.Set("ACTIVATION_ERR_CODE", 0);
                        break;
                    case (int)Constants.ActivationErrors.EMAIL_VALIDATION_ERROR:
                        // Clearing the stored e-mail makes the next `StartActivationExec` ask for
                        // it again on builds that need one.
                        Logger.Log("Set email to \"\"");
                        Store.Set("USEREMAIL", "");
                        NotificationForm nf10 = new NotificationForm(
                                string.Format(Resources.Telco_ActivationErr10, Resources.AppTitle), Resources.AppTitle, NotificationForm.NotificationType.Error, true);
                        nf10.Show();
                        nf10.BringToFront(); Win32.SetForegroundWindow(Win32.FindWindow(null, nf10.Text));
                        Store.Set("ACTIVATION_ERR_CODE", 0);
                        break;
                    case (int)Constants.ActivationErrors.UNSUPPORTED_HANDSET:
                        NotificationForm nf11 = new NotificationForm(
                                string.Format(Resources.Telco_ActivationErr11, Resources.AppTitle), Resources.AppTitle, NotificationForm.NotificationType.Error, true);
                        nf11.Show();
                        nf11.BringToFront(); Win32.SetForegroundWindow(Win32.FindWindow(null, nf11.Text));
                        Store.Set("ACTIVATION_ERR_CODE", 0);
                        break;
                    case (int)Constants.ActivationErrors.MULTIREGISTER:
                    
                        string greybox = string.Format(Resources.Telco_ActivationErr12, Resources.TelcoName, Utility.GetShortBaseURL());
                        NotificationForm nf12 = new NotificationForm(greybox, Resources.AppTitle, NotificationForm.NotificationType.Error, true);
                        nf12.Show();
                        nf12.BringToFront(); Win32.SetForegroundWindow(Win32.FindWindow(null, nf12.Text));
                        Store.Set("ACTIVATION_ERR_CODE", 0);
                        break;
                    case (int)Constants.ActivationErrors.UNSUPPORTED_PLATFORM:
                        // Unlike the other branches, this one waits on a modal Yes/No box. Yes
                        // stores DISCONNECT_DEVICE = 1, and either answer resets the code.
                        DialogResult dres13 = MessageBox.Show(
                            Resources.Telco_ActivationErr13, Resources.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                        if (dres13 == DialogResult.Yes)
                            Store.Set("DISCONNECT_DEVICE", 1);
                        Store.Set("ACTIVATION_ERR_CODE", 0);
                        // Codes not listed in this switch show nothing and keep their stored
                        // value.
                        break;
                }
            }
        }
        static void nf0_HasResult(object sender, EventArgs e)
        {
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NO_PIN);
        }

        protected override bool CloseAllOnActivationImpl()
        {
            // Reports false to the base class for this activation type.
            return false;
        }
        protected override void ProcessActivationResponseExec(string decMsg)
        {
            Logger.Log(
                (new string[] {"SyncActicationTelco2 ", "ProcessActication Res"})
                );
            lock (_NotificationSync)
            {
                // WINCE900002489 Close when reactivating
                if (_Acs != null)
                {
                    try
                    {
                        // Any current waiting screen is closed and forgotten before the reply is
                        // parsed. Exceptions from `Close` are ignored.
                        _Acs.Close();
                    }
                    catch (Exception)
                    {
                    }
                    _Acs = null;
                }
                Utility.GetState();
                JalviNor.Watchers.ActivationWatcher.Stop();
                // Only replies whose first character is 'a' are processed. The screen is already
                // closed and the watcher stopped either way. The second character '1' selects the
                // success layout.
                if (decMsg[0] != 'a')
                    return;
                if (decMsg[1] == '1')
                {
                    // A success reply is ignored if the device is already Activated and the stored
                    // USERNAME is not the IMEI.
                    if (Utility.GetState() == DeviceState.Activated && Store.GetS("USERNAME") != Phone.Imei)
                    {
                        Logger.Log("EXEC: Ignoring activation response as already activated and username is phone number not IMEI");
                        return;
                    }
                    Store.Set("PT_PIN", "");
                    // The fields sit at fixed offsets: key id at 3–6, server sequence at 7–9,
                    // client sequence at 10–12, encryption key at 13–44, unlock password at 45–84
                    // and username at 85–99.
                    Store.Set("KEYID", decMsg.Substring(3, 4));
                    // The three-character server sequence is parsed, incremented by one and stored
                    // back as three characters.
                    int servseqno = NumberFormat.GetIntFromBaseNumberString(decMsg.Substring(7, 3));
                    servseqno++;
                    Store.Set("SERVERSEQNO", NumberFormat.GetBaseNumberStringfromInt(servseqno, 3));
                    Store.Set("CLIENTSEQNO", decMsg.Substring(10, 3));
                    Store.Set("ENCKEY", decMsg.Substring(13, 32));

                    ulong trial = 0;
                    int licenseType = 0; // 0 --> Unknown
                    
                    string unlockPassword = decMsg.Substring(45, 40);
                    Store.Set("UNLOCKPASSWORD", unlockPassword);

                    string username = decMsg.Substring(85, 15).Trim();
                    // A trimmed username that starts with "00" and is at least 12 characters long,
                    // such as "001234567890", is replaced by the IMEI.
                    if (username.StartsWith("00") && username.Length >= 12)
                        username = Phone.Imei;
                    Store.Set("USERNAME", username);
                    Store.Set("PAYMENT_MADE_MILLISECONDS", (int)0);
                    licenseType = 4;
                    trial = 0;
                    // With `trial` at 0 the product is 0, so TRIAL_MILLISECONDS is stored as 0
                    // alongside license type 4.
                    ulong trialMillis = trial /*days*/ * 24 /*hrs*/ * 60 /*mins*/ * 60 /*secs*/ * 1000 /*millis*/;
                    if (licenseType != 0)
                    {
                        Store.Set("TRIAL_MILLISECONDS", trialMillis);
                        Store.Set("LICENSETYPE", licenseType);
                    }
                    else
                        Logger.Log("EXEC: License type is zero");
                    Store.Set("LASTIMSI", "0");
                    Utility.MarkSafeSIM();
                    Store.Set("PREVIMSI", Phone.Imsi);
                    // The error code must be 0 before `_ShowActivationNotification` runs, so that
                    // the success message is shown. `AuthSIM` starts afterwards.
                    Store.Set("ACTIVATION_ERR_CODE", 0);
                    Utility.SetState(DeviceState.Activated);

                    _ShowActivationNotification();

                    AuthSIM authSim = new AuthSIM();
                    authSim.Start();
                }
                else
                {
                    Logger.Log(
                        (new string[] {"SyncActicationTelco ", "ProcessActication Res2"})
                        );

                    // On failure the character at index 2 is read as one hex digit; for example,
                    // 'A' becomes 10. That value is stored as ACTIVATION_ERR_CODE for `GetPin` and
                    // `_ShowActivationNotification` to act on after WM_LAUNCH.
                    int errCode = int.Parse(decMsg.Substring(2, 1), System.Globalization.NumberStyles.HexNumber);

                    // Device state stays inactive
                    Utility.SetState(DeviceState.Unknown);

                    Store.Set("ACTIVATION_ERR_CODE", errCode);
                    CommandProcessor.Execute(WindowCommand.WM_LAUNCH);
                    return;
                }
            }
        }
        protected override string GetActivationString()
        {
            TActivate activate = new TActivate();
            // The outgoing request text is whatever `TActivate.ToString` produces.
            return activate.ToString();
        }
        protected override void ShowNotificationExec()
        {
            _ShowActivationNotification();
        }
    }
}
