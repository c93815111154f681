/*
 * Wraps a single log4net logger behind a lazily created singleton. Configuration is read once from
 * config/log.config under the application base directory. When that file is absent no logger is
 * created, and every WriteLog call silently does nothing.
 */
using System;
using System.IO;
using log4net;
using log4net.Config;

namespace NewUninstaller.Helper
{
    /// <summary>
    /// 日志操作
    /// </summary>
    public class LogHelper
    {
        private ILog logger = null;

        #region 单例=============
        private static readonly object _objLock = new object();
        private static LogHelper _instance;

        public static LogHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_objLock)
                    {
                        if (_instance == null)
                            _instance = new LogHelper();
                    }
                }

                return _instance;
            }
        }

        private LogHelper()
        {
            // The path is resolved against the application base directory, not the working
            // directory.
            var configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "log.config");

            if (File.Exists(configPath))
            {
                XmlConfigurator.Configure(new FileInfo(configPath));
                logger = LogManager.GetLogger("logger_uninstaller");
            }
        }
        #endregion

        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="logObj"></param>
        /// <param name="logMode"></param>
        public void WriteLog(object logObj, NewUninstaller.LogMode logMode = LogMode.Info)
        {
            // Null when the config file was absent at construction. The check is never repeated,
            // so a file added later has no effect within the same process.
            if (logger == null)
            {
                return;
            }

            switch (logMode)
            {
                case LogMode.Info:
                    logger.Info(logObj);
                    break;
                case LogMode.Error:
                    logger.Error(logObj);
                    break;
                // Any other LogMode value is dropped without logging.
                default:
                    break;
            }
        }
    }
}
