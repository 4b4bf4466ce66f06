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

        /// <summary>
        /// Sets the contact's properties from vCard text that GetVCard made (a restore)
        /// </summary>
        public static void SetContact(Contact c, string vCard)
        {
            int work = 0, home = 0, email = 0;
            foreach (string line in vCard.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = line.IndexOf(':');
                if (colon < 0)
                    continue;
                string name = line.Substring(0, colon);
                string value = line.Substring(colon + 1).Replace("\\n", "\r\n");
                string[] parts = value.Split(';');
                switch (name)
                {
                    case "N": c.LastName = parts[0]; c.FirstName = parts[1]; c.MiddleName = parts[2]; c.Suffix = parts[4]; break;
                    case "TITLE": c.JobTitle = value; break;
                    case "ORG": c.CompanyName = parts[0]; c.Department = parts.Length > 1 ? parts[1] : ""; break;
                    case "TEL;WORK;VOICE": if (work++ == 0) c.BusinessTelephoneNumber = value; else c.Business2TelephoneNumber = value; break;
                    case "TEL;WORK;FAX": c.BusinessFaxNumber = value; break;
                    case "TEL;HOME;VOICE": if (home++ == 0) c.HomeTelephoneNumber = value; else c.Home2TelephoneNumber = value; break;
                    case "TEL;HOME;FAX": c.HomeFaxNumber = value; break;
                    case "TEL;CELL": c.MobileTelephoneNumber = value; break;
                    case "TEL;CAR": c.CarTelephoneNumber = value; break;
                    case "TEL;PAGER": c.PagerNumber = value; break;
                    case "EMAIL;INTERNET":
                        if (email == 0) c.Email1Address = value; else if (email == 1) c.Email2Address = value; else c.Email3Address = value;
                        email++;
                        break;
                    case "URL": c.WebPage = value; break;
                    case "BDAY": c.Birthday = DateTime.ParseExact(value, "yyyy-MM-dd", null); break;
                    case "ADR;WORK":
                        c.BusinessAddressStreet = parts[2]; c.BusinessAddressCity = parts[3]; c.BusinessAddressState = parts[4];
                        c.BusinessAddressPostalCode = parts[5]; c.BusinessAddressCountry = parts[6];
                        break;
                    case "ADR;HOME":
                        c.HomeAddressStreet = parts[2]; c.HomeAddressCity = parts[3]; c.HomeAddressState = parts[4];
                        c.HomeAddressPostalCode = parts[5]; c.HomeAddressCountry = parts[6];
                        break;
                    case "NOTE": c.Body = value; break;
                }
            }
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
