using System.Collections.Generic;
namespace WhatsAppDataAnalyer
{
    /// <summary>
    /// 消息类型
    /// </summary>
    /// 
    public enum ChatMsgType
    {
        /// <summary>
        /// NONE is -1 so that it cannot clash with the zero-based content types.
        /// </summary>
        ANDROID_MSG_CONTENT_NONE = -1,
        ANDROID_MSG_CONTENT_TEXT = 0,
        ANDROID_MSG_CONTENT_PIC = 1,
        ANDROID_MSG_CONTENT_AUDIO = 2,
        ANDROID_MSG_CONTENT_VIDEO = 3,
        ANDROID_MSG_CONTENT_FILE_ATTACH = 4,
        ANDROID_MSG_CONTENT_INSTANT_VIDEO = 5,
        ANDROID_MSG_CONTENT_STICKER = 6,
        ANDROID_MSG_CONTENT_CALL = 7,
        ANDROID_MSG_CONTENT_LOCATION = 8,
        ANDROID_MSG_CONTENT_CONTACT_CARD = 9,
        ANDROID_MSG_CONTENT_VOICE_CALL = 10,
        ANDROID_MSG_CONTENT_VIDEO_CALL = 11,
        ANDROID_MSG_CONTENT_RED_PACKET = 12,
        ANDROID_MSG_CONTENT_MONEY_TRANSFER = 13,
        ANDROID_MSG_CONTENT_SYSTEM_MESSAGE = 14,
        ANDROID_MSG_CONTENT_PIC_AND_TEXT = 15,
        ANDROID_MSG_CONTENT_VIDEO_AND_TEXT = 16,
        ANDROID_MSG_CONTENT_COUPONS_CARD = 17,
        ANDROID_MSG_CONTENT_EMOJI = 18,
        ANDROID_MSG_CONTENT_SMALL_APP = 19,
        ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS = 20,
        ANDROID_MSG_CONTENT_GROUP_CHANGE_SUBJECT = 21,
        ANDROID_MSG_CONTENT_GROUP_ADD_IN = 22,
        ANDROID_MSG_CONTENT_GROUP_ONE_TO_ONE_ADD = 23,
        ANDROID_MSG_CONTENT_GROUP_LEFT = 24,
        ANDROID_MSG_CONTENT_GROUP_BROADCAST = 25,
        ANDROID_MSG_CONTENT_GROUP_CREATE = 26,
        ANDROID_MSG_CONTENT_GROUP_SELF_ADD = 27,
        ANDROID_MSG_CONTENT_GROUP_BECOME_ADMIN = 28,
        ANDROID_MSG_CONTENT_GROUP_JOIN = 29,
        ANDROID_MSG_CONTENT_GROUP_REMOVEED = 30,
        ANDROID_MSG_CONTENT_GROUP_PHONE_NUMBER_CHANGED = 31,
        ANDROID_MSG_CONTENT_GROUP_XXX_AND_XXX_LEAVE = 32,
        ANDROID_MSG_CONTENT_GROUP_CHANGE_ICON = 33,

        ANDROID_MSG_CONTENT_CONTACT_PHONE_NUMBER_CHANGED = 34,

        ANDROID_MSG_CONTENT_FACEBOOK_NOTICE = 35,

        ANDROID_MSG_CONTENT_CONTACT_CARD_MORE = 36,

        /// <summary>
        /// From here on the names are spelled CONENT; code that refers to them has to use that
        /// exact spelling.
        /// </summary>
        ANDROID_MSG_CONENT_ADD_GROUP = 37,
        ANDROID_MSG_CONENT_BECOME_COMMUNITY_ADMIN = 38,
        ANDROID_MSG_CONENT_DEACTIVATED_COMMUNITY = 39,
        ANDROID_MSG_CONENT_ADD_GROUP_AND_ADD_COMMUNITY = 40,
        ANDROID_MSG_CONENT_GROUP_PARTICIPANTS_CHANGED = 41,
        ANDROID_MSG_CONENT_JOIN_GROUP_BY_MESSAGING_GROUP_ADMINS = 42,
        ANDROID_MSG_CONENT_GROUP_PARTICIPANTS_JOIN_COMMUNITY = 43,
        ANDROID_MSG_CONENT_REMOVE_GROUP_FROM_COMMUNITY = 44,
        ANDROID_MSG_CONENT_REMOVE_GROUP = 45,
        ANDROID_MSG_CONENT_ANYONE_CAN_JOIN_GROUP = 46,
    }

    ///<summary>
    ///用于获取分包扫描结束标志
    ///</summary>
    public enum WADA_TSDataPackageType
    {
        DATA_PACKAGE_ANDROID_WHATSAPP = 0x0,
        DATA_PACKAGE_ANDROID_CONTACT = 0x1,
        DATA_PACKAGE_ANDROID_CALL_HISTOTY = 0x2,
        DATA_PACKAGE_ANDROID_SMS = 0x3,
    }
    ///<summary>
    ///错误提示
    ///</summary>
    public enum WADA_TSDataPackageErrorcode
    {
        DATA_PACKAGE_NO_ERROR = 0x0,
        DATA_PACKAGE_ERROR_PARAM = 0x1,
        DATA_PACKAGE_ERROR_TO_PARSE_JSON = 0x2,
        DATA_PACKAGE_ERROR_PACKED = 0x3,
        DATA_PACKAGE_ERROR_FILTER_FAILED = 0x4,
        DATA_PACKAGE_ERROR_PACKAGE_STOPED = 0x5,
        DATA_PACKAGE_ERROR_PACKAGE_FAILED = 0x6,
    }
    ///<summary>
    /// 应用TSDataANDROIDPackageSDKWrapper回调类型
    ///</summary>
    public enum WADA_TSDataPackageCallbackType
    {
        DATA_PACKAGE_RESULT_NO_ERROR = 0,
    }

    /// <summary>
    /// DecryptCompleteEventHandler事件委托
    /// </summary>
    /// <param name="sender">事件源</param>
    /// <param name="decryptLstFileName">提供文件名的列表</param>
    public delegate void DecryptCompleteEventHandler(object sender, List<string> decryptLstFileName);

    /// <summary>
    /// DecryptFailedEventHandler事件委托
    /// </summary>
    /// <param name="sender">事件源</param>
    /// <param name="iErrorCode">提供错误码</param>
    public delegate void DecryptFailedEventHandler(object sender, int iErrorCode);

    /// <summary>
    /// TSSqliteCompleteEventHandler事件委托
    /// </summary>
    /// <param name="sender">事件源</param>
    /// <param name="source_db_path">sqlite数据库输入路径</param>
    /// <param name="dest_db_path">sqlit数据库输出路径</param>
    public delegate void TSSqliteCompleteEventHandler(object sender, string source_db_path, string dest_db_path);

    /// <summary>
    /// TSSqliteFailedEventHandler事件委托
    /// </summary>
    /// <param name="sender">事件源</param>
    /// <param name="source_db_path">提供错误的sqlite数据库路径</param>
    public delegate void TSSqliteFailedEventHandler(object sender, string source_db_path);

    /// <summary>
    /// DataPackageCompleteEventHandler事件委托
    /// </summary>
    /// <param name="sender">事件源</param>
    public delegate void DataPackageCompleteEventHandler(object sender);

    /// <summary>
    /// DataPackageFailedEventHandler事件委托
    /// </summary>
    /// <param name="sender">事件源</param>
    /// <param name="iErrorCode">提供错误码</param>
    /// 
    public delegate void DataPackageFailedEventHandler(object sender, int iErrorCode);

}
