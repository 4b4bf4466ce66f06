// Stand-in for Microsoft.WindowsMobile.PocketOutlook.Contact and ContactProperty of Windows Mobile:
// a contact read from its device file contacts/<id>.txt ("Key: value" lines named as the properties).
using System.IO;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public enum ContactProperty { }

    public class Contact
    {
        public string FileAs = "";
        public string MobileTelephoneNumber = "";
        public string HomeTelephoneNumber = "";
        public string Home2TelephoneNumber = "";
        public string BusinessTelephoneNumber = "";
        public string Business2TelephoneNumber = "";
        public string CompanyTelephoneNumber = "";
        public string AssistantTelephoneNumber = "";

        internal Contact(string file)
        {
            foreach (string line in File.ReadAllLines(file))
            {
                int i = line.IndexOf(": ");
                if (line == "")
                    break;
                if (i < 0)
                    continue;
                string value = line.Substring(i + 2);
                switch (line.Substring(0, i))
                {
                    case "FirstName": FileAs = value + FileAs; break;
                    case "LastName": FileAs = FileAs + " " + value; break;
                    case "MobileTelephoneNumber": MobileTelephoneNumber = value; break;
                    case "HomeTelephoneNumber": HomeTelephoneNumber = value; break;
                    case "Home2TelephoneNumber": Home2TelephoneNumber = value; break;
                    case "BusinessTelephoneNumber": BusinessTelephoneNumber = value; break;
                    case "Business2TelephoneNumber": Business2TelephoneNumber = value; break;
                    case "CompanyTelephoneNumber": CompanyTelephoneNumber = value; break;
                    case "AssistantTelephoneNumber": AssistantTelephoneNumber = value; break;
                }
            }
        }

        public override string ToString()
        {
            return FileAs.Trim();
        }
    }
}
