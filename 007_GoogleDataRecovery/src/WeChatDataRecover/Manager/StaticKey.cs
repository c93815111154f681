/*
 * Three enums; the final member of AnalysisDataType, DATATYPE_COUNT, equals 2, the count of the
 * two values before it.
 */
namespace WeChatDataRecover.Manager
{
    public enum AnalysisDataType
    {
        UNKNOW,
        WECHAT,
        DATATYPE_COUNT
    };

    public enum BuackupDataType
    {
        OTHER,
        WECHAT,
        QQ
    };

    public enum BuackupType
    {
        HUAWEI = 0,
        XIAOMI,
        OTHER
    };
}
