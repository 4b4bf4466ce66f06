using System.Text;
using JalviNor.Utils.POOM;

namespace JalviNor.Utils.POOM
{
    delegate void PimItemHandler(int id, int db);

    struct RECURRENCE
    {
        public int DayOfMonth;
        public int DayofWeekMask;
        public int Duration;
        public Win32.SYSTEMTIME EndTime;
        public int Instance;
        public int Interval;
        public int MonthofYear;
        public bool NoEndDate;
        public int Occurences;
        public Win32.SYSTEMTIME PatternEndDate;
        public Win32.SYSTEMTIME PatternStartDate;
        public int RecurrenceType;
        public Win32.SYSTEMTIME StartTime;
    }

    /// <summary>
    /// An appointment as vCalendar 1.0 text, as the backup keeps it
    /// </summary>
    class vCalendar
    {
        private const string TimeFormat = "yyyyMMdd'T'HHmmss";

        public static string GetVCal(Calendar appt)
        {
            StringBuilder sb = new StringBuilder("BEGIN:VCALENDAR\r\nVERSION:1.0\r\nBEGIN:VEVENT\r\n");
            VCard.Append(sb, "SUMMARY", appt.Subject);
            VCard.Append(sb, "LOCATION", appt.Location);
            VCard.Append(sb, "DTSTART", appt.Start.ToString(TimeFormat));
            VCard.Append(sb, "DTEND", appt.End.ToString(TimeFormat));
            VCard.Append(sb, "DESCRIPTION", appt.Body);
            sb.Append("END:VEVENT\r\nEND:VCALENDAR\r\n");
            return sb.ToString();
        }
    }
}
