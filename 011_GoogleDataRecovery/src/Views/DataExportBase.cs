/*
 * Helpers for exporting recovered chat data to disk as script-style JSON files.
 * GetChatSessionJsonData turns a session into a list entry and copies its avatar into a media
 * folder; ListToJSON wraps such entries in a listCallbackFunc call. GetMsgJsonData turns a single
 * message into a detail entry, and DetailToJSON wraps those in a contentCallbackFunc call.
 * WriteToMsgListFile and WriteMsgDatailFile write the resulting strings to disk. ExportItems is an
 * empty virtual method for derived views, and disk-space warnings are marshalled onto the UI
 * thread.
 */
using AppService.Core;
using AppService.VVM.Interface;
using GoogleDataRecovery.Models;
using static GoogleDataRecovery.Models.MessagesContent;
using GoogleDataRecovery.ViewModels;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using TS.Common.Helper;
using UltData_Android.Themes.Controls;

namespace GoogleDataRecovery.Views
{
    public class DataExportBase : BaseView
    {
        private bool _isCancelled = false;

        /// <summary>
        /// Starts unsignaled; being a ManualResetEvent, it stays signaled after Set until Reset is
        /// called, so every waiting thread is released.
        /// </summary>
        protected System.Threading.ManualResetEvent _autoResetEvent = new System.Threading.ManualResetEvent(false);

        public void CopyFileToFloder(string src, string tar, string suffix)
        {
            // The target folder is created on demand, so callers need not create it first.
            if (!Directory.Exists(tar))
            {
                Directory.CreateDirectory(tar);
                logger.Error("Create dir " + tar);
            }

            if (File.Exists(src))
            {
                string fileName = "";
                // A real suffix becomes the target file name after DiskHelper.GetLegalString with
                // '_'; "unkown" or an empty suffix falls back to the source file's name.
                if ((suffix != "unkown") && (suffix != ""))
                {

                    fileName = Path.Combine(tar, DiskHelper.GetLegalString(suffix, '_'));
                }
                else
                {
                    fileName = Path.Combine(tar, DiskHelper.GetFileName(src, '_'));
                }
                // Passing true overwrites an existing file with the same name.
                File.Copy(src, fileName, true);
            }
            else
            {
                // A missing source is only logged, and no exception reaches the caller.
                logger.Error("not found " + src);
            }
        }

        public MessagesList GetChatSessionJsonData(GoogleDataRecovery.Models.Messages chatSession, string mediaPath)
        {
            MessagesList message = new MessagesList()
            {
                name = chatSession.Name,
                type = "personal",//groupChat
            };

            // The avatar stays empty when it is null or is the built-in default people image; only
            // other avatars are copied.
            if (chatSession.avatar != null)
            {
                if (chatSession.avatar != "/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Images/nav_peoples@2x.png")
                {

                    if (!Directory.Exists(mediaPath))
                        Directory.CreateDirectory(mediaPath);

                    // An empty suffix makes the copy take its name from DiskHelper.GetFileName,
                    // the same call used on the next line, so the JSON reference matches the
                    // copied file.
                    CopyFileToFloder(chatSession.avatar, mediaPath, "");

                    // The reference is always relative under "media", whatever folder mediaPath
                    // names.
                    message.avatar = Path.Combine("media", DiskHelper.GetFileName(chatSession.avatar, '_'));
                }
                else
                    message.avatar = "";
            }
            else
                message.avatar = "";

            // When Msg is null, total keeps its default value.
            if (chatSession.Msg != null)
            {
                message.total = chatSession.Msg.Count();
            }

            // time and msg are filled only when LastMsg exists; time is taken from the session,
            // not from the last message.
            if (chatSession.LastMsg != null)
            {
                message.time = chatSession.time;
                message.msg = chatSession.LastMsg;

            }
            return message;
        }

        public string ListToJSON(List<MessagesList> objlist)
        {
            string pre = "listCallbackFunc({\r\n  \"list\":";
            string end = "\r\n})";
            string content = ObjSerializer.ObjectToJsonStr(objlist);
            return pre + content + end; 
        }

        public void WriteMsgDatailFile(string content, string path, string filename)
        {
            if (!Directory.Exists(path))
            {
                DiskHelper.CreateFolder(path);
            }
            // The path is built with "/" plus filename and ".json"; FileMode.Create truncates an
            // existing file, and WriteLine appends a trailing newline.
            FileStream fs = new FileStream(path + "/" + filename + ".json", FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs);
            sw.WriteLine(content);
            sw.Close();
            fs.Close();
        }

        /// <summary>
        /// A null msgdata yields null, so callers must skip nulls before serializing the list.
        /// </summary>
        public MessageDetailInfo GetMsgJsonData(MsgInfo msgdata, string mediaPath)
        {
            if (msgdata != null)
            {
                MessageDetailInfo message = new MessageDetailInfo()
                {
                    time = GetDateTime(msgdata.Date).ToString("yyyy/MM/dd HH:mm:ss"),
                    msg = msgdata.Message

                };



                // Only status "1" puts the message on the left; any other value, including null,
                // puts it on the right.
                if (msgdata.Status == "1")
                    message.position = "left";
                else
                    message.position = "right";
                // Detail entries never carry an avatar.
                message.avatar = "";
                return message;
            }
            else
                return null;
        }

        public virtual void ExportItems()
        { }

        /// <summary>
        /// 导出消息记录
        /// </summary>
        public string DetailToJSON(string name, string member, List<MessageDetailInfo> objlist)
        {
            // The name is escaped by SerializeObject, but member is inserted raw. An empty member
            // gives "member":"", and otherwise it is wrapped in brackets, so "\"a\",\"b\"" becomes
            // "member":["a","b"].
            string pre = "contentCallbackFunc({\"head\" : { \"name\":" + JsonConvert.SerializeObject(name ?? "") + ",\"member\":\"" + member + "\"},";
            if (member != "")
            {
                pre = "contentCallbackFunc({\"head\" : { \"name\":" + JsonConvert.SerializeObject(name ?? "") + ",\"member\":[" + member + "]},";
            }
            string end = "})";
            string body = DetailMsgToJSON(objlist);
            return pre + body + end;
        }

        public void WriteToMsgListFile(string content, string path, string fileType)
        {
            // The file name is "chatContent" plus fileType, so fileType must include its dot
            // (".js" gives chatContent.js); unlike WriteMsgDatailFile, this method does not create
            // the folder.
            FileStream fs = new FileStream(path + "/chatContent" + fileType, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs);
            sw.WriteLine(content);
            sw.Close();
            fs.Close();

        }
        public string DetailMsgToJSON(List<MessageDetailInfo> objlist)
        {
            // This yields a "body" fragment that is not valid JSON on its own; DetailToJSON places
            // it between the head and the closing "})".
            string pre = "\"body\" : ";

            string end = "\r\n";

            string content = ObjSerializer.ObjectToJsonStr(objlist);
            return pre + content + end;
        }

        public string CreateExportFloders(string path)
        {
            return DiskHelper.CreateFolder(path);
        }

        public DateTime GetDateTime(string timestamp)
        {
            DateTime dt = DateTime.MinValue;
            // The epoch is taken in UTC, and every result is converted to local time.
            DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // The string length picks the unit, so the 10-digit "1000000000" is read as seconds
            // and the 13-digit "1000000000000" as milliseconds, both giving the same instant. Any
            // other length returns DateTime.MinValue, and non-numeric text throws from
            // double.Parse.
            if (timestamp.Length == 10)
            {
                dt = dtStart.AddSeconds(double.Parse(timestamp)).ToLocalTime();
            }
            else if (timestamp.Length == 13)
            {
                dt = dtStart.AddMilliseconds(double.Parse(timestamp)).ToLocalTime();
            }
            return dt;
        }

        private void NoPermissioException()
        { 
            // Showing the dialog through Execute.OnUIThread lets this be called from worker
            // threads; the message text is fixed Chinese, while the button label comes from
            // LanSer.
            Execute.OnUIThread(() =>
            {
               OkMessageDialogCustom.ShowMessage("没有写入权限", "", AppService.Component.Components.LanSer.GetString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
            });
        }

        public void NoEnoughSpaceException(string path)
        {
            Execute.OnUIThread(() =>
            {

                // An empty path shows nothing. Otherwise the first character is taken as the drive
                // letter, so "D:\Export" reports drive D as short of space.
                if (path != "")
                {
                    string diskName = path.ToString().Substring(0, 1);
                    YesNoMessageDialogCustom.ShowMessage(string.Format("{0}盘空间不足。", diskName), "", AppService.Component.Components.LanSer.GetString("btn_ok"), AppService.Component.Components.LanSer.GetString("btn_cancel"), MessageBoxImage.Warning, Application.Current.MainWindow);
                }

            });

        }

    }
}
