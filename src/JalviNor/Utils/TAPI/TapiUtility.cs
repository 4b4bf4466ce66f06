namespace JalviNor.Utils.TAPI
{
    #region TAPI Structures

    public enum CALLER_ID_OPTIONS
    {
        DEFAULT = 0,
        BLOCK = 1,
        PRESENT = 2
    }

    public enum CELLDEVCONFIG_SPEED
    {
    }

    public struct CELLBEARERINFO
    {
        public CELLDEVCONFIG_SPEED dwSpeed;
        public int dwService;
        public int dwConnectionElement;
    }
    
    public struct CELLDATACOMPINFO
    {
        public int dwDirection;
        public int dwRequired;
        public int dwMaxDictEntries;
        public int dwMaxStringLength;
    }    

    #endregion
}
