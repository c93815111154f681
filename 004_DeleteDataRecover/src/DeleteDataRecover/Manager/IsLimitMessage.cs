/*
 * Carries an identifier and a limit flag as a message payload.
 */
namespace DeleteDataRecover.Manager
{
    public class IsLimitMessage
    {
        public string Id { get; set; }
        public bool IsLimit { get; set; }
    }
}
