using System;
using System.Text;
using System.Security.Cryptography;

namespace JalviNor.Utils
{
    public class SHA
    {
        /// <summary>
        /// SHA-1 of the text as 40 lower-case hex digits
        /// </summary>
        public static string GetSHA1Hash(string text)
        {
            byte[] hash = new SHA1Managed().ComputeHash(Encoding.UTF8.GetBytes(text));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}
