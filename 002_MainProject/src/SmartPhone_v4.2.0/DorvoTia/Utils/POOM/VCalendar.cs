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
}
