using System;
using System.IO;
using System.Net;

namespace JalviNor.Utils
{
    /// <summary>
    /// The phone's data connection; here the machine's network is always there
    /// </summary>
    public class GPRS
    {
        public static IntPtr GPRSConnect(string url)
        {
            return new IntPtr(1);
        }

        public static void GPRSDisconnect(IntPtr connection)
        {
        }
    }

    public class WebClient
    {
        /// <summary>
        /// Posts to the address and gives back the answer's text
        /// </summary>
        public static string PostURL(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentLength = 0;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }
    }

    public class HttpUtility
    {
        public static string UrlEncode(string text)
        {
            return Uri.EscapeDataString(text);
        }
    }
}
