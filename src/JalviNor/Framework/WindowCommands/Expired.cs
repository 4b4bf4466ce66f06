using System;
using JalviNor.Forms.Functionality;
using JalviNor.Utils;
using Properties = DorvoTia.Properties;
using JalviNor.Framework.Payment;

namespace JalviNor.Framework.WindowCommands
{
    /// <summary>
    /// Command when SelroLor activation expires
    /// </summary>
    [WindowCommandKey(WindowCommand.WM_EXPIRED)]
    public class Expired : WindowCommandBase
    {
        public Expired()
        {
        }

        protected override void ExecuteImplementation()
        {
            // Get previous state
            DeviceState prevState = JalviNor.Forms.Functionality.Utility.GetState();
              
            // Show notification first only if previous state is not Expired
            if (prevState != DeviceState.Expired)
            {
                // If first time happened to be in expired state is due to async race condition. Show attempt failed and return
                if (prevState == DeviceState.AsyncActivated ||  prevState == DeviceState.Unknown)
                {
                    // Set it again to unknown
                    JalviNor.Forms.Functionality.Utility.SetState(DeviceState.Unknown);
                    Store.Set("ALLOWED_ACTIVATION_ATTEMPTS", 3);
                    Notification.NotifyDialog(System.IntPtr.Zero, Properties.values.Resources.AppTitle, Properties.values.Resources.Common_ServerRegFailed, System.DateTime.Now);
                }
                else
                {
                    // Set state to expired
                    JalviNor.Forms.Functionality.Utility.SetState(DeviceState.Expired);

                    if (Store.GetUL("FEATURELEVEL_EXPIRED") != 0)
                    {
                        Notification.NotifyDialog(System.IntPtr.Zero, Properties.values.Resources.AppTitle, string.Format(Properties.values.Resources.Common_ExpiryMessage_Freemium, Properties.values.Resources.AppTitle), System.DateTime.Now);
                    }
                    else
                    {
                        Notification.NotifyDialog(System.IntPtr.Zero, Properties.values.Resources.AppTitle, string.Format(Properties.values.Resources.Common_ExpiryMessage_AllPaid, Properties.values.Resources.AppTitle), System.DateTime.Now);
                    }
                }
                Store.Set("LICENSETYPE", 0);
                PaymentBase.KillLicense();
            }            

            Store.Set("PAYMENT_MADE_MILLISECONDS", 0);
            WsForm.CloseAll();
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH);
        }
    }
}
