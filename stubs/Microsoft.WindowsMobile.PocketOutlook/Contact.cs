// Stand-in for Microsoft.WindowsMobile.PocketOutlook.Contact and ContactProperty (Windows Mobile): a contact's
// properties are the "Key: value" lines of its data file contacts/<id>.txt; one not there is "".
using System.Linq;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public enum ContactProperty { }

    public class Contact : PimItem
    {
        private string Get(string key)
        {
            string line = System.IO.File.ReadLines(File).TakeWhile(l => l != "").FirstOrDefault(l => l.StartsWith(key + ": "));
            return line == null ? "" : line.Substring(key.Length + 2);
        }

        public string MobileTelephoneNumber { get { return Get("MobileTelephoneNumber"); } }
        public string HomeTelephoneNumber { get { return Get("HomeTelephoneNumber"); } }
        public string Home2TelephoneNumber { get { return Get("Home2TelephoneNumber"); } }
        public string BusinessTelephoneNumber { get { return Get("BusinessTelephoneNumber"); } }
        public string Business2TelephoneNumber { get { return Get("Business2TelephoneNumber"); } }
        public string CompanyTelephoneNumber { get { return Get("CompanyTelephoneNumber"); } }
        public string AssistantTelephoneNumber { get { return Get("AssistantTelephoneNumber"); } }

        /// <summary>The name the chooser lists</summary>
        public override string ToString()
        {
            return (Get("FirstName") + " " + Get("LastName")).Trim();
        }
    }
}
