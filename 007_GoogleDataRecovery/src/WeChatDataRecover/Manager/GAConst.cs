/*
 * Two enums, both 0-based: GACategory with two values and GAction with five.
 */
using UltData_Android.GA;

namespace WeChatDataRecover.Manager
{
    public enum GACategory
    {
        PhotosRecover,
        ExportPhotos,
    }

    public enum GAction
    {
        StartPR,
        Nonsupport,
        StopFindImagePR,
        SuccessPR,
        ExportFilesPR
    }
}
