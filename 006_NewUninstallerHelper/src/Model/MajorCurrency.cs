using NewUninstaller.Enum;

namespace NewUninstaller.Model
{
    /// <summary>
    /// A currency: its symbol, where the symbol stands, group separator and decimal places.
    /// </summary>
    public class MajorCurrency
    {
        public string Name { get; set; }
        public string CurrencySymbol { get; set; }
        public string CurrencyLetter { get; set; }
        public CurrencyPosType SymboPosition { get; set; }
        public string SplitStr { get; set; }
        public int DecimalDigit { get; set; }
    }
}
