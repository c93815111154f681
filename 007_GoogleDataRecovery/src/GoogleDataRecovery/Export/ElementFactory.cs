/*
 * Turns parsed chat messages into HTML-like export elements with inline CSS.
 * ElementFactory.CreateChatElement switches on the message type. Text and media messages become
 * bubble elements. Calls, group events and other system events become centered NotifySessionEx
 * notices, whose text comes from localized templates filled with member names resolved through the
 * chat member list. Each session class builds its own tree of ElementEx/DivElementEx nodes in
 * GetElement. SessionBoxEx wraps one such content element with the time, the sender and
 * side-dependent styling. FileSessionEx supplies the icon folder and card layout that its
 * subclasses reuse, and each subclass replaces Icon in its constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WhatsAppDataAnalyer;
using System.Windows.Media;
using System.IO;
using System.Globalization;

namespace GoogleDataRecovery.Export
{
    /// <summary>
    /// Builds one content element per message. The jid and member list given at construction drive
    /// every id-to-name lookup and every "you did it" versus "someone did it" choice.
    /// </summary>
    class ElementFactory
    {
        /// <summary>
        /// Maps a resource key such as "whatapp_notice_left" to a template string. Most templates
        /// are then passed to string.Format, so their placeholders must match the arguments
        /// supplied below.
        /// </summary>
        Func<string, string> _getLanguageFunc;
        /// <summary>
        /// Compared with message.Send_id to choose the "you ..." variant of a notice. It is not
        /// used for lookups in the member list.
        /// </summary>
        string _jid;
        /// <summary>
        /// Searched by Jid in GetMemberName. The first match wins if ids repeat.
        /// </summary>
        List<ChatMember> _menbers;
        /// <summary>
        /// The factory only stores references, so changes the caller later makes to the member list
        /// are seen by later lookups.
        /// </summary>
        public ElementFactory(string jid, List<ChatMember> menbers,  Func<string, string> getLanguageFunc)
        {
            _jid = jid;
            _menbers = menbers;
            _getLanguageFunc = getLanguageFunc;
        }

        /// <summary>
        /// Resolves a chat id to a display name. A listed member with a name yields that name. A
        /// listed member without a name yields the part of the id before "@", so "123@host" gives
        /// "123". An id not in the list yields an empty string, not the id.
        /// </summary>
        private string GetMemberName(string id)
        {
            try
            {
                var memberName = string.Empty;
                var member = _menbers.FirstOrDefault(o => o.Jid == id);
                if (member != null)
                {
                    if (!string.IsNullOrEmpty(member.MemberName))
                    {
                        memberName = member.MemberName;
                    }
                    else
                    {
                        // An id with no "@" makes IndexOf return -1, and Substring(0, -1) throws.
                        // The catch below then returns the raw id.
                        memberName = id.Substring(0, id.IndexOf("@"));
                    }
                }
                return memberName;
            }
            catch
            {
                // Any failure, including a null member list or an id without "@", falls back to
                // showing the id unchanged.
                return id;
            }
        }

        /// <summary>
        /// Returns just the file name part of a media path. If Path.GetFileName throws because the
        /// path holds characters the platform rejects, the whole path is sanitized and returned
        /// instead, directory parts included.
        /// </summary>
        public string TSGetFileName(string path)
        {
            string name = string.Empty;
            try
            {
                name = Path.GetFileName(path);
            }
            catch (Exception ex)
            {
                // Joins the invalid file name characters with the invalid path characters. The
                // file name set includes both slash characters, so separators are replaced too.
                // For example, "dir\a|b" becomes "dir_a_b".
                var invalid = new string(System.IO.Path.GetInvalidFileNameChars()) + new string(System.IO.Path.GetInvalidPathChars());
                foreach (char c in invalid)
                {
                    path = path.Replace(c.ToString(), "_");
                }
                // In this fallback the result is the full sanitized path, not only its last
                // segment.
                name = path;
            }

            return name;
        }

        /// <summary>
        /// Turns an array of ids into one comma-joined string of names, each resolved by
        /// GetMemberName. A null array gives an empty string. Ids missing from the member list
        /// contribute empty entries, so two unknown ids give ",".
        /// </summary>
        private string GetSystemInfo(string[] systemInfo)
        {
            if (systemInfo == null)
                return string.Empty;
            List<string> lstSystemInfo = new List<string>();
            foreach (var user in systemInfo)
            {
                var systemMemberName = GetMemberName(user);
                lstSystemInfo.Add(systemMemberName);
            }
            // An empty array joins to an empty string, so the notice templates then get an empty
            // placeholder.
            return string.Join(",", lstSystemInfo);
        }

        /// <summary>
        /// Returns null for unhandled types, for file or video messages without a size, and for
        /// cards that do not parse, so callers must be ready for null. The notice cases set
        /// isNotifyMsg to null, except the first System_Add branch, Change_Version, Sys_Number and
        /// Change_community_join, which leave the caller's value as it was. Text and media cases
        /// never touch it.
        /// </summary>
        public IChatElementEx CreateChatElement(ChatMessage message, ref bool? isNotifyMsg)
        {
            switch (message.Type)
            {
                case ChatMsgType.Text:
                    // Only the exact string "deleted" marks a message as deleted, which makes
                    // TextSessionEx draw it in red.
                    return new TextSessionEx(message.Content, message.Deleted == "deleted");
                case ChatMsgType.Image:
                    return new ImageSessionEx(message.Thumb_path);
                case ChatMsgType.Sticker:
                    // A sticker whose thumbnail file is missing on disk falls back to a bundled
                    // default sticker under the application's config/icons folder, so the export
                    // still shows an image.
                    var stickerImagePath = File.Exists(message.Thumb_path) ? message.Thumb_path : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "icons", "defaultSticker.webp");
                    return new ImageSessionEx(stickerImagePath);
                case ChatMsgType.Voice:
                    string AudioAlign = "left";
                    if (message.Is_from_me)
                    {
                        AudioAlign = "right";
                    }
                    // The media duration is passed as the element's name and the size as null.
                    // AudioSessionEx shows only that name text beside a left or right speaker
                    // icon.
                    var audio = new AudioSessionEx(message.Media_Duration, null, AudioAlign);
                    return audio;
                case ChatMsgType.Video:
                    string VideoAlign = "left";
                    if (message.Is_from_me)
                    {
                        VideoAlign = "right";
                    }
                    // Without a size no card is built and the message yields null. The size is
                    // stringified as is, with no unit formatting.
                    if (message.Media_size != null)
                    {
                        return new VideoSession(TSGetFileName(message.Media_name), message.Media_size.ToString(), VideoAlign);
                    }
                    else
                    {
                        return null;
                    }
                case ChatMsgType.File:
                    string Align = "left";
                    if (message.Is_from_me)
                    {
                        Align = "right";
                    }
                    if (message.Media_size != null)
                    {
                        return new FileSessionEx(TSGetFileName(message.Media_name), message.Media_size.ToString(), Align);
                    }
                    else
                    {
                        return null;
                    }
                case ChatMsgType.Location:
                    var LocationAlign = "left";
                    if (message.Is_from_me)
                    {
                        LocationAlign = "right";
                    }
                    return new LocationSessionEx(message.Content, message.Thumb_path, LocationAlign);
                case ChatMsgType.Card:
                    var vCardAlign = "left";
                    if (message.Is_from_me)
                    {
                        vCardAlign = "right";
                    }
                    // GetContactInfo returns null for null content or a vCard that fails to parse.
                    // In that case no element is produced.
                    var contactInfo = GetContactInfo(message.Content);
                    if (contactInfo == null)
                        return null;
                    return new VCardSessionEx(contactInfo.Name, contactInfo.Description, vCardAlign, contactInfo.TypeString);
                case ChatMsgType.CardList:
                    var mulitVCardAlign = "left";
                    if (message.Is_from_me)
                    {
                        mulitVCardAlign = "right";
                    }
                    // Several cards appear as one bubble: the first contact's name plus a count of
                    // the rest. For example, three cards give the first name and 2. If no card
                    // parses, no element is built.
                    var contactInfos = GetContactInfos(message.Content);
                    if (contactInfos.Count == 0)
                        return null;
                    var content = string.Format(_getLanguageFunc("whatapp_notice_mulit_card"), contactInfos[0].Name, contactInfos.Count - 1);
                    return new VCardSessionEx(content, "", mulitVCardAlign, "");
                case ChatMsgType.Video_call:
                    // Clearing the flag tells the caller this message was turned into a notice.
                    // The flag is a ref parameter, so the value persists after the call returns.
                    isNotifyMsg = null;
                    // The text is the resource key string itself, not the result of
                    // _getLanguageFunc. The same holds for the fixed-key cases below.
                    return new NotifySessionEx { Text = "ANDROID_MSG_CONTENT_INSTANT_VIDEO"};
                case ChatMsgType.Timestamp:
                    isNotifyMsg = null;
                    // Timestamp, Group_Change and System_Info notices show message.Content
                    // verbatim, with no template.
                    return new NotifySessionEx { Text = message.Content };
                case ChatMsgType.Audio_call:
                    isNotifyMsg = null;
                    return new NotifySessionEx { Text = "ANDROID_MSG_CONTENT_VOICE_CALL"};
                case ChatMsgType.Audio_call_group:
                    isNotifyMsg = null;
                    return new NotifySessionEx { Text = "ANDROID_MSG_CONTENT_VIDEO_CALL"};
                case ChatMsgType.Red_packet:
                    isNotifyMsg = null;
                    return new NotifySessionEx { Text = "ANDROID_MSG_CONTENT_RED_PACKET"};
                case ChatMsgType.Transcation:
                    isNotifyMsg = null;
                    return new NotifySessionEx { Text = "ANDROID_MSG_CONTENT_MONEY_TRANSFER"};
                case ChatMsgType.System_message:
                    isNotifyMsg = null;
                    return new NotifySessionEx { Text = "ANDROID_MSG_CONTENT_SYSTEM_MESSAGE"};
                case ChatMsgType.Photo_text:
                    isNotifyMsg = null;
                    return new NotifySessionEx { Text = "ANDROID_MSG_CONTENT_PIC_AND_TEXT"};
                case ChatMsgType.Video_text:
                    isNotifyMsg = null;
                    return new NotifySessionEx { Text = "ANDROID_MSG_CONTENT_VIDEO_AND_TEXT"};
                case ChatMsgType.Coupon:
                    isNotifyMsg = null;
                    return new NotifySessionEx { Text = "ANDROID_MSG_CONTENT_COUPONS_CARD"};
                case ChatMsgType.Expression:
                    isNotifyMsg = null;
                    return new NotifySessionEx { Text = "ANDROID_MSG_CONTENT_EMOJI"};
                case ChatMsgType.Applet:
                    isNotifyMsg = null;
                    return new NotifySessionEx { Text = "ANDROID_MSG_CONTENT_SMALL_APP"};
                case ChatMsgType.Subscription:
                    isNotifyMsg = null;
                    return new NotifySessionEx { Text = "ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS" };

                case ChatMsgType.Group_Change:
                    isNotifyMsg = null;
                    return new NotifySessionEx { Text = message.Content };
                case ChatMsgType.System_Info:
                    isNotifyMsg = null;
                    return new NotifySessionEx { Text = message.Content };
                case ChatMsgType.Change_Subject:
                    isNotifyMsg = null;
                    var notice_change_subject_content = "";
                    // The name is resolved before the branch, but only the non-"you" template uses
                    // it. The "you" template takes only the new subject.
                    var memberName = GetMemberName(message.Send_id);
                    if (_jid == message.Send_id)
                        notice_change_subject_content = string.Format(_getLanguageFunc("whatapp_notice_you_change_subject"), message.Content);
                    else
                        notice_change_subject_content = string.Format(_getLanguageFunc("whatapp_notice_change_subject"), memberName,message.Content);

                    return new NotifySessionEx { Text = notice_change_subject_content };
                case ChatMsgType.System_Add:
                    // With a System_Info id array, all added members are listed through
                    // GetSystemInfo. Otherwise a single name is used, and isNotifyMsg is cleared
                    // only on that path.
                    if (message.System_Info != null)
                    {
                        var memberNames = GetSystemInfo(message.System_Info);
                        var notice_created_group_content = string.Format(_getLanguageFunc("whatapp_notice_added_group"), memberNames);
                        return new NotifySessionEx { Text = notice_created_group_content };
                    }
                    else
                    {
                        isNotifyMsg = null;
                        // Sys_Info, when present, names the added member. Otherwise the sender is
                        // used.
                        var send_id = message.Sys_Info != null ? message.Sys_Info : message.Send_id;
                        var memberName2 = GetMemberName(send_id);
                        var notice_created_group_content = string.Format(_getLanguageFunc("whatapp_notice_added_group"), memberName2);
                        return new NotifySessionEx { Text = notice_created_group_content };
                    }

                case ChatMsgType.Change_Left:
                    isNotifyMsg = null;
                    var memberName3 = GetMemberName(message.Send_id);
                    var notice_left_content = string.Format(_getLanguageFunc("whatapp_notice_left"), memberName3);
                    return new NotifySessionEx { Text = notice_left_content };
                case ChatMsgType.Create_list:
                    isNotifyMsg = null;
                    var notice_created_list_content = "";
                    // This case decides the "you" variant from Is_from_me, unlike the cases that
                    // compare Send_id with _jid.
                    if (message.Is_from_me)
                        notice_created_list_content = _getLanguageFunc("whatapp_notice_you_created_list");
                    else
                        notice_created_list_content = string.Format(_getLanguageFunc("whatapp_notice_created_list"), GetMemberName(message.Send_id));

                    return new NotifySessionEx { Text = notice_created_list_content };
                case ChatMsgType.Change_Group:
                    isNotifyMsg = null;
                    string notice_change_group_content = "";
                    var jid_advenced_rename = GetMemberName(message.Send_id);
                    if (_jid == message.Send_id)
                        notice_change_group_content = string.Format(_getLanguageFunc("whatapp_notice_you_group_xxx"), message.Content);
                    else
                        notice_change_group_content = string.Format(_getLanguageFunc("whatapp_notice_group_xxx"), jid_advenced_rename, message.Content);
                    return new NotifySessionEx { Text = notice_change_group_content };

                case ChatMsgType.Remove:
                    isNotifyMsg = null;
                    // System_Info holds the removed members' ids. A null array yields an empty
                    // name list, not an error. The sender is treated as the member who did the
                    // removing.
                    var removeMemberName = GetSystemInfo(message.System_Info);

                    var operatorMemberName = GetMemberName(message.Send_id);
                    var notice_removed_content = string.Format(_getLanguageFunc("whatapp_notice_removed"), operatorMemberName, removeMemberName);
                    return new NotifySessionEx { Text = notice_removed_content };
                case ChatMsgType.Group_create:
                    isNotifyMsg = null;
                    var notice_added_content = "";
                    var memberName4 = GetMemberName(message.Send_id);
                    if (_jid == message.Send_id)
                        notice_added_content = _getLanguageFunc("whatapp_notice_added_you");
                    else
                        notice_added_content = string.Format(_getLanguageFunc("whatapp_notice_added"), memberName4);

                    return new NotifySessionEx { Text = notice_added_content };
                case ChatMsgType.Change_Number:
                    isNotifyMsg = null;
                    // The id list from System_Info is resolved to names and filled in after the
                    // sender's name. The extra ToString on a string has no effect.
                    var stringVersion = GetSystemInfo(message.System_Info);
                    var memberName5 = GetMemberName(message.Send_id);
                    var telephone_number_content = string.Format(_getLanguageFunc("whatapp_notice_group_notice_change_telephone_number"), memberName5, stringVersion.ToString());
                    return new NotifySessionEx { Text = telephone_number_content };

                case ChatMsgType.Leave_Number:
                    isNotifyMsg = null;
                    var stringVersion1 = GetSystemInfo(message.System_Info);
                    var memberName6 = GetMemberName(message.Send_id);
                    var notice_left_group_content7 = string.Format(_getLanguageFunc("whatapp_notice_group_notice_xxx_and_xxx_leave"), memberName6, stringVersion1.ToString());
                    return new NotifySessionEx { Text = notice_left_group_content7 };

                case ChatMsgType.Change_Version:
                    // This case does not clear isNotifyMsg, so the caller keeps its earlier value
                    // for the flag.
                    var notice_changed_version_content = "";
                    var memberName7 = GetMemberName(message.Send_id);
                    if (_jid == message.Send_id)
                        notice_changed_version_content = _getLanguageFunc("whatapp_notice_you_change_group");
                    else
                        notice_changed_version_content = string.Format(_getLanguageFunc("whatapp_notice_change_group"), memberName7);

                    return new NotifySessionEx { Text = notice_changed_version_content };

                case ChatMsgType.Sys_Number:
                    // Only the names resolved from System_Info go into the template. The sender's
                    // name is not part of the text.
                    var stringVersion11 = GetSystemInfo(message.System_Info);
                    var notice_changed_ver_content = "";
                    var memberName8 = GetMemberName(message.Send_id);
                    notice_changed_ver_content = string.Format(_getLanguageFunc("whatapp_notice_change_telephone_number"), stringVersion11.ToString());

                    return new NotifySessionEx { Text = notice_changed_ver_content };
                case ChatMsgType.Change_community_join:
                    // Fills the template with the sender's name followed by the names resolved
                    // from System_Info. isNotifyMsg is left unchanged.
                    var stringVersion12 = GetSystemInfo(message.System_Info);
                    var notice_change_community_content = "";
                    var memberName9 = GetMemberName(message.Send_id);
                    notice_change_community_content = string.Format(_getLanguageFunc("whatapp_notice_facebook_notice"), memberName9, stringVersion12.ToString());

                    return new NotifySessionEx { Text = notice_change_community_content };

                case ChatMsgType.Change_community_add:
                    isNotifyMsg = null;
                    var memberName10 = GetMemberName(message.Send_id);
                    // Subgroup_subject is run through GetSystemInfo like an id list. Entries not
                    // found in the member list become empty strings in the joined result.
                    var stringVersion13 = GetSystemInfo(message.Subgroup_subject);
                    var subgroup_subject_content = string.Format(_getLanguageFunc("whatapp_notice_add_group"), memberName10, stringVersion13.ToString());

                    return new NotifySessionEx { Text = subgroup_subject_content };
                case ChatMsgType.Change_Community_Manager_Name:
                    isNotifyMsg = null;
                    var memberName11 = GetMemberName(message.Send_id);
                    var subgroup_manager_content = string.Format(_getLanguageFunc("whatapp_notice_xxx_group_manager"), memberName11);

                    return new NotifySessionEx { Text = subgroup_manager_content };
                case ChatMsgType.Change_Community_Obsolete:
                    isNotifyMsg = null;
                    var memberName12 = GetMemberName(message.Send_id);
                    // The parent group's name is inserted as stored, without any lookup.
                    var subgroup_stop_use_content = string.Format(_getLanguageFunc("whatapp_notice_group_stopuse"), memberName12, message.Parent_group_name);

                    return new NotifySessionEx { Text = subgroup_stop_use_content };

                case ChatMsgType.Change_Community_Add_Subgrpup_Name:
                    isNotifyMsg = null;
                    var memberName13 = GetMemberName(message.Send_id);
                    var subgroup_add_group = string.Format(_getLanguageFunc("whatapp_notice_xxx_add_yougroup_xxx"), memberName13, message.Parent_group_name);
                    return new NotifySessionEx { Text = subgroup_add_group };

                case ChatMsgType.Change_Community_Group_Member_Is_Approved:
                    isNotifyMsg = null;
                    var memberName14 = GetMemberName(message.Send_id);
                    // The template is formatted with no arguments, so it must contain no
                    // placeholders or string.Format throws a FormatException.
                    var subgroup_change = string.Format(_getLanguageFunc("whatapp_notice_group_change"));
                    return new NotifySessionEx { Text = subgroup_change };

                case ChatMsgType.Change_Community_Group_Need_Member_Approved:
                    isNotifyMsg = null;
                    var memberName15 = GetMemberName(message.Send_id);
                    var subgroup_need_change = string.Format(_getLanguageFunc("whatapp_notice_send_join"));
                    return new NotifySessionEx { Text = subgroup_need_change };

                case ChatMsgType.Change_Community_Group_Member_Is_To_Approved:
                    isNotifyMsg = null;
                    var memberName16 = GetMemberName(message.Send_id);
                    var subgroup_memberapproval = string.Format(_getLanguageFunc("whatapp_notice_check_look_group"));
                    return new NotifySessionEx { Text = subgroup_memberapproval };

                case ChatMsgType.Remove_Community_Notice:
                    isNotifyMsg = null;
                    var memberName17 = GetMemberName(message.Send_id);
                    var subgroup_removecommunity = string.Format(_getLanguageFunc("whatapp_notice_xxx_remove_community_group"), memberName17);
                    return new NotifySessionEx { Text = subgroup_removecommunity };
                case ChatMsgType.Remove_Sub_Group_Notice:
                    isNotifyMsg = null;
                    var memberName18 = GetSystemInfo(message.Subgroup_subject);
                    var memberName19 = GetMemberName(message.Send_id);
                    var subgroup_remove = string.Format(_getLanguageFunc("whatapp_notice_xxx_remove_group"), memberName19, memberName18.ToString());
                    return new NotifySessionEx { Text = subgroup_remove };

                case ChatMsgType.Change_Is_Member_Approved:
                    isNotifyMsg = null;
                    var memberName20 = GetMemberName(message.Send_id);
                    var subgroup_administrator_invite = string.Format(_getLanguageFunc("whatapp_notice_anyone_join_group"));
                    return new NotifySessionEx { Text = subgroup_administrator_invite };
                // Any message type without a case yields null, and the message gets no content
                // element.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Splits a string of several concatenated vCards into single cards and parses each one.
        /// Cards that fail to parse are dropped, so the result can be shorter than the card count,
        /// or empty. The input must not be null, because Split is called on it directly.
        /// </summary>
        public List<ContactInfo> GetContactInfos(string vcardString)
        {
            List<ContactInfo> contactInfos = new List<ContactInfo>();
            string[] item = new string[] { "END:VCARD\n" };
            // RemoveEmptyEntries drops the empty piece after a trailing "END:VCARD\n". Three cards
            // each ending with that line give three pieces.
            var vcardStrings = vcardString.Split(item, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < vcardStrings.Length; i++)
            {
                // Split removes the delimiter, so each piece gets its END:VCARD line back before
                // parsing.
                var newVCardString = vcardStrings[i] + "END:VCARD";
                var contactInfo = GetContactInfo(newVCardString);
                if (contactInfo != null)
                {
                    contactInfos.Add(contactInfo);
                }
            }
            return contactInfos;
        }
        /// <summary>
        /// Parses one vCard with the VCardReader library. The formatted name becomes Name, and the
        /// first phone number, if there is one, becomes Description. Null input or any parse
        /// exception returns null instead of throwing.
        /// </summary>
        public ContactInfo GetContactInfo(string vcardString)
        {
            if (vcardString == null)
                return null;
            ContactInfo contactInfo = new ContactInfo();
            VCardReader.VCard VC = new VCardReader.VCard();

            try
            {
                //Parse the VCard
                using (TextReader textReader = new StringReader(vcardString))
                {
                    VCardReader.VCardReader VCR = new VCardReader.VCardReader();
                    VCR.ReadInto(VC, textReader);
                }
                // FormattedName can still be empty if the card has no name line, and the element
                // then shows an empty name.
                contactInfo.Name = VC.FormattedName;
                if (VC.Phones.Count > 0)
                {
                    // Only the first phone is kept, so later numbers in the card are ignored.
                    contactInfo.Description = VC.Phones[0].FullNumber;
                }
            }
            catch (Exception ex)
            {
                // Discards the partially filled object, so callers see either a complete result or
                // null.
                contactInfo = null;
            }
            return contactInfo;
        }

    }

    /// <summary>
    /// Outer wrapper for one message in the export. It holds the formatted time, the sender, the
    /// inner content element, the side the message sits on and an optional border that marks
    /// deleted messages.
    /// </summary>
    public class SessionBoxEx : IChatElementEx
    {
        public string SessionTime { get; set; }

        public string Sender { get; set; }

        public IChatElementEx Content { set; get; }

        /// <summary>
        /// Three states: true for the user's own messages, false for others, and null for centered
        /// notices.
        /// </summary>
        public bool? FromMe { get; set; }

        public SolidColorBrush BorderBrush { get; set; }

        public System.Windows.Thickness BorderThickness { get; set; }

        /// <summary>
        /// Always emits the time heading first. It then adds the sender heading only for messages
        /// from others, and then a box holding Content. The box's margin, background and alignment
        /// depend on FromMe.
        /// </summary>
        public ElementEx GetElement()
        {
            DivElementEx mainPanel = new DivElementEx();

            var timeElement = new ElementEx("h5");
            timeElement.Content = SessionTime;
            mainPanel.Elements.Add(timeElement);
            var senderElement = new ElementEx("h4");
            senderElement.Content = Sender;
            senderElement.SetStyle("text-align:left;");
            var boxPanel = new DivElementEx();
            string styleString = string.Empty;
            // A zero thickness on all sides means no border CSS is written at all, which is the
            // state for messages that were not deleted.
            if (BorderThickness != new System.Windows.Thickness(0))
            {
                var color = string.Empty;
                if (BorderBrush != null)
                {
                    // WPF brushes print as "#AARRGGBB". Removing two characters at index 1 drops
                    // the alpha, so Colors.Red, "#FFFF0000", becomes "#FF0000" for CSS.
                    color = BorderBrush.ToString().Remove(1, 2);
                }
                else
                {
                    color = "#000000";
                }
                // Writes one rule per side from the Thickness values. Thickness(3) with red gives
                // "border-left: 3px solid #FF0000;" and the same rule for top, right and bottom.
                styleString = string.Format("border-left: {0}px solid {1};border-top: {2}px solid {3};border-right: {4}px solid {5};border-bottom: {6}px solid {7};",
                    BorderThickness.Left, color, BorderThickness.Top, color, BorderThickness.Right, color, BorderThickness.Bottom, color);
            }

            // Own messages sit on the right with a 40% left margin and a green background. No
            // sender heading is added for them.
            if (FromMe == true)
            {
                boxPanel.SetStyle("margin-left:40%; text-align:right;background: #E7FAD4;border-radius: 10px; " + styleString);
                boxPanel.AddAttribute("algin", "right");
            }
            else if (FromMe == false)
            {
                // The sender name appears only for other people's messages, above their grey
                // left-side box.
                mainPanel.Elements.Add(senderElement);
                boxPanel.SetStyle("margin-right:40%; text-align:left;background: #F2F2F2;border-radius: 10px; " + styleString);
                boxPanel.AddAttribute("algin", "left");
            }
            else
            {
                // A null FromMe gives a centered box without background or sender, which suits
                // notices. The attribute still says left.
                boxPanel.SetStyle("text-align:center;border-radius: 10px; " + styleString);
                boxPanel.AddAttribute("algin", "left");
            }

            // A null Content, such as a factory result of null, still produces the time and an
            // empty box.
            if (Content != null)
            {
                var element = Content.GetElement();
                boxPanel.Elements.Add(element);
            }
            mainPanel.Elements.Add(boxPanel);
            return mainPanel;
        }

        /// <summary>
        /// deleted follows the same convention as in the factory: only "deleted" turns on the red
        /// 3px border. The time string is normalized here, so an unparsable value throws a
        /// FormatException from the constructor.
        /// </summary>
        public SessionBoxEx(string sessionTime, string sender, string deleted)
        {
            bool danger = deleted == "deleted";
            // Parsing with en-US reads ambiguous numeric dates as month before day. The result is
            // rewritten in sortable 24-hour form, year-month-day then hours, minutes and seconds.
            SessionTime = DateTime.Parse(sessionTime, CultureInfo.CreateSpecificCulture("en-US")).ToString("yyyy-MM-dd HH:mm:ss");
            Sender = sender;
            if (danger)
            {
                // A 3px red border on every side marks the message as deleted in the export.
                BorderThickness = new System.Windows.Thickness(3);
                BorderBrush = new SolidColorBrush(Colors.Red);
            }
            else
            {
                BorderThickness = new System.Windows.Thickness(0);
            }
        }

    }

    /// <summary>
    /// Plain text content. The foreground color is chosen at construction, red for deleted text and
    /// black otherwise.
    /// </summary>
    public class TextSessionEx : IChatElementEx
    {
        /// <summary>
        /// Converted to a "#RRGGBB" CSS color in GetElement. It must not be null when the base
        /// GetElement runs.
        /// </summary>
        public SolidColorBrush Forground { get; set; }

        public string Text { get; set; }

        public TextSessionEx(string text, bool delete)
        {
            var color = delete ? Colors.Red : Colors.Black;
            Forground = new SolidColorBrush(color);
            Text = text;
        }

        /// <summary>
        /// Leaves Forground null. This suits NotifySessionEx only, because its GetElement override
        /// never reads the color.
        /// </summary>
        public TextSessionEx()
        {

        }

        /// <summary>
        /// Wraps the text in a paragraph inside a div. The div's styles break long words and keep
        /// line breaks from the text.
        /// </summary>
        public virtual ElementEx GetElement()
        {
            // The same alpha stripping as in SessionBoxEx: "#FF000000" becomes "#000000".
            var color = Forground.ToString().Remove(1, 2);
            var container = new DivElementEx();
            // pre-line keeps newlines in the message, and break-all plus overflow-wrap stop long
            // unbroken strings from widening the bubble.
            container.SetStyle(@" word-break: break-all; height: auto; text-align: left; border: 1px solid rgba(255, 255, 255, 0); margin: 20px;overflow-wrap: break-word;white-space: pre-line;");

            var content = new ElementEx("p");
            content.SetStyle("color:" + color + ";");
            content.Content = Text;
            container.Elements.Add(content);
            return container;
        }
    }

    /// <summary>
    /// Centered notice text with no color styling. It is used for calls, timestamps and group
    /// events, and its Text is set through the initializer rather than a constructor.
    /// </summary>
    public class NotifySessionEx : TextSessionEx
    {
        public override ElementEx GetElement()
        {
            var from = new DivElementEx();
            from.SetStyle("text-align: center;margin:20px;");
            var content = new ElementEx("p");
            content.Content = Text;
            from.Elements.Add(content);
            return from;
        }
    }

    /// <summary>
    /// Shows a local image file. The path is turned into a file URL so the exported page can load
    /// it from disk.
    /// </summary>
    public class ImageSessionEx : IChatElementEx
    {

        public ImageSessionEx(string imgPath)
        {
            Path = "file:///" + imgPath;
        }

        public string Path { get; set; }

        public ElementEx GetElement()
        {
            var content = new DivElementEx();
            content.SetStyle(@"background: rgb(255, 255, 255);");
            var img = new ImgElementEx(Path);
            // Caps the image at 40% of the container in each direction, so large photos do not
            // fill the page.
            img.SetStyle(@"max-width: 40%;max-height: 40%;");
            content.AddElement(img);
            return content;
        }
    }

    /// <summary>
    /// Base card for file-like messages: an icon column at 20% width beside a two-row name and size
    /// block. Subclasses reuse the icon folder and replace Icon after this constructor has run.
    /// </summary>
    public class FileSessionEx : IChatElementEx
    {
        /// <summary>
        /// Resolved from the application base directory, so the icons must ship in config/icons
        /// next to the executable.
        /// </summary>
        protected string baseIconPath;
        /// <summary>
        /// Defaults to the generic file icon. Video, location and contact subclasses overwrite it
        /// in their constructors.
        /// </summary>
        protected string Icon;
        public FileSessionEx(string name, string size, string align)
        {
            // Set before any subclass constructor body runs, so subclasses can combine their own
            // icon names with it.
            baseIconPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "icons");
            Name = name;
            Size = size;
            Align = align;
            Icon = Path.Combine(baseIconPath, "file@2x.png");
        }

        public string Name { get; set; }

        public string Size { get; set; }

        public string Align { get; set; }

        /// <summary>
        /// Align is written as an HTML align attribute and also picks the card color. "left" gets
        /// grey, "right" gets green, and any other value gets no background.
        /// </summary>
        public virtual ElementEx GetElement()
        {
            var mainPanel = new DivElementEx();
            mainPanel.SetStyle(@"background: rgb(255, 255, 255);width:100%;");
            mainPanel.AddAttribute("align", Align);
            var content = new DivElementEx();
            var background = string.Empty;
            // The colors match SessionBoxEx: grey for others' messages and green for the user's
            // own.
            if (Align == "left")
            {
                background = "background: #F2F2F2";
            }
            else if (Align == "right")
            {
                background = "background: #E7FAD4";
            }
            // The background string has no trailing semicolon, so the "; border-radius" that
            // follows it closes that declaration.
            content.SetStyle(@"display: grid;grid-template-columns: 20% auto; width: 280px;" + background + "; border-radius: 10px;");
            var iconPanel = new DivElementEx();
            iconPanel.SetStyle(@"grid-column:1;height:100%;display: flex;");
            var icon = new ImgElementEx(Icon);
            icon.SetStyle(@"margin: auto;vertical-align:middle;height:50%;");
            icon.AddAttribute("align", "center");
            iconPanel.AddElement(icon);
            content.AddElement(iconPanel);

            var introContainer = new DivElementEx();
            // The fixed 53px height splits evenly into a name row and a size row.
            introContainer.SetStyle(@"grid-column:2; display: grid;grid-template-rows: 50% 50%; height:53px;margin: 10px;");

            var name = new DivElementEx();
            // Keeps long file names on one line and cuts them off with an ellipsis instead of
            // wrapping.
            name.SetStyle(@"grid-row:1;text-align: left;overflow : hidden;text-overflow: ellipsis;-webkit-line-clamp: 1;-webkit-box-orient: vertical;height: fit-content;white-space: nowrap;");
            name.Content = Name;
            introContainer.AddElement(name);

            var size = new DivElementEx();
            size.SetStyle(@"grid-row:2; text-align: left;");
            size.Content = Size;
            introContainer.AddElement(size);
            content.AddElement(introContainer);

            mainPanel.AddElement(content);
            return mainPanel;
        }
    }

    /// <summary>
    /// Voice message card. It shows only its Name text, the duration from the factory, next to a
    /// speaker icon whose side and direction follow Align.
    /// </summary>
    public class AudioSessionEx : FileSessionEx
    {
        protected string iconL;
        protected string iconR;

        /// <summary>
        /// The two icon paths are built from the base folder. The inherited Icon is not shown by
        /// this card's layout.
        /// </summary>
        public AudioSessionEx(string name, string size, string algin) : base(name, size, algin)
        {
            iconL = Path.Combine(baseIconPath, "voice_left@2x.png");
            iconR = Path.Combine(baseIconPath, "voice_right@2x.png");
        }

        public override ElementEx GetElement()
        {
            var mainPanel = new DivElementEx();
            mainPanel.SetStyle(@"background: rgb(255, 255, 255);width:100%;");
            mainPanel.AddAttribute("align", Align);
            // "left" puts the icon before the text. Any other value, "right" included, mirrors the
            // layout with the text first. Both variants use the same green background.
            if (Align == "left")
            {
                var content = new DivElementEx();
                content.SetStyle(@"display: grid;grid-template-columns: 20% auto;width: 280px;background:rgba(231,250,212,1);border-radius: 10px;height: 60px;");

                var iconPanel = new DivElementEx();
                iconPanel.SetStyle(@"grid-column:1;align-self: center;text-align: left;margin-left: 10px;");
                var icon = new ImgElementEx(iconL);
                icon.SetStyle(@"height:50%;");
                icon.AddAttribute("align", "center");
                iconPanel.AddElement(icon);
                content.AddElement(iconPanel);
                var name = new DivElementEx();
                name.SetStyle(@"grid-column:2;text-align: left;align-self: center;");
                name.Content = Name;
                content.AddElement(name);
                mainPanel.AddElement(content);
            }
            else
            {
                var content = new DivElementEx();
                content.SetStyle(@"display: grid;grid-template-columns: auto 20%;width: 280px;background:rgba(231,250,212,1);border-radius: 10px;height: 60px;");
                var textName = new DivElementEx();
                textName.SetStyle(@"grid-column:1;text-align: right;align-self: center;");
                textName.Content = Name;
                content.AddElement(textName);

                var iconPanel = new DivElementEx();
                iconPanel.SetStyle(@"grid-column:2;align-self: center;text-align: right;margin-right: 10px;");
                var icon = new ImgElementEx(iconR);
                icon.SetStyle(@"height:50%;");
                icon.AddAttribute("align", "center");
                iconPanel.AddElement(icon);
                content.AddElement(iconPanel);


                mainPanel.AddElement(content);
            }
            return mainPanel;
        }

    }

    /// <summary>
    /// Video card. It keeps the base file layout and shows the video icon with the file name and
    /// size.
    /// </summary>
    public class VideoSession : FileSessionEx
    {
        public VideoSession(string name, string size, string algin) : base(name, size, algin)
        {
            Icon = Path.Combine(baseIconPath, "video@2x.png");
        }
    }

    /// <summary>
    /// Location card. A header shows the location text, and the map pin icon fills the area below
    /// it.
    /// </summary>
    public class LocationSessionEx : FileSessionEx
    {
        /// <summary>
        /// locationMap is stored as Size through the base constructor. This card's GetElement does
        /// not render Size.
        /// </summary>
        public LocationSessionEx(string location, string locationMap, string algin) : base(location, locationMap, algin)
        {
            Icon = Path.Combine(baseIconPath, "position@2x.png");
        }

        public override ElementEx GetElement()
        {
            var mainPanel = new DivElementEx();
            mainPanel.SetStyle(@"background: rgb(255, 255, 255);width:100%;");
            mainPanel.AddAttribute("align", Align);

            var content = new DivElementEx();
            content.SetStyle(@"display: grid;grid-template-rows: 20% auto; width: 280px;height:150px;background:rgba(231,250,212,1); border-radius: 10px;");

            var name = new DivElementEx();
            name.SetStyle(@"grid-row:1;display: flex;border-bottom: 1px solid rgb(207, 207, 207);");
            var namestr = new ElementEx("p");
            namestr.SetStyle(@"font-size:12px");
            namestr.Content = Name;
            name.AddElement(namestr);
            var detailed = new ElementEx("p");
            detailed.SetStyle(@"font-size:11px");
            // The second paragraph in the header is created with empty content, so only the
            // location name shows.
            detailed.Content = "";
            name.AddElement(detailed);
            content.AddElement(name);

            var iconPanel = new DivElementEx();
            iconPanel.SetStyle(@"grid-row:2;display: flex;");

            var icon = new ImgElementEx(Icon);
            icon.SetStyle(@"margin: auto;vertical-align:middle;");
            icon.AddAttribute("align", "center");
            iconPanel.AddElement(icon);
            content.AddElement(iconPanel);

            mainPanel.AddElement(content);
            return mainPanel;
        }
    }

    /// <summary>
    /// Contact card. An icon sits beside the name and number, and a bottom row holds the type text.
    /// </summary>
    public class VCardSessionEx : FileSessionEx
    {
        private string typeStr = string.Empty;
        /// <summary>
        /// number lands in the inherited Size property. For card lists the factory passes empty
        /// strings for both number and type.
        /// </summary>
        public VCardSessionEx(string name, string number, string algin, string typeString) : base(name, number, algin)
        {
            typeStr = typeString;
            Icon = Path.Combine(baseIconPath, "user@2x.png");
        }

        public override ElementEx GetElement()
        {
            var mainPanel = new DivElementEx();
            mainPanel.SetStyle(@"background:rgba(255,255,255,1);width:100%;");
            mainPanel.AddAttribute("align", Align);

            var content = new DivElementEx();
            content.SetStyle(@"display: grid; vertical-align:middle; grid-template-rows: auto 30%; width: 280px; height: 120px; background: rgba(242, 242, 242, 1); border-radius: 10px; ");

            var INtro = new DivElementEx();
            INtro.SetStyle(@"grid-row:1;grid-template-columns: 20% auto;display: grid;border-bottom: 1px solid rgb(207, 207, 207);");

            var iconPanel = new DivElementEx();
            iconPanel.SetStyle(@"grid-column: 1;display: flex;");
            var icon = new ImgElementEx(Icon);
            icon.SetStyle(@"height: 50%;align-self: center;margin-left: 10px;");
            iconPanel.AddElement(icon);
            INtro.AddElement(iconPanel);
            
            var Intro = new DivElementEx();
            Intro.SetStyle(@"grid-column: 2;display: grid;grid-template-rows: 50% 50%;text-align: left;margin-left: 10px;");

            var name = new DivElementEx();
            name.SetStyle(@"grid-row: 1;height:auto;align-self: end;");
            name.Content = Name;
            Intro.AddElement(name);
            var number = new DivElementEx();
            number.SetStyle(@"grid-row: 2;height:auto");
            // Size holds the phone number here, not a file size.
            number.Content = Size;
            Intro.AddElement(number);
            INtro.AddElement(Intro);
            content.AddElement(INtro);

            var inviteIconPanel = new DivElementEx();
            inviteIconPanel.SetStyle(@"grid-row:2;display: flex;margin-left: 10px;align-self: center;");
            // The type text is placed straight into the bottom row. When the factory passes an
            // empty string, that row stays blank.
            inviteIconPanel.Content = typeStr;
            content.AddElement(inviteIconPanel);

            mainPanel.AddElement(content);
            return mainPanel;
        }
    }
}
