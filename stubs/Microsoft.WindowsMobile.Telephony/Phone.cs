// Stand-in for Microsoft.WindowsMobile.Telephony.Phone of Windows Mobile: the phone's dialer.
// A call placed with Talk is written as a line "<time> <number>" to calls.txt in the device folder
// ($JALVINOR_DEVICE, else /tmp/jalvinor-device).
using System;
using System.IO;

namespace Microsoft.WindowsMobile.Telephony
{
    public class Phone
    {
        public void Talk(string phoneNumber, bool showPrompt)
        {
            string device = Environment.GetEnvironmentVariable("JALVINOR_DEVICE");
            if (string.IsNullOrEmpty(device))
                device = "/tmp/jalvinor-device";
            Directory.CreateDirectory(device);
            File.AppendAllText(Path.Combine(device, "calls.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + phoneNumber + "\n");
        }
    }
}
