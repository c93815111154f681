/*
 * Display filter: all data, deleted data only, or existing data only.
 */
namespace GoogleDataRecovery.Models
{
    public enum FilterCondition
    {
        All,
        ShowDeleteData,
        ShowExistData
    }
}
