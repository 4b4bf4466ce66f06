using System;
using System.IO;
using System.Linq;
using Xunit;
using JalviNor.Framework;
using JalviNor.Framework.PlainTextCommands;
using JalviNor.Framework.WindowCommands;
using JalviNor.Utils.Cryptography;
using Registry = JalviNor.Utils.Registry;
using SHA = JalviNor.Utils.SHA;

namespace JalviNor.Tests
{
    /// <summary>Remote commands arrive by SMS, are executed and acknowledged.</summary>
    [Collection("Phone")]
    public class CommandTests
    {
        static string Key
        {
            get { return Store.GetS("ENCKEY") != "" ? Store.GetS("ENCKEY") : Store.GetS("BASEENCKEY"); }
        }

        /// <summary>Delivers an SMS as the phone does: registry values, then WM_SMS_RECEIVED.</summary>
        public static void Sms(string body)
        {
            var key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\selrolor\\SMS");
            key.SetValue("Address", "+15550199");
            key.SetValue("Body", body);
            key.Flush();
            CommandProcessor.Execute(WindowCommand.WM_SMS_RECEIVED);
        }

        /// <summary>The texts the phone sent to the server, opened.</summary>
        public static string[] SentToServer()
        {
            string prefix = Store.GetS("WS_MSG_PREFIX");
            return Directory.GetFiles(Path.Combine(Phone.Device, "sms"), "out*.txt")
                .Select(f => File.ReadAllText(f).Split(new[] { "\n\n" }, 2, StringSplitOptions.None).Last())
                .Where(b => b.StartsWith(prefix))
                .Select(b => AESEncryption.Base64DecodeAndCBCDecrypt(b.Substring(prefix.Length + 4), Key).Substring(3))
                .ToArray();
        }

        [Fact]
        public void EncryptedSmsCommandRunsAndIsAcknowledged()
        {
            Sms(Store.GetS("WS_MSG_PREFIX") + AESEncryption.CBCEncryptAndBase64Encode("001uu -p 654321", Key));
            Phone.Until(() => Store.GetS("UNLOCKPASSWORD") == SHA.GetSHA1Hash("654321"));
            Phone.Until(() => SentToServer().Contains("ack -cm uu -co success"));
        }

        [Fact]
        public void PlainTextCommandNeedsThePin()
        {
            Store.Set("UNLOCKPASSWORD", SHA.GetSHA1Hash("123456"));
            CommandParseFailureReason reason;
            Assert.Null(SelroLorCommandProcessor.Parse("ws: 000000 uu -p 111111", out reason));
            Assert.Equal(CommandParseFailureReason.IncorrectPIN, reason);
            Assert.Null(SelroLorCommandProcessor.Parse("ws: 123456", out reason));
            Assert.Equal(CommandParseFailureReason.IncorrectFormat, reason);

            int acks = SentToServer().Count(t => t == "ack -cm expire -co success");
            Sms("ws: 123456 expire");
            Phone.Until(() => SentToServer().Count(t => t == "ack -cm expire -co success") == acks + 1);
        }
    }
}
