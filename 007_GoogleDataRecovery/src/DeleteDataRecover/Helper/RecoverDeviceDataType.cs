/*
 * Names eight recoverable device data kinds, numbered 0 (Contact) through 7 (Document).
 */
namespace DeleteDataRecover.Helper
{
    public enum RecoverDeviceDataType
    {
        Contact,
        Message,
        MessageAttactment,
        CallHistory,
        Photo,
        Video,
        Audio,
        Document
    }
}
