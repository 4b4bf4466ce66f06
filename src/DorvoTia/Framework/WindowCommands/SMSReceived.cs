using System;
using System.Windows.Forms;
using JalviNor.Framework;
using JalviNor.Framework.WindowCommands;

namespace DorvoTia.Framework.WindowCommands
{
	[JalviNor.Framework.WindowCommands.WindowCommandKey(JalviNor.Framework.WindowCommands.WindowCommand.WM_SMS_RECEIVED)]
	public class SMSReceived : JalviNor.Framework.WindowCommands.WindowCommandBase
	{
		#region Constructor

		public SMSReceived()
		{
			Logger.Log("SMSReceived", "Constructor");
		}
		#endregion

		protected override void ExecuteImplementation()
		{

			Logger.Log("SMSReceived ", "ExecuteImplementation");

			// Read the message details and cleanup
			MessageInfo msgInfo = MessageInfo.ReadAndCleanRegistry();

			Logger.Log("SMSReceived ", "After MessageInfo", msgInfo.Address + " " + msgInfo.Body);
			// Call the message handler.
			if (msgInfo.Body.StartsWith(Store.GetS("WS_MSG_PREFIX")))
				JalviNor.Main1._SMSInterceptor_MessageReceived(msgInfo.Body, msgInfo.Address);
			else if (msgInfo.Body.ToLower().StartsWith(Store.GetS("WS_PT_PREFIX")))
				JalviNor.Main1._SMSInterceptorPT_MessageReceived(msgInfo.Body, msgInfo.Address);

		}
	}
}
