namespace NewUninstaller
{
    /// <summary>
    /// Level of a LogHelper entry.
    /// </summary>
    public enum LogMode
    {
        Info,
        Error,
    }
}
