/*
 * Declares the message-type codes stored on ChatMessage.Type, the package type, error code and
 * callback enums, and the event delegate signatures used by the wrappers. ChatMsgType numbers its
 * first names explicitly from -1 to 47. Every later name then takes the next value in declaration
 * order, and a final block adds aliases that reuse earlier values under other spellings. The error
 * codes are what CTSDataPackageSDKWrapper.SetCallback tests: zero counts as success, and any other
 * value goes to the failed event.
 */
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
        /// NONE (-1) is the only negative code. Because default(ChatMsgType) is 0, an unset
        /// ChatMessage.Type reads as TEXT, not NONE.
        /// </summary>
        ANDROID_MSG_CONTENT_NONE = -1,
        /// <summary>
        /// Codes 0 to 46 are given explicitly, so each keeps its number even if these lines are
        /// reordered.
        /// </summary>
        ANDROID_MSG_CONTENT_TEXT = 0,
        ANDROID_MSG_CONTENT_PIC = 1,
        ANDROID_MSG_CONTENT_AUDIO = 2,
        ANDROID_MSG_CONTENT_VIDEO = 3,
        ANDROID_MSG_CONTENT_FILE_ATTACH = 4,
        ANDROID_MSG_CONTENT_INSTANT_VIDEO = 5,
        ANDROID_MSG_CONTENT_STICKER = 6,
        /// <summary>
        /// CALL (7) is distinct from VOICE_CALL (10) and VIDEO_CALL (11). The aliases call and Call
        /// map to 7, Audio_call to 10, and video_call to 11.
        /// </summary>
        ANDROID_MSG_CONTENT_CALL = 7,
        ANDROID_MSG_CONTENT_LOCATION = 8,
        ANDROID_MSG_CONTENT_CONTACT_CARD = 9,
        ANDROID_MSG_CONTENT_VOICE_CALL = 10,
        ANDROID_MSG_CONTENT_VIDEO_CALL = 11,
        /// <summary>
        /// RED_PACKET (12) and MONEY_TRANSFER (13) are also reached through Red_packet and
        /// Transcation below.
        /// </summary>
        ANDROID_MSG_CONTENT_RED_PACKET = 12,
        ANDROID_MSG_CONTENT_MONEY_TRANSFER = 13,
        ANDROID_MSG_CONTENT_SYSTEM_MESSAGE = 14,
        /// <summary>
        /// PIC_AND_TEXT (15) and VIDEO_AND_TEXT (16) have the aliases Photo_text and Video_text.
        /// </summary>
        ANDROID_MSG_CONTENT_PIC_AND_TEXT = 15,
        ANDROID_MSG_CONTENT_VIDEO_AND_TEXT = 16,
        ANDROID_MSG_CONTENT_COUPONS_CARD = 17,
        ANDROID_MSG_CONTENT_EMOJI = 18,
        ANDROID_MSG_CONTENT_SMALL_APP = 19,
        ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS = 20,
        /// <summary>
        /// Group event codes run from 21 to 33 without gaps.
        /// </summary>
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

        /// <summary>
        /// CONTACT_CARD_MORE (36) is also named ANDROID_MSG_CONTENT_MUlIT_CARD, multi_vcard and
        /// CardList, while single cards stay at 9.
        /// </summary>
        ANDROID_MSG_CONTENT_CONTACT_CARD_MORE = 36,

        /// <summary>
        /// Community and group-membership codes continue from 37 to 46.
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
        /// <summary>
        /// 46 is the last explicit value before the implicit run that starts at 47.
        /// </summary>
        ANDROID_MSG_CONENT_ANYONE_CAN_JOIN_GROUP = 46,

        // Names of the later SDK that the callers use, each a value of its own (47 on).
        ANDROID_MSG_CONTENT_CONTACT_CARD_AND_NUM = 47, ANDROID_MSG_CONTENT_GROUP_ADD_ME,
        /// <summary>
        /// Implicit numbering applies here. GROUP_ADD_ME is 48, so GROUP_ADD_YOU is 49 and
        /// GROUP_ADD_YOU2 is 50. Inserting or removing any name in this run shifts every value
        /// after it.
        /// </summary>
        ANDROID_MSG_CONTENT_GROUP_ADD_YOU, ANDROID_MSG_CONTENT_GROUP_ADD_YOU2,
        ANDROID_MSG_CONTENT_GROUP_APP_UPDATE, ANDROID_MSG_CONTENT_GROUP_CALL,
        ANDROID_MSG_CONTENT_GROUP_CLICK_ADDED, ANDROID_MSG_CONTENT_GROUP_CLICK_ADDED_VIA_LINK,
        ANDROID_MSG_CONTENT_GROUP_DELETED_MSG, ANDROID_MSG_CONTENT_GROUP_DELETE_MEMBER,
        /// <summary>
        /// This line holds three names: GROUP_EXIT is 57, GROUP_EXT_LINK 58 and GROUP_GUEST 59.
        /// </summary>
        ANDROID_MSG_CONTENT_GROUP_EXIT, ANDROID_MSG_CONTENT_GROUP_EXT_LINK, ANDROID_MSG_CONTENT_GROUP_GUEST,
        ANDROID_MSG_CONTENT_GROUP_ICON_UPDATED, ANDROID_MSG_CONTENT_GROUP_LINK_OPEN,
        ANDROID_MSG_CONTENT_GROUP_MONEY_TRANSFER_ACCEPT, ANDROID_MSG_CONTENT_GROUP_MULIT_ADD_NOT_ME,
        ANDROID_MSG_CONTENT_GROUP_NON_VERIFY_MOBILE, ANDROID_MSG_CONTENT_GROUP_RECOVER_MEMBER,
        ANDROID_MSG_CONTENT_GROUP_SECOND_AUTH, ANDROID_MSG_CONTENT_GROUP_SOMEONE_ADD_OUT,
        ANDROID_MSG_CONTENT_GROUP_SOMEONE_OUT, ANDROID_MSG_CONTENT_GROUP_SUBJECT_NAME_UPDATE,
        ANDROID_MSG_CONTENT_GROUP_TRANSFER_MONEY_ACCEPT, ANDROID_MSG_CONTENT_GROUP_YOU_DELETE_CLEAR,
        ANDROID_MSG_CONTENT_GROUP_YOU_DELETE_CLEAR_ALL, ANDROID_MSG_CONTENT_GROUP_YOU_DELETE_EXT_LINK,
        /// <summary>
        /// GROUP_YOU_LINK_OPEN is 74 and MEMBER_ADD is 75.
        /// </summary>
        ANDROID_MSG_CONTENT_GROUP_YOU_LINK_OPEN, ANDROID_MSG_CONTENT_MEMBER_ADD,
        ANDROID_MSG_CONTENT_MONEY_RECEIVED, ANDROID_MSG_CONTENT_MONEY_RECEIVING,
        ANDROID_MSG_CONTENT_MONEY_TRANSFER_DENOUNCE, ANDROID_MSG_CONTENT_MONEY_TRANSFER_RECEIVE,
        ANDROID_MSG_CONTENT_MONEY_TRANSFER_RECEIVE_POST, ANDROID_MSG_CONTENT_MONEY_TRANSFER_SEND,
        ANDROID_MSG_CONTENT_MONEY_TRANSFER_TIMEOUT, ANDROID_MSG_CONTENT_MONEY_UNFINISH,
        ANDROID_MSG_CONTENT_NEW_RED_PACKET, ANDROID_MSG_CONTENT_NICKNAME_EDIT,
        ANDROID_MSG_CONTENT_OPEN_GROUP_EDIT_NICKNAME, ANDROID_MSG_CONTENT_OPEN_GROUP_EXCHANGE,
        ANDROID_MSG_CONTENT_OPEN_GROUP_EXCHANGE2, ANDROID_MSG_CONTENT_OPEN_GROUP_REMOVE,
        ANDROID_MSG_CONTENT_OPEN_GROUP_USER_ADD, ANDROID_MSG_CONTENT_RED_PACKET_SOLD_OUT,
        ANDROID_MSG_CONTENT_RED_RECEIVED, ANDROID_MSG_CONTENT_RED_RECEIVING,
        /// <summary>
        /// ANDROID_MSG_CONTENT_UNKNOWN lands on 95, which is 47 plus the 48 names after it.
        /// MSG_TYPE_UNKNOWN and Unknown later alias this value.
        /// </summary>
        ANDROID_MSG_CONTENT_RED_RECIVE_DETAIL, ANDROID_MSG_CONTENT_UNKNOWN,
        /// <summary>
        /// MSG_TYPE_GIF is 98, and gif, Gif and GIF alias it. CONTACT_CARD_OR_LEGACY_VCARD_2 and _3
        /// are 96 and 97.
        /// </summary>
        MSG_TYPE_CONTACT_CARD_OR_LEGACY_VCARD_2, MSG_TYPE_CONTACT_CARD_OR_LEGACY_VCARD_3, MSG_TYPE_GIF,
        /// <summary>
        /// MSG_TYPE_GIF_OR_VIDEO is 99, a code of its own apart from GIF (98) and VIDEO (3).
        /// </summary>
        MSG_TYPE_GIF_OR_VIDEO, MSG_TYPE_GROUP_ADD_PARTICIPANT, MSG_TYPE_GROUP_CHANGE_DESCRIPTION,
        MSG_TYPE_GROUP_CHANGE_ICON, MSG_TYPE_GROUP_CHANGE_SUBJECT, MSG_TYPE_GROUP_CREATOR_CHANGED_MOBILE_NUMBER,
        MSG_TYPE_GROUP_DELAY_SWITCH_INVITE_MODE, MSG_TYPE_GROUP_INVITE_CHAT_LINK,
        MSG_TYPE_GROUP_PARTICIPANT_CHANGED_TITLE, MSG_TYPE_NEW_GROUP_MEMBER_JOIN, MSG_TYPE_NOTICE_UNKNOWN1,
        MSG_TYPE_NOTICE_UNKNOWN11, MSG_TYPE_NOTICE_UNKNOWN12, MSG_TYPE_NOTICE_UNKNOWN17,
        MSG_TYPE_NOTICE_UNKNOWN2, MSG_TYPE_NOTICE_UNKNOWN21, MSG_TYPE_NOTICE_UNKNOWN22,
        MSG_TYPE_NOTICE_UNKNOWN23, MSG_TYPE_NOTICE_UNKNOWN4, MSG_TYPE_NOTICE_UNKNOWN5,
        MSG_TYPE_REQUEST_TO_JOIN_GROUP_VIA_INVITE_LINK_WHICH_IS_REVOKED, MSG_TYPE_SEND_LINK,
        MSG_TYPE_THE_OVERSEA_XXX_ADDED_YOU_MAY_ON_FACEBOOK, MSG_TYPE_XXX_AND_XXX_LEAVE_THE_GROUP,
        MSG_TYPE_XXX_BIRTHDAY,
        MSG_TYPE_XXX_CHANGED_HIS_PHONE_NUMBER_YOU_HAD_BEEN_IN_A_GROUP_CHAT_WITH_THE_NUMBER_BEFORE,
        MSG_TYPE_YOU_ADD_PARTICIPANT_PHONE_NUMBER, MSG_TYPE_YOU_ADD_THE_GROUP,
        MSG_TYPE_YOU_CHANGED_PHONE_NUMBER, MSG_TYPE_YOU_CREATE_PERSSION_CHAT_OR_GROUP_CHAT,
        MSG_TYPE_YOU_DELETED_GROUP_ICON, MSG_TYPE_YOU_DELETED_THE_GROUP_MEMBER,
        MSG_TYPE_YOU_JOIN_GROUP_BY_SOMEONE_OR_YOU_LEAVE_THE_GROUP, MSG_TYPE_YOU_JOIN_THE_GROUP,
        MSG_TYPE_YOU_REQUEST_TO_JOIN_GROUP_VIA_INVITE_LINK, MSG_TYPE_YOU_REVOKE_TO_JOIN_THE_GROUP,
        /// <summary>
        /// Lower-case names such as contact are separate members from similar upper-case ones.
        /// contact takes the next implicit number, while Contact below is an alias of 9.
        /// </summary>
        application, change_number, channel_admin_invite, contact, create_group, device_call, greeting,
        group_add_bot, group_change_subject, group_create, group_create_new, group_invite, group_join_request,
        group_participant_admin_demotion, group_participant_admin_promotion, group_participant_leave,
        group_remove_bot, location_live, missed_call, offers, payment, ptt, question, question_reply, reaction,
        recieved_call, remove_message, revoke_group_invite, secret_encrypted, sticker_preview, subscription,
        subscription_system,
        /// <summary>
        /// The mixed-case names continue the same implicit count, so each value depends on every
        /// name listed before it, including the lower-case run above.
        /// </summary>
        ADD, ADD_CONTACT, Add_Group, AdminChangeChatAddSubject, Attachment, Audio_call_group, BUSINESS_TYPE,
        BYEBYE, CHANGED_BROADCAST, CHANGED_PHONE_NUMBER, CHANGED_PRIMARY_NUM, CHANGE_SUBJECT, CREATE,
        CREATE_GROUP, CREATE_LIST, CTWA, CallAccept, CallActing, CallCancel, CallEvent, ChangeNumberNotice,
        Change_Community_Add_Subgrpup_Name, Change_Community_Group_Member_Is_Approved,
        Change_Community_Group_Member_Is_To_Approved, Change_Community_Group_Need_Member_Approved,
        Change_Community_Manager_Name, Change_Community_Obsolete, Change_Group, Change_Is_Member_Approved,
        Change_Left, Change_Number, Change_Subject, Change_Version, Change_community_add, Change_community_join,
        ChatBackgroundChanged, ChatInfo, ChatLocked, ChatUnlocked, CipherMsg, Connected, ContactArray,
        ContactArray_FromMe, ContactMsgEx, ContactNotifyMsg, Create_list, CustomEvent, CustomPoll,
        CustomProtocolMessageNotification, CustomShare, CustomSystemMessages, CustomUnknownType, CustumCard,
        CustumCoupon, CustumLead, CustumViewOnceImage, CustumViewOnceVideo, D_UTDBG, D_UTDBG2, D_UTDBG3,
        DeletedMessage_48, EBGA, EBGC, ENBGC, EO1, EO2, EOA, EONE, EONE2, End_E2E, End_E2E2,
        FACEBOOK_NOTICE_AUDIO, ForwardMsg, ForwardMsgAddSubject, ForwardMsgRemove, ForwardMsgSelfRemove,
        ForwardSelfMsg, GIF_WebP_Sticker, GROUP_ADD, GROUP_ADD_YOU, GROUP_ANYONE_JOIN, GROUP_BECOME_ADMIN,
        GROUP_CHANGE, GROUP_CHECK_LOOK, GROUP_NOTICE_CHANGE_NUMBER, GROUP_NOTICE_CHANGE_TELEPHONE,
        GROUP_NOTICE_CHANGE_TELEPHONE_audio, GROUP_REMOVE_COMMUNIETY, GROUP_REMOVE_SUBGROUP, GROUP_STOPUSE,
        GROUP_SUBJECT, GRUOP_SEND_JION, GroupAdd, GroupAddAdmin, GroupCreated, GroupDescriptionChanged,
        GroupInvite, GroupLeft, GroupPhotoChanged, GroupRemoveAdmin, Group_Change, Group_create,
        Group_jilu_leiXin_others, Group_notice_xxx_and_xxx_change_telephone_and_xxx_leave, INCREASE_THE_GROUP,
        Inline_Gif_Campaign_K1, Inline_Image, InviteGroup, Jilu_leiXin_anyone_join_group,
        Jilu_leiXin_check_look_group, Jilu_leiXin_group_change, Jilu_leiXin_group_stopuse,
        Jilu_leiXin_send_join, Jilu_leiXin_xxx_add_yougroup_xxx, Jilu_leiXin_xxx_remove_community_group,
        Jilu_leiXin_xxx_remove_group, Journal, LEFT, Leave_Number, LiveLocation, LiveLocation_FromMe,
        MDHistorySync, MediaInviteAccept, MediaInviterCancel, MemberAddViaLink, MemberChangeNumber, NEW_FRIEND,
        Notify_chatlist_Create, Notify_contact_change_number, Notify_contact_has_facebook,
        Notify_deleted_by_us_memesage, Notify_forbidden_buiness_sent, Notify_forbidden_sent, Notify_group_add,
        Notify_group_add_block, Notify_group_addme, Notify_group_change_icon, Notify_group_change_phonenumber,
        Notify_group_change_subject, Notify_group_create, Notify_group_join, Notify_group_join2,
        Notify_group_participants_add, Notify_group_participants_leave, Notify_group_remove,
        Notify_group_remove_ex, Notify_group_remove_ex10, Notify_group_remove_ex2, Notify_group_remove_ex3,
        Notify_group_remove_ex4, Notify_group_remove_ex5, Notify_group_remove_ex6, Notify_group_remove_ex7,
        Notify_group_remove_ex8, Notify_group_remove_ex9, Notify_receive_key_msg, Notify_sent_key_msg,
        Notify_sent_media_key_msg, Notify_sent_message, Notify_unknow, OFFSETTHUMB, ONE_END, ON_END,
        PayOrRequest, PaymentTransactionIdentifier, Poll_Options_K1, QUITTED_GROUP, RECEIVE_PICTURE,
        RECEIVE_STICKER, REMOVE, REMOVE_GROUP, REPLACE_ADD_GROUP, REPLACE_MAX_GROUP, Remove,
        Remove_Community_Notice, Remove_Sub_Group_Notice, ReturnToNormalGroup, SEND_STICKER, SOMEBODY_QUIT,
        START_CHAT, ScheduleMeeting, SecurityMsg, Self, SourceAttachment, SourceAudio, SourceImage,
        SourceLocation, SourceText, SourceUnknown, SourceVideo, Status, Subscription, Sys_Number, System_Add,
        System_Info, TAKE_PICTURE, TemporaryText, Timestamp, TransEONE, TransEONE2, UPDATESHARECONTACT,
        /// <summary>
        /// Unknown4097 takes its value from its position in the count like its neighbours; the
        /// digits in the name do not set it.
        /// </summary>
        UPDATE_GROUP, USE_STICKER, UnT1, UnT2, UnTA, UnTAGBG, UnTDB, UnTDBG, Unknown4097, UpdateChatInfo,
        UpdateGroupSetting, UpdateMsgInfo, UpdateMsgInfo2, UpdatePinInChatMsg, UpdateSessionEphemeralTimer,
        /// <summary>
        /// WAPayLinkedBankAccount is the last implicitly numbered name; the members below add no
        /// new values.
        /// </summary>
        UserChangedEmailAdd, Video2, Voice, WAPayLinkedBankAccount,

        // Names of the later SDK for a type above.
        text = ANDROID_MSG_CONTENT_TEXT, MSG_TYPE_TEXT = ANDROID_MSG_CONTENT_TEXT,
        /// <summary>
        /// Six names share 0 with ANDROID_MSG_CONTENT_TEXT. Which of them Enum.ToString returns is
        /// not defined, so match on values, not names.
        /// </summary>
        TEXT = ANDROID_MSG_CONTENT_TEXT, Text = ANDROID_MSG_CONTENT_TEXT, NormalText = ANDROID_MSG_CONTENT_TEXT,
        TextMsg = ANDROID_MSG_CONTENT_TEXT,
        /// <summary>
        /// Four names share 1, the picture code.
        /// </summary>
        image = ANDROID_MSG_CONTENT_PIC, MSG_TYPE_IMAGE = ANDROID_MSG_CONTENT_PIC,
        Image = ANDROID_MSG_CONTENT_PIC, PhotoMsg = ANDROID_MSG_CONTENT_PIC,
        audio = ANDROID_MSG_CONTENT_AUDIO, MSG_TYPE_AUDIO = ANDROID_MSG_CONTENT_AUDIO,
        AUDIO = ANDROID_MSG_CONTENT_AUDIO, Audio = ANDROID_MSG_CONTENT_AUDIO,
        AudioMsg = ANDROID_MSG_CONTENT_AUDIO,
        video = ANDROID_MSG_CONTENT_VIDEO, MSG_TYPE_VIDEO = ANDROID_MSG_CONTENT_VIDEO,
        VIDEO = ANDROID_MSG_CONTENT_VIDEO, Video = ANDROID_MSG_CONTENT_VIDEO,
        VideoMsg = ANDROID_MSG_CONTENT_VIDEO,
        document = ANDROID_MSG_CONTENT_FILE_ATTACH, MSG_TYPE_ATTACH = ANDROID_MSG_CONTENT_FILE_ATTACH,
        Document = ANDROID_MSG_CONTENT_FILE_ATTACH, FileAttachMsg = ANDROID_MSG_CONTENT_FILE_ATTACH,
        /// <summary>
        /// Six names share 4, the file attachment code.
        /// </summary>
        File = ANDROID_MSG_CONTENT_FILE_ATTACH, Doc = ANDROID_MSG_CONTENT_FILE_ATTACH,
        /// <summary>
        /// VideoNote maps to INSTANT_VIDEO (5), not to VIDEO (3).
        /// </summary>
        VideoNote = ANDROID_MSG_CONTENT_INSTANT_VIDEO,
        ANDROID_MSG_CONTENT_STICKERS = ANDROID_MSG_CONTENT_STICKER, sticker = ANDROID_MSG_CONTENT_STICKER,
        Sticker = ANDROID_MSG_CONTENT_STICKER, StickerMsg = ANDROID_MSG_CONTENT_STICKER,
        call = ANDROID_MSG_CONTENT_CALL, Call = ANDROID_MSG_CONTENT_CALL, CallMsg = ANDROID_MSG_CONTENT_CALL,
        locationMap = ANDROID_MSG_CONTENT_LOCATION, MSG_TYPE_GEO_POSITION = ANDROID_MSG_CONTENT_LOCATION,
        LOCATION = ANDROID_MSG_CONTENT_LOCATION, Location = ANDROID_MSG_CONTENT_LOCATION,
        LocationMsg = ANDROID_MSG_CONTENT_LOCATION,
        vcard = ANDROID_MSG_CONTENT_CONTACT_CARD,
        /// <summary>
        /// VCARD_1 aliases 9, while VCARD_2 (96) and VCARD_3 (97) are separate codes, so one value
        /// test cannot match all three.
        /// </summary>
        MSG_TYPE_CONTACT_CARD_OR_LEGACY_VCARD_1 = ANDROID_MSG_CONTENT_CONTACT_CARD,
        VCARD = ANDROID_MSG_CONTENT_CONTACT_CARD, Contact = ANDROID_MSG_CONTENT_CONTACT_CARD,
        ContactMsg = ANDROID_MSG_CONTENT_CONTACT_CARD, Card = ANDROID_MSG_CONTENT_CONTACT_CARD,
        video_call = ANDROID_MSG_CONTENT_VIDEO_CALL, Video_call = ANDROID_MSG_CONTENT_VIDEO_CALL,
        Audio_call = ANDROID_MSG_CONTENT_VOICE_CALL,
        Red_packet = ANDROID_MSG_CONTENT_RED_PACKET,
        Transcation = ANDROID_MSG_CONTENT_MONEY_TRANSFER,
        System_message = ANDROID_MSG_CONTENT_SYSTEM_MESSAGE,
        Photo_text = ANDROID_MSG_CONTENT_PIC_AND_TEXT,
        Video_text = ANDROID_MSG_CONTENT_VIDEO_AND_TEXT,
        Coupon = ANDROID_MSG_CONTENT_COUPONS_CARD,
        EMOJI = ANDROID_MSG_CONTENT_EMOJI, Expression = ANDROID_MSG_CONTENT_EMOJI,
        Applet = ANDROID_MSG_CONTENT_SMALL_APP,
        ANDROID_MSG_CONTENT_MUlIT_CARD = ANDROID_MSG_CONTENT_CONTACT_CARD_MORE,
        multi_vcard = ANDROID_MSG_CONTENT_CONTACT_CARD_MORE, CardList = ANDROID_MSG_CONTENT_CONTACT_CARD_MORE,
        /// <summary>
        /// These alias the implicit MSG_TYPE_GIF (98), so they move with it if the implicit run
        /// changes.
        /// </summary>
        gif = MSG_TYPE_GIF, Gif = MSG_TYPE_GIF, GIF = MSG_TYPE_GIF,
        /// <summary>
        /// These alias 95 and shift along with ANDROID_MSG_CONTENT_UNKNOWN.
        /// </summary>
        MSG_TYPE_UNKNOWN = ANDROID_MSG_CONTENT_UNKNOWN, Unknown = ANDROID_MSG_CONTENT_UNKNOWN,
        /// <summary>
        /// None equals -1, so it differs from default(ChatMsgType), which is 0.
        /// </summary>
        None = ANDROID_MSG_CONTENT_NONE,
    }

    ///<summary>
    ///用于获取分包扫描结束标志
    ///</summary>
    public enum WADA_TSDataPackageType
    {
        /// <summary>
        /// WhatsApp is 0, so an unset DateFilterParam.dataPackageType already means WhatsApp. The
        /// two aliases below name the same value.
        /// </summary>
        DATA_PACKAGE_ANDROID_WHATSAPP = 0x0,
        DATA_PACKAGE_ANDROID_CONTACT = 0x1,
        DATA_PACKAGE_ANDROID_CALL_HISTOTY = 0x2,
        DATA_PACKAGE_ANDROID_SMS = 0x3,
        WADA_TSDataPackage_APP = DATA_PACKAGE_ANDROID_WHATSAPP,
        WADA_DataPackageType_Default = DATA_PACKAGE_ANDROID_WHATSAPP,
    }
    ///<summary>
    ///错误提示
    ///</summary>
    public enum WADA_TSDataPackageErrorcode
    {
        /// <summary>
        /// SetCallback treats only 0 as success; WADA_TSDATAPACKAGEERR_SUCCESS is the same 0.
        /// </summary>
        DATA_PACKAGE_NO_ERROR = 0x0,
        DATA_PACKAGE_ERROR_PARAM = 0x1,
        DATA_PACKAGE_ERROR_TO_PARSE_JSON = 0x2,
        DATA_PACKAGE_ERROR_PACKED = 0x3,
        DATA_PACKAGE_ERROR_FILTER_FAILED = 0x4,
        /// <summary>
        /// 5 is non-zero, so if the engine returns it after a stop, SetCallback reports it through
        /// the failed event like any other error.
        /// </summary>
        DATA_PACKAGE_ERROR_PACKAGE_STOPED = 0x5,
        DATA_PACKAGE_ERROR_PACKAGE_FAILED = 0x6,
        /// <summary>
        /// 7 is the highest error code declared.
        /// </summary>
        WADA_TSDATAPACKAGEERR_DECRYPT_POSTPROCESSING_IMAGE = 0x7,
        WADA_TSDATAPACKAGEERR_SUCCESS = DATA_PACKAGE_NO_ERROR,
    }
    ///<summary>
    /// 应用TSDataANDROIDPackageSDKWrapper回调类型
    ///</summary>
    public enum WADA_TSDataPackageCallbackType
    {
        /// <summary>
        /// The only callback value declared is 0.
        /// </summary>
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
