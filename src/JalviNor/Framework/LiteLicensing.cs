using System;
using JalviNor.Utils;

namespace JalviNor.Framework
{
    public class LiteLicensing
    {
        static RegistryKey key;

        static LiteLicensing()
        {
            // Create the key if it does not exists
            key = Registry.LocalMachine.OpenSubKey("WinSALS", true);
            if (key == null)
            {
                key = Registry.LocalMachine.CreateSubKey("WinSALS");
            }

            // Create the value if it does not exist
            if (key.GetValue("S") == null)
            {
                key.SetValue("S", ""); 
            }

            // Create the value if it does not exist
            if (key.GetValue("T") == null)
            {
                key.SetValue("T", 0); 
            }
        }

        internal static void Reset()
        {
            key.SetValue("S", "");
            key.SetValue("T", 0);
        }

        public static bool IsPreviouslyWithoutLicense()
        {
            int state = (int)key.GetValue("T");
            
            // Update the value to true
            key.SetValue("T", 1);

            // return the state
            return (state == 1);
        }

        // The license is a 12 character serial number.
        // Trial when the digits at positions 3, 4, 6 and 9 form a number divisible by 3
        // Full when that number is divisible by 4
        // Free when that number is divisible by 5
        // else returns invalid
        public static LicenseType GetLicenseType(string license)
        {
            LicenseType type = LicenseType.Invalid;

            if (license.Length != 12)
                return type;

            // Get the digits at positions 3, 4, 6 and 9
            int[] pos = { 3, 4, 6, 9 };
            string last4 = "";

            for (int i = 0; i < 4; i++)
            {
                last4 += license.Substring(pos[i], 1);
            }

            int num = int.Parse(last4);
            if (num % 3 == 0)
                type = LicenseType.Trial;
            else if (num % 4 == 0)
                type = LicenseType.Full;
            else if (num % 5 == 0)
                type = LicenseType.Free;
            else
                type = LicenseType.Invalid;

            return type;
        }

        // Checks the Serials used
        public static bool IsSerialExpired(string serial)
        {
            bool expired = false;
                        
            string values = (string)key.GetValue("S");
            string[] serials = values.Split(',');
            for (int i = 0; i < serials.Length; i++)
            {
                if (serial.Trim().ToLower() == serials[i].Trim().ToLower())
                {
                    expired = true;
                    break;
                }
            }

            return expired;
        }

        // Adds the serial used
        public static void AddSerial(string serial)
        {
            if (!IsSerialExpired(serial))
            {
                string values = (string)key.GetValue("S");
                if (values != "")
                    values += ",";

                values += serial;
                key.SetValue("S", values);
            }
        }

        // Match the code
        public static Boolean MatchCode(String code, String aSerial)
        {
            string imei = Phone.Imei;
            string toconcat = aSerial + imei;
            string hash = SHA.GetSHA1Hash(toconcat);

            long hextdec = Int64.Parse(hash.Substring(0, 12),
             System.Globalization.NumberStyles.AllowHexSpecifier);
            string extract = hextdec.ToString();

            extract = (extract.Length >= 8) ? extract.Substring(0, 8) : "55555555".Substring(0, 8 - extract.Length) + extract; 

            return (extract == code.Trim().ToLower());

        }
    }
}
