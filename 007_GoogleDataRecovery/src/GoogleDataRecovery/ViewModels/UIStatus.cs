/*
 * UI data states None, HaveData, AnalysisingNoData and NoData, valued 0 to 3.
 */
namespace GoogleDataRecovery.ViewModels
{
    public enum UIStatus
    {
        None,
        HaveData,
        AnalysisingNoData,
        NoData
    }
}
