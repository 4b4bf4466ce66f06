namespace JalviNor.Utils.POOM
{
    /// <summary>
    /// The Pocket Outlook folders that its notices name
    /// </summary>
    public enum DataType
    {
        DB_APPOINTMENT = 9,
        DB_CONTACT = 10
    }
}
