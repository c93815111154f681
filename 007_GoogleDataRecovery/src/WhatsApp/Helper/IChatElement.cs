/*
 * Contract for chat items that produce a WhatsAppDataAnalyer Element.
 */
using WhatsAppDataAnalyer;

namespace WhatsApp.Helper
{
    public interface IChatElement
    {
        Element GetElement();
    }
}
