/*
 * Hook for window closing that returns a bool to its caller.
 */
namespace WhatsApp
{
    public interface IClosing
    {
        bool OnWindowClosing();
    }
}
