using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace JalviNor.Utils.POOM
{
    /// <summary>
    /// An appointment of the phone's calendar (wscore.dll)
    /// </summary>
    public class Calendar : IDisposable
    {
        [DllImport("wscore.dll", EntryPoint = "GetAppointment")]
        private static extern IntPtr _GetAppointment(IntPtr pApp, int id);

        [DllImport("wscore.dll", EntryPoint = "CloseItem")]
        private static extern void _CloseAppointment(IntPtr pAppointment);

        private IntPtr pAppointment;
        private int _ID;

        private Calendar(int id, IntPtr p)
        {
            this._ID = id;
            this.pAppointment = p;
        }

        public int ID
        {
            get { return _ID; }
        }

        public string Subject
        {
            get { return POOMApp.GetProperty(pAppointment, "Subject"); }
        }

        public string Location
        {
            get { return POOMApp.GetProperty(pAppointment, "Location"); }
        }

        public string Body
        {
            get { return POOMApp.GetProperty(pAppointment, "Body"); }
        }

        public DateTime Start
        {
            get { return GetTime("Start"); }
        }

        public DateTime End
        {
            get { return GetTime("End"); }
        }

        private DateTime GetTime(string name)
        {
            DateTime time;
            DateTime.TryParse(POOMApp.GetProperty(pAppointment, name), CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
            return time;
        }

        public void Dispose()
        {
            if (pAppointment != IntPtr.Zero)
            {
                _CloseAppointment(pAppointment);
                pAppointment = IntPtr.Zero;
            }
        }

        public static Calendar GetAppointmentById(int id)
        {
            return new Calendar(id, _GetAppointment(POOMApp.Application, id));
        }
    }
}
