/*
 * Declares an empty public class with no fields or methods.
 */
namespace WhatsApp.Helper
{
    public class GAHelper
    {
    }
}
