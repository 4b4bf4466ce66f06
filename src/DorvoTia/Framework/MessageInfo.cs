using System;
using System.Runtime.InteropServices;
using JalviNor.Framework;
using JalviNor.Utils;

namespace DorvoTia.Framework
{
	internal class MessageInfo
	{
		public string Address;
		public string Body;

		public MessageInfo()
		{
			Address = string.Empty;
			Body = string.Empty;
		}

		public static MessageInfo ReadAndCleanRegistry()
		{
			MessageInfo msg_info = new MessageInfo();
			RegistryKey subKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\selrolor\\SMS", true);
			Logger.Log("SMSREceived", subKey.GetValue("Address"));
			Logger.Log("SMSREceived", subKey.GetValue("Body"));
			msg_info.Address = (string)subKey.GetValue("Address");
			msg_info.Body = (string)subKey.GetValue("Body");
			if (msg_info.Body.EndsWith(" - GSM"))
			{
				msg_info.Body = msg_info.Body.Substring(0, msg_info.Body.Length - " - GSM".Length);
			}

			// Truncate the string to accommodate the SMS origin having data of the form "15555555555<+15555555555>"
			string smsSender = msg_info.Address;
			int position = smsSender.IndexOf("<+");
			if (position != -1 && smsSender.EndsWith(">"))
			{
				smsSender = smsSender.Substring(position + 1, (smsSender.Length - 1) - (position + 1));
				Logger.Log(smsSender);
				smsSender = smsSender.Trim();
				msg_info.Address = smsSender;
			}

			subKey.SetValue("Address", "");
			subKey.SetValue("Body", "");
			subKey.Flush();
			subKey.Close();
			return msg_info;
		}

		public static MessageInfo FromPtr(IntPtr p)
		{
			Logger.Log("MessageInfo", "FromPtr");
			MessageInfo msg_info = new MessageInfo();
			_MsgInfo msg_final = (_MsgInfo)Marshal.PtrToStructure(p, typeof(_MsgInfo));
			Logger.Log("MessageInfo", "After PtrToStructure FromPtr");
			Logger.Log("MessageInfo", " ", msg_final.Address + " " + msg_final.Body);
			msg_info.Address = msg_final.Address;
			msg_info.Body = msg_final.Body;
			return msg_info;
		}

		private struct _MsgInfo
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 120)]
			public string Address;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)]
			public string Body;
		}
	}
}
