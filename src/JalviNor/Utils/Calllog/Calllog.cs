using System;
using Microsoft.Win32;

namespace JalviNor.Utils.Calllog
{
    #region Structures

    internal struct CALLLOGENTRY
    {
        public Win32.SYSTEMTIME ftStartTime;
        public Win32.SYSTEMTIME ftEndTime;
        public IOM iom;
        public int fOutgoing;
        public int fConnected;
        public int fEnded;
        public int fRoam;
        public CALLERIDTYPE cidt;
        public IntPtr pszNumber;
        public IntPtr pszName;
        public IntPtr pszNameType;
        public IntPtr pszNote;
    }
    #endregion

    #region Enums

    public enum CALLLOGSEEK
    {
        CALLLOGSEEK_BEGINNING = 0x00000002,
        CALLLOGSEEK_END = 0x00000004
    }

    public enum CALLERIDTYPE
    {
        CALLERIDTYPE_UNAVAILABLE = 0,
        CALLERIDTYPE_BLOCKED = 1,
        CALLERIDTYPE_AVAILABLE = 2
    }

    public enum IOM
    {
        IOM_MISSED = 0,
        IOM_INCOMING = 1,
        IOM_OUTGOING = 2
    }

    #endregion
}
