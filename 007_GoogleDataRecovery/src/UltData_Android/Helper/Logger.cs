using System;
using TS.Base;

namespace UltData_Android.Helper
{
    /// <summary>
    /// The program's log handed to the register and purchase libraries (log4net).
    /// </summary>
    public class Logger : ILogBase
    {
        private readonly log4net.ILog logger = AppService.Component.LogManager.GetLog4logger("Logger");

        public void Info(string message)
        {
            logger.Info(message);
        }

        public void Error(string message, Exception ex)
        {
            logger.Error(message, ex);
        }
    }
}
