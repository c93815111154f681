/*
 * Result of a crypt database check: None, Whole or NotWhole.
 */
namespace GoogleDataRecovery.Models
{
    public enum CheckCrptyDbResult
    {
        None,
        Whole,
        NotWhole
    }
}
