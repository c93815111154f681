/*
 * Detects an unclean previous exit using two values in the UltData_Android.exe.config file.
 * StartProgram checks the flag left by the last run and then marks the current run with "0", and
 * CloseProgram writes "1" with a timestamp. When the last run left "0" and a parseable time, the
 * abnormal close is reported. A background task then collects Application event log errors since
 * that time, sends them to analytics and files a crash report. The flag is only meaningful if
 * StartProgram runs at startup and CloseProgram at normal shutdown.
 */
using AndroidProc;
using AppService;
using AppService.Component;
using AppService.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using log4net;
using System.Threading.Tasks;
using BugSplatDotNet;

namespace UltData_Android
{
    class FlashBackCollect : IFlashBackCollect
    {
        protected log4net.ILog logger;

        public Action<Exception> WriteExceptionLog { get; set; }
        private UltData_Android.Manager.AppConfigHelper _helper = null;
        private readonly string IsNormalClosedConfigKey = "IsNormalClosed";
        private readonly string StartOrClosedTimeConfigKey = "StartOrClosedTime";
        public FlashBackCollect()
        {
            _helper = new UltData_Android.Manager.AppConfigHelper("UltData_Android.exe.config");
            logger = AppService.Component.LogManager.GetLog4logger("");
        }
        
        public void CloseProgram()
        {
            _helper.WriteConfig(new KeyValuePair<string, string>(IsNormalClosedConfigKey, "1"));
            _helper.WriteConfig(new KeyValuePair<string, string>(StartOrClosedTimeConfigKey, DateTime.Now.ToString()));
        }

        public void StartProgram()
        {
            // isNormalClosed is true when the flag reads "0", the value written at startup and
            // still there if CloseProgram never ran; any other value, such as "1", skips the
            // report.
            bool isNormalClosed = (_helper.ReadConfig(IsNormalClosedConfigKey) == "0");
            if (isNormalClosed)
            {
                var prevStr = _helper.ReadConfig(StartOrClosedTimeConfigKey);
                // The stored time was written with DateTime.Now.ToString(); if it does not parse
                // back, nothing is reported.
                if (DateTime.TryParse(prevStr, out var prevDateTime))
                {
                    var gaManager = AppService.Core.IoC.Get<AppService.Component.IGAManager>();
                    gaManager.AsynSendGAReport("FlashBack", "AbnormalClose", "");
                    GetEentLog(prevDateTime);
                }
            }
            // The flag is reset to "0" on every start, so a crash before CloseProgram leaves "0"
            // for the next launch to find.
            _helper.WriteConfig(new KeyValuePair<string, string>(IsNormalClosedConfigKey, "0"));
            _helper.WriteConfig(new KeyValuePair<string, string>(StartOrClosedTimeConfigKey, DateTime.Now.ToString()));
        }


        private void GetEentLog(DateTime dateTime)
        {
            Task.Run(() =>
            {
                var gaManager = AppService.Core.IoC.Get<AppService.Component.IGAManager>();
                EventLog eventViewerLog = null;
                try
                {
                    gaManager.AsynSendGAReport("FlashBack", "Collection_Start", "");
                    eventViewerLog = new EventLog() { Log = "Application" };
                    logger.Info("get event log start");
                    // Keeps Error entries whose message contains "UltData" and that were generated
                    // at or after the recorded time, ordered newest first by write time.
                    var errsList = eventViewerLog.Entries.Cast<EventLogEntry>().Where(o => o.EntryType == EventLogEntryType.Error && o.Message.Contains("UltData") && o.TimeGenerated >= dateTime).OrderByDescending(o => o.TimeWritten).ToList();
                    logger.Info($"get event log end count:{errsList.Count}");
                    foreach (EventLogEntry log in errsList)
                    {
                        // Each detail line joins the machine name, generation time, write time and
                        // the entry's replacement strings with semicolons.
                        List<string> extInfo = new List<string>() { log.MachineName, log.TimeGenerated.ToString(), log.TimeWritten.ToString() };
                        extInfo.AddRange(log.ReplacementStrings);
                        var content = string.Join(";", extInfo);
                        logger.Fatal("FlashBack " + content);
                        gaManager.AsynSendGAReport("FlashBack", "Collection_Detail", content);
                    }
                    // The exception is never thrown. It goes to WriteExceptionLog if one is set
                    // and to BugSplat as a marker report, even when no log entry matched.
                    var e = new FlashBackException("FlashBackException");
                    WriteExceptionLog?.Invoke(e);
                    BugSplat.CrashReporter.createReport(e);
                    gaManager.AsynSendGAReport("FlashBack", "Collection_End", "");
                }
                catch (Exception e)
                {
                    // Any failure while reading or reporting is sent to analytics and logged
                    // instead of escaping the task.
                    gaManager.AsynSendGAReport("FlashBack", "CollectionException", e.Message);
                    logger.Warn("get EventLog Exception", e);
                }
                finally
                {
                    // The EventLog is disposed whether or not reading succeeded.
                    eventViewerLog?.Dispose();
                }
            });
        }
    }
}
