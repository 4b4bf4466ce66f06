namespace JalviNor.Framework
{
    public class WSConstants
    {
        
        public const int PIM_ITEM_CREATED_REMOTE = 0x8105;
        public const int PIM_ITEM_DELETED_REMOTE = 0x8106;
        public const int PIM_ITEM_CHANGED_REMOTE = 0x8107;

        public const int WM_DEVICEINFO = 0x8109;
        public const int WM_UNINSTALL = 0x8110;
        public const int WM_SIGNALCHANGE = 0x8112;
        public const int WM_PROGRESSUPDATE = 0x8113;
        public const int WM_PROGRESSSHOW = 0x8114;
        public const int WM_PROGRESSCLOSE = 0x8115;
        public const int WM_COMPLETE = 0x8116;
        public const int WM_PHOTOPROMPT = 0x8117;
        public const int WM_DISCONNECTED = 0x8118;

        public const int WM_USER_DUPLICATE_EMAIL = 0x8119;
        public const int WM_USER_INVALID_EMAIL = 0x8120;
        public const int WM_USER_INVALID_PIN = 0x8121;
        public const int WM_USER_SERVER_PIN_UPDATE = 0x8122;

        public const int WM_UPDATE_COULD_NOT_CONNECT = 0x8123;
        public const int WM_UPDATE_UPDATE_AVAILABLE = 0x8124;
        public const int WM_UPDATE_UP_TO_DATE = 0x8125;

        public const int WM_EXPIRED = 0x8126;

        public const int WM_RENEWED = 0x8127;

        public const int WM_TEMP_PIN_USED = 0x8128;

        public const int WM_MARK_SAFE_SIM = 0x8129;

        public const int WM_SERVICE_EXEC = 0x8130;

        public const int WM_INDEXCOMPLETE = 0x8131;

        public const int WM_REFRESH = 0x8132;

        public const int WM_SMS_RECEIVED = 0x8141;
        
        public const int FOLDER_QUANTUM = 900;
        public const string TIMER_EVENT = "WsHeartbeatEvent";
        public const int CHUNK_SIZE = 10 * 1024;
    }
}
