using System;
using System.IO;
using System.Text;
using JalviNor.Utils;

namespace JalviNor.Framework
{
    /// <summary>
    /// Helper class for logging
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Lock obj.
        /// </summary>
        private static Object _Sync = new object();

        /// <summary>
        /// Logs the specified message
        /// </summary>
        /// <param name="message">Message</param>
        public static void Log(string message)
        {
            lock (_Sync)
            {
                string configPath = Path.Combine(FileSystem.SelroLor, "le.txt");
                if (File.Exists(configPath))
                {
                    bool success = false;
                    int tries = 5;
                    while (!success && tries > 0)
                    {

                        try
                        {
                            TextWriter w = new StreamWriter("\\log.txt", true);
                            w.WriteLine(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + ": " + message);
                            w.Flush();
                            w.Close();
                            success = true;
                        }
                        catch (Exception)
                        {
                            System.Threading.Thread.Sleep(1000);
                            success = false;
                            tries--;
                        }
                    }
                }
            }
        }

        public static void Log(object o1, object o2)
        {
            lock (_Sync)
            {
                string configPath = Path.Combine(FileSystem.SelroLor, "le.txt");
                if (File.Exists(configPath))
                {
                    StringBuilder sb = new StringBuilder(o1.ToString());
                    sb.Append(o2);
                    Log(sb.ToString());
                }
            }
        }

        public static void Log(object o1, object o2, object o3)
        {
            lock (_Sync)
            {
                string configPath = Path.Combine(FileSystem.SelroLor, "le.txt");
                if (File.Exists(configPath))
                {
                    StringBuilder sb = new StringBuilder(o1.ToString());
                    sb.Append(o2);
                    sb.Append(o3);
                    Log(sb.ToString());
                }
            }
        }

        public static void Log(object o1, object o2, object o3, object o4)
        {
        }

        /// <summary>
        /// Logs the messages joined into one line
        /// </summary>
        public static void Log(string[] messages)
        {
            Log(string.Join("", messages));
        }

        public static void LogException(Exception ex)
        {
            lock (_Sync)
            {
                string configPath = Path.Combine(FileSystem.SelroLor, "le.txt");
                if (File.Exists(configPath))
                {
                    bool success = false;
                    int tries = 5;
                    while (!success && tries > 0)
                    {

                        try
                        {
                            TextWriter w = new StreamWriter("\\log.txt", true);
                            w.WriteLine(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + ": EXCEPTION " + ex.Message + "\r\n" + ex.ToString());
                            w.WriteLine("Exception Type: " + ex.GetType().ToString());
                            w.WriteLine("STACKTRACE: " + ex.StackTrace);
                            Exception inner = ex;
                            while (inner.InnerException != null)
                            {
                                inner = inner.InnerException;
                                w.WriteLine(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + ": INNEREXCEPTION " + inner.Message + "\r\n" + inner.ToString());
                                w.WriteLine("STACKTRACE: " + inner.StackTrace);
                            }
                            w.Flush();
                            w.Close();
                            success = true;
                        }
                        catch (Exception)
                        {
                            System.Threading.Thread.Sleep(1000);
                            success = false;
                            tries--;
                        }
                    }
                }
            }
        }

    }
}
