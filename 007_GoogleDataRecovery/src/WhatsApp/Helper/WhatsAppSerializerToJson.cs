/*
 * Keeps a list of backup records in a JSON file under the user's roaming application data folder,
 * as a dictionary keyed by each record's Date string. Every public method first calls
 * CheckJsonSource to make sure the file exists, seeding it from a file of the same name in the
 * application folder. It then reads the whole dictionary through ObjSerializer, changes it in
 * memory and writes all of it back. Results are integer codes: 0 means success, -1 a null record,
 * -2 no JSON file, -3 an unreadable file and -4 a record to delete that was not found.
 */
using System.Collections.Generic;
using System;
using System.IO;
using WhatsApp.Models;

namespace WhatsApp.Helper
{
    public class WhatsAppSerializerToJson:IWhatsAppSerializerToJson
    {
        /// <summary>
        /// Built by joining strings with a backslash rather than Path.Combine, so the folder is
        /// always a direct child of the roaming application data folder.
        /// </summary>
        private readonly String WHATSAPP_JSON_PATH = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\UltData_Android";
        private readonly String WHATSAPP_JSON_NAME = "WhatsAppBackupInfo.json";
        public WhatsAppSerializerToJson()
        {
            // The path is fixed here, but the public setter can point reads and writes at another
            // file later. CheckJsonSource would then check that file and copy the seed to it.
            JsonPath = Path.Combine(WHATSAPP_JSON_PATH, WHATSAPP_JSON_NAME);
        }
        public String JsonPath
        {
            set;
            get;
        }
        /// <summary>
        /// 删除备份记录
        /// </summary>
        /// <param name="info">要删除的备份记录</param>
        /// <returns>错误码</returns>
        public int DeleteBackupFileInfo(BackupFileInfo info)
        {
            // Stays -1 when info is null, because that branch is empty.
            int iRes = -1;
            if (info == null)
            {

            }
            else if (!CheckJsonSource())
            {
                // Neither the user copy nor the seed file could be found, or copying the seed
                // failed.
                iRes = -2;
            }
            else
            {
                //读取
                Dictionary<String, BackupFileInfo> backupList = (Dictionary<String, BackupFileInfo>)ObjSerializer.JsonToObject(JsonPath, typeof(Dictionary<String, BackupFileInfo>));
                // A null read is logged and returns -3 without rewriting the file. If Date is not
                // a key, the dictionary is still written back unchanged and the result is -4.
                if (backupList == null)
                {
                    LogHelper.WriteLog("","WhatsAppSerializerToJson.DeleteBackupFileInfo===>ObjSerializer.JsonToObject return null!");
                    iRes = -3;
                }
                else
                {
                    //找到对应备份文件记录并删除
                    iRes = backupList.Remove(info.Date) ? 0 : -4;
                    //写入
                    ObjSerializer.ObjectToJson(backupList, JsonPath);
                }
            }
            return iRes;
        }
        /// <summary>
        /// 获取所有备份记录
        /// </summary>
        /// <param name="infos">存储备份记录的链表容器</param>
        /// <returns>错误码</returns>
        public int LoadBackupFileInfos(ref List<BackupFileInfo> infos)
        {
            // Replaced with a new empty list before any check, so the caller gets a non-null list
            // even when the code is negative.
            infos = new List<BackupFileInfo>();
            int iRes = -1;
            if (!CheckJsonSource())
            {
                iRes = -2;
            }
            else
            {
                //读取
                Dictionary<String, BackupFileInfo> backupList = (Dictionary<String, BackupFileInfo>)ObjSerializer.JsonToObject(JsonPath, typeof(Dictionary<String, BackupFileInfo>));
                if (backupList == null)
                {
                    LogHelper.WriteLog("","WhatsAppSerializerToJson.LoadBackupFileInfos===>ObjSerializer.JsonToObject return null!");
                    iRes = -3;
                }
                else
                {
                    // Records come out in the dictionary's enumeration order. No sorting by Date
                    // happens here.
                    foreach (var item in backupList)
                    {
                        infos.Add(item.Value);
                    }
                    iRes = 0;
                }
            }
            return iRes;
        }

        /// <summary>
        /// 写入备份记录
        /// </summary>
        /// <param name="info">将要写入json的记录</param>
        /// <returns>错误码</returns>
        public int WriteBackupFileInfo(BackupFileInfo info)
        {
            // Stays -1 when info is null, because that branch is empty.
            int iRes = -1;
            if (info == null)
            {
                
            }
            else if (!CheckJsonSource())
            {
                iRes = -2;
            }
            else
            {
                //读取
                Dictionary<String, BackupFileInfo> backupList = (Dictionary<String, BackupFileInfo>)ObjSerializer.JsonToObject(JsonPath, typeof(Dictionary<String, BackupFileInfo>));
                // Unlike Delete and Load, a null read is not an error here. The file is rewritten
                // holding only this record.
                if (backupList == null)
                {
                    backupList = new Dictionary<String, BackupFileInfo>();
                }
                // A record with the same Date replaces the stored one.
                backupList[info.Date] = info;
                //写入
                ObjSerializer.ObjectToJson(backupList, JsonPath);
                // Returns 0 without checking the result of ObjectToJson.
                iRes = 0;
            }
            return iRes;
        }

        /// <summary>
        /// Returns true when the JSON file at JsonPath exists or a copy of the seed file was just
        /// made. It returns false when there is no seed or the copy throws; the exception is
        /// logged.
        /// </summary>
        private bool CheckJsonSource()
        {
            bool res = false;
            if (File.Exists(JsonPath))
            {
                res = true;
            }
            else
            {
                String srcJsonPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, WHATSAPP_JSON_NAME);
                if (File.Exists(srcJsonPath))
                {
                    try
                    {
                        // File.Copy does not create missing folders, so the data folder must exist
                        // before the copy.
                        if (!Directory.Exists(WHATSAPP_JSON_PATH))
                        {
                            Directory.CreateDirectory(WHATSAPP_JSON_PATH);
                        }
                        // Copies without overwrite. If the target appears between the check and
                        // the copy, the IOException is caught below and the method returns false.
                        File.Copy(srcJsonPath, JsonPath);
                        res = true;
                    }
                    catch (Exception e)
                    {
                        String errorInfo = String.Format("Failed to Copy WhatsApp Backup json File. Exception : {0}", e.Message);
                        LogHelper.WriteLog("","WhatsAppSerializerToJson.CheckJsonSource===>" + errorInfo);
                    }

                }
            }
            return res;
        }
    }
}
