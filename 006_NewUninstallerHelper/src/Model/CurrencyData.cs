namespace NewUninstaller.Model
{
    /// <summary>
    /// The currency shown for one interface language.
    /// </summary>
    public class CurrencyData
    {
        public string LanguageStr { get; set; }
        public string CultureStr { get; set; }
        public MajorCurrency DetailInfo { get; set; }
    }
}
