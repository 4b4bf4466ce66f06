using System;
												
using JalviNor.Utils;
using Microsoft.WindowsCE.Forms;
using JalviNor.Framework.Payment;

namespace JalviNor.Framework
{
    [Flags]
    public enum DataTypes
    {
        Contacts = 1,
        Sms = 2,
        Photos = 4,
        Videos = 8,
        MemoryCard = 16,
        Calendar = 32,
        CallLogs = 64,
        Email = 128,
        Tasks = 256,
        Alerts = 512,
        Notes = 1024,
        Todo = 2048,
        Prompt = 4096
    }

    public enum Feature
    {
        EMainScreen_SecurePhone,
        ELock_Device,
        ELock_RemovableMedia,
        ELock_Sim,
        EWipe_PIM,
        EWipe_Email,
        EMainScreen_Track,
        ETrack_SIM,
        ETrack_BuddyNotification,
        ETrack_Location,
        EMainScreen_BackupData,
        EBackup_Contacts,
        EBackup_Calendar,
        EBackup_Sms,
        EBackup_CallLogs,
        ERestore_Contacts,
        ERestore_Calendar,
        ERestore_Sms,
        ERestore_CallLogs,
        EMainScreen_UploadMedia,
        EBackup_Photos,
        EBackup_Videos,
        ERestore_Photos,
        ERestore_Videos,
        ESystem_PlainTextCommands,
        ESendToFriend
    }

    public enum LicenseType
    {
        Trial,
        Full,
        Free,
        Invalid,
        Premium = 4
    }

    public enum ChannelType
    {
        SMS,
        HTTP,
        ANY
    }


    public enum AutobackupSettings { On, Off, WifiOnly }
    public enum Frequency { Hourly, Daily, Weekly, Mins5 }

    public enum CommandDirection { None = 0, Incoming = 1, Outgoing = 2, PT_SMS = 3 }

    public enum Operation { Backup, Restore, Wipe, SelroLorDownload, NetworkConnectionCheck, None }

    // What WM_COMPLETE's lParam carries from Wipe and DownloadUpdate: read back as the Operation whose notice shows
    public enum CompleteActivity { WIPE = Operation.Wipe }
    public enum UpdateCompleteValues { Updated = Operation.SelroLorDownload, CouldNotConnectGPRS = Operation.NetworkConnectionCheck }

    public enum MessageMode { Normal, Payment }

    delegate void MessageHandler(Message msg);

}

namespace JalviNor.Framework.WindowCommands
{
    public enum WindowCommand
    {
        WM_NONE = 0,
        WM_STARTUP = 0x8109,
        WM_UNINSTALL = 0x8110,
        WM_SIGNALCHANGE = 0x8112,
        WM_PROGRESSUPDATE = 0x8113,
        WM_PROGRESSSHOW = 0x8114,
        WM_PROGRESSCLOSE = 0x8115,
        WM_COMPLETE = 0x8116,
        WM_PHOTOPROMPT = 0x8117,
        WM_DISCONNECTED = 0x8118,
        WM_USER_DUPLICATE_EMAIL = 0x8119,
        WM_USER_INVALID_EMAIL = 0x8120,
        WM_USER_INVALID_PIN = 0x8121,
        WM_USER_SERVER_PIN_UPDATE = 0x8122,
        WM_UPDATE_COULD_NOT_CONNECT = 0x8123,
        WM_UPDATE_UPDATE_AVAILABLE = 0x8124,
        WM_UPDATE_UP_TO_DATE = 0x8125,
        WM_EXPIRED = 0x8126,
        WM_RENEWED = 0x8127,
        WM_TEMP_PIN_USED = 0x8128,
        WM_MARK_SAFE_SIM = 0x8129,
        WM_SERVICE_EXEC = 0x8130,
        WM_INDEXCOMPLETE = 0x8131,
        WM_REFRESH = 0x8132,
        WM_TIMED_EVENT = 0x8133,
        WM_LAUNCH = 0x8134,
        WM_PREMIUM_FEATURE = 0x8135,
        WM_LAUNCH_NO_PIN = 0x8136,
        WM_GET_EMAIL = 0x8137,
        WM_LAUNCH_NOCHECKS = 0x8138,
        WM_LAUNCH_HOPPER = 0x8139,
        WM_GRACE_TIMEOUT = 0x8140,
        WM_SMS_RECEIVED = 0x8141,
        WM_CLIENT_MIGRATION = 0x8142,
        WM_COMMAND__SelroLor = WM_TIMED_EVENT
    }
}
