using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using JalviNor.Forms.Functionality;
using JalviNor.Framework.Activation;
using JalviNor.Utils;
using JalviNor.Utils.Cryptography;

namespace JalviNor.Framework
{
    /// <summary>
    /// An SMS to send
    /// </summary>
    public class SMSPacket
    {
        public string SendToNumber = "";
        public string Message = "";
        public ChannelType Type = ChannelType.SMS;
        public MessageMode Mode = MessageMode.Normal;
        public bool IsPlainText = false;
    }

    /// <summary>
    /// The phone's talk with the server. A message is WS_MSG_PREFIX + KEYID + AES/base64(sequence number + text),
    /// sent as an SMS to the server's number or over HTTP to BACKUPURL?text=; the server answers in the same form
    /// (without KEYID), several commands separated by '|'; a reply "a0..." or "a1..." answers the activation request.
    /// </summary>
    public class Messaging
    {
        private const string Tag = "Messaging ";
        private static object _Sync = new object();

        private static string Key
        {
            get { return Store.GetS("ENCKEY") != "" ? Store.GetS("ENCKEY") : Store.GetS("BASEENCKEY"); }
        }

        /// <summary>
        /// The text sealed for the server, with the next client sequence number
        /// </summary>
        private static string Seal(string text)
        {
            lock (_Sync)
            {
                int seq = (NumberFormat.GetIntFromBaseNumberString(Store.GetS("CLIENTSEQNO")) + 1) % (36 * 36 * 36);
                Store.Set("CLIENTSEQNO", NumberFormat.GetBaseNumberStringfromInt(seq, 3));
                return Store.GetS("WS_MSG_PREFIX") + Store.GetS("KEYID")
                    + AESEncryption.CBCEncryptAndBase64Encode(NumberFormat.GetBaseNumberStringfromInt(seq, 3) + text, Key);
            }
        }

        public static string GetURL(string text)
        {
            return Store.GetS("BACKUPURL") + "?text=" + HttpUtility.UrlEncode(Seal(text));
        }

        public static void SendSMS(string number, string text)
        {
            Logger.Log(Tag, "SendSMS to ", number);
            string outbox = Path.Combine(FileSystem.Device, "sms");
            Directory.CreateDirectory(outbox);
            File.WriteAllText(Path.Combine(outbox, "out" + DateTime.Now.Ticks + ".txt"),
                "Folder: Outbox\nTo: " + number + "\nTime: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\n\n" + text);
        }

        public static void SendSMS(SMSPacket packet)
        {
            string number = packet.SendToNumber != "" ? packet.SendToNumber : Utility.GetServerNumber(packet.Mode);
            SendSMS(number, packet.IsPlainText ? packet.Message : Seal(packet.Message));
        }

        /// <summary>
        /// Sends a command text to the server over the channel; what the server answers over HTTP is received
        /// after the sender's next lines, as an answer over the air is: on the UI thread once it is free
        /// </summary>
        public static void Send(string text, ChannelType channel)
        {
            Logger.Log(Tag, "Send ", text);
            if (channel == ChannelType.SMS)
            {
                SendSMS(Utility.GetServerNumber(MessageMode.Normal), Seal(text));
                return;
            }
            string url = GetURL(text);
            IntPtr connection = GPRS.GPRSConnect(url);
            try
            {
                string response = WebClient.PostURL(url);
                if (response == "" || response == "0" || response == "1")
                    return;
                SynchronizationContext ui = SynchronizationContext.Current as WindowsFormsSynchronizationContext;
                if (ui != null)
                    ui.Post(delegate { Receive(response, ChannelType.HTTP); }, null);
                else
                    Receive(response, ChannelType.HTTP);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                if (channel == ChannelType.ANY)
                    SendSMS(Utility.GetServerNumber(MessageMode.Normal), Seal(text));
            }
            finally
            {
                GPRS.GPRSDisconnect(connection);
            }
        }

        /// <summary>
        /// The server's text opened: its sequence number is stored and dropped. An SMS the phone sent
        /// itself (PhoneNumberManager's Verify) comes back with its KEYID.
        /// </summary>
        public static string Open(string message)
        {
            string prefix = Store.GetS("WS_MSG_PREFIX");
            if (message.Substring(prefix.Length).StartsWith(Store.GetS("KEYID")))
                prefix += Store.GetS("KEYID");
            string text = AESEncryption.Base64DecodeAndCBCDecrypt(message.Substring(prefix.Length), Key);
            Store.Set("SERVERSEQNO", text.Substring(0, 3));
            return text.Substring(3);
        }

        /// <summary>
        /// Executes each command of a message from the server
        /// </summary>
        public static void Receive(string message, ChannelType channel)
        {
            foreach (string text in Open(message).Split('|'))
            {
                CommandBase command = CommandBase.Parse(text, CommandDirection.Incoming, channel);
                if (command == null && (text.StartsWith("a0") || text.StartsWith("a1")))
                {
                    ActivationBase.ProcessActivationResponse(text);
                    continue;
                }
                if (command == null)
                {
                    Logger.Log(Tag, "Unknown command ", text);
                    continue;
                }
                command.Start();
            }
        }
    }
}
