using System;
using System.Text;

namespace JalviNor.Utils.POOM
{
    /// <summary>
    /// A contact as vCard 2.1 text, as the backup keeps it
    /// </summary>
    public class VCard
    {
        /// <summary>
        /// Year of POOM's "no date"
        /// </summary>
        private const int NoDateYear = 4501;

        public static string GetVCard(Contact c)
        {
            StringBuilder sb = new StringBuilder("BEGIN:VCARD\r\nVERSION:2.1\r\n");
            sb.Append("N:" + c.LastName + ";" + c.FirstName + ";" + c.MiddleName + ";;" + c.Suffix + "\r\n");
            Append(sb, "FN", (c.FirstName + " " + c.LastName).Trim());
            Append(sb, "TITLE", c.JobTitle);
            Append(sb, "ORG", (c.CompanyName + ";" + c.Department).TrimEnd(';'));
            Append(sb, "TEL;WORK;VOICE", c.BusinessTelephoneNumber);
            Append(sb, "TEL;WORK;VOICE", c.Business2TelephoneNumber);
            Append(sb, "TEL;WORK;FAX", c.BusinessFaxNumber);
            Append(sb, "TEL;HOME;VOICE", c.HomeTelephoneNumber);
            Append(sb, "TEL;HOME;VOICE", c.Home2TelephoneNumber);
            Append(sb, "TEL;HOME;FAX", c.HomeFaxNumber);
            Append(sb, "TEL;CELL", c.MobileTelephoneNumber);
            Append(sb, "TEL;CAR", c.CarTelephoneNumber);
            Append(sb, "TEL;PAGER", c.PagerNumber);
            Append(sb, "EMAIL;INTERNET", c.Email1Address);
            Append(sb, "EMAIL;INTERNET", c.Email2Address);
            Append(sb, "EMAIL;INTERNET", c.Email3Address);
            Append(sb, "URL", c.WebPage);
            if (c.Birthday.Year != NoDateYear)
                Append(sb, "BDAY", c.Birthday.ToString("yyyy-MM-dd"));
            Append(sb, "ADR;WORK", Address(c.BusinessAddressStreet, c.BusinessAddressCity, c.BusinessAddressState,
                c.BusinessAddressPostalCode, c.BusinessAddressCountry));
            Append(sb, "ADR;HOME", Address(c.HomeAddressStreet, c.HomeAddressCity, c.HomeAddressState,
                c.HomeAddressPostalCode, c.HomeAddressCountry));
            Append(sb, "NOTE", c.Body);
            sb.Append("END:VCARD\r\n");
            return sb.ToString();
        }

        private static string Address(string street, string city, string state, string postalCode, string country)
        {
            string adr = ";;" + street + ";" + city + ";" + state + ";" + postalCode + ";" + country;
            return adr.Trim(';').Length == 0 ? "" : adr;
        }

        /// <summary>
        /// Appends "NAME:value" unless the value is empty; line breaks in the value are written as \n
        /// </summary>
        internal static void Append(StringBuilder sb, string name, string value)
        {
            if (value == null || value.Length == 0)
                return;
            sb.Append(name + ":" + value.Replace("\r\n", "\\n").Replace("\n", "\\n") + "\r\n");
        }
    }
}
