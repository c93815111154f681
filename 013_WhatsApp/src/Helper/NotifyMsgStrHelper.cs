/*
 * Builds display text for notification-type chat messages. A switch on the message type selects a
 * localized format string and fills it with user names resolved through a ChatUserManager
 * instance, which is cached in a static field on first use. The two overloads run the same switch
 * and differ only in the view type used for localization; with a null view, the resource key
 * itself becomes the text. Types whose case only breaks, and types not listed at all, produce an
 * empty string. Notices about several members join the names resolved from System_Info with
 * commas.
 */
using System;
using System.Text;
using WhatsAppDataAnalyer;

namespace WhatsApp.Helper
{
    public class NotifyMsgStrHelper
    {
        /// <summary>
        /// 通知类型消息拼接文字
        /// </summary>
        /// <param name="data">消息对象</param>
        /// <param name="Jid">会话ID</param>
        /// <param name="view">本地化文字使用</param>
        public static string GetMsgString(ChatMessage data,string Jid,Views.BaseView view)
        {
            // The result stays empty in every branch that does not assign it, so callers can read
            // an empty result as nothing to show.
            string result = string.Empty;
            // A null message returns before the user manager is fetched.
            if (null == data)
            {
                return result;
            }

            // The manager is fetched once and kept in the static field shared with the other
            // overload, so whichever overload runs first sets it.
            if(null == chatUserManager)
            {
                chatUserManager = Manager.ChatUserManager.GetInstance();
            }
            switch (data.Type)
            {
                // This run of types has no text in this method: each case only breaks, and the
                // result stays empty.
                case ChatMsgType.NOTIFY_NUMBER_CHANGE:
                    break;
                case ChatMsgType.NOTIFY_MEDIA_CHANGE:
                    break;
                case ChatMsgType.NOTIFY_4:
                    break;
                case ChatMsgType.NOTIFY_5:
                    break;
                case ChatMsgType.NEW_GROUP:
                    break;
                case ChatMsgType.INVITE_CONTACT:
                    break;
                case ChatMsgType.DELETE_CONTACT:
                    break;
                case ChatMsgType.NOTIFY_10:
                    break;
                case ChatMsgType.NOTIFY_11:
                    break;
                case ChatMsgType.NOTIFY_12:
                    break;
                case ChatMsgType.NOTIFY_13:
                    break;
                case ChatMsgType.NOTIFY_14:
                    break;
                case ChatMsgType.NOTIFY_15:
                    break;
                case ChatMsgType.NOTIFY_16:
                    break;
                case ChatMsgType.NOTIFY_17:
                    break;
                case ChatMsgType.NOTIFY_18:
                    break;
                case ChatMsgType.NOTIFY_19:
                    break;
                case ChatMsgType.NOTIFY_20:
                    break;
                case ChatMsgType.NOTIFY_21:
                    break;
                case ChatMsgType.GROUP_SUBJECT_CHANGE:
                    var uid = chatUserManager.GetUser(data.Send_id);
                    // The sender is compared with Jid by ordinal string equality. On a match, the
                    // "you" format gets only the new subject as {0}; otherwise {0} is the sender's
                    // name and {1} is the subject.
                    if (Jid == data.Send_id)
                    {
                        // With a null view, the format string is the key itself, which holds no
                        // placeholders, so string.Format returns the key unchanged and ignores the
                        // arguments.
                        result = string.Format(GetLanguageString("whatapp_notice_you_change_subject", view), data.Content);
                    }
                    else
                    {
                        result = string.Format(GetLanguageString("whatapp_notice_change_subject", view), uid, data.Content);
                    }
                    break;
                case ChatMsgType.SAFETYNUMBER:
                    string uid2 = string.Empty;
                    // Sys_Info, a single id separate from the System_Info array, names the person
                    // when present; otherwise the sender is named.
                    if (null != data.Sys_Info)
                    {
                        uid2 = chatUserManager.GetUser(data.Sys_Info);
                    }
                    else
                    {
                        uid2 = chatUserManager.GetUser(data.Send_id);
                    }
                    result = string.Format(GetLanguageString("whatapp_notice_added_group", view), uid2);
                    break;
                case ChatMsgType.NOTIFY_24:
                    break;
                case ChatMsgType.GROUP_LEFT:
                    // Only one name is formatted in, taken from Send_id, and there is no check
                    // against Jid.
                    var uid3 = chatUserManager.GetUser(data.Send_id);
                    result = string.Format(GetLanguageString("whatapp_notice_left", view), uid3);
                    break;
                case ChatMsgType.GROUP_LIST_CREATED:
                    // Unlike the group cases, this one decides the "you" form from Is_from_me
                    // rather than Jid, and it names the sender through Util.SendId2Name instead of
                    // the manager.
                    if(data.Is_from_me)
                    {
                        result = GetLanguageString("whatapp_notice_you_created_list", view);
                    }
                    else
                    {
                        result = string.Format(GetLanguageString("whatapp_notice_created_list", view), Util.SendId2Name(data.Send_id));
                    }
                    break;
                case ChatMsgType.SUBJECT_CHANGE:
                    var uid5 = chatUserManager.GetUser(data.Send_id);
                    // This follows the same shape as GROUP_SUBJECT_CHANGE, with its own pair of
                    // resource keys.
                    if (Jid == data.Send_id)
                    {
                        result = string.Format(GetLanguageString("whatapp_notice_you_group_xxx", view), data.Content);
                    }
                    else
                    {
                        result = string.Format(GetLanguageString("whatapp_notice_group_xxx", view), uid5, data.Content);
                    }
                    break;
                // Both types share one label and produce no text.
                case ChatMsgType.NOTIFY_28:
                case ChatMsgType.NOTIFY_29:
                    break;
                case ChatMsgType.GROUP_ACCEPT_INVITE:
                    var uid6 = chatUserManager.GetUser(data.Send_id);
                    // When the sender equals Jid, the text takes no name argument.
                    if (Jid == data.Send_id)
                    {
                        result = GetLanguageString("whatapp_notice_added_you", view);
                    }
                    else
                    {
                        result = string.Format(GetLanguageString("whatapp_notice_added", view), uid6);
                    }
                    break;
                case ChatMsgType.GROUP_REMOVED:
                    // Collects the affected members: each id in System_Info is resolved to a name
                    // and followed by a comma.
                    StringBuilder uids9 = new StringBuilder();
                    if (null != data.System_Info)
                    {
                        for (int i = 0; i < data.System_Info.Length; i++)
                        {
                            uids9.Append(chatUserManager.GetUser(data.System_Info[i]));
                            uids9.Append(",");
                        }
                        // Drops the trailing comma, so ids resolving to X and Y give "X,Y". The
                        // length guard matters because an empty System_Info array leaves the
                        // builder empty, and Remove(-1, 1) would throw.
                        if (uids9.Length > 0) uids9.Remove(uids9.Length - 1, 1);
                    }
                    var account = chatUserManager.GetUser(data.Send_id);
                    // {0} is the sender's name and {1} is the joined list, which is an empty
                    // string when System_Info is null or empty.
                    result = string.Format(GetLanguageString("whatapp_notice_removed", view), account, uids9.ToString());
                    break;
                // Uses the same join-and-format steps as GROUP_REMOVED to fill the group
                // telephone-number notice.
                case ChatMsgType.GROUP_PHONE_CHANGE:
                    StringBuilder uids = new StringBuilder();
                    if(null != data.System_Info)
                    {
                        for (int i = 0; i < data.System_Info.Length; i++)
                        {  
                            uids.Append(chatUserManager.GetUser(data.System_Info[i]));
                            uids.Append(",");
                        }
                        if (uids.Length > 0) uids.Remove(uids.Length - 1, 1);
                    }
                    var uid7 = chatUserManager.GetUser(data.Send_id);
                    result = string.Format(GetLanguageString("whatapp_notice_group_notice_change_telephone_number", view), uid7, uids.ToString());
                    break;
                // Again joins the System_Info names, here as {1} of the combined leave notice,
                // with the sender as {0}.
                case ChatMsgType.GROUP_LEFT_AND_PHONE_CHANGE:
                    StringBuilder uids2 = new StringBuilder();
                    if (null != data.System_Info)
                    {
                        for (int i = 0; i < data.System_Info.Length; i++)
                        {
                            uids2.Append(chatUserManager.GetUser(data.System_Info[i]));
                            uids2.Append(",");
                        }
                        if (uids2.Length > 0) uids2.Remove(uids2.Length - 1, 1);
                    }
                    var uid8 = chatUserManager.GetUser(data.Send_id);
                    result = string.Format(GetLanguageString("whatapp_notice_group_notice_xxx_and_xxx_leave", view), uid8, uids2.ToString());
                    break;
                case ChatMsgType.GROUP_UPDATE_INFO:
                    var uid10 = chatUserManager.GetUser(data.Send_id);
                    // The "you" form of the group-info notice takes no arguments; the other form
                    // takes the sender's name.
                    if (Jid == data.Send_id)
                    {
                        result = GetLanguageString("whatapp_notice_you_change_group",view);
                    }
                    else
                    {
                        result = string.Format(GetLanguageString("whatapp_notice_change_group",view), uid10);
                    }
                    break;
                // Joins the System_Info names into {1} of the telephone-number notice key, with
                // the sender as {0}.
                case ChatMsgType.GROUP_MEDIA_CHANGE:
                    StringBuilder uids3 = new StringBuilder();
                    if (null != data.System_Info)
                    {
                        for (int i = 0; i < data.System_Info.Length; i++)
                        {
                            uids3.Append(chatUserManager.GetUser(data.System_Info[i]));
                            uids3.Append(",");
                        }
                        if (uids3.Length > 0) uids3.Remove(uids3.Length - 1, 1);
                    }
                    var uid11 = chatUserManager.GetUser(data.Send_id);
                    result = string.Format(GetLanguageString("whatapp_notice_change_telephone_number",view), uid11, uids3.ToString());
                    break;
                // The last join case puts the sender as {0} and the joined member names as {1}.
                case ChatMsgType.GROUP_MESSAGE_FB:
                    StringBuilder uids4 = new StringBuilder();
                    if (null != data.System_Info)
                    {
                        for (int i = 0; i < data.System_Info.Length; i++)
                        {
                            uids4.Append(chatUserManager.GetUser(data.System_Info[i]));
                            uids4.Append(",");
                        }
                        if (uids4.Length > 0) uids4.Remove(uids4.Length - 1, 1);
                    }
                    var uid9 = chatUserManager.GetUser(data.Send_id);
                    result = string.Format(GetLanguageString("whatapp_notice_facebook_notice",view), uid9, uids4.ToString());
                    break;
                // Produces no text, like the other cases that only break.
                case ChatMsgType.EMPTY_CHAT_BACK_LAST_MSG:
                    break;
            }
            return result;
        }
        /// <summary>
        /// 通知类型消息拼接文字
        /// </summary>
        /// <param name="data">消息对象</param>
        /// <param name="Jid">会话ID</param>
        /// <param name="view">本地化文字使用</param>
        public static string GetMsgString(ChatMessage data, string Jid, AppService.VVM.IView view)
        {
            // Mirrors the BaseView overload step for step; the only difference is which
            // GetLanguageString overload the view's type binds to. Any key, case or argument order
            // changed in one switch needs the same change in the other.
            string result = string.Empty;
            if (null == data)
            {
                return result;
            }

            // Shares the cached manager with the other overload, so the fetch happens only if
            // neither overload has run yet.
            if (null == chatUserManager)
            {
                chatUserManager = Manager.ChatUserManager.GetInstance();
            }
            switch (data.Type)
            {
                // Types from here down to GROUP_SUBJECT_CHANGE produce no text.
                case ChatMsgType.NOTIFY_NUMBER_CHANGE:
                    break;
                case ChatMsgType.NOTIFY_MEDIA_CHANGE:
                    break;
                case ChatMsgType.NOTIFY_4:
                    break;
                case ChatMsgType.NOTIFY_5:
                    break;
                case ChatMsgType.NEW_GROUP:
                    break;
                case ChatMsgType.INVITE_CONTACT:
                    break;
                case ChatMsgType.DELETE_CONTACT:
                    break;
                case ChatMsgType.NOTIFY_10:
                    break;
                case ChatMsgType.NOTIFY_11:
                    break;
                case ChatMsgType.NOTIFY_12:
                    break;
                case ChatMsgType.NOTIFY_13:
                    break;
                case ChatMsgType.NOTIFY_14:
                    break;
                case ChatMsgType.NOTIFY_15:
                    break;
                case ChatMsgType.NOTIFY_16:
                    break;
                case ChatMsgType.NOTIFY_17:
                    break;
                case ChatMsgType.NOTIFY_18:
                    break;
                case ChatMsgType.NOTIFY_19:
                    break;
                case ChatMsgType.NOTIFY_20:
                    break;
                case ChatMsgType.NOTIFY_21:
                    break;
                case ChatMsgType.GROUP_SUBJECT_CHANGE:
                    var uid = chatUserManager.GetUser(data.Send_id);
                    // For example, with Send_id equal to Jid and Content "Team", the "you" format
                    // receives "Team" as {0}. Otherwise {0} is the resolved sender name and {1} is
                    // "Team".
                    if (Jid == data.Send_id)
                    {
                        result = string.Format(GetLanguageString("whatapp_notice_you_change_subject", view), data.Content);
                    }
                    else
                    {
                        result = string.Format(GetLanguageString("whatapp_notice_change_subject", view), uid, data.Content);
                    }
                    break;
                case ChatMsgType.SAFETYNUMBER:
                    string uid2 = string.Empty;
                    // A non-null Sys_Info takes priority over Send_id when choosing who to name.
                    if (null != data.Sys_Info)
                    {
                        uid2 = chatUserManager.GetUser(data.Sys_Info);
                    }
                    else
                    {
                        uid2 = chatUserManager.GetUser(data.Send_id);
                    }
                    result = string.Format(GetLanguageString("whatapp_notice_added_group", view), uid2);
                    break;
                case ChatMsgType.NOTIFY_24:
                    break;
                case ChatMsgType.GROUP_LEFT:
                    var uid3 = chatUserManager.GetUser(data.Send_id);
                    result = string.Format(GetLanguageString("whatapp_notice_left", view), uid3);
                    break;
                case ChatMsgType.GROUP_LIST_CREATED:
                    // Is_from_me, not Jid, picks the "you" text here.
                    if (data.Is_from_me)
                    {
                        result = GetLanguageString("whatapp_notice_you_created_list", view);
                    }
                    else
                    {
                        result = string.Format(GetLanguageString("whatapp_notice_created_list", view), Util.SendId2Name(data.Send_id));
                    }
                    break;
                case ChatMsgType.SUBJECT_CHANGE:
                    var uid5 = chatUserManager.GetUser(data.Send_id);
                    if (Jid == data.Send_id)
                    {
                        result = string.Format(GetLanguageString("whatapp_notice_you_group_xxx", view), data.Content);
                    }
                    else
                    {
                        result = string.Format(GetLanguageString("whatapp_notice_group_xxx", view), uid5, data.Content);
                    }
                    break;
                case ChatMsgType.NOTIFY_28:
                case ChatMsgType.NOTIFY_29:
                    break;
                case ChatMsgType.GROUP_ACCEPT_INVITE:
                    var uid6 = chatUserManager.GetUser(data.Send_id);
                    if (Jid == data.Send_id)
                    {
                        result = GetLanguageString("whatapp_notice_added_you", view);
                    }
                    else
                    {
                        result = string.Format(GetLanguageString("whatapp_notice_added", view), uid6);
                    }
                    break;
                case ChatMsgType.GROUP_REMOVED:
                    StringBuilder uids9 = new StringBuilder();
                    // A null System_Info skips the loop, which leaves {1} empty while the sender
                    // still fills {0}.
                    if (null != data.System_Info)
                    {
                        for (int i = 0; i < data.System_Info.Length; i++)
                        {
                            uids9.Append(chatUserManager.GetUser(data.System_Info[i]));
                            uids9.Append(",");
                        }
                        // The guard keeps Remove from running on an empty builder when System_Info
                        // has no entries.
                        if (uids9.Length > 0) uids9.Remove(uids9.Length - 1, 1);
                    }
                    var account = chatUserManager.GetUser(data.Send_id);
                    result = string.Format(GetLanguageString("whatapp_notice_removed", view), account, uids9.ToString());
                    break;
                case ChatMsgType.GROUP_PHONE_CHANGE:
                    StringBuilder uids = new StringBuilder();
                    if (null != data.System_Info)
                    {
                        for (int i = 0; i < data.System_Info.Length; i++)
                        {
                            uids.Append(chatUserManager.GetUser(data.System_Info[i]));
                            uids.Append(",");
                        }
                        if (uids.Length > 0) uids.Remove(uids.Length - 1, 1);
                    }
                    var uid7 = chatUserManager.GetUser(data.Send_id);
                    result = string.Format(GetLanguageString("whatapp_notice_group_notice_change_telephone_number", view), uid7, uids.ToString());
                    break;
                case ChatMsgType.GROUP_LEFT_AND_PHONE_CHANGE:
                    StringBuilder uids2 = new StringBuilder();
                    if (null != data.System_Info)
                    {
                        for (int i = 0; i < data.System_Info.Length; i++)
                        {
                            uids2.Append(chatUserManager.GetUser(data.System_Info[i]));
                            uids2.Append(",");
                        }
                        if (uids2.Length > 0) uids2.Remove(uids2.Length - 1, 1);
                    }
                    var uid8 = chatUserManager.GetUser(data.Send_id);
                    result = string.Format(GetLanguageString("whatapp_notice_group_notice_xxx_and_xxx_leave", view), uid8, uids2.ToString());
                    break;
                case ChatMsgType.GROUP_UPDATE_INFO:
                    var uid10 = chatUserManager.GetUser(data.Send_id);
                    // A Jid that matches the sender selects the argument-free form.
                    if (Jid == data.Send_id)
                    {
                        result = GetLanguageString("whatapp_notice_you_change_group", view);
                    }
                    else
                    {
                        result = string.Format(GetLanguageString("whatapp_notice_change_group", view), uid10);
                    }
                    break;
                case ChatMsgType.GROUP_MEDIA_CHANGE:
                    StringBuilder uids3 = new StringBuilder();
                    if (null != data.System_Info)
                    {
                        for (int i = 0; i < data.System_Info.Length; i++)
                        {
                            uids3.Append(chatUserManager.GetUser(data.System_Info[i]));
                            uids3.Append(",");
                        }
                        if (uids3.Length > 0) uids3.Remove(uids3.Length - 1, 1);
                    }
                    var uid11 = chatUserManager.GetUser(data.Send_id);
                    // The resolved System_Info names go in as {1}, and the sender as {0}.
                    result = string.Format(GetLanguageString("whatapp_notice_change_telephone_number", view), uid11, uids3.ToString());
                    break;
                case ChatMsgType.GROUP_MESSAGE_FB:
                    StringBuilder uids4 = new StringBuilder();
                    if (null != data.System_Info)
                    {
                        for (int i = 0; i < data.System_Info.Length; i++)
                        {
                            uids4.Append(chatUserManager.GetUser(data.System_Info[i]));
                            uids4.Append(",");
                        }
                        if (uids4.Length > 0) uids4.Remove(uids4.Length - 1, 1);
                    }
                    var uid9 = chatUserManager.GetUser(data.Send_id);
                    result = string.Format(GetLanguageString("whatapp_notice_facebook_notice", view), uid9, uids4.ToString());
                    break;
                // No text is produced for this type; control reaches the return with the empty
                // result.
                case ChatMsgType.EMPTY_CHAT_BACK_LAST_MSG:
                    break;
            }


            // Returns an empty string for null input or for any type without text.
            return result;
        }

        /// <summary>
        /// With no view, the key itself is returned and then used as a format string; a key with no
        /// braces passes through string.Format unchanged. Otherwise the view's GetRDString supplies
        /// the text.
        /// </summary>
        private static string GetLanguageString(string key, Views.BaseView view)
        {
            var result = key;
            if (null!= view)
            {
                result = view.GetRDString(key);
            }
            return result;
        }
        /// <summary>
        /// Applies the same null-view fallback as the BaseView version, for views reached through
        /// the IView interface.
        /// </summary>
        private static string GetLanguageString(string key, AppService.VVM.IView view)
        {
            var result = key;
            if (null != view)
            {
                result = view.GetRDString(key);
            }
            return result;
        }

        /// <summary>
        /// Set by the first call of either GetMsgString overload and reused by all later calls.
        /// </summary>
        private static Manager.ChatUserManager chatUserManager;
    }
}
