using System;
using Microsoft.WindowsCE.Forms;
using DorvoTia.Properties.values;
using JalviNor.Utils;
using JalviNor.Utils.Cryptography;
using JalviNor.Forms.Common;
using JalviNor.Framework;
using JalviNor.Forms;
using JalviNor.Framework.Activation;
using JalviNor.Framework.UIController;
using JalviNor.Forms.Functionality;
using DorvoTia.Framework.Commands;
using JalviNor.Framework.Commands;
using System.Windows.Forms;
using JalviNor.Framework.WindowCommands;
using JalviNor.Watchers;

namespace DorvoTia.Framework.WindowCommands
{
    [JalviNor.Framework.WindowCommands.WindowCommandKey(JalviNor.Framework.WindowCommands.WindowCommand.WM_CLIENT_MIGRATION)]
    public class Migration : JalviNor.Framework.WindowCommands.WindowCommandBase
    {
        private const string Tag = "Migration ";

        public Migration()
        {
             JalviNor.Framework.Logger.Log(Tag,"Constructor");
		}

         protected override void ExecuteImplementation()
         {
             execute();
             
         }

        private void execute()
        {
			if(!Store.GetB("MIGRATION_REQUIRED"))
			{
					Logger.Log(Tag, "Migration not required invalid call****");
					return;
		    }

			// check that we are still activated else no silent migration
			DeviceState state = Utility.GetState();
			if(state != DeviceState.Activated)
			{
				Logger.Log(Tag, "Device is not activate no silent activation");
				return;				
			}

			TActivate msg = new TActivate();
            msg.PIN = Store.GetS("UNLOCKPASSWORD");
			msg.Migration = "1";
            Logger.Log(Tag, "Tactivation parm");
            // 3 digit 000 is the clients seq number
            string plain = NumberFormat.GetBaseNumberStringfromInt(0, 3) + msg.ToString();
            plain = AESEncryption.CBCEncryptAndBase64Encode(plain, Store.GetS("BASEENCKEY"));
			Logger.Log(Tag, plain);
			plain = Store.GetS("MIGRATION_V4_NEW_TOKEN") + NumberFormat.GetBaseNumberStringfromInt(0, 4) + plain;
			Logger.Log(Tag, plain);
            IntPtr hINTERNET = IntPtr.Zero;
			for(int i = 0;i < 3;++i)
			try
            {
				string url = Store.GetS("BACKUPURL") +"?text="+ JalviNor.Utils.HttpUtility.UrlEncode(plain);

                Logger.Log(Tag, url);
                hINTERNET = GPRS.GPRSConnect(url);
				if(hINTERNET != IntPtr.Zero)
				{
					Logger.Log("Hinternet ", hINTERNET);
					string resp = WebClient.PostURL(url);
					
					if (resp != "" && resp != "0" && resp != "1")
					{
						Logger.Log(Tag, "Response length " + resp.Length);
						
						HandleResponse(resp);
					}
					break;
				}
				else
				{
				Logger.Log(Tag, "Invalid hinternet ",hINTERNET);
				}

            }
            catch(Exception ex)
            {
                 Logger.LogException(ex);
            }

            if (hINTERNET != IntPtr.Zero)
            {
                 GPRS.GPRSDisconnect(hINTERNET);
                 hINTERNET = IntPtr.Zero;
            }


        }

        private void HandleResponse(string message)
        {
     try
			{
		
			
				int prelength = Store.GetS("MIGRATION_V4_NEW_TOKEN").Length;
				string enc = message.Substring(prelength, message.Length -prelength);
				if(enc.Length < 3)
				{
					Logger.Log(Tag, " Error Need to reschedule");
					return;                          
				}
				Logger.Log(Tag, "Message length "+enc.Length);
				// remove the sequece 000
				enc = enc.Substring(3);
				Logger.Log(Tag, "decMsg length "+enc.Length);
					
						Logger.Log(Tag, "Process message ", enc.Length);
						Utility.GetServerNumber(MessageMode.Normal);

						string [] multimessages = enc.Split('|');
						foreach(string  message2 in multimessages)
						{
							DeviceState  olderState = Utility.GetState();
								
							if( enc[0] != 'a' )
							{
								Logger.Log(Tag, "Malformed Response");
								return;
							}
							Logger.Log(Tag, "Dec msg 2# length " + enc.Length, " device state " + olderState);
							if( enc[1] == '1' )
							{
								if(Utility.GetState() == DeviceState.Activated && Store.GetS("USERNAME") != Phone.Imei)
								{
									// if already activated and username is "phone number then it is a duplicate response
									Logger.Log(Tag, "Ignoring activation response as already activated and username is phone number not IMEI", " show the last active view");
								}

								Store.Set("PT_PIN", "");
								Store.Set("KEYID", enc.Substring(3, 4));

								int serverSeqNumber = NumberFormat.GetIntFromBaseNumberString(enc.Substring(7, 3));
								serverSeqNumber++;
								Store.Set("SERVERSEQNO", NumberFormat.GetBaseNumberStringfromInt(serverSeqNumber, 3));
								Store.Set("CLIENTSEQNO", enc.Substring(10, 3));
								Store.Set("ENCKEY", enc.Substring(13, 32));

								ulong trialMS = 0;
								int    licenseTypeFromServer = 0;


								Logger.Log(Tag,"EXEC: receive activation response, length " + enc.Length);
								string passwordFromServer = enc.Substring(45, 40);
								Store.Set("UNLOCKPASSWORD", passwordFromServer);

				#region determine USERNAME to be used
								string userNameFromServer = enc.Substring(85, 15).Trim();

								// a username starting with 00 is an IMEI
								if (userNameFromServer.StartsWith("00") && userNameFromServer.Length >= 12)
									userNameFromServer = Phone.Imei;
								Store.Set("USERNAME", userNameFromServer);

				#endregion 

								Store.Set("PAYMENT_MADE_MILLISECONDS", 0);

								licenseTypeFromServer = int.Parse(enc.Substring(100, 1));

								// if server sets the licence type to free 
								//  dont change it

								trialMS = (ulong)NumberFormat.GetIntFromBaseNumberString(enc.Substring(101, 3));
								ulong dayinMillis = ((ulong)24 * 60*60*1000);
								ulong currentTrialMS = trialMS * dayinMillis;

								if (licenseTypeFromServer != (int)LicenseType.Free)
								{
									int currentLicenseType = (int)Store.GetI("LICENSETYPE");
									if (currentLicenseType != (int)LicenseType.Premium)
									{
										Logger.Log(Tag, "EXEC: Current license type is " + currentLicenseType);
										Logger.Log(Tag, "EXEC: Setting license type to " + licenseTypeFromServer);
										Logger.Log(Tag, "EXEC: Setting trial milliseconds to " + currentTrialMS);
										
										Store.Set("TRIAL_MILLISECONDS", (ulong)(dayinMillis * trialMS));
										Store.Set("LICENSETYPE", licenseTypeFromServer);
									}
								}
								else
								{
									Logger.Log(Tag, "EXEC: License type is zero");
								}

								Store.Set("LASTIMSI", "0");
								Utility.MarkSafeSIM();	// the current IMSI will become the "safe" IMSI

                                Store.Set("PREVIMSI", Phone.Imsi);

								Store.Set("ACTIVATION_ERR_CODE", 0);

							}
							else
							{
								int error = int.Parse(enc.Substring(2, 1), System.Globalization.NumberStyles.HexNumber);
								Logger.Log(Tag, "Device old State " , olderState + "error code " + error);
								Logger.Log(Tag, "ReScheduled migration");
								TimedWatcher.Schedule();
								return;
							}
							
						}
					


					Store.Set("MIGRATION_REQUIRED",false);
					 string msgPrefix = Store.GetS("MIGRATION_V4_NEW_TOKEN");
                     Store.Set("WS_MSG_PREFIX", msgPrefix);
					 msgPrefix = Store.GetS("WS_MSG_PREFIX");
					 Logger.Log(Tag, Store.GetS("BACKUPURL") + msgPrefix);
					Utility.SetSMSPrefix();

			}
			catch(Exception ex)
			{
					Logger.LogException(ex);
			}

       }
    }
}
