/*
 * Declares an empty class with no members, so it holds no state or behavior.
 */
using AppService.Messenger;

namespace GoogleDataRecovery.Models
{
    public class ViewShowType
    {
    }

}
