/*
 * Turns a WhatsApp chat record whose type marks a group or system event into a localized notice
 * line. Ordinary content messages such as text, media or stickers give an empty string. Both
 * public GetMsgString overloads run the same switch on ChatMessage.Type. They differ in the view
 * type that supplies templates (Views.BaseView or IView), in their log label, and in one case.
 * Member ids become names through a ChatUserManager instance kept in a static field, and template
 * text comes from the view through GetLanguageString. An exception inside the switch is logged
 * with the message type, and an empty string is returned.
 */
using AppService.VVM;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using WhatsApp.Manager;
using WhatsApp.Views;
using System.Security.Cryptography;
using WhatsAppDataAnalyer;

namespace WhatsApp.Helper
{
    public class NotifyMsgStrHelper
    {

        private static ILog _logger = LogManager.GetLogger("NotifyMsgStrHelper");

        /// <summary>
        /// Shared by both overloads: it is filled from ChatUserManager.GetInstance on the first
        /// GetMsgString call that finds it null, and reused by every later call.
        /// </summary>
        private static ChatUserManager chatUserManager = null;

        /// <summary>
        /// All working members are static, so creating an instance only fetches the same-named
        /// logger again into the shared static field.
        /// </summary>
        public NotifyMsgStrHelper()
            {
                _logger = LogManager.GetLogger("NotifyMsgStrHelper");
            }


        /// <summary>
        /// Returns the notice text for data, or an empty string in four cases: data is null, its
        /// type is a content type, its type is an event type listed without a template, or building
        /// the text throws. Jid is compared with data.Send_id to choose the first-person template
        /// over the third-person one. The view may be null, in which case each template key itself
        /// is used as the template text.
        /// </summary>
        public static string GetMsgString(ChatMessage data, string Jid, Views.BaseView view)
        {
            string res = string.Empty;

            if (data == null)
            {
                return res;
            }

            // Lazy lookup, so the manager is not requested until a message actually needs
            // converting.
            if (chatUserManager == null)
            {
                chatUserManager = ChatUserManager.GetInstance();
            }

            try
            {
                // Every case assigns res in one final statement. An exception thrown while
                // resolving names or formatting therefore leaves res as the empty string it
                // started as.
                switch (data.Type)
                {
                    // Content messages carry no notice text; they leave the switch with res still
                    // empty.
                    case ChatMsgType.TEXT:
                    case ChatMsgType.VCARD:
                    case ChatMsgType.LOCATION:
                    case ChatMsgType.AUDIO:
                    case ChatMsgType.RECEIVE_PICTURE:
                    case ChatMsgType.TAKE_PICTURE:
                    case ChatMsgType.VIDEO:
                    case ChatMsgType.RECEIVE_STICKER:
                    case ChatMsgType.SEND_STICKER:
                    case ChatMsgType.EMOJI:
                    case ChatMsgType.UPDATESHARECONTACT:
                    case ChatMsgType.USE_STICKER:
                    case ChatMsgType.OFFSETTHUMB:
                        break;

                    case ChatMsgType.CHANGE_SUBJECT:
                        {
                            // The sender's name is looked up before the branch, although only the
                            // third-person template uses it. Example: with Jid "A" and Send_id
                            // "A", the first-person template gets data.Content as {0}. With
                            // Send_id "B", the other template gets GetUser("B") as {0} and the
                            // content as {1}.
                            string nick = chatUserManager.GetUser(data.Send_id);
                            if (Jid == data.Send_id)
                            {
                                res = string.Format(GetLanguageString("whatapp_notice_you_change_subject", view), data.Content);//您将群主题修改为 {0}
                            }
                            else
                            {
                                res = string.Format(GetLanguageString("whatapp_notice_change_subject", view), nick, data.Content);//{0}修改群主题为{1}

                            }
                        }
                        break;

                    case ChatMsgType.GROUP_ADD:
                        {
                            // Names come from the System_Info id array when it is present.
                            // Otherwise they come from the single Sys_Info value if its string
                            // form is non-empty, and failing that from the sender. All three paths
                            // fill the same one-placeholder template.
                            string name = String.Empty;
                            StringBuilder sbSysInfo = new StringBuilder();
                            if (data.System_Info != null)
                            {
                                // Each id is resolved and followed by a comma, then the single
                                // trailing comma is cut. Example: ids [x, y] naming "Ann" and "Bo"
                                // build "Ann,Bo," and then "Ann,Bo". An empty array leaves the
                                // builder empty, the cut is skipped by the length check, and {0}
                                // becomes an empty string.
                                for (int j = 0; j < data.System_Info.Length; j++)
                                {
                                    sbSysInfo.Append(chatUserManager.GetUser(data.System_Info[j]));
                                    sbSysInfo.Append(",");
                                }
                                if (sbSysInfo.Length > 0) sbSysInfo.Remove(sbSysInfo.Length - 1, 1);
                                res = string.Format(GetLanguageString("whatapp_notice_added_group", view), sbSysInfo.ToString());
                            }
                            else
                            {
                                // The null test must run first, because calling ToString on a null
                                // Sys_Info would throw and the catch would return an empty result.
                                if (data.Sys_Info != null && !string.IsNullOrEmpty(data.Sys_Info.ToString()))
                                {
                                    name = chatUserManager.GetUser(data.Sys_Info);
                                }
                                else
                                {
                                    name = chatUserManager.GetUser(data.Send_id);
                                }
                                res = string.Format(GetLanguageString("whatapp_notice_added_group", view), name);//{0}添加为群组
                            }
                        }
                        break;

                    // These event types have no template here and produce an empty string.
                    case ChatMsgType.CHANGED_PHONE_NUMBER:
                    case ChatMsgType.SOMEBODY_QUIT:
                        break;

                    case ChatMsgType.QUITTED_GROUP:
                        {
                            string uName = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_left", view), uName);
                        }
                        break;

                    case ChatMsgType.CREATE:
                        // Unlike the other cases, the first-person choice rests on data.Is_from_me
                        // rather than on Jid. The creator's name also comes from Util.SendId2Name
                        // instead of ChatUserManager.
                        if (data.Is_from_me)
                        {
                            res = GetLanguageString("whatapp_notice_you_created_list", view);
                            //您创建了这个军团
                        }
                        else
                        {
                            res = string.Format(GetLanguageString("whatapp_notice_created_list", view), (Util.SendId2Name(data.Send_id)));//{0}创建了这个军团
                        }
                        break;

                    case ChatMsgType.GROUP_SUBJECT:
                        {
                            // Same first-person/third-person split on Jid as CHANGE_SUBJECT, with
                            // its own keys. data.Content fills the last placeholder in both
                            // templates.
                            string uName = chatUserManager.GetUser(data.Send_id);
                            if (Jid == data.Send_id)
                            {
                                res = string.Format(GetLanguageString("whatapp_notice_you_group_xxx", view), data.Content);
                                //您已将群组设置为{0}
                            }
                            else
                            {
                                res = string.Format(GetLanguageString("whatapp_notice_group_xxx", view), uName, data.Content);
                                //"{0}已将群组设置为{1}"
                            }
                        }
                        break;

                    case ChatMsgType.CHANGED_PRIMARY_NUM:  //更换手机号码
                    case ChatMsgType.CHANGED_BROADCAST:    //修改过广播
                        break;

                    case ChatMsgType.ADD:
                        {
                            string name = chatUserManager.GetUser(data.Send_id);
                            // The first-person template is returned without string.Format, so
                            // braces in its text are kept as written rather than parsed.
                            if (Jid == data.Send_id)
                            {
                                res = GetLanguageString("whatapp_notice_added_you", view);
                            }
                            else
                            {
                                res = string.Format(GetLanguageString("whatapp_notice_added", view), name);
                            }
                        }
                        break;

                    case ChatMsgType.REMOVE:
                        {
                            // The sender's name fills {0} and the comma-joined names of the
                            // removed ids fill {1}. Example: sender S removing ids [p, q] gives
                            // Format(template, GetUser(S), "P,Q"). With a null System_Info, {1} is
                            // an empty string.
                            StringBuilder sbSysInfo = new StringBuilder();
                            if (data.System_Info != null)
                            {
                                for (int j = 0; j < data.System_Info.Length; j++)
                                {
                                    sbSysInfo.Append(chatUserManager.GetUser(data.System_Info[j]));
                                    sbSysInfo.Append(",");
                                }
                                if (sbSysInfo.Length > 0) sbSysInfo.Remove(sbSysInfo.Length - 1, 1);
                            }
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_removed", view), name, sbSysInfo.ToString());
                            //{0}已将{1}移除
                        }
                        break;

                    case ChatMsgType.GROUP_NOTICE_CHANGE_TELEPHONE:
                        {
                            // Same pairing as REMOVE: the sender fills {0} and the joined
                            // System_Info names fill {1}, here with the change-telephone template.
                            StringBuilder sbSysInfo = new StringBuilder();
                            if (data.System_Info != null)
                            {
                                for (int j = 0; j < data.System_Info.Length; j++)
                                {
                                    sbSysInfo.Append(chatUserManager.GetUser(data.System_Info[j]));
                                    sbSysInfo.Append(",");
                                }
                                if (sbSysInfo.Length > 0) sbSysInfo.Remove(sbSysInfo.Length - 1, 1);
                            }
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_group_notice_change_telephone_number", view), name, sbSysInfo.ToString());
                        }
                        break;

                    case ChatMsgType.Group_notice_xxx_and_xxx_change_telephone_and_xxx_leave:
                        {
                            StringBuilder sbSysInfo = new StringBuilder();
                            if (data.System_Info != null)
                            {
                                for (int j = 0; j < data.System_Info.Length; j++)
                                {
                                    sbSysInfo.Append(chatUserManager.GetUser(data.System_Info[j]));
                                    sbSysInfo.Append(",");
                                }
                                if (sbSysInfo.Length > 0) sbSysInfo.Remove(sbSysInfo.Length - 1, 1);
                            }
                            
                            // With a non-empty Send_id, the sender fills {0} of the
                            // two-placeholder template and the joined names fill {1}. With a null
                            // or empty Send_id, the joined names go into the one-placeholder left
                            // template instead, and GetUser is not called for the sender.
                            if (!string.IsNullOrEmpty(data.Send_id))
                            {
                                string name = chatUserManager.GetUser(data.Send_id);
                                res = string.Format(GetLanguageString("whatapp_notice_group_notice_xxx_and_xxx_leave", view), name, sbSysInfo.ToString());
                            }
                            else
                            {
                                res = string.Format(GetLanguageString("whatapp_notice_left", view), sbSysInfo.ToString());
                            }
                        }
                        break;

                    case ChatMsgType.UPDATE_GROUP:
                        {
                            string nick = chatUserManager.GetUser(data.Send_id);
                            // Like ADD, the first-person text is used unformatted. The
                            // third-person text takes only the sender's name.
                            if (Jid == data.Send_id)
                            {
                                res = GetLanguageString("whatapp_notice_you_change_group", view);//群成员为您修改为permissions
                            }
                            else
                            {
                                res = string.Format(GetLanguageString("whatapp_notice_change_group", view), nick);// {0}修改了，权限
                            }
                        }
                        break;
                    case ChatMsgType.GROUP_NOTICE_CHANGE_TELEPHONE_audio:
                        {
                            // Same sender-then-joined-names pairing as REMOVE, using the
                            // change-telephone-number template.
                            StringBuilder sbSysInfo = new StringBuilder();
                            if (data.System_Info != null)
                            {
                                for (int j = 0; j < data.System_Info.Length; j++)
                                {
                                    sbSysInfo.Append(chatUserManager.GetUser(data.System_Info[j]));
                                    sbSysInfo.Append(",");
                                }
                                if (sbSysInfo.Length > 0) sbSysInfo.Remove(sbSysInfo.Length - 1, 1);
                            }
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_change_telephone_number", view), name, sbSysInfo.ToString());
                        }
                        break;

                    case ChatMsgType.FACEBOOK_NOTICE_AUDIO:
                        {
                            // Same sender-then-joined-names pairing, using the Facebook notice
                            // template.
                            StringBuilder sbSysInfo = new StringBuilder();
                            if (data.System_Info != null)
                            {
                                for (int j = 0; j < data.System_Info.Length; j++)
                                {
                                    sbSysInfo.Append(chatUserManager.GetUser(data.System_Info[j]));
                                    sbSysInfo.Append(",");
                                }
                                if (sbSysInfo.Length > 0) sbSysInfo.Remove(sbSysInfo.Length - 1, 1);
                            }
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_facebook_notice", view), name, sbSysInfo.ToString());
                        }
                        break;

                    case ChatMsgType.BUSINESS_TYPE:
                        break;

                    case ChatMsgType.Add_Group:
                        {
                            // The joined names come from Subgroup_subject rather than System_Info,
                            // with each element passed through GetUser like a member id. A null
                            // Subgroup_subject leaves {1} empty.
                            StringBuilder sbSysInfo = new StringBuilder();
                            if (data.Subgroup_subject != null)
                            {
                                for (int j = 0; j < data.Subgroup_subject.Length; j++)
                                {
                                    sbSysInfo.Append(chatUserManager.GetUser(data.Subgroup_subject[j]));
                                    sbSysInfo.Append(",");
                                }
                                if (sbSysInfo.Length > 0) sbSysInfo.Remove(sbSysInfo.Length - 1, 1);
                            }
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_add_group", view), name, sbSysInfo.ToString());
                        }
                        break;

                    case ChatMsgType.Group_jilu_leiXin_others://{0}就是组管理员。''
                        {
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_xxx_group_manager", view), name);
                        }
                        break;

                    case ChatMsgType.Jilu_leiXin_group_stopuse:
                        {   //停用群'LifeIsLikeADanceFloor'。
                            // {1} is data.Parent_group_name used as is, without any name lookup.
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_group_stopuse", view), name, data.Parent_group_name);
                        }
                        break;

                    case ChatMsgType.Jilu_leiXin_xxx_add_yougroup_xxx:
                        {
                            //{0}添加了{1}到此社区。
                            string name = chatUserManager.GetUser(data.Send_id);
                            // The sender's name fills {0} and data.Parent_group_name fills {1}
                            // unchanged.
                            res = string.Format(GetLanguageString("whatapp_notice_xxx_add_yougroup_xxx", view), name, data.Parent_group_name);
                        }
                        break;

                    // string.Format with no arguments still parses the template. Escaped braces
                    // such as {{ become single braces, and a placeholder like {0} would throw
                    // FormatException; the catch logs it, leaving an empty string.
                    case ChatMsgType.Jilu_leiXin_group_change:
                        {
                            //已启用「乱发消息拦截器」。当有任何人发送超过 2000 则讯息到这个群组时，系统会知道。
                            res = string.Format(GetLanguageString("whatapp_notice_group_change", view));
                        }
                        break;

                    case ChatMsgType.Jilu_leiXin_send_join:
                        {
                            // 已关闭「乱发消息拦截器」。
                            res = string.Format(GetLanguageString("whatapp_notice_send_join", view));
                        }
                        break;

                    case ChatMsgType.Jilu_leiXin_check_look_group:
                        {
                            //开启的「查看群组」
                            res = string.Format(GetLanguageString("whatapp_notice_check_look_group", view));
                        }
                        break;

                    // Only the sender's name is supplied, as {0}.
                    case ChatMsgType.Jilu_leiXin_xxx_remove_community_group:
                        {
                            //已将'OmgLookThoseAngels'移除群。
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_xxx_remove_community_group", view), name);
                        }
                        break;

                    case ChatMsgType.Jilu_leiXin_xxx_remove_group:
                        {
                            // As with Add_Group, the names joined into {1} come from
                            // Subgroup_subject, and the sender fills {0}.
                            StringBuilder sbSysInfo = new StringBuilder();
                            if (data.Subgroup_subject != null)
                            {
                                for (int j = 0; j < data.Subgroup_subject.Length; j++)
                                {
                                    sbSysInfo.Append(chatUserManager.GetUser(data.Subgroup_subject[j]));
                                    sbSysInfo.Append(",");
                                }
                                if (sbSysInfo.Length > 0) sbSysInfo.Remove(sbSysInfo.Length - 1, 1);
                            }
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_xxx_remove_group", view), name, sbSysInfo.ToString());
                        }
                        break;

                    case ChatMsgType.Jilu_leiXin_anyone_join_group://你将群“YOLO”的“发送消息”设为了“任何人”。
                        {
                            res = string.Format(GetLanguageString("whatapp_notice_anyone_join_group", view));
                        }
                        break;

                    // Any type not named above produces an empty string.
                    default:
                        break;

                }
            }
            catch (Exception ex)
            {
                // The log entry holds the exception text and the message type. The method then
                // returns res, which is still empty because each case assigns it only after its
                // last call succeeds.
                _logger.Error(string.Format("whatsapp GetMsgString1 error{0},Data Type:{1}", ex, data.Type));
            }

            return res;
        }


        /// <summary>
        /// Same conversion as the BaseView overload, for callers holding an IView, and it shares
        /// the static chatUserManager field with it. The cases match except
        /// Group_notice_xxx_and_xxx_change_telephone_and_xxx_leave, which here does not test
        /// Send_id.
        /// </summary>
        public static string GetMsgString(ChatMessage data, string Jid, IView view)
        {
            string res = string.Empty;

            if (data == null)
            {
                return res;
            }

            if (chatUserManager == null)
            {
                chatUserManager = ChatUserManager.GetInstance();
            }

            try
            {
                // A null view makes each key its own template. Example: with view null and Jid
                // equal to Send_id, CHANGE_SUBJECT returns the bare text
                // whatapp_notice_you_change_subject, because the key has no placeholder for
                // data.Content to fill.
                switch (data.Type)
                {
                    case ChatMsgType.TEXT:
                    case ChatMsgType.VCARD:
                    case ChatMsgType.LOCATION:
                    case ChatMsgType.AUDIO:
                    case ChatMsgType.RECEIVE_PICTURE:
                    case ChatMsgType.TAKE_PICTURE:
                    case ChatMsgType.VIDEO:
                    case ChatMsgType.RECEIVE_STICKER:
                    case ChatMsgType.SEND_STICKER:
                    case ChatMsgType.EMOJI:
                    case ChatMsgType.UPDATESHARECONTACT:
                    case ChatMsgType.USE_STICKER:
                    case ChatMsgType.OFFSETTHUMB:
                        break;

                    case ChatMsgType.CHANGE_SUBJECT:
                        {
                            string nick = chatUserManager.GetUser(data.Send_id);
                            if (Jid == data.Send_id)
                            {
                                res = string.Format(GetLanguageString("whatapp_notice_you_change_subject", view), data.Content);//您将群主题修改为 {0}
                            }
                            else
                            {
                                res = string.Format(GetLanguageString("whatapp_notice_change_subject", view), nick, data.Content);//{0}修改群主题为{1}

                            }
                        }
                        break;

                    case ChatMsgType.GROUP_ADD:
                        {
                            string name = String.Empty;
                            StringBuilder sbSysInfo = new StringBuilder();
                            // Precedence is System_Info first, then a non-empty Sys_Info, then the
                            // sender. When System_Info and Sys_Info are both null, the sender's
                            // name becomes {0}.
                            if (data.System_Info != null)
                            {
                                for (int j = 0; j < data.System_Info.Length; j++)
                                {
                                    sbSysInfo.Append(chatUserManager.GetUser(data.System_Info[j]));
                                    sbSysInfo.Append(",");
                                }
                                if (sbSysInfo.Length > 0) sbSysInfo.Remove(sbSysInfo.Length - 1, 1);
                                res = string.Format(GetLanguageString("whatapp_notice_added_group", view), sbSysInfo.ToString());
                            }
                            else
                            {
                                if (data.Sys_Info != null && !string.IsNullOrEmpty(data.Sys_Info.ToString()))
                                {
                                    name = chatUserManager.GetUser(data.Sys_Info);
                                }
                                else
                                {
                                    name = chatUserManager.GetUser(data.Send_id);
                                }
                                res = string.Format(GetLanguageString("whatapp_notice_added_group", view), name);//{0}添加为群组
                            }
                        }
                        break;

                    case ChatMsgType.CHANGED_PHONE_NUMBER:
                    case ChatMsgType.SOMEBODY_QUIT:
                        break;

                    case ChatMsgType.QUITTED_GROUP:
                        {
                            string uName = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_left", view), uName);
                        }
                        break;
                    case ChatMsgType.CREATE:
                        // Because Is_from_me chooses the text, the Jid argument has no effect on
                        // this case.
                        if (data.Is_from_me)
                        {
                            res = GetLanguageString("whatapp_notice_you_created_list", view);
                            //您创建了这个军团
                        }
                        else
                        {
                            res = string.Format(GetLanguageString("whatapp_notice_created_list", view), (Util.SendId2Name(data.Send_id)));//{0}创建了这个军团
                        }
                        break;
                    case ChatMsgType.GROUP_SUBJECT:
                        {
                            string uName = chatUserManager.GetUser(data.Send_id);
                            if (Jid == data.Send_id)
                            {
                                res = string.Format(GetLanguageString("whatapp_notice_you_group_xxx", view), data.Content);
                                //您已将群组设置为{0}
                            }
                            else
                            {
                                res = string.Format(GetLanguageString("whatapp_notice_group_xxx", view), uName, data.Content);
                                //"{0}已将群组设置为{1}"
                            }
                        }
                        break;

                    case ChatMsgType.CHANGED_PRIMARY_NUM:  //更换手机号码
                    case ChatMsgType.CHANGED_BROADCAST:    //修改过广播
                        break;

                    case ChatMsgType.ADD:
                        {
                            string name = chatUserManager.GetUser(data.Send_id);
                            if (Jid == data.Send_id)
                            {
                                res = GetLanguageString("whatapp_notice_added_you", view);
                            }
                            else
                            {
                                res = string.Format(GetLanguageString("whatapp_notice_added", view), name);
                            }
                        }
                        break;

                    case ChatMsgType.REMOVE:
                        {
                            StringBuilder sbSysInfo = new StringBuilder();
                            // Example: System_Info [m1, m2, m3] resolving to "A", "B", "C" builds
                            // "A,B,C," and, after the trailing comma is cut, "A,B,C" for {1}.
                            if (data.System_Info != null)
                            {
                                for (int j = 0; j < data.System_Info.Length; j++)
                                {
                                    sbSysInfo.Append(chatUserManager.GetUser(data.System_Info[j]));
                                    sbSysInfo.Append(",");
                                }
                                if (sbSysInfo.Length > 0) sbSysInfo.Remove(sbSysInfo.Length - 1, 1);
                            }
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_removed", view), name, sbSysInfo.ToString());
                            //{0}已将{1}移除
                        }
                        break;

                    case ChatMsgType.GROUP_NOTICE_CHANGE_TELEPHONE:
                        {
                            StringBuilder sbSysInfo = new StringBuilder();
                            if (data.System_Info != null)
                            {
                                for (int j = 0; j < data.System_Info.Length; j++)
                                {
                                    sbSysInfo.Append(chatUserManager.GetUser(data.System_Info[j]));
                                    sbSysInfo.Append(",");
                                }
                                if (sbSysInfo.Length > 0) sbSysInfo.Remove(sbSysInfo.Length - 1, 1);
                            }
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_group_notice_change_telephone_number", view), name, sbSysInfo.ToString());
                        }
                        break;

                    // In this overload, the two-placeholder leave template is formatted with the
                    // sender's name whatever Send_id holds. The one-placeholder left template is
                    // not used here.
                    case ChatMsgType.Group_notice_xxx_and_xxx_change_telephone_and_xxx_leave:
                        {
                            StringBuilder sbSysInfo = new StringBuilder();
                            if (data.System_Info != null)
                            {
                                for (int j = 0; j < data.System_Info.Length; j++)
                                {
                                    sbSysInfo.Append(chatUserManager.GetUser(data.System_Info[j]));
                                    sbSysInfo.Append(",");
                                }
                                if (sbSysInfo.Length > 0) sbSysInfo.Remove(sbSysInfo.Length - 1, 1);
                            }
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_group_notice_xxx_and_xxx_leave", view), name, sbSysInfo.ToString());
                        }
                        break;

                    case ChatMsgType.UPDATE_GROUP:
                        {
                            string nick = chatUserManager.GetUser(data.Send_id);
                            if (Jid == data.Send_id)
                            {
                                res = GetLanguageString("whatapp_notice_you_change_group", view);//群成员为您修改为permissions
                            }
                            else
                            {
                                res = string.Format(GetLanguageString("whatapp_notice_change_group", view), nick);// {0}修改了，权限
                            }
                        }
                        break;

                    case ChatMsgType.GROUP_NOTICE_CHANGE_TELEPHONE_audio:
                        {
                            StringBuilder sbSysInfo = new StringBuilder();
                            if (data.System_Info != null)
                            {
                                for (int j = 0; j < data.System_Info.Length; j++)
                                {
                                    sbSysInfo.Append(chatUserManager.GetUser(data.System_Info[j]));
                                    sbSysInfo.Append(",");
                                }
                                if (sbSysInfo.Length > 0) sbSysInfo.Remove(sbSysInfo.Length - 1, 1);
                            }
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_change_telephone_number", view), name, sbSysInfo.ToString());
                        }
                        break;

                    case ChatMsgType.FACEBOOK_NOTICE_AUDIO:
                        {
                            StringBuilder sbSysInfo = new StringBuilder();
                            if (data.System_Info != null)
                            {
                                for (int j = 0; j < data.System_Info.Length; j++)
                                {
                                    sbSysInfo.Append(chatUserManager.GetUser(data.System_Info[j]));
                                    sbSysInfo.Append(",");
                                }
                                if (sbSysInfo.Length > 0) sbSysInfo.Remove(sbSysInfo.Length - 1, 1);
                            }
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_facebook_notice", view), name, sbSysInfo.ToString());
                        }
                        break;

                    case ChatMsgType.BUSINESS_TYPE:
                        break;

                    case ChatMsgType.Add_Group:
                        {
                            StringBuilder sbSysInfo = new StringBuilder();
                            // A null Subgroup_subject skips the loop, so {1} is formatted as an
                            // empty string.
                            if (data.Subgroup_subject != null)
                            {
                                for (int j = 0; j < data.Subgroup_subject.Length; j++)
                                {
                                    sbSysInfo.Append(chatUserManager.GetUser(data.Subgroup_subject[j]));
                                    sbSysInfo.Append(",");
                                }
                                if (sbSysInfo.Length > 0) sbSysInfo.Remove(sbSysInfo.Length - 1, 1);
                            }
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_add_group", view), name, sbSysInfo.ToString());
                        }
                        break;

                    case ChatMsgType.Group_jilu_leiXin_others://{0}就是组管理员。''
                        {
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_xxx_group_manager", view), name);
                        }
                        break;

                    case ChatMsgType.Jilu_leiXin_group_stopuse:
                        {   //停用群'LifeIsLikeADanceFloor'。
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_group_stopuse", view), name, data.Parent_group_name);
                        }
                        break;

                    case ChatMsgType.Jilu_leiXin_xxx_add_yougroup_xxx:
                        {
                            //{0}添加了{1}到此社区。
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_xxx_add_yougroup_xxx", view), name, data.Parent_group_name);
                        }
                        break;

                    case ChatMsgType.Jilu_leiXin_group_change:
                        {
                            //已启用「乱发消息拦截器」。当有任何人发送超过 2000 则讯息到这个群组时，系统会知道。
                            res = string.Format(GetLanguageString("whatapp_notice_group_change", view));
                        }
                        break;

                    case ChatMsgType.Jilu_leiXin_send_join:
                        {
                            // 已关闭「乱发消息拦截器」。
                            res = string.Format(GetLanguageString("whatapp_notice_send_join", view));
                        }
                        break;

                    case ChatMsgType.Jilu_leiXin_check_look_group:
                        {
                            //开启的「查看群组」
                            res = string.Format(GetLanguageString("whatapp_notice_check_look_group", view));
                        }
                        break;

                    case ChatMsgType.Jilu_leiXin_xxx_remove_community_group:
                        {
                            //已将'OmgLookThoseAngels'移除群。
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_xxx_remove_community_group", view), name);
                        }
                        break;

                    case ChatMsgType.Jilu_leiXin_xxx_remove_group:
                        {
                            StringBuilder sbSysInfo = new StringBuilder();
                            if (data.Subgroup_subject != null)
                            {
                                for (int j = 0; j < data.Subgroup_subject.Length; j++)
                                {
                                    sbSysInfo.Append(chatUserManager.GetUser(data.Subgroup_subject[j]));
                                    sbSysInfo.Append(",");
                                }
                                if (sbSysInfo.Length > 0) sbSysInfo.Remove(sbSysInfo.Length - 1, 1);
                            }
                            string name = chatUserManager.GetUser(data.Send_id);
                            res = string.Format(GetLanguageString("whatapp_notice_xxx_remove_group", view), name, sbSysInfo.ToString());
                        }
                        break;

                    case ChatMsgType.Jilu_leiXin_anyone_join_group://你将群“YOLO”的“发送消息”设为了“任何人”。
                        {
                            res = string.Format(GetLanguageString("whatapp_notice_anyone_join_group", view));
                        }
                        break;



                    default:
                        break;

                }
            }
            catch (Exception ex)
            {
                // The GetMsgString2 label separates these log entries from those of the BaseView
                // overload.
                _logger.Error(string.Format("whatsapp GetMsgString2 error{0},Data Type:{1}", ex, data.Type));
            }

            return res;
        }

        /// <summary>
        /// Returns the key unchanged when view is null; otherwise returns whatever view.GetRDString
        /// gives for it. Callers use the result as the format template.
        /// </summary>
        private static string GetLanguageString(string key, Views.BaseView view)
        {
            var value = key;
            if (view != null)
                value = view.GetRDString(key);
            return value;
        }

        /// <summary>
        /// IView counterpart with the same fallback to the key when view is null.
        /// </summary>
        private static string GetLanguageString(string key, IView view)
        {
            var value = key;
            if (view != null)
                value = view.GetRDString(key);
            return value;
        }

    }
}
