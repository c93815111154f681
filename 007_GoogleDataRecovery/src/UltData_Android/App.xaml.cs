using AppService;
using AppService.Component;
using AppService.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using UltData_Android.Helper;
using UltData_Android.Manager;

namespace UltData_Android
{
    /// <summary>
    /// The start: the framework builds the container and reads the config; then the language is
    /// loaded, GA set up, the start window shown (it closes itself) and the main window opened.
    /// </summary>
    public partial class App : TSApplication, ITSApplication
    {
        private static readonly string[] Languages = { "de", "en", "es", "fr", "ja", "pt", "ru", "ar", "it", "ko", "zhcn", "zhtw" };
        private readonly log4net.ILog logger = LogManager.GetLog4logger("App");
        private readonly IFlashBackCollect flashBack = new FlashBackCollect();

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            flashBack.WriteExceptionLog = ex => logger.Error("FlashBack", ex);
            flashBack.StartProgram();
            LinkManager.Instance.AttachApplication(this);
            IoC.Get<ILanguageService>().SetLanguageRegisterKey(UninstallerHelper.RegistryPath);
            IoC.Get<ILanguageService>().Init(null, Languages.Select(name => new Uri("/UltData_Android;component/Languages/" + name + ".xaml", UriKind.RelativeOrAbsolute)).ToList());
            IoC.Get<IGAManager>().Init(MenuCommands.GetCurrentPid().ToString(), appConfig.Name, GetType().Assembly.GetName().Version.ToString(), appConfig.Site);

            // Until the main window is up no window is open, so closing the start window must not end the app.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            new StartWindow().ShowDialog();
            MainWindow = new MainWindow();
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            MainWindow.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            flashBack.CloseProgram();
            base.OnExit(e);
        }

        protected override void Configure(List<string> externDirectoryCatalogs = null)
        {
            base.Configure(externDirectoryCatalogs);
            IoC.Register<AndroidProc.IDeviceManager>(new AndroidProc.DeviceManager());
        }

        public AppConfig InitConfig()
        {
            return new AppConfig() { Name = GetType().Assembly.GetName().Name, Site = SiteHelper.Site };
        }

        /// <summary>
        /// The main window has told the user; the crash is written to the log.
        /// </summary>
        public void OnExceptionExitMessage(Exception ex)
        {
            logger.Fatal("The program stops after an unhandled exception", ex);
        }

        public void OnRestart()
        {
            Process.Start(ResourceAssembly.Location);
            Shutdown();
        }

        /// <summary>
        /// No version holds a check of the program's files, so nothing is shown (as in 011's App).
        /// </summary>
        public void OnCheckFilesBeModified()
        {
        }
    }
}
