/*
 * Runs the loopback state-query activation of the client. Starting activation sends an outgoing
 * HTTP state query and shows a shared wait screen. Closing that screen starts a chain of steps
 * (phone number, email, PIN, buddy number), where each helper's HasResult event calls the next
 * step and progress is kept in Store keys rather than passed along. After a PIN is set, the
 * activation watcher restarts over HTTP, and the server's reply reaches
 * ProcessActivationResponseExec, which splits a fixed-width message into stored keys and a device
 * state. The static _GettingEmail and _GettingBuddy flags hold back the final notification while
 * those lookups are pending, and _ShowActivationNotification chooses the success or error screen
 * from the stored ACTIVATION_ERR_CODE.
 */
using System;
using System.Windows.Forms;
using JalviNor.Utils;
using JalviNor.Watchers;
using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using JalviNor.Framework.Payment;
using JalviNor.Framework.WindowCommands;
using System.Security.Permissions;

namespace JalviNor.Framework.Activation.Async
{
    /// <summary>
    /// responsible for async activation of the client
    /// </summary>
    [ActivationdKey("LOOPBACKSQ")]
    public class LoopbackSQActivation : ActivationBase
    {
        /// <summary>
        /// Guards starting activation and the Action step. It is an instance field while WaitScreen
        /// and the flags are static, so it only keeps out callers on the same instance.
        /// </summary>
        private object _Sync = new object();
        /// <summary>
        /// Serializes _HandleNotification and ProcessActivationResponseExec, so reading and setting
        /// the device state and error code do not interleave between them.
        /// </summary>
        private object _NotificationSync = new object();
        /// <summary>
        /// Non-null while the state-query wait screen is open. It is cleared in ws_Closed, and also
        /// on a phone-number timeout in ws_HasResult.
        /// </summary>
        public static WaitScreen WaitScreen;
        /// <summary>
        /// True from the buddy request in _PinManager_HasResult or ws_HasResult until
        /// bman_HasResult. While it is set, _ShowActivationNotification returns without showing
        /// anything.
        /// </summary>
        private static bool _GettingBuddy = false;
        /// <summary>
        /// Set by pm_HasResult and cleared by eman_HasResult. The email request started from Action
        /// does not set it, so only the phone-number path suppresses notifications during the email
        /// lookup.
        /// </summary>
        private static bool _GettingEmail = false;

        public LoopbackSQActivation()
        { }

        /// <summary>
        /// Answers false on every call.
        /// </summary>
        protected override bool CloseAllOnActivationImpl()
        {
            return false;
        }

        protected override void StartActivationExec()
        {
            // Unlocks the phone when the stored LOCKED flag is set, before the query is sent and
            // the wait screen is shown.
            if (Store.GetB("LOCKED"))
            {
                Logger.Log("LoopbacksQActiva ", "lockcalled");
                PhoneLock.Unlock();
            }
            lock (_Sync)
            {
                // Only one state query is sent while the wait screen exists. A second call in that
                // time only brings back the last screen.
                if (null == WaitScreen)
                {
                    // One outgoing HTTP command asks for activation, buddies, email and
                    // subscription together. It is started before the wait screen is created.
                    DorvoTia.Framework.Commands.StateQuery stateQuery = new DorvoTia.Framework.Commands.StateQuery();
                    stateQuery.GetActivation = true;
                    stateQuery.GetBuddies = true;
                    stateQuery.GetEmail = true;
                    stateQuery.GetSubscription = true;
                    stateQuery.Channel = ChannelType.HTTP;
                    stateQuery.Direction = CommandDirection.Outgoing;
                    stateQuery.Start();

                    WaitScreen = new WaitScreen();
                    WaitScreen.Prompt = DorvoTia.Properties.values.Resources.StateQueryPrompt;
                    // The Closed handler is what moves the flow on. Without it, nothing after the
                    // state query would run.
                    WaitScreen.Closed += new EventHandler(ws_Closed);
                    WaitScreen.Show();
                    WaitScreen.BringToFront();
                    // The native window is found by its title text so it can be forced to the
                    // foreground above other applications.
                    Win32.SetForegroundWindow(Win32.FindWindow(null, WaitScreen.Text));
                }
                else
                    WsForm.ShowLastScreen();
            }
        }

        void ws_Closed(object sender, EventArgs e)
        {
            // Cleared before Action runs, so a later StartActivationExec sends a fresh query
            // instead of reshowing a closed screen.
            WaitScreen = null;

            lock (_Sync)
            {
                // Action takes _Sync again on the same thread. C# lock is re-entrant for the
                // owning thread, so the nested acquire does not block.
                Action();
            }
        }

        /// <summary>
        /// Chooses the next step from the stored phone number and email. With a stored number, an
        /// email-capable build and an empty USEREMAIL, it asks for the email. Every other case goes
        /// to ChkPnNPin(true). Example: number stored, email already set, leading to ChkPnNPin.
        /// </summary>
        private void Action()
        {
            string imsipref;
            lock (_Sync)
            {
                // The phone number is stored per SIM under "IMSI_" plus the current IMSI, so a SIM
                // not seen before reads as empty here and in ChkPnNPin.
                imsipref = Store.GetS("IMSI_" + Phone.Imsi);
                if (!string.IsNullOrEmpty(imsipref))
                {
                    Logger.Log("number is: " + imsipref);
                    // The email result comes back through eman_HasResult, which calls
                    // ChkPnNPin(false) so the phone number is not asked for again.
                    if (Store.GetB("BUILD_HAS_EMAIL") && Store.GetS("USEREMAIL") == "")
                    {
                        Logger.Log("number is: " + imsipref);
                        EmailManager eman = new EmailManager();
                        eman.HasResult += new EventHandler(eman_HasResult);
                        eman.GetEmail();
                    }
                    else
                        ChkPnNPin(true);
                }
                else
                {
                    // No number is stored for this SIM. Passing true lets ChkPnNPin start the
                    // phone-number lookup when there is no error code.
                    ChkPnNPin(true);
                }
            }
        }

        /// <summary>
        /// Chooses a step from ACTIVATION_ERR_CODE. NO_NETWORK resets the code and asks for a PIN.
        /// Code 2 asks for a PIN and shows the support number. Code 0 asks for the phone number
        /// (only when bPnChk is set and none is stored), otherwise asks for a PIN when none is set,
        /// otherwise notifies. Any other code goes straight to the notification.
        /// </summary>
        private void ChkPnNPin(bool bPnChk)
        {
            string imsipref = Store.GetS("IMSI_" + Phone.Imsi);
            int errCode = Store.GetI("ACTIVATION_ERR_CODE");
            PINManager pm = new PINManager();
            // The PIN manager and its handler are created on every call, including branches that
            // never call GetNewPIN.
            pm.HasResult += new EventHandler(_PinManager_HasResult);
            
            if (errCode == (int)Constants.ActivationErrors.NO_NETWORK)
            {
                // The code is reset to 0 before the prompt, so the next pass through this method
                // takes the code-0 branch.
                Store.Set("ACTIVATION_ERR_CODE", 0);
                pm.GetNewPIN(string.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr3, DorvoTia.Properties.values.Resources.AppTitle), '\0');
            }
            else
                if (errCode == 2)
                {
                    // Unlike NO_NETWORK, code 2 is not reset here, so it stays stored after the
                    // prompt.
                    pm.GetNewPIN(string.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr2, DorvoTia.Properties.values.Resources.Telco_SupportNumber), '\0');
                }
                else
                    if (errCode == 0)
                    {
                        if (bPnChk && (string.IsNullOrEmpty(imsipref)))
                        {
                            GetPhoneNumber();
                        }
                        else
                            if (string.IsNullOrEmpty(Store.GetS("UNLOCKPASSWORD")) || "7c574dfaad1858aa77c6664a7b522621cba20603" == Store.GetS("UNLOCKPASSWORD"))
                            {
                                // A stored password that is empty, or equal to the fixed value
                                // compared above, counts as no PIN, so the user is asked to choose
                                // one.
                                Logger.Log("EXEC: PIN is not set");
                                pm.GetNewPIN(string.Format(DorvoTia.Properties.values.Resources.AsyncActivation_GetNewPIN, DorvoTia.Properties.values.Resources.AppTitle), '\0');
                            }
                            else
                            {
                                _ShowActivationNotification();
                            }
                    }
                    else
                    {
                        // Every nonzero code other than NO_NETWORK and 2 goes here.
                        // _ShowActivationNotification then picks the error screen for that code.
                        _ShowActivationNotification();
                    }
        }

        /// <summary>
        /// Handler for an info screen closing. It re-runs Action unless the screen reports that it
        /// was cancelled.
        /// </summary>
        private void TutorialClosed(object sender, EventArgs args)
        {
            DorvoTia.Forms.Common.InfoScreen tutWS = (DorvoTia.Forms.Common.InfoScreen)sender;

            if (tutWS.IsCancelled) 
            {
                return;
            }
            Action();
        }

        private void GetPhoneNumber()
        {
            // On the emulator, a fixed number is stored for the current SIM and the result handler
            // is called directly. That is possible because pm_HasResult ignores both of its
            // arguments.
            if (Phone.IsEmulator())
            {
                Store.Set("IMSI_" + Phone.Imsi, "+919012345678");
                pm_HasResult(null, null);
            }
            else
            {
                PhoneNumberManager pm = new PhoneNumberManager();
                pm.HasResult += new EventHandler(pm_HasResult);
                pm.GetPhoneNumber();
            }
        }

        /// <summary>
        /// After the phone-number step, this always requests the email, whatever BUILD_HAS_EMAIL
        /// is. _GettingEmail is set first, so any notification attempted before eman_HasResult is
        /// skipped.
        /// </summary>
        private void pm_HasResult(Object sender, EventArgs e)
        {
            _GettingEmail = true;
            EmailManager eman = new EmailManager();
            eman.HasResult += new EventHandler(eman_HasResult);
            eman.GetEmail();
        }

        /// <summary>
        /// Runs when the user has entered a PIN. An empty PIN stops the flow and stores nothing.
        /// Otherwise the hash and the plain PIN are stored. With no phone number yet, a wait screen
        /// takes over through ws_HasResult. With a number, the trial license is set up and the
        /// watcher restarts.
        /// </summary>
        private void _PinManager_HasResult(object sender, EventArgs e)
        {
            PINManager pm = (PINManager)sender;
            string pin = pm.Pin;
            if (pin == "")
                return;
            //Add the computed SHA1 hash of the PIN once the user sets it
            Store.Set("UNLOCKPASSWORD", SHA.GetSHA1Hash(pin));
            // The plain PIN is kept so GetActivationString can send it while the state is
            // AsyncActivated. A successful server reply clears it.
            Store.Set("PT_PIN", pin);
            string imsipref = Store.GetS("IMSI_" + Phone.Imsi);
            if (string.IsNullOrEmpty(imsipref))
            {
                WaitScreen ws = new WaitScreen();
                ws.HasResult += new EventHandler(ws_HasResult);
                ws.Prompt = DorvoTia.Properties.values.Resources.LoopbackActivation_Wait;
                ws.Show();
                ws.BringToFront();
                Win32.SetForegroundWindow(Win32.FindWindow(null, ws.Text));
            }
            else
            {
                int licType = Store.GetI("LICENSETYPE");

                // A demo license is kept. Any other stored type, including a full license, is
                // overwritten with the trial type.
                if (licType != (int)TWsSubscriptionLicense.EWsLicenseDemo)
                    Store.Set("LICENSETYPE", (int)TWsSubscriptionLicense.EWsLicenseTrial);
                ulong milliseconds = Store.GetUL("TRIAL_PERIOD");

                // The trial period is copied into TRIAL_MILLISECONDS. A successful server reply
                // may later replace it with the server's duration.
                Store.Set("TRIAL_MILLISECONDS", milliseconds);
                ActivationWatcher.Mode = ChannelType.HTTP;
                // Stop, then Start, so the watcher restarts with the HTTP mode set on the line
                // above.
                ActivationWatcher.Stop();
                ActivationWatcher.Start();

                // The buddy number is requested only when the feature check passes and no buddy
                // list is stored. bman_HasResult then sends the email update and handles the
                // notification.
                if (FeatureManager.IsEnabled(Feature.ETrack_BuddyNotification, TWsSubscriptionLicense.EWsLicenseFullUnlimited) && Store.GetS("BUDLIST") == "")
                {//First activation on new hardware added buddy feature to server
                    Logger.Log("LoopBackSQActivation ", "_PinManager_HasResult");
                    _GettingBuddy = true;
                    BuddyManager bman = new BuddyManager();
                    bman.HasResult += new EventHandler(bman_HasResult);
                    bman.GetNewBuddyNumber(false);
                }
                else
                {
                    // On email-capable builds, this path only sends the user update (when an email
                    // is stored) and does not call _HandleNotification. Other builds go straight
                    // to the notification step.
                    if (Store.GetB("BUILD_HAS_EMAIL"))
                    {
                        string usremail = Store.GetS("USEREMAIL");
                        if (!string.IsNullOrEmpty(usremail))
                        {
                            UserUpdate userUpdate = new UserUpdate();
                            userUpdate.Email = usremail;
                            userUpdate.Channel = ChannelType.ANY;
                            userUpdate.Start();
                        }
                    }
                    else
                    {
                        _HandleNotification();
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the phone-number wait screen finishes. A timeout shows an error whose
        /// dismissal relaunches the application. Otherwise it does the same license and watcher
        /// setup as _PinManager_HasResult.
        /// </summary>
        private void ws_HasResult(object sender, EventArgs e)
        {
            WaitScreen ws = (WaitScreen)sender;
            if (ws.IsTimedOut)
            {
                // Clears the shared static screen even though this handler's screen is a local
                // one, so the next StartActivationExec sends a new state query.
                WaitScreen = null;
                NotificationForm nf = new NotificationForm(DorvoTia.Properties.values.Resources.LoopbackActivation_TimedOut, DorvoTia.Properties.values.Resources.AppTitle,
                    NotificationForm.NotificationType.Error);
                nf.HasResult += new EventHandler(nfLoopbackTimedOut_HasResult);
                nf.Show();
                nf.BringToFront();
                Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
                return;
            }
            // Unlike the PIN path, the license is set to trial here even when a demo license is
            // stored.
            Store.Set("LICENSETYPE", (int)TWsSubscriptionLicense.EWsLicenseTrial);
            ulong milliseconds = Store.GetUL("TRIAL_PERIOD");
            Store.Set("TRIAL_MILLISECONDS", milliseconds);
            ActivationWatcher.Mode = ChannelType.HTTP;
            ActivationWatcher.Stop();
            ActivationWatcher.Start();

			if (FeatureManager.IsEnabled(Feature.ETrack_BuddyNotification, TWsSubscriptionLicense.EWsLicenseFullUnlimited) && Store.GetS("BUDLIST") == "")
			{//First activation on new hardware added buddy feature to server
				Logger.Log("LoopBackSQActivation ", "ws_HasResult");
				_GettingBuddy = true;
				BuddyManager bman = new BuddyManager();
				bman.HasResult += new EventHandler(bman_HasResult);
				bman.GetNewBuddyNumber(false);
			}
			else
            {
                if (Store.GetB("BUILD_HAS_EMAIL"))
                {
                    string usremail = Store.GetS("USEREMAIL");
                    if (!string.IsNullOrEmpty(usremail))
                    {
                        UserUpdate userUpdate = new UserUpdate();
                        userUpdate.Email = usremail;
                        userUpdate.Channel = ChannelType.ANY;
                        userUpdate.Start();
                    }
                }
                else
                {
                    _HandleNotification();
                }
            }
        }

        /// <summary>
        /// Dismissing the timeout error runs the normal launch command.
        /// </summary>
        private void nfLoopbackTimedOut_HasResult(object sender, EventArgs e)
        {
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH);
        }

        /// <summary>
        /// Clears the email flag and continues with ChkPnNPin(false), so this pass does not request
        /// the phone number again.
        /// </summary>
        private void eman_HasResult(object sender, EventArgs e)
        {
            _GettingEmail = false;
            ChkPnNPin(false);
        }
        
        /// <summary>
        /// Under _NotificationSync, the state is read once. Unknown with no error code is promoted
        /// to AsyncActivated. The second test still uses that earlier value, and Unknown passes it,
        /// so that case leads to the notification. An expired state or a nonzero code leads to the
        /// launch command instead.
        /// </summary>
        private void _HandleNotification()
        {
            lock (_NotificationSync)
            {
                DeviceState ds = Utility.GetState();
                if (ds == DeviceState.Unknown && Store.GetI("ACTIVATION_ERR_CODE") == 0)
                {
                    Utility.SetState(DeviceState.AsyncActivated);
                }

                if (ds != DeviceState.Expired && Store.GetI("ACTIVATION_ERR_CODE") == 0)
                {
                    _ShowActivationNotification();
                }
                else
                {
                    CommandProcessor.Execute(WindowCommand.WM_LAUNCH);
                }
            }
        }

        /// <summary>
        /// Clears the buddy flag before _HandleNotification, so the notification is not skipped
        /// because of this lookup. The email update is sent first when one is stored.
        /// </summary>
        private void bman_HasResult(object sender, EventArgs e)
        {
            _GettingBuddy = false;
            if (Store.GetB("BUILD_HAS_EMAIL"))
            {
                string usremail = Store.GetS("USEREMAIL");
                if (!string.IsNullOrEmpty(usremail))
                {
                    UserUpdate userUpdate = new UserUpdate();
                    userUpdate.Email = usremail;
                    userUpdate.Channel = ChannelType.ANY;
                    userUpdate.Start();
                }
            }
            _HandleNotification();
        }

        protected override void ShowNotificationExec()
        {
            // The base class's notification request goes through the same checks as the activation
            // flow.
            _ShowActivationNotification();
        }

        /// <summary>
        /// Returns quietly while an email or buddy lookup is pending. If the message engine is
        /// busy, it sets NeedsAlerting and returns so the alert can be shown later. Otherwise it
        /// closes all forms and shows a screen chosen from ACTIVATION_ERR_CODE.
        /// </summary>
        private static void _ShowActivationNotification()
        {
            if (_GettingEmail || _GettingBuddy)
                return;

            Logger.Log("in _ShowActivationNotification");

            if (Engine.IsBusy(EngineActor.Message))
            {
                NeedsAlerting = true;
                return;
            }
            NeedsAlerting = false;
            WsForm.CloseAll();

            int errCode = Store.GetI("ACTIVATION_ERR_CODE");
            Logger.Log("activation errcode = " + errCode);
            if (errCode == 0)
            {
                DeviceState ds = Utility.GetState();
                string message = string.Format(
                    DorvoTia.Properties.values.Resources.AsyncActivation_Success,
                    DorvoTia.Properties.values.Resources.AppTitle);

                // The success text is replaced with the server-registration text when the state is
                // Activated.
                if (DeviceState.Activated == ds)
                {
                    message = string.Format(DorvoTia.Properties.values.Resources.AsyncActivation_SuccessServer, Utility.GetShortBaseURL());
                }
                // An Activated device gets a system notification dialog with the base URL and an
                // immediate launch, instead of the in-app form below.
                if (DeviceState.Activated == Utility.GetState())
                {
                    Notification.NotifyDialog(IntPtr.Zero, DorvoTia.Properties.values.Resources.AppTitle, string.Format(DorvoTia.Properties.values.Resources.Common_ServerRegSuccess, Utility.GetBaseURL()), DateTime.Now);
                    CommandProcessor.Execute(WindowCommand.WM_LAUNCH);
                    return;
                }
                // Shown for successful states other than Activated. Its result handler launches
                // the application without checks.
                NotificationForm nf = new NotificationForm(message, DorvoTia.Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Info);
                nf.HasResult += new EventHandler(nf0_HasResult);
                nf.Show();
                nf.BringToFront();
                Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
                return;
            }
            // Most error cases show an error form and reset the code to 0, so each error is shown
            // once. A code with no case here does nothing and stays stored.
            switch (errCode)
            {
                case (int)TActivationErrors.Subscription_Lapsed:
                    NotificationForm nf4 = new NotificationForm(string.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr4, DorvoTia.Properties.values.Resources.AppTitle), DorvoTia.Properties.values.Resources.AppTitle,
                        NotificationForm.NotificationType.Error, true);
                    nf4.Show();
                    nf4.BringToFront();
                    Win32.SetForegroundWindow(Win32.FindWindow(null, nf4.Text));
                    Store.Set("ACTIVATION_ERR_CODE", 0);
                    break;
                case (int)TActivationErrors.Internal_Error_1:
                    if (Utility.isWELNERIABuild())
                    {
                        Win32.ProcessInfo pinfo = new Win32.ProcessInfo();
                        String strURL = Store.GetS("SUBSCRIPTION_URL");
                        // On this build type, the stored subscription URL is opened in
                        // iexplore.exe as its command line. This branch does not reset the error
                        // code.
                        Win32.CreateProcess("iexplore.exe", strURL, IntPtr.Zero, IntPtr.Zero, 0,0, IntPtr.Zero, IntPtr.Zero, new byte[128], pinfo);                   
                    }
                    else
                    {
                        string msg = string.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr1, DorvoTia.Properties.values.Resources.TelcoName, Utility.GetShortBaseURL());
                        NotificationForm nf1 = new NotificationForm(msg, DorvoTia.Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Error, true);
                        nf1.Show();
                        nf1.BringToFront();
                        Win32.SetForegroundWindow(Win32.FindWindow(null, nf1.Text));
                        Store.Set("ACTIVATION_ERR_CODE", 0);
                    }
                    break;
                case (int)TActivationErrors.Demo_Lapsed:
                    NotificationForm nf9 = new NotificationForm(string.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr9, DorvoTia.Properties.values.Resources.AppTitle), DorvoTia.Properties.values.Resources.AppTitle,
                        NotificationForm.NotificationType.Error, true);
                    nf9.Show();
                    nf9.BringToFront();
                    Win32.SetForegroundWindow(Win32.FindWindow(null, nf9.Text));
                    Store.Set("ACTIVATION_ERR_CODE", 0);
                    break;
                case (int)TActivationErrors.Email_Exists:
                    Logger.Log(@"Set email to """"");
                    // The stored email is cleared, so the next pass through Action asks for it
                    // again on email-capable builds.
                    Store.Set("USEREMAIL", "");
                    NotificationForm nf10 = new NotificationForm(string.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr10, DorvoTia.Properties.values.Resources.AppTitle), DorvoTia.Properties.values.Resources.AppTitle,
                       NotificationForm.NotificationType.Error, true);
                    nf10.Show();
                    nf10.BringToFront();
                    Win32.SetForegroundWindow(Win32.FindWindow(null, nf10.Text));
                    Logger.Log("Set error code to 0");
                    Store.Set("ACTIVATION_ERR_CODE", 0);
                    break;
                case (int)TActivationErrors.ElIDExpired:
                    NotificationForm nf11 = new NotificationForm(string.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr11, DorvoTia.Properties.values.Resources.AppTitle), DorvoTia.Properties.values.Resources.AppTitle,
                       NotificationForm.NotificationType.Error, true);
                    nf11.Show();
                    nf11.BringToFront();
                    Win32.SetForegroundWindow(Win32.FindWindow(null, nf11.Text));
                    Store.Set("ACTIVATION_ERR_CODE", 0);
                    break;
                case (int)TActivationErrors.Demo_Restricted:

                    string msg12 = string.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr12, DorvoTia.Properties.values.Resources.TelcoName, Utility.GetShortBaseURL());
                    NotificationForm nf12 = new NotificationForm(msg12, DorvoTia.Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Error, true);
                    nf12.Show();
                    nf12.BringToFront();
                    Win32.SetForegroundWindow(Win32.FindWindow(null, nf12.Text));
                    Store.Set("ACTIVATION_ERR_CODE", 0);
                    break;
                case (int)TActivationErrors.Unable_To_Authenticate:
                    // The MessageBox is modal and blocks until answered. Yes sets
                    // DISCONNECT_DEVICE. The code is reset whatever the answer.
                    DialogResult res = MessageBox.Show(DorvoTia.Properties.values.Resources.Telco_ActivationErr13, DorvoTia.Properties.values.Resources.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if (res == DialogResult.Yes)
                    {
                        Store.Set("DISCONNECT_DEVICE", 1);
                    }
                    Store.Set("ACTIVATION_ERR_CODE", 0);
                    break;
            }
        }

        private static void nf0_HasResult(object sender, EventArgs e)
        {
            // Dismissing the success form launches the application with the checks-free command.
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NOCHECKS);
        }

        /// <summary>
        /// Handles the decoded server reply. The watcher is stopped for every message, including
        /// ones that are then ignored. The first character must be 'a'. A second character of '1'
        /// means success. Otherwise the third character is read as a hex error code, so "a0B"
        /// stores 11. Substring and indexing throw on inputs shorter than their fields: at least
        /// 104 characters for success, or 3 for an error.
        /// </summary>
        protected override void ProcessActivationResponseExec(string decMsg)
        {
            Logger.Log("in LoopbackSQActivation.cs: ProcessActivationResponseExec");

            lock (_NotificationSync)
            {
                DeviceState ds = Utility.GetState();

                ActivationWatcher.Stop();

                /* Check to see if the message is an a*/
                if (decMsg[0] != 'a') return;

                /* Check to see if the message is a01 */
                if (decMsg[1] == '1')
                {
                    Logger.Log("in LoopbackSQActivation.cs: a1 received");
                    // A success reply is ignored when the device is already Activated and the
                    // stored username differs from the IMEI.
                    if (DeviceState.Activated == Utility.GetState() && Store.GetS("USERNAME") != Phone.Imei)
                    {
                        Logger.Log("EXEC: Ignoring activation response as already activated and username is phone number not IMEI");
                        return;
                    }

                    Store.Set("PT_PIN", "");
                    // Fixed layout after "a1": 3–6 key id, 7–9 server sequence, 10–12 client
                    // sequence, 13–44 encryption key, 45–84 shared secret, 85–99 username, 100
                    // license type digit, 101–103 license days.
                    Store.Set("KEYID", decMsg.Substring(3, 4));
                    // The server sequence is advanced by one before it is stored. If the three
                    // characters parse to 5, the stored value is 6, formatted back into three
                    // characters.
                    int newServerSeqNo = NumberFormat.GetIntFromBaseNumberString(decMsg.Substring(7, 3));
                    newServerSeqNo++;
                    Store.Set("SERVERSEQNO", NumberFormat.GetBaseNumberStringfromInt(newServerSeqNo, 3));
                    Store.Set("CLIENTSEQNO", decMsg.Substring(10, 3));
                    Store.Set("ENCKEY", decMsg.Substring(13, 32));
                    ulong licenseDurationDays = 0;
                    int serverLicenseType = 0;
                    string SharedSecret = decMsg.Substring(45, 40);
                    // The shared secret replaces the local PIN hash stored in
                    // _PinManager_HasResult, and the plain PT_PIN was cleared above.
                    Store.Set("UNLOCKPASSWORD", SharedSecret);

                    string userName = decMsg.Substring(85, 15).Trim();
                    // After trimming, a username that starts with "00" and has 12 or more
                    // characters is replaced by the device IMEI. For example, "00123456789012"
                    // becomes the IMEI.
                    if (userName.StartsWith("00") && userName.Length >= 12)
                    {// IMEI is 15 digits
                        userName = Phone.Imei;
                    }
                    Store.Set("USERNAME", userName);

                    Store.Set("PAYMENT_MADE_MILLISECONDS", 0);
                    // The single type character goes through int.Parse, so a non-digit throws
                    // FormatException.
                    serverLicenseType = int.Parse(decMsg.Substring(100, 1));
                    licenseDurationDays = (ulong)NumberFormat.GetIntFromBaseNumberString(decMsg.Substring(101, 3));

                    // Days are converted to milliseconds: 30 days gives 30 × 86,400,000 =
                    // 2,592,000,000. The ulong arithmetic cannot overflow for a three-character
                    // day count.
                    ulong durationMilliseconds = licenseDurationDays * 24 * 60 * 60 * 1000;
                    if (serverLicenseType != 0)//Server sent a valid license type
                    {
                        // The server's type is accepted only when it is at least the stored type.
                        // A periodic or trial license with 0 days is then marked Activated and
                        // sent to the expired command.
                        if (serverLicenseType >= Store.GetI("LICENSETYPE"))
                        {
                            Logger.Log("EXEC: Current license type is " + Store.GetI("LICENSETYPE"));
                            Logger.Log("EXEC: Setting to server license type " + serverLicenseType);

                            Store.Set("LICENSETYPE", serverLicenseType);
                            Store.Set("TRIAL_MILLISECONDS", durationMilliseconds);
                            if ((serverLicenseType == (int)TWsSubscriptionLicense.EWsLicenseFullPeriodic
                                || serverLicenseType == (int)TWsSubscriptionLicense.EWsLicenseTrial) && (licenseDurationDays == 0))
                            {
                                Utility.SetState(DeviceState.Activated);
                                CommandProcessor.Execute(WindowCommand.WM_EXPIRED);
                            }
                            else
                            {
                                Utility.SetState(DeviceState.Activated);
                            }
                        }
                        else
                        {// There is a subscription number issue, let the user go through payment
                            // A lower server type keeps the local one and sends a Subscribe with
                            // days taken from TRIAL_MILLISECONDS. For example, 1,296,000,000 ms
                            // gives 15 days, and integer division drops any part of a day.
                            Logger.Log("EXEC: Current license type is " + Store.GetI("LICENSETYPE"));
                            Logger.Log("EXEC: Setting server license type from " + serverLicenseType + " to " + Store.GetI("LICENSETYPE"));
                            Subscribe sub = new Subscribe();
                            sub.SubscriptionLengthDays = (int)(Store.GetUL("TRIAL_MILLISECONDS") / (24 * 60 * 60 * 1000));
                            sub.Start();
                            //successful or not, assume it is so in this case
                            if ((sub.LicenseType == TWsSubscriptionLicense.EWsLicenseFullPeriodic ||
                                 sub.LicenseType == TWsSubscriptionLicense.EWsLicenseTrial) &&
                                 sub.SubscriptionLengthDays == 0)
                            {/* User Expired */
                                Utility.SetState(DeviceState.Activated);
                                CommandProcessor.Execute(WindowCommand.WM_EXPIRED);
                            }
                            else
                            {
                                Utility.SetState(DeviceState.Activated);
                            }
                        }
                    }
                    else
                    { 
                        // A zero type from the server is handled the same way as a lower type: the
                        // local license is resubmitted through Subscribe.
                        Logger.Log("EXEC: License type from server is zero");
                        //sanity check if client didn't recieve any license type from server
                        Logger.Log("EXEC: Current license type is " + Store.GetI("LICENSETYPE"));
                        Logger.Log("EXEC: Setting server license type from " + serverLicenseType + " to " + Store.GetI("LICENSETYPE"));
                        Subscribe sub = new Subscribe();
                        sub.SubscriptionLengthDays = (int)(Store.GetUL("TRIAL_MILLISECONDS") / (24 * 60 * 60 * 1000));
                        sub.Start();
                        //successful or not, assume it is so in this case
                        if ((sub.LicenseType == TWsSubscriptionLicense.EWsLicenseFullPeriodic ||
                             sub.LicenseType == TWsSubscriptionLicense.EWsLicenseTrial) &&
                             sub.SubscriptionLengthDays == 0)
                        {/* User Expired */
                            Utility.SetState(DeviceState.Activated);
                            CommandProcessor.Execute(WindowCommand.WM_EXPIRED);
                        }
                        else
                        {
                            Utility.SetState(DeviceState.Activated);
                        }
                    }

                    // These steps run after every accepted success reply: SIM bookkeeping is
                    // updated, the error code is cleared, and SIM authentication is started.
                    Store.Set("LASTIMSI", "0");

                    Utility.MarkSafeSIM();
                    Store.Set("PREVIMSI", Phone.Imsi);
                    Store.Set("ACTIVATION_ERR_CODE", 0);

                    AuthSIM authsim = new AuthSIM();
                    authsim.Start();
                    // Re-runs the step chain while holding _NotificationSync. With a number stored
                    // and the password now the shared secret, ChkPnNPin reaches the notification
                    // unless the email is still missing.
                    Action();
                }
                else
                {//Server has responded with an error
                    int errorCode = int.Parse(decMsg.Substring(2, 1), System.Globalization.NumberStyles.HexNumber);
                    Logger.Log("Parsed error code is : " + errorCode);
                    // The device returns to Unknown and the code is stored, so the next ChkPnNPin
                    // or notification pass shows the matching error. The application is relaunched
                    // only when the state before this reply was AsyncActivated.
                    Utility.SetState(DeviceState.Unknown);
                    Logger.Log("Set activation error code to " + errorCode);
                    Store.Set("ACTIVATION_ERR_CODE", errorCode);
                    if (ds == DeviceState.AsyncActivated)
                        CommandProcessor.Execute(WindowCommand.WM_LAUNCH);
                    return;
                }
            }
        }

        /// <summary>
        /// Builds the activation request. The PIN entered earlier is included only while the state
        /// is AsyncActivated. In any other state the PIN is left as TActivate's default.
        /// </summary>
        protected override string GetActivationString()
        {
            TActivate activate = new TActivate();
            if (DeviceState.AsyncActivated == Utility.GetState())
            {
                activate.PIN = Store.GetS("PT_PIN");
            }
            return activate.ToString();
        }
    }
}
