using System;
using System.Windows.Forms;

using Phone = JalviNor.Utils.Phone;

using JalviNor.Framework;
using JalviNor.Utils;
using JalviNor.Forms.Functionality;
using JalviNor.Framework.Commands;
using JalviNor.Framework.WindowCommands;
using JalviNor.Framework.Payment;
using JalviNor.Watchers;
using JalviNor.Framework.Activation;

namespace JalviNor.Framework.Activation.SyncTelco
{
    /// <summary>
    /// Activation manager to activate the device with the server.
    /// </summary>
    [ActivationdKey("SYNCTELCO")]
    public class SyncActivationTelco : ActivationBase
    {
        private object _Sync = new object();
        private object _NotificationSync = new object();

        /// <summary>
        /// Default Constructor
        /// </summary>
        public SyncActivationTelco()
        {
        }

        protected override void StartActivationExec()
        {
			lock (_Sync)
			{
				if (Store.GetB("BUILD_HAS_EMAIL") && Store.GetS("USEREMAIL") == "")
				{
					EmailManager eman = new EmailManager();
					eman.HasResult +=new EventHandler(eman_HasResult);
					eman.GetEmail();
				}
				else
				{
					GetPin();
				}
			}
        }

        private void eman_HasResult(object sender, EventArgs e)
        {
		    // have our email
			GetPin();
        }

		private void GetPin()
		{
			// Check failure to activate error codes
	  		int errorCode = Store.GetI("ACTIVATION_ERR_CODE");
			PINManager
				_PinManager = new PINManager();
			_PinManager.HasResult +=new EventHandler(_PinManager_HasResult);
            if (errorCode == ((int)Constants.ActivationErrors.NO_NETWORK))
			{
				_PinManager.GetNewPIN(string.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr3, DorvoTia.Properties.values.Resources.AppTitle));
			}
			else if (errorCode == 2)
			{
				_PinManager.GetNewPIN(string.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr2, DorvoTia.Properties.values.Resources.Telco_SupportNumber));
			}
			else if (errorCode != 0)
			{
				_ShowActivationNotification();
			}
			else
			{
				//check whether its preloaded sim.
				if ((Store.GetB("BUILD_IS_PRELOADED") && Store.GetB("PRELOAD_PROMPT")))
				{
					NotificationForm
						nfPreloaded = new NotificationForm(string.Format(DorvoTia.Properties.values.Resources.SyncTelco_Preloaded_Prompt, 
						DorvoTia.Properties.values.Resources.AppTitle, DorvoTia.Properties.values.Resources.TelcoName),
						DorvoTia.Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Question);
					nfPreloaded.HasResult +=new EventHandler(nfPreloaded_HasResult);
					nfPreloaded.Show();
                    nfPreloaded.BringToFront();
                    Win32.SetForegroundWindow( Win32.FindWindow(null, nfPreloaded.Text));
				}
				else
				{
					_PinManager.GetNewPIN(string.Format(DorvoTia.Properties.values.Resources.AsyncActivation_GetNewPIN,
						DorvoTia.Properties.values.Resources.AppTitle), '\0');
				}
			}
		}

		private void nfPreloaded_HasResult(object sender, EventArgs e)
		{
			NotificationForm
				_NotificationForm = (NotificationForm)sender;
			if (_NotificationForm.DialogResult == DialogResult.Yes)
			{
				// send "1" to SYNCTELCO preloaded shortcode.
                Messaging.SendSMS(Store.GetS("PL_SHORTCODE"), "1");
				//
				PINManager
					_PinManager1 = new PINManager();
				_PinManager1.HasResult +=new EventHandler(_PinManager_HasResult);
				_PinManager1.GetNewPIN(string.Format(DorvoTia.Properties.values.Resources.AsyncActivation_GetNewPIN,
					DorvoTia.Properties.values.Resources.AppTitle), '\0');
			}
		}
		
        
        private void _PinManager_HasResult(object sender, EventArgs e)
        {
			PINManager
				_PinManager = (PINManager)sender;
            string pin = _PinManager.Pin;
            if (pin == "")
            {
                return;
            }

            Store.Set("UNLOCKPASSWORD", SHA.GetSHA1Hash(pin));
            Store.Set("PT_PIN", pin);

            ActivationWatcher.Mode = ChannelType.SMS;
            ActivationWatcher.Stop();
            ActivationWatcher.Start();

            // Show the activating screen
            ActivatingScreen
                _ActivatingScreen = new ActivatingScreen();
            _ActivatingScreen.Show();
            _ActivatingScreen.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, _ActivatingScreen.Text));
        }

        private static void _ShowActivationNotification()
        {
            int errorCode = Store.GetI("ACTIVATION_ERR_CODE");
            #region Success case
            if (errorCode == 0)
            {
                int licenseType = (int)PaymentBase.GetLicenseType();                
                DeviceState state = Utility.GetState();
                string msg = string.Format(DorvoTia.Properties.values.Resources.AsyncActivation_Success, DorvoTia.Properties.values.Resources.AppTitle);
                if (state == DeviceState.Activated)
                {
                     msg = string.Format(DorvoTia.Properties.values.Resources.AsyncActivation_SuccessServer, Utility.GetShortBaseURL());
                }
                NotificationForm
                    _NotificationForm = new NotificationForm(msg, DorvoTia.Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Info);
				_NotificationForm.HasResult +=new EventHandler(nf0_HasResult);
                _NotificationForm.Show();
                _NotificationForm.BringToFront();
                Win32.SetForegroundWindow(Win32.FindWindow(null, _NotificationForm.Text));
            }
            #endregion
            else
            {
                switch (errorCode)
                {
                    case ((int)Constants.ActivationErrors.INVALID_MCC):
						NotificationForm
							_NotificationForm3 = new NotificationForm(string.Format(DorvoTia.Properties.values.Resources.TelcoActivationError7, DorvoTia.Properties.values.Resources.AppTitle, DorvoTia.Properties.values.Resources.TelcoLoginUrl_ErrorCode7), 
							DorvoTia.Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Error, true);
						_NotificationForm3.Show();
						_NotificationForm3.BringToFront();
						Win32.SetForegroundWindow(Win32.FindWindow(null, _NotificationForm3.Text));
						break;
					case ((int)Constants.ActivationErrors.NO_SUBSCRIPTION):
						if (Utility.isWELNERIABuild())
						{
							Win32.ProcessInfo
								procInfo = new Win32.ProcessInfo();
							string _url = Store.GetS("SUBSCRIPTION_URL");
							Win32.CreateProcess("iexplore.exe",
								_url,
								IntPtr.Zero,
								IntPtr.Zero,
								0,
								0,
								IntPtr.Zero,
								IntPtr.Zero,
								new byte[128],
								procInfo);
						}
						else
						{
							NotificationForm
								_NotificationForm1 = new NotificationForm(string.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr4, DorvoTia.Properties.values.Resources.AppTitle),
								DorvoTia.Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Error, true);
							_NotificationForm1.Show();
							_NotificationForm1.BringToFront();
							Win32.SetForegroundWindow(Win32.FindWindow(null, _NotificationForm1.Text));
							Store.Set("ACTIVATION_ERR_CODE", (int)Constants.ActivationErrors.NONE);
						}
						break;
					case ((int)Constants.ActivationErrors.INVALID_LOGIN_URL):
						string _errmsg = string.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr1, DorvoTia.Properties.values.Resources.AppTitle, DorvoTia.Properties.values.Resources.Telco_SupportNumber);
						NotificationForm
							_NotificationForm2 = new NotificationForm(_errmsg, DorvoTia.Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Error, true);
						_NotificationForm2.Show();
						_NotificationForm2.BringToFront();
						Win32.SetForegroundWindow(Win32.FindWindow(null, _NotificationForm2.Text));
						Store.Set("ACTIVATION_ERR_CODE", (int)Constants.ActivationErrors.NONE);
						break;
					case ((int)Constants.ActivationErrors.INVALID_CLIENT):
						NotificationForm
							_NotificationForm4 = new NotificationForm(string.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr9, DorvoTia.Properties.values.Resources.AppTitle), 
							DorvoTia.Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Error, true);
						_NotificationForm4.Show();
						_NotificationForm4.BringToFront();
						Win32.SetForegroundWindow(Win32.FindWindow(null, _NotificationForm4.Text));
						Store.Set("ACTIVATION_ERR_CODE", (int)Constants.ActivationErrors.NONE);
						break;
					case ((int)Constants.ActivationErrors.EMAIL_VALIDATION_ERROR):
						Logger.Log("Set email to \"\"");
						Store.Set("USEREMAIL", "");
						NotificationForm
							_NotificationForm5 = new NotificationForm(string.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr10, DorvoTia.Properties.values.Resources.AppTitle),
							DorvoTia.Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Error, true);
						_NotificationForm5.Show();
						_NotificationForm5.BringToFront();
						Win32.SetForegroundWindow(Win32.FindWindow(null, _NotificationForm5.Text));
						Store.Set("ACTIVATION_ERR_CODE", (int)Constants.ActivationErrors.NONE);
						break;
					case ((int)Constants.ActivationErrors.UNSUPPORTED_HANDSET):
						NotificationForm
							_NotificationForm6 = new NotificationForm(string.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr11, DorvoTia.Properties.values.Resources.AppTitle),
							DorvoTia.Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Error, true);
						_NotificationForm6.Show();
						_NotificationForm6.BringToFront();
						Win32.SetForegroundWindow(Win32.FindWindow(null, _NotificationForm6.Text));
						Store.Set("ACTIVATION_ERR_CODE", (int)Constants.ActivationErrors.NONE);
						break;
					case ((int)Constants.ActivationErrors.MULTIREGISTER):
						string _multierrmsg = string.Format(DorvoTia.Properties.values.Resources.Telco_ActivationErr12,  DorvoTia.Properties.values.Resources.TelcoName, Utility.GetShortBaseURL());
						NotificationForm
							_NotificationForm7 = new NotificationForm(_multierrmsg, DorvoTia.Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Error, true);
						_NotificationForm7.Show();
						_NotificationForm7.BringToFront();
						Win32.SetForegroundWindow(Win32.FindWindow(null, _NotificationForm7.Text));
						Store.Set("ACTIVATION_ERR_CODE", (int)Constants.ActivationErrors.NONE);
						break;
					case ((int)Constants.ActivationErrors.UNSUPPORTED_PLATFORM):
					DialogResult result = MessageBox.Show(DorvoTia.Properties.values.Resources.Telco_ActivationErr13,
						DorvoTia.Properties.values.Resources.AppTitle,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button1);

					if (result == DialogResult.Yes)
					{
						Store.Set("DISCONNECT_DEVICE", 1);
					}

					Store.Set("ACTIVATION_ERR_CODE", (int)Constants.ActivationErrors.NONE);
		                break;
                }
            }
        }

        private static void nf0_HasResult(object sender, EventArgs e)
        {
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NO_PIN);
        }


        protected override void ProcessActivationResponseExec(string decMsg)
        {
            Logger.Log("SyncActicationTelco ","ProcessActication Res");
            lock (_NotificationSync)
            {                
                DeviceState state = Utility.GetState();
                ActivationWatcher.Stop();

                //Check message type. Activation response.
                if (decMsg[0] != 'a')
                {
                    return;
                }

                if (decMsg[1] == '1') //Activation OK
                {
                    //Make sure that we don't receive late activation responses
                    if ((Utility.GetState() == DeviceState.Activated)
                        && Store.GetS("USERNAME") != Phone.Imei)
                    {
                        Logger.Log("EXEC: Ignoring activation response as already activated and username is phone number not IMEI");
                        return;
                    }

                    Store.Set("PT_PIN", "");//delete the PIN

                    Store.Set("KEYID", decMsg.Substring(3, 4));
                    int serverSN = NumberFormat.GetIntFromBaseNumberString(decMsg.Substring(7, 3));
                    serverSN++; //server has used this sequence;
                    Store.Set("SERVERSEQNO", NumberFormat.GetBaseNumberStringfromInt(serverSN, 3));
                    Store.Set("CLIENTSEQNO", decMsg.Substring(10, 3));
                    Store.Set("ENCKEY", decMsg.Substring(13, 32));
                    ulong trialDays = 0;
                    int licenseType = 0;

                    string pass = decMsg.Substring(45, 40);
                    Store.Set("UNLOCKPASSWORD", pass);
                    string username = decMsg.Substring(85, 15).Trim();
                    if (username.StartsWith("00") && username.Length >= 12)
                    {
                        username = Phone.Imei;
                    }
                    Store.Set("USERNAME", username);
                    Store.Set("PAYMENT_MADE_MILLISECONDS", 0);

                    licenseType = 4;

					trialDays = 0;

                    ulong trialMillisecs = trialDays * 24 * 60 * 60 * 1000;

                    //Set data values
                    if (licenseType != 0)
                    {
                        Store.Set("TRIAL_MILLISECONDS", trialMillisecs);
                        Store.Set("LICENSETYPE", licenseType);
                    }
                    else
                    {
                        Logger.Log("EXEC: License type is zero");
                    }

                    Store.Set("LASTIMSI", "0");
                    Utility.MarkSafeSIM();
                    Store.Set("PREVIMSI", Phone.Imsi);
                    Store.Set("ACTIVATION_ERR_CODE", (int)Constants.ActivationErrors.NONE);
                    Utility.SetState(DeviceState.Activated);
                    _ShowActivationNotification();
                    
                    //Create SIM authentication object which starts the process
                    AuthSIM
                        _AuthSIM = new AuthSIM();
                    _AuthSIM.Start();
                }
                else //Error 
                {
					Logger.Log("SyncActicationTelco ","ProcessActication Res1");
                    // Handle error codes from server
                    int errorCode = int.Parse(decMsg.Substring(2, 1), System.Globalization.NumberStyles.HexNumber); 
                                        
                    Utility.SetState(DeviceState.Unknown);
                    Store.Set("ACTIVATION_ERR_CODE", errorCode);
                    CommandProcessor.Execute(WindowCommand.WM_LAUNCH);
                }                
            }
        }

        protected override string GetActivationString()
        {
            TActivate
                _TActivate = new TActivate();
            return _TActivate.ToString();
        }

        protected override void ShowNotificationExec()
        {
            _ShowActivationNotification();
        }

    }
}
