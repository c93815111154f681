using log4net;
using log4net.Config;
using System;
using System.IO;

namespace AppService.Component
{
    /// <summary>
    /// Hands out log4net loggers, configured from config/log.config beside the exe when it is there.
    /// </summary>
    public static class LogManager
    {
        static LogManager()
        {
            var config = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "log.config"));
            if (config.Exists)
                XmlConfigurator.ConfigureAndWatch(config);
        }

        public static ILog GetLog4logger(string name)
        {
            return log4net.LogManager.GetLogger(name);
        }

        public static ILog GetLog4logger(Type type)
        {
            return log4net.LogManager.GetLogger(type);
        }
    }
}
