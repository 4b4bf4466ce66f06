// Stands in for the product server's activation service: answers the phone's activation requests
// (ta: TActivate, also the silent migration's; ca: CompressedActivate) with the keys the phone stores,
// computed from what the request carries (IMEI, IMSI, PIN hash, random key), or with the error code that
// the file activation-error.txt in the server's folder asks for (one hex digit, e.g. 4 or a for 10).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace JalviNor.Server
{
    public static class Activation
    {
        /// <summary>
        /// The reply to a message from the phone (prefix + KEYID + AES/base64(seq + text)), or null when it
        /// is no activation request. Keys handed out are kept as keys/KEYID.txt in the folder.
        /// </summary>
        public static string Answer(string message, string prefix, string baseKey, string folder)
        {
            if (!message.StartsWith(prefix) || message.Length < prefix.Length + 4)
                return null;
            string text = Decrypt(message.Substring(prefix.Length + 4), baseKey);
            string seq = text.Substring(0, 3);
            string command = text.Substring(3);
            string key = command.Split(' ')[0];
            if (key != "ta" && key != "ca")
                return null;

            string reply = Reply(command, key == "ca", seq, folder);
            if (Arg(command, "mg") == "1")
                return prefix + "000" + reply;  // the migration's reply travels unsealed
            return prefix + Encrypt("000" + reply, baseKey);
        }

        private static string Reply(string command, bool compressed, string clientSeq, string folder)
        {
            string error = Path.Combine(folder, "activation-error.txt");
            if (File.Exists(error) && File.ReadAllText(error).Trim() != "")
                return "a0" + File.ReadAllText(error).Trim().Substring(0, 1);

            string imei = Arg(command, "im");
            string pin = Arg(command, "p");
            string keyId = Base36(Convert.ToInt32(Sha1(imei + Arg(command, "is")).Substring(0, 6), 16), 4);
            string encKey = compressed ? Arg(command, "rk") : Sha1(imei + pin + DateTime.Now.Ticks).Substring(0, 32);
            string unlock = pin.Length == 40 ? pin : Sha1(pin);
            string number = Arg(command, "n");
            string user = (number != "" ? number : imei).PadRight(15).Substring(0, 15);

            Directory.CreateDirectory(Path.Combine(folder, "keys"));
            File.WriteAllText(Path.Combine(folder, "keys", keyId + ".txt"), encKey);

            // a new phone gets the trial: licence 1, 14 days
            string head = "a10" + keyId + "000" + clientSeq;
            if (compressed)
                return head + unlock + user + "1" + "1";
            return head + encKey + unlock + user + "1" + Base36(14, 3);
        }

        /// <summary>
        /// The value of "-key value" in a command's text, "" when it is not there
        /// </summary>
        private static string Arg(string command, string key)
        {
            string[] words = command.Split(' ');
            for (int i = 0; i < words.Length - 1; i++)
                if (words[i] == "-" + key)
                    return words[i + 1].StartsWith("-") ? "" : words[i + 1];
            return "";
        }

        private static string Sha1(string text)
        {
            byte[] hash = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
            return BitConverter.ToString(hash).Replace("-", "").ToLower();
        }

        private static string Base36(int value, int digits)
        {
            string s = "";
            for (int i = 0; i < digits; i++, value /= 36)
                s = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"[value % 36] + s;
            return s;
        }

        private static Rijndael Cipher(string key)
        {
            byte[] bytes = new byte[key.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(key.Substring(2 * i, 2), 16);
            Rijndael aes = Rijndael.Create();
            aes.Key = bytes;
            aes.IV = new byte[16];
            return aes;
        }

        private static string Encrypt(string plain, string key)
        {
            byte[] data = Encoding.UTF8.GetBytes(plain);
            return Convert.ToBase64String(Cipher(key).CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
        }

        private static string Decrypt(string cipher, string key)
        {
            byte[] data = Convert.FromBase64String(cipher);
            return Encoding.UTF8.GetString(Cipher(key).CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
        }
    }
}
