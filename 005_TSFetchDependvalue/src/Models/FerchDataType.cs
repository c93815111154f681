/*
 * Selects which dataset to fetch; None and unknown values fetch nothing.
 */
namespace TSFetchDependvalue.Models
{
    /// <summary>
    /// 获取数据类型
    /// </summary>
    public enum FerchDataType
    {
        DataTypeNone = 0,
        DataTypeSystemInstall=1,
        DataTypeUserRunTime=2,
        DataTypeAllRunTime=3
    }
}
