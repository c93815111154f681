/*
 * Contract for objects that can produce an Element through GetElement.
 */
namespace ChatSessionSerializer
{
    public interface IChatElement
    {
        Element GetElement();
    }
}
