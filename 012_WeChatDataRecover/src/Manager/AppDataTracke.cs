/*
 * Declares enumerations for analysed data kinds, backup data sources, backup device brands, and
 * tracking category and action codes.
 */
using WeChatDataRecover.Manager;

namespace WeChatDataRecover.Manager
{
    public enum AnalysisDataType
    {
        UNKNOW = 0,
        WECHAT,
        /// <summary>
        /// Its implicit value 2 equals the number of real members above it, and stays a count only
        /// if new members are added before it.
        /// </summary>
        DATATYPE_COUNT
    }

    public enum BuackupDataType
    {
        OTHER = 0,
        WECHAT,
        QQ
    }
    public enum BuackupType
    {
        HUAWEI = 0,
        XIAOMI
    }

    public enum GACategory
    {
        PhotosRecover = 0,
        ExportPhotos
    }
    public enum GAction
    {
        StartPR = 0,
        Nonsupport,
        StopFindImagePR,
        SuccessPR,
        ExportFilesPR
    }
}
