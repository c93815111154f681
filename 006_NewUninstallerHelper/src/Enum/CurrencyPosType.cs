namespace NewUninstaller.Enum
{
    /// <summary>
    /// Where the currency symbol stands beside the number.
    /// </summary>
    public enum CurrencyPosType
    {
        Before,
        After,
    }
}
