/*
 * Load states None, Loading, NetError, NoData and HaveData, valued 0 to 4.
 */
namespace GoogleDataRecovery.ViewModels
{
    public enum LoadStatus
    {
        None,
        Loading,
        NetError,
        NoData,
        HaveData
    }
}
