/*
 * Stores RecordOnceInfo records in RecordOnce.json under the user's
 * ApplicationData\UltData_Android folder. The file holds one dictionary; each write reads all of
 * it, inserts or replaces one entry, and writes the whole dictionary back. Entries are keyed by
 * SerialNumber or by SerialKey, depending on the write method. CheckJsonSource runs before every
 * read or write and creates the folder and an empty file when they are missing. Each method
 * returns an int taken from RetCode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WhatsApp.Protocols;
using WhatsApp.Models;

namespace WhatsApp.Helper.RecordOnceSerializer
{
    public class RecordOnceSerializerToJson
    {
        protected string JsonPath { get; set; }
        /// <summary>
        /// Per-user roaming application data folder that holds the JSON file; it is created on
        /// demand by CheckJsonSource.
        /// </summary>
        private readonly string RECORDONCE_JSON_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"UltData_Android");
        private readonly string RECORDONCE_JSON_NAME = "RecordOnce.json";
        public RecordOnceSerializerToJson()
        {
            JsonPath = Path.Combine(RECORDONCE_JSON_PATH, RECORDONCE_JSON_NAME);
        }

        /// <summary>
        /// infos is replaced with a new list before any check, so on every failure the caller gets
        /// an empty list. The values come out in dictionary enumeration order, and the keys are
        /// dropped.
        /// </summary>
        public int LoadRecordOnceFileInfos(ref List<RecordOnceInfo> infos)
        {
            infos = new List<RecordOnceInfo>();
            int errCode = (int)RetCode.SerializeFailed;

            if (false == CheckJsonSource())
            {
                errCode = (int)RetCode.SerializeOpenJsonFileError;
            }
            else
            {
                Dictionary<string, RecordOnceInfo> dicInfo = (Dictionary<string, RecordOnceInfo>)ObjSerializer.JsonToObject(JsonPath, typeof(Dictionary<string, RecordOnceInfo>));
                if (null == dicInfo)
                {
                    LogHelper.WriteLog("", "RecordOnceSerializerToJson.LoadBackupFileInfos===>ObjSerializer.JsonToObject return null!");
                    // A null result from JsonToObject is reported as SerializeObjJsonToObjError.
                    errCode = (int)RetCode.SerializeObjJsonToObjError;
                }
                else
                {
                    foreach (KeyValuePair<string, RecordOnceInfo> valuePair in dicInfo)
                    {
                        infos.Add(valuePair.Value);
                    }
                    errCode = (int)RetCode.SerializeSuccess;
                }
            }

            return errCode;
        }

        /// <summary>
        /// Upserts by SerialNumber. Example: with {"A":x} stored, writing SerialNumber "A" replaces
        /// x, while "B" adds a second entry. A null info returns SerializeFailed without touching
        /// the file.
        /// </summary>
        public int WriteRecordOnceFileInfo(RecordOnceInfo info)
        {
            int errCode = (int)RetCode.SerializeFailed;

            if (null == info)
            {
            }
            else if (false == CheckJsonSource())
            {
                errCode = (int)RetCode.SerializeOpenJsonFileError;
            }
            else
            {
                Dictionary<string, RecordOnceInfo> dicInfo = (Dictionary<string, RecordOnceInfo>)ObjSerializer.JsonToObject(JsonPath, typeof(Dictionary<string, RecordOnceInfo>));
                // When JsonToObject returns null, writing starts from an empty dictionary, so the
                // file is rewritten holding only this record.
                if (null == dicInfo)
                {
                    dicInfo = new Dictionary<string, RecordOnceInfo>();
                }

                // A null SerialNumber makes ContainsKey throw ArgumentNullException.
                if (dicInfo.ContainsKey(info.SerialNumber))
                    dicInfo[info.SerialNumber] = info;
                else
                    dicInfo.Add(info.SerialNumber, info);

                // SerializeSuccess is returned once ObjectToJson returns.
                ObjSerializer.ObjectToJson(dicInfo, JsonPath);
                errCode = (int)RetCode.SerializeSuccess;
            }

            return errCode;
        }

        /// <summary>
        /// Same upsert as WriteRecordOnceFileInfo, but keyed by SerialKey. Both methods share one
        /// dictionary, so a SerialKey whose text equals another record's SerialNumber overwrites
        /// that record.
        /// </summary>
        public int WriteRecordOnceFileInfo_SerialKey(RecordOnceInfo info)
        {
            int errCode = (int)RetCode.SerializeFailed;

            if (null == info)
            {
            }
            else if (false == CheckJsonSource())
            {
                errCode = (int)RetCode.SerializeOpenJsonFileError;
            }
            else
            {
                Dictionary<string, RecordOnceInfo> dicInfo = (Dictionary<string, RecordOnceInfo>)ObjSerializer.JsonToObject(JsonPath, typeof(Dictionary<string, RecordOnceInfo>));
                if (null == dicInfo)
                {
                    dicInfo = new Dictionary<string, RecordOnceInfo>();
                }

                // A null SerialKey makes ContainsKey throw ArgumentNullException.
                if (dicInfo.ContainsKey(info.SerialKey))
                    dicInfo[info.SerialKey] = info;
                else
                    dicInfo.Add(info.SerialKey, info);

                ObjSerializer.ObjectToJson(dicInfo, JsonPath);
                errCode = (int)RetCode.SerializeSuccess;
            }

            return errCode;
        }

        /// <summary>
        /// Returns true when the file exists or was just created empty; any exception while
        /// creating it gives false.
        /// </summary>
        private bool CheckJsonSource()
        {
            bool retValue = false;
            if (File.Exists(JsonPath))
            {
                retValue = true;
            }
            else
            {
                #region 如果不存在，则创建json文件进行储存
                try
                {
                    if (!Directory.Exists(RECORDONCE_JSON_PATH))
                    {
                        Directory.CreateDirectory(RECORDONCE_JSON_PATH);
                    }

                    // CreateText creates the file, or truncates an existing one, and closing the
                    // writer leaves a zero-length file.
                    StreamWriter writer = File.CreateText(JsonPath);
                    if (null != writer)
                    {
                        writer.Close();
                    }
                    retValue = true;
                }
                catch (Exception ex)
                {
                    string tips = string.Format("Failed to Create Record Once json File. Exception : {0}", ex.Message);
                }
                #endregion
            }

            return retValue;
        }
    }
}
