/*
 * Lets callers ask an object to clean up through one parameterless method.
 */
namespace WhatsApp
{
    public interface ICleanup
    {
        void Cleanup();
    }
}
