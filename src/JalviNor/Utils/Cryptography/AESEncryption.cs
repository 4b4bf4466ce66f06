using System;
using System.Security.Cryptography;
using System.Text;

namespace JalviNor.Utils.Cryptography
{
    /// <summary>
    /// AES in CBC mode (zero IV) with a key of 32 hex digits, the cipher text in base 64
    /// </summary>
    public class AESEncryption
    {
        private static Rijndael Cipher(string key)
        {
            byte[] bytes = new byte[key.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(key.Substring(2 * i, 2), 16);
            Rijndael aes = Rijndael.Create();
            aes.Mode = CipherMode.CBC;
            aes.Key = bytes;
            aes.IV = new byte[16];
            return aes;
        }

        public static string CBCEncryptAndBase64Encode(string plain, string key)
        {
            byte[] data = Encoding.UTF8.GetBytes(plain);
            return Convert.ToBase64String(Cipher(key).CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
        }

        public static string Base64DecodeAndCBCDecrypt(string cipher, string key)
        {
            byte[] data = Convert.FromBase64String(cipher);
            return Encoding.UTF8.GetString(Cipher(key).CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
        }
    }
}
