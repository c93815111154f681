using WhatsAppDataAnalyer;

namespace DeleteDataRecover.Helper
{
    public interface IChatElement
    {
        /// <summary>
        /// Returns this item as an Element from WhatsAppDataAnalyer.
        /// </summary>
        Element GetElement();
    }
}
