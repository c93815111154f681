/*
 * Turns a system chat event, such as a subject change, a group creation or members leaving, into
 * one display sentence. It picks a localized template by key and fills it with resolved user names
 * and message fields. Two GetMsgString overloads run the same switch over ChatMsgType: one takes a
 * Views.BaseView and one an AppService.VVM.IView, and each looks up templates through the matching
 * GetLanguageString overload. Both share one static ChatUserManager, fetched on the first call
 * with a non-null message, and one static logger. Any exception inside the switch is logged, and
 * the method then returns an empty string.
 */
using System;
using System.Text;
using log4net;
using WhatsAppDataAnalyer;

namespace GoogleDataRecovery.Helper
{
	/// <summary>
	/// Used as a static helper. The constructor only reassigns the shared logger, so callers need
	/// no instance.
	/// </summary>
	public class NotifyMsgStrHelper
	{
		public NotifyMsgStrHelper()
		{
			// The logger is static and is also assigned at its declaration, so a static call made
			// before any instance exists still has a logger in the catch blocks.
			NotifyMsgStrHelper._logger = LogManager.GetLogger("NotifyMsgStrHelper");
		}

		/// <summary>
		/// Shared by both overloads. The error text each one logs (GetMsgString1 or GetMsgString2)
		/// tells which overload failed.
		/// </summary>
		private static log4net.ILog _logger = LogManager.GetLogger("NotifyMsgStrHelper");
        /// <summary>
        /// Stays null until a GetMsgString call gets a non-null message. From then on it holds the
        /// GetInstance result for every later call of either overload.
        /// </summary>
        private static Manager.ChatUserManager chatUserManager = null;

		/// <summary>
		/// Returns string.Empty in three cases: a null message, a ChatMsgType with no case below,
		/// or an exception in the chosen case. Jid is matched against the sender id to pick a
		/// first-person template, and a null view makes every template its bare key.
		/// </summary>
		public static string GetMsgString(ChatMessage data, string Jid, Views.BaseView view)
		{
			string result = string.Empty;
			bool flag = data == null;
			string result2;
			if (flag)
			{
				result2 = result;
			}
			else
			{
				// Fetched here, not at field declaration, so GetInstance only runs once a real
				// message needs names. The fetch sits outside the try, so an exception from it
				// reaches the caller.
				bool flag2 = NotifyMsgStrHelper.chatUserManager == null;
				if (flag2)
				{
					NotifyMsgStrHelper.chatUserManager = Manager.ChatUserManager.GetInstance();
				}
				try
				{
					ChatMsgType type = data.Type;
					switch (type)
					{
					case ChatMsgType.CHANGE_SUBJECT:
						// The sender's name is looked up before the branch, even though only the
						// third-person template uses it. If that lookup throws, the first-person
						// case also ends with an empty result.
						string user = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						// Uses ordinal string equality. A Jid that differs from Send_id only in
						// letter case counts as another user, and a null Jid matches only a null
						// Send_id.
						bool flag3 = Jid == data.Send_id;
						if (flag3)
						{
							// The first-person template gets only the new subject, as {0}. The
							// third-person one below gets the name as {0} and the subject as {1}.
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_you_change_subject", view), data.Content);
						}
						else
						{
							// With a null view the template is the key text itself, which has no
							// placeholders. string.Format then returns the key unchanged and
							// ignores both arguments.
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_change_subject", view), user, data.Content);
						}
						break;
					case ChatMsgType.CREATE_GROUP:
					{
						string text = string.Empty;
						StringBuilder stringBuilder = new StringBuilder();
						// The System_Info list takes priority. Only when it is null is the single
						// Sys_Info value used, or failing that, the sender.
						bool flag4 = data.System_Info != null;
						if (flag4)
						{
							for (int i = 0; i < data.System_Info.Length; i++)
							{
								// Example: System_Info {id1, id2} resolving to name1 and name2
								// builds "name1,name2," and then, after the trim, "name1,name2".
								// There is no space after the comma.
								stringBuilder.Append(NotifyMsgStrHelper.chatUserManager.GetUser(data.System_Info[i]));
								stringBuilder.Append(",");
							}
							// Trims the trailing comma. An empty but non-null array leaves the
							// builder empty, with nothing to trim.
							if (stringBuilder.Length > 0) stringBuilder.Remove(stringBuilder.Length - 1, 1);
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_added_group", view), stringBuilder.ToString());
						}
						else
						{
							// A null Sys_Info, or one whose text is empty, falls back to the
							// send id.
							bool flag5 = data.Sys_Info != null && !string.IsNullOrEmpty(data.Sys_Info.ToString());
							if (flag5)
							{
								// Sys_Info is passed to GetUser as it is, not as its ToString
								// text. The text form is used only for the emptiness test above.
								text = NotifyMsgStrHelper.chatUserManager.GetUser(data.Sys_Info);
							}
							else
							{
								text = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
							}
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_added_group", view), text);
						}
						break;
					}
					case ChatMsgType.BYEBYE:
					{
						string user2 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_left", view), user2);
						break;
					}
					case ChatMsgType.CREATE_LIST:
					{
						// Decides first person by the message's own Is_from_me flag rather than by
						// comparing Jid. The sender is resolved through the static SendId2Name
						// instead of the shared manager's GetUser.
						bool is_from_me = data.Is_from_me;
						if (is_from_me)
						{
							// Used as returned, with no string.Format pass, so any braces in the
							// template show literally.
							result = NotifyMsgStrHelper.GetLanguageString("whatapp_notice_you_created_list", view);
						}
						else
						{
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_created_list", view), Manager.ChatUserManager.SendId2Name(data.Send_id));
						}
						break;
					}
					case ChatMsgType.START_CHAT:
					{
						string user3 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						bool flag6 = Jid == data.Send_id;
						if (flag6)
						{
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_you_group_xxx", view), data.Content);
						}
						else
						{
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_group_xxx", view), user3, data.Content);
						}
						break;
					}
					case ChatMsgType.ADD_CONTACT:
					{
						string user4 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						bool flag7 = Jid == data.Send_id;
						if (flag7)
						{
							// Also skips string.Format. A template holding {0} would be shown with
							// the placeholder text intact rather than throwing.
							result = NotifyMsgStrHelper.GetLanguageString("whatapp_notice_added_you", view);
						}
						else
						{
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_added", view), user4);
						}
						break;
					}
					case ChatMsgType.REMOVE_GROUP:
					{
						// Removed members come from System_Info. If the array is null, {1} formats
						// as an empty string while the remover's name still fills {0}.
						StringBuilder stringBuilder2 = new StringBuilder();
						bool flag8 = data.System_Info != null;
						if (flag8)
						{
							for (int j = 0; j < data.System_Info.Length; j++)
							{
								stringBuilder2.Append(NotifyMsgStrHelper.chatUserManager.GetUser(data.System_Info[j]));
								stringBuilder2.Append(",");
							}
							if (stringBuilder2.Length > 0) stringBuilder2.Remove(stringBuilder2.Length - 1, 1);
						}
						// Resolved after the list is built. An exception from any earlier GetUser
						// call therefore skips this lookup and leaves the result empty.
						string user5 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_removed", view), user5, stringBuilder2.ToString());
						break;
					}
					case ChatMsgType.GROUP_NOTICE_CHANGE_NUMBER:
					{
						// Joins System_Info names exactly as REMOVE_GROUP does. The sender's name
						// fills {0} and the joined list fills {1}.
						StringBuilder stringBuilder3 = new StringBuilder();
						bool flag9 = data.System_Info != null;
						if (flag9)
						{
							for (int k = 0; k < data.System_Info.Length; k++)
							{
								stringBuilder3.Append(NotifyMsgStrHelper.chatUserManager.GetUser(data.System_Info[k]));
								stringBuilder3.Append(",");
							}
							if (stringBuilder3.Length > 0) stringBuilder3.Remove(stringBuilder3.Length - 1, 1);
						}
						string user6 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_group_notice_change_telephone_number", view), user6, stringBuilder3.ToString());
						break;
					}
					case ChatMsgType.LEFT:
					{
						// The joined System_Info names are the members who left. They fill the
						// second slot of the two-name template or the only slot of the shorter
						// one.
						StringBuilder stringBuilder4 = new StringBuilder();
						bool flag10 = data.System_Info != null;
						if (flag10)
						{
							for (int l = 0; l < data.System_Info.Length; l++)
							{
								stringBuilder4.Append(NotifyMsgStrHelper.chatUserManager.GetUser(data.System_Info[l]));
								stringBuilder4.Append(",");
							}
							if (stringBuilder4.Length > 0) stringBuilder4.Remove(stringBuilder4.Length - 1, 1);
						}
						// A null or empty Send_id switches to the shorter 'left' template, the one
						// BYEBYE uses, with the joined names as its only argument. A leave event
						// with no sender therefore still renders.
						bool flag11 = !string.IsNullOrEmpty(data.Send_id);
						if (flag11)
						{
							string user7 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_group_notice_xxx_and_xxx_leave", view), user7, stringBuilder4.ToString());
						}
						else
						{
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_left", view), stringBuilder4.ToString());
						}
						break;
					}
					case ChatMsgType.NEW_FRIEND:
					{
						string user8 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						bool flag12 = Jid == data.Send_id;
						if (flag12)
						{
							// Passed through without string.Format, like the other argument-less
							// first-person texts.
							result = NotifyMsgStrHelper.GetLanguageString("whatapp_notice_you_change_group", view);
						}
						else
						{
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_change_group", view), user8);
						}
						break;
					}
					case ChatMsgType.REPLACE_ADD_GROUP:
					{
						// Same joining as REMOVE_GROUP. The sender fills {0} and the System_Info
						// names fill {1} of the telephone-number template.
						StringBuilder stringBuilder5 = new StringBuilder();
						bool flag13 = data.System_Info != null;
						if (flag13)
						{
							for (int m = 0; m < data.System_Info.Length; m++)
							{
								stringBuilder5.Append(NotifyMsgStrHelper.chatUserManager.GetUser(data.System_Info[m]));
								stringBuilder5.Append(",");
							}
							if (stringBuilder5.Length > 0) stringBuilder5.Remove(stringBuilder5.Length - 1, 1);
						}
						string user9 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_change_telephone_number", view), user9, stringBuilder5.ToString());
						break;
					}
					case ChatMsgType.REPLACE_MAX_GROUP:
					{
						// Builds its list the same way but pairs it with a different template key.
						// Only the key distinguishes this case from REPLACE_ADD_GROUP.
						StringBuilder stringBuilder6 = new StringBuilder();
						bool flag14 = data.System_Info != null;
						if (flag14)
						{
							for (int n = 0; n < data.System_Info.Length; n++)
							{
								stringBuilder6.Append(NotifyMsgStrHelper.chatUserManager.GetUser(data.System_Info[n]));
								stringBuilder6.Append(",");
							}
							if (stringBuilder6.Length > 0) stringBuilder6.Remove(stringBuilder6.Length - 1, 1);
						}
						string user10 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_facebook_notice", view), user10, stringBuilder6.ToString());
						break;
					}
					case ChatMsgType.INCREASE_THE_GROUP:
					{
						StringBuilder stringBuilder7 = new StringBuilder();
						// Joins names looked up from Subgroup_subject entries rather than
						// System_Info. Each entry goes to GetUser the way an id would.
						bool flag15 = data.Subgroup_subject != null;
						if (flag15)
						{
							for (int num = 0; num < data.Subgroup_subject.Length; num++)
							{
								stringBuilder7.Append(NotifyMsgStrHelper.chatUserManager.GetUser(data.Subgroup_subject[num]));
								stringBuilder7.Append(",");
							}
							if (stringBuilder7.Length > 0) stringBuilder7.Remove(stringBuilder7.Length - 1, 1);
						}
						string user11 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_add_group", view), user11, stringBuilder7.ToString());
						break;
					}
					case ChatMsgType.GROUP_BECOME_ADMIN:
					{
						string user12 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_xxx_group_manager", view), user12);
						break;
					}
					case ChatMsgType.GROUP_STOPUSE:
					{
						string user13 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						// Parent_group_name fills {1} unchanged. A null value there formats as an
						// empty string.
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_group_stopuse", view), user13, data.Parent_group_name);
						break;
					}
					case ChatMsgType.GROUP_ADD_YOU:
					{
						string user14 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_xxx_add_yougroup_xxx", view), user14, data.Parent_group_name);
						break;
					}
					case ChatMsgType.GROUP_CHANGE:
						// Formatted with no arguments. A template with no placeholders passes
						// through with any doubled braces collapsed, while one containing {0}
						// throws FormatException, which the catch turns into an empty result.
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_group_change", view), new object[0]);
						break;
					case ChatMsgType.GRUOP_SEND_JION:
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_send_join", view), new object[0]);
						break;
					case ChatMsgType.GROUP_CHECK_LOOK:
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_check_look_group", view), new object[0]);
						break;
					case ChatMsgType.GROUP_REMOVE_COMMUNIETY:
					{
						string user15 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_xxx_remove_community_group", view), user15);
						break;
					}
					case ChatMsgType.GROUP_REMOVE_SUBGROUP:
					{
						// Like INCREASE_THE_GROUP, this reads Subgroup_subject. The sender's name
						// is {0} and the joined names are {1}.
						StringBuilder stringBuilder8 = new StringBuilder();
						bool flag16 = data.Subgroup_subject != null;
						if (flag16)
						{
							for (int num2 = 0; num2 < data.Subgroup_subject.Length; num2++)
							{
								stringBuilder8.Append(NotifyMsgStrHelper.chatUserManager.GetUser(data.Subgroup_subject[num2]));
								stringBuilder8.Append(",");
							}
							if (stringBuilder8.Length > 0) stringBuilder8.Remove(stringBuilder8.Length - 1, 1);
						}
						string user16 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_xxx_remove_group", view), user16, stringBuilder8.ToString());
						break;
					}
					case ChatMsgType.GROUP_ANYONE_JOIN:
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_anyone_join_group", view), new object[0]);
						break;
					}
				}
				catch (Exception ex)
				{
					// data is known to be non-null on this path, so its Type can be put in the log
					// entry.
					NotifyMsgStrHelper._logger.Error(string.Format("GoogleData GetMsgString1 error{0},Data Type:{1}", ex, data.Type));
				}
				// A ChatMsgType with no case falls through the switch, which has no default, and
				// keeps the initial empty string.
				result2 = result;
			}
			return result2;
		}

		/// <summary>
		/// Maps events the same way as the BaseView overload, with three differences: templates
		/// come from an IView, the LEFT case always uses the two-name leave template, and the log
		/// text differs.
		/// </summary>
		public static string GetMsgString(ChatMessage data, string Jid, AppService.VVM.IView view)
		{
			string result = string.Empty;
			bool flag = data == null;
			string result2;
			if (flag)
			{
				result2 = result;
			}
			else
			{
				bool flag2 = NotifyMsgStrHelper.chatUserManager == null;
				if (flag2)
				{
					// Fills the same static field as the other overload, so whichever overload
					// runs first initializes it for both.
					NotifyMsgStrHelper.chatUserManager = Manager.ChatUserManager.GetInstance();
				}
				try
				{
					ChatMsgType type = data.Type;
					switch (type)
					{
					case ChatMsgType.CHANGE_SUBJECT:
						string user = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						// Example: with Jid "a" and Send_id "a", only the new subject is formatted
						// into the first-person template. With Send_id "b", the resolved name of
						// "b" comes first.
						bool flag3 = Jid == data.Send_id;
						if (flag3)
						{
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_you_change_subject", view), data.Content);
						}
						else
						{
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_change_subject", view), user, data.Content);
						}
						break;
					case ChatMsgType.CREATE_GROUP:
					{
						string text = string.Empty;
						StringBuilder stringBuilder = new StringBuilder();
						bool flag4 = data.System_Info != null;
						if (flag4)
						{
							for (int i = 0; i < data.System_Info.Length; i++)
							{
								stringBuilder.Append(NotifyMsgStrHelper.chatUserManager.GetUser(data.System_Info[i]));
								stringBuilder.Append(",");
							}
							if (stringBuilder.Length > 0) stringBuilder.Remove(stringBuilder.Length - 1, 1);
							// Example: an empty but non-null System_Info still takes this branch
							// and formats an empty list, rather than falling back to Sys_Info or
							// the sender.
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_added_group", view), stringBuilder.ToString());
						}
						else
						{
							bool flag5 = data.Sys_Info != null && !string.IsNullOrEmpty(data.Sys_Info.ToString());
							if (flag5)
							{
								text = NotifyMsgStrHelper.chatUserManager.GetUser(data.Sys_Info);
							}
							else
							{
								text = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
							}
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_added_group", view), text);
						}
						break;
					}
					case ChatMsgType.BYEBYE:
					{
						string user2 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_left", view), user2);
						break;
					}
					case ChatMsgType.CREATE_LIST:
					{
						bool is_from_me = data.Is_from_me;
						if (is_from_me)
						{
							result = NotifyMsgStrHelper.GetLanguageString("whatapp_notice_you_created_list", view);
						}
						else
						{
							// SendId2Name is called on the class, not on the cached instance, so
							// this line works even if the cached manager could not resolve names.
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_created_list", view), Manager.ChatUserManager.SendId2Name(data.Send_id));
						}
						break;
					}
					case ChatMsgType.START_CHAT:
					{
						string user3 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						bool flag6 = Jid == data.Send_id;
						if (flag6)
						{
							// The first-person start-chat template takes the message Content as
							// {0}. The third-person template shifts Content to {1}.
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_you_group_xxx", view), data.Content);
						}
						else
						{
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_group_xxx", view), user3, data.Content);
						}
						break;
					}
					case ChatMsgType.ADD_CONTACT:
					{
						string user4 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						bool flag7 = Jid == data.Send_id;
						if (flag7)
						{
							result = NotifyMsgStrHelper.GetLanguageString("whatapp_notice_added_you", view);
						}
						else
						{
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_added", view), user4);
						}
						break;
					}
					case ChatMsgType.REMOVE_GROUP:
					{
						StringBuilder stringBuilder2 = new StringBuilder();
						bool flag8 = data.System_Info != null;
						if (flag8)
						{
							for (int j = 0; j < data.System_Info.Length; j++)
							{
								stringBuilder2.Append(NotifyMsgStrHelper.chatUserManager.GetUser(data.System_Info[j]));
								stringBuilder2.Append(",");
							}
							if (stringBuilder2.Length > 0) stringBuilder2.Remove(stringBuilder2.Length - 1, 1);
						}
						string user5 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						// The remover's name fills {0} and the joined removed names fill {1}. For
						// a null System_Info the sentence ends with an empty list.
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_removed", view), user5, stringBuilder2.ToString());
						break;
					}
					case ChatMsgType.GROUP_NOTICE_CHANGE_NUMBER:
					{
						StringBuilder stringBuilder3 = new StringBuilder();
						bool flag9 = data.System_Info != null;
						if (flag9)
						{
							for (int k = 0; k < data.System_Info.Length; k++)
							{
								stringBuilder3.Append(NotifyMsgStrHelper.chatUserManager.GetUser(data.System_Info[k]));
								stringBuilder3.Append(",");
							}
							if (stringBuilder3.Length > 0) stringBuilder3.Remove(stringBuilder3.Length - 1, 1);
						}
						string user6 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_group_notice_change_telephone_number", view), user6, stringBuilder3.ToString());
						break;
					}
					case ChatMsgType.LEFT:
					{
						StringBuilder stringBuilder4 = new StringBuilder();
						bool flag10 = data.System_Info != null;
						if (flag10)
						{
							for (int l = 0; l < data.System_Info.Length; l++)
							{
								stringBuilder4.Append(NotifyMsgStrHelper.chatUserManager.GetUser(data.System_Info[l]));
								stringBuilder4.Append(",");
							}
							if (stringBuilder4.Length > 0) stringBuilder4.Remove(stringBuilder4.Length - 1, 1);
						}
						// Unlike the BaseView overload, there is no empty-Send_id check here.
						// Whatever GetUser returns for a missing sender fills {0}.
						string user7 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_group_notice_xxx_and_xxx_leave", view), user7, stringBuilder4.ToString());
						break;
					}
					case ChatMsgType.NEW_FRIEND:
					{
						string user8 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						bool flag11 = Jid == data.Send_id;
						if (flag11)
						{
							result = NotifyMsgStrHelper.GetLanguageString("whatapp_notice_you_change_group", view);
						}
						else
						{
							result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_change_group", view), user8);
						}
						break;
					}
					case ChatMsgType.REPLACE_ADD_GROUP:
					{
						StringBuilder stringBuilder5 = new StringBuilder();
						bool flag12 = data.System_Info != null;
						if (flag12)
						{
							for (int m = 0; m < data.System_Info.Length; m++)
							{
								stringBuilder5.Append(NotifyMsgStrHelper.chatUserManager.GetUser(data.System_Info[m]));
								stringBuilder5.Append(",");
							}
							if (stringBuilder5.Length > 0) stringBuilder5.Remove(stringBuilder5.Length - 1, 1);
						}
						string user9 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_change_telephone_number", view), user9, stringBuilder5.ToString());
						break;
					}
					case ChatMsgType.REPLACE_MAX_GROUP:
					{
						StringBuilder stringBuilder6 = new StringBuilder();
						bool flag13 = data.System_Info != null;
						if (flag13)
						{
							for (int n = 0; n < data.System_Info.Length; n++)
							{
								stringBuilder6.Append(NotifyMsgStrHelper.chatUserManager.GetUser(data.System_Info[n]));
								stringBuilder6.Append(",");
							}
							if (stringBuilder6.Length > 0) stringBuilder6.Remove(stringBuilder6.Length - 1, 1);
						}
						string user10 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_facebook_notice", view), user10, stringBuilder6.ToString());
						break;
					}
					case ChatMsgType.INCREASE_THE_GROUP:
					{
						StringBuilder stringBuilder7 = new StringBuilder();
						bool flag14 = data.Subgroup_subject != null;
						if (flag14)
						{
							for (int num = 0; num < data.Subgroup_subject.Length; num++)
							{
								// Example: Subgroup_subject {s1, s2, s3} gives "n1,n2,n3" after
								// the trim, with n1 to n3 being the GetUser results.
								stringBuilder7.Append(NotifyMsgStrHelper.chatUserManager.GetUser(data.Subgroup_subject[num]));
								stringBuilder7.Append(",");
							}
							if (stringBuilder7.Length > 0) stringBuilder7.Remove(stringBuilder7.Length - 1, 1);
						}
						string user11 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_add_group", view), user11, stringBuilder7.ToString());
						break;
					}
					case ChatMsgType.GROUP_BECOME_ADMIN:
					{
						string user12 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_xxx_group_manager", view), user12);
						break;
					}
					case ChatMsgType.GROUP_STOPUSE:
					{
						string user13 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						// A null Parent_group_name formats as an empty string in the {1} slot.
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_group_stopuse", view), user13, data.Parent_group_name);
						break;
					}
					case ChatMsgType.GROUP_ADD_YOU:
					{
						string user14 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_xxx_add_yougroup_xxx", view), user14, data.Parent_group_name);
						break;
					}
					case ChatMsgType.GROUP_CHANGE:
						// An argument-less format. If the template carries a placeholder, the
						// FormatException is logged below and the result stays empty.
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_group_change", view), new object[0]);
						break;
					case ChatMsgType.GRUOP_SEND_JION:
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_send_join", view), new object[0]);
						break;
					case ChatMsgType.GROUP_CHECK_LOOK:
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_check_look_group", view), new object[0]);
						break;
					case ChatMsgType.GROUP_REMOVE_COMMUNIETY:
					{
						string user15 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_xxx_remove_community_group", view), user15);
						break;
					}
					case ChatMsgType.GROUP_REMOVE_SUBGROUP:
					{
						StringBuilder stringBuilder8 = new StringBuilder();
						bool flag15 = data.Subgroup_subject != null;
						if (flag15)
						{
							for (int num2 = 0; num2 < data.Subgroup_subject.Length; num2++)
							{
								stringBuilder8.Append(NotifyMsgStrHelper.chatUserManager.GetUser(data.Subgroup_subject[num2]));
								stringBuilder8.Append(",");
							}
							if (stringBuilder8.Length > 0) stringBuilder8.Remove(stringBuilder8.Length - 1, 1);
						}
						string user16 = NotifyMsgStrHelper.chatUserManager.GetUser(data.Send_id);
						// Same pairing as INCREASE_THE_GROUP, but with the removal template.
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_xxx_remove_group", view), user16, stringBuilder8.ToString());
						break;
					}
					case ChatMsgType.GROUP_ANYONE_JOIN:
						result = string.Format(NotifyMsgStrHelper.GetLanguageString("whatapp_notice_anyone_join_group", view), new object[0]);
						break;
					}
				}
				catch (Exception ex)
				{
					// The catch keeps the exception inside this method, so callers always get a
					// string. It is empty on failure.
					NotifyMsgStrHelper._logger.Error(string.Format("GoogleData GetMsgString2 error{0},Data Type:{1}", ex, data.Type));
				}
				result2 = result;
			}
			return result2;
		}

		/// <summary>
		/// Falls back to the key itself when no view is supplied, so callers without a view still
		/// get a non-empty, untranslated string. If GetRDString returns null, string.Format in the
		/// caller throws ArgumentNullException, which ends as an empty result.
		/// </summary>
		private static string GetLanguageString(string key, Views.BaseView view)
		{
			string result = key;
			bool flag = view != null;
			if (flag)
			{
				result = view.GetRDString(key);
			}
			return result;
		}

		/// <summary>
		/// The same key fallback as the BaseView overload, for the IView view type.
		/// </summary>
		private static string GetLanguageString(string key, AppService.VVM.IView view)
		{
			string result = key;
			bool flag = view != null;
			if (flag)
			{
				result = view.GetRDString(key);
			}
			return result;
		}
	}
}
