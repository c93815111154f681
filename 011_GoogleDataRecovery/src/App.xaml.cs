/*
 * Application class whose lifecycle hooks are empty. Configure forwards to the base class, and
 * InitConfig returns an AppConfig whose Name is fixed to "WeChatDataRecover".
 */
using AppService;
using System;
using System.Collections.Generic;
using System.Windows;

namespace GoogleDataRecovery
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : TSApplication, ITSApplication
    {
        /// <summary>
        /// base.OnStartup is not called, so no base startup work runs through this override.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
        }

        protected override void Configure(List<string> externDirectoryCatalogs = null)
        {
            base.Configure(externDirectoryCatalogs);
        }

        public void OnExceptionExitMessage(Exception ex)
        {
        }

        public void OnRestart()
        {
        }

        public void OnCheckFilesBeModified()
        {
        }

        public AppConfig InitConfig()
        {
            return new AppConfig() { Name = "WeChatDataRecover" };
        }
    }
}
