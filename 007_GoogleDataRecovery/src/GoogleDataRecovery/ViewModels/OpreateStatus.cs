/*
 * Three-state progress marker: None is 0, Doing is 1, Done is 2.
 */
namespace GoogleDataRecovery.ViewModels
{
    public enum OpreateStatus
    {
        None,
        Doing,
        Done
    }
}
