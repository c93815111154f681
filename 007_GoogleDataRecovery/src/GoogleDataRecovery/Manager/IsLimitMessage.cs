/*
 * Carries an id and a flag telling whether that id has reached a limit.
 */
namespace GoogleDataRecovery.Manager
{
    public class IsLimitMessage
    {
        public string Id
        {
            get; set;
        }
        public bool IsLimit
        {
            get; set;
        }
    }
}
