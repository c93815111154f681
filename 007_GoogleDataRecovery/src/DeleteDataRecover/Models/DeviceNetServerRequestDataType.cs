/*
 * Numbers the device server request kinds. Each value from DEVICE_ID (0x0001) up to INSERT
 * (0x80000) is a distinct single bit, so several requests can be ORed into one integer; for
 * example, CONTACT | SMS gives 0x0004 | 0x0020 = 0x0024. MAX is 0x80001, one above the highest
 * bit, so it lies past every single-request value.
 */
namespace DeleteDataRecover.Models
{
    public enum DeviceNetServerRequestDataType
    {
        TSDEVICENETSERVER_REQUEST_DEVICE_ID = 0x0001,
        TSDEVICENETSERVER_REQUEST_AUTHORIZATION_STATUS = 0x0002,
        TSDEVICENETSERVER_REQUEST_CONTACT = 0x0004,
        TSDEVICENETSERVER_REQUEST_CONTACT_PROFILE_PATH = 0x0008,
        TSDEVICENETSERVER_REQUEST_WHATSAPP_CONTACT = 0x0010,
        TSDEVICENETSERVER_REQUEST_SMS = 0x0020,
        TSDEVICENETSERVER_REQUEST_CALL = 0x0040,
        TSDEVICENETSERVER_REQUEST_VIDEO_LIST = 0x0080,
        TSDEVICENETSERVER_REQUEST_PHOTO_LIST = 0x0100,
        TSDEVICENETSERVER_REQUEST_AUDIO_LIST = 0x0200,
        TSDEVICENETSERVER_REQUEST_DOCS_LIST = 0x0400,
        TSDEVICENETSERVER_REQUEST_FILE = 0x0800,
        TSDEVICENETSERVER_REQUEST_PHOTO_THUMBNAIL = 0x1000,
        TSDEVICENETSERVER_REQUEST_VIDEO_THUMBNAIL = 0x2000,
        TSDEVICENETSERVER_REQUEST_CONTACT_PROFILE = 0x4000,
        TSDEVICENETSERVER_REQUEST_SMS_ATTACHMENT = 0x8000,
        TSDEVICENETSERVER_REQUEST_AUTHORIZATION = 0x10000,
        TSDEVICENETSERVER_REQUEST_SET_CONTACT = 0x20000,
        TSDEVICENETSERVER_REQUEST_END = 0x40000,
        TSDEVICENETSERVER_REQUEST_INSERT = 0x80000,
        TSDEVICENETSERVER_REQUEST_MAX = 0x80001
    }
}
