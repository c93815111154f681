/*
 * Stores backup records in a JSON file under the roaming application-data folder, as a dictionary
 * keyed by each record's Date. Each public operation first calls CheckJsonSource, which copies a
 * seed file from the base directory when the JSON file is missing. It then loads the whole
 * dictionary through ObjSerializer; writes and deletes save the whole dictionary back. The codes
 * are 0 for success, -1 for a null record, -2 when no JSON file is available, -3 when loading
 * returned null on delete or list, and -4 when a delete found no matching Date.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WhatsApp.Models;

namespace WhatsApp.Helper
{
    public class WhatsAppSerializerToJson : IWhatsAppSerializerToJson
    {
        private readonly string WHATSAPP_JSON_PATH = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\UltData_Android";
        private readonly string WHATSAPP_JSON_NAME = "WhatsAppBackupInfo.json";

        public WhatsAppSerializerToJson()
        {
            // JsonPath can be reassigned after construction, but CheckJsonSource creates only
            // WHATSAPP_JSON_PATH before copying to JsonPath, so a JsonPath in another folder needs
            // that folder to exist already.
            JsonPath = Path.Combine(WHATSAPP_JSON_PATH, WHATSAPP_JSON_NAME);
        }

        public string JsonPath { get; set; }
        

        public int DeleteBackupFileInfo(BackupFileInfo info)
        {
            int code = -1;
            if (info == null)
            {
                return code;     
            }
            if (!CheckJsonSource())
            {
                return -2;
            }

            // load all
            var dictionary = (Dictionary<string, BackupFileInfo>)ObjSerializer.JsonToObject(JsonPath, typeof(Dictionary<string, BackupFileInfo>));
            if (dictionary == null)
            {
                LogHelper.WriteLog("", "WhatsAppSerializerToJson.DeleteBackupFileInfo===>ObjSerializer.JsonToObject return null!");
                return -3;
            }
            // The file is saved again even when nothing matched and the code is -4.
            code = dictionary.Remove(info.Date) ? 0 : -4;          
            ObjSerializer.ObjectToJson(dictionary, JsonPath);
            return code;
        }

        public int LoadBackupFileInfos(ref List<BackupFileInfo> infos)
        {
            // The caller's list is replaced before any check, so every failure code leaves it
            // empty rather than holding its earlier contents.
            infos = new List<BackupFileInfo>();
            int code = -1;
            if (!CheckJsonSource())
            {
                return -2;
            }

            // load all
            var dictionary = (Dictionary<string, BackupFileInfo>)ObjSerializer.JsonToObject(JsonPath, typeof(Dictionary<string, BackupFileInfo>));
            if (dictionary == null)
            {
                LogHelper.WriteLog("", "WhatsAppSerializerToJson.LoadBackupFileInfos===>ObjSerializer.JsonToObject return null!");
                return -3;
            }
            foreach (KeyValuePair<string, BackupFileInfo> fileInfo in dictionary)
            {
                infos.Add(fileInfo.Value);
            }
            code = 0;
            return code;
        }

        public int WriteBackupFileInfo(BackupFileInfo info)
        {
            int code = -1;
            if (info == null)
            {
                return code;
            }
            if (!CheckJsonSource())
            {
                return -2;
            }

            // load all
            var dictionary = (Dictionary<string, BackupFileInfo>)ObjSerializer.JsonToObject(JsonPath, typeof(Dictionary<string, BackupFileInfo>));
            // A null load starts a fresh dictionary, so the saved file then holds only this
            // record.
            if (dictionary == null)
            {
                dictionary = new Dictionary<string, BackupFileInfo>();
            }
            // A record with the same Date already present is replaced.
            dictionary[info.Date] = info;
            ObjSerializer.ObjectToJson(dictionary, JsonPath);
            code = 0;
            return code;
        }

        private bool CheckJsonSource()
        {
            bool bfalg = false;
            if (File.Exists(JsonPath))
            {
                bfalg = true;
            }
            else
            {
                // The seed file must sit beside the executable under the same file name.
                var relativeJsonPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, WHATSAPP_JSON_NAME);
                if (File.Exists(relativeJsonPath))
                {
                    try
                    {
                        if (!Directory.Exists(WHATSAPP_JSON_PATH))
                        {
                            Directory.CreateDirectory(WHATSAPP_JSON_PATH);
                        }
                        // File.Copy does not overwrite, which fits here because JsonPath was just
                        // found missing. A failed copy is logged and returns false, which callers
                        // turn into -2.
                        File.Copy(relativeJsonPath, JsonPath);
                        bfalg = true;
                    }
                    catch (Exception ex)
                    {
                        var message = string.Format("Failed to Copy WhatsApp Backup json File. Exception : {0}", ex.Message);
                        LogHelper.WriteLog("", "WhatsAppSerializerToJson.CheckJsonSource===>" + message);
                    }
                }
            }
            return bfalg;
        }
    }
}
