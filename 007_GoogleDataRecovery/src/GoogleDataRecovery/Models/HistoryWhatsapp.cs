/*
 * Keeps the per-account list of downloaded WhatsApp backups in memory and stores it as one JSON
 * file. GetDownloadHistory loads the file for the current TempInfoHelper.accountKey into the
 * shared list, Add and Delete change only that list, and SaveAll rewrites the file from it. Load
 * before adding, because SaveAll replaces the file with whatever the list holds. One instance is
 * shared through Instance.
 */
using AppService.Component;
using AppService.Core;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Manager;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;

namespace GoogleDataRecovery.Models
{
    public class HistoryWhatsapp : IHistoryWhatsapp
    {
        private static HistoryWhatsapp _historyWhatsapp;
        /// <summary>
        /// Backup history的单例
        /// </summary>
        /// <returns></returns>
        public static HistoryWhatsapp Instance()
        {
            // Created on the first call and reused afterwards; the private constructor makes this
            // the only way to obtain an instance.
            if (_historyWhatsapp == null)
            {
                _historyWhatsapp = new HistoryWhatsapp();
            }
            return _historyWhatsapp;
        }

        /// <summary>
        /// Static, but assigned in the private constructor, so it is set only after Instance has
        /// been called.
        /// </summary>
        private static ILog logger;

        private List<SaveData> _file = new List<SaveData>();

        /// <summary>
        /// 本次使用的Config文件
        /// </summary>
        private string ConfigFileName;

        private HistoryWhatsapp()
        {
            logger = AppService.Component.LogManager.GetLog4logger(this.GetType());
        }

        public List<SaveData> GetDownloadHistory()
        {
            string Json = string.Empty;
            try
            {


                // The path is recomputed on every load, so a changed account key takes effect
                // here; SaveAll reuses the cached name.
                ConfigFileName = GetConfigName();
                if (!File.Exists(ConfigFileName))
                {
                    // When there is no file, the in-memory list is emptied and a separate empty
                    // list is returned.
                    _file.Clear();
                    return new List<SaveData>();
                }
                Json = File.ReadAllText(ConfigFileName);
                _file = JsonConvert.DeserializeObject<List<SaveData>>(Json);
                // Returns the shared list itself, so any change a caller makes to it is what
                // SaveAll writes.
                return _file;
            }
            catch (Exception ex)
            {
                // On a read or parse failure, the raw text is logged, an empty list is returned
                // and the previous in-memory list is kept.
                logger.Error($"Get Downloaded History record Exception config {Json}", ex);
                return new List<SaveData>();
            }

        }

        private string GetConfigName()
        {
            string key = TempInfoHelper.accountKey;
            // For key "abc" this creates the folder GoogleWhatsappHistory\abc, while the file used
            // is GoogleWhatsappHistory\abc.json beside that folder. Creating the folder also
            // ensures that the file's parent folder exists.
            string path = Path.Combine(new string[]{
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Peldabex" ,
                "UltDataforAndroid" ,
                "GoogleWhatsappHistory",
                key});
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path + ".json";
        }



        public void Add(string tel, WhatsAppData whatsAppData, string localCache)
        {
            // Each entry gets a new GUID id and the current local time; nothing is written until
            // SaveAll is called.
            _file.Add(new SaveData(tel, whatsAppData, localCache, DateTime.Now));
        }
        public void Delete(string id)
        {

            // Removes only the first entry with that id; an unknown id is ignored.
            var file = _file.FirstOrDefault(o => o.Id == id);
            if (null != file)
            {
                _file.Remove(file);

            }
        }

        public void SaveAll()
        {
            // Resolves the file name when no load has set it yet.
            if (string.IsNullOrEmpty(ConfigFileName))
            {
                ConfigFileName = GetConfigName();
            }

            // The old file is deleted and the whole list is written fresh, so the file mirrors the
            // in-memory list. An empty list leaves no file, and the next load reads that as empty
            // history.
            if (File.Exists(ConfigFileName))
            {
                File.Delete(ConfigFileName);
            }
            if (_file.Any())
            {
                string Json = JsonConvert.SerializeObject(_file);
                File.AppendAllText(ConfigFileName, Json);
            }

        }

    }
    public interface IHistoryWhatsapp
    {
        List<SaveData> GetDownloadHistory();
        /// <summary>
        /// Backup数据到文件
        /// </summary>
        /// <returns></returns>
        void SaveAll();

        void Add(string tel, WhatsAppData whatsAppData, string localCache);
        void Delete(string id);
    }

    /// <summary>
    /// 从文件中读取Backup history的记录
    /// </summary>
    public class SaveData
    {
        /// <summary>
        /// Id is a new GUID for each record built here; the other values come straight from the
        /// arguments.
        /// </summary>
        public SaveData(string tel, WhatsAppData whatsAppData, string localPath, DateTime downloadDate)
        {
            LocalPath = localPath;
            WhatsAppData = whatsAppData;
            Id = Guid.NewGuid().ToString();
            Tel = tel;
            DownloadDate = downloadDate;

        }
        /// <summary>
        /// 记录的序号
        /// </summary>
        public string Id { get; private set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string Tel { get; set; }
        /// <summary>
        /// Whatsapp Backup 数据
        /// </summary>
        public WhatsAppData WhatsAppData { get; private set; }

        /// <summary>
        /// 本地已经下载的路径
        /// </summary>
        public string LocalPath { get; set; }

        /// <summary>
        /// 下载时间
        /// </summary>
        public DateTime DownloadDate { get; private set; }

        /// <summary>
        /// 调试打印输出
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Debug text only; WhatsAppData is not part of it.
            return $"id {Id} tel {Tel} localPath {LocalPath} DownloadDate {DownloadDate} ";
        }
    }
}
