using System;
using System.Windows.Forms;
using JalviNor.Framework;
using JalviNor.Framework.WindowCommands;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_RENEWED)]
	public class Renewed : WindowCommandBase
	{
		public Renewed()
		{

		}

		protected override void ExecuteImplementation()
		{
			int days = Msg.WParam.ToInt32();
			bool trialRenewal = Msg.LParam.ToInt32() == 1;
			bool isTrial = Store.GetB("IS_DEBUG");
			
			JalviNor.Forms.Functionality.Utility.SetState(JalviNor.Forms.Functionality.DeviceState.Activated);

			if (isTrial)
			{
				if (trialRenewal)
				{
					JalviNor.Utils.Notification.NotifyDialog(IntPtr.Zero, DorvoTia.Properties.values.Resources.AppTitle, "Your ZenleRen Selrolor trial has been renewed for 10 minutes", System.DateTime.Now);
				}
				else
				{
					JalviNor.Utils.Notification.NotifyDialog(IntPtr.Zero, DorvoTia.Properties.values.Resources.AppTitle, "Your ZenleRen Selrolor subscription has been renewed for 10 minutes", System.DateTime.Now);
				}
				return;
			}
			else
			{
				if (trialRenewal)
				{
					JalviNor.Utils.Notification.NotifyDialog(IntPtr.Zero, DorvoTia.Properties.values.Resources.AppTitle, String.Format(DorvoTia.Properties.values.Resources.Common_RenewalMessage_Trial, DorvoTia.Properties.values.Resources.AppTitle, days.ToString()), System.DateTime.Now);
				}
				else
				{
					JalviNor.Utils.Notification.NotifyDialog(IntPtr.Zero, DorvoTia.Properties.values.Resources.AppTitle, String.Format(DorvoTia.Properties.values.Resources.Common_SubscriptionMessage_Trial, DorvoTia.Properties.values.Resources.AppTitle, days.ToString()), System.DateTime.Now);
				}
			}

			JalviNor.Forms.Functionality.WsForm.CloseAll();
			CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NO_PIN);
		}
	}
}
