namespace NewUninstaller.Enum
{
    /// <summary>
    /// The uninstall reason that the user picks.
    /// </summary>
    public enum SelectOption
    {
        None,
        PriceHigh,
        NoNeedData,
        UseCompetitor,
        Others,
    }
}
