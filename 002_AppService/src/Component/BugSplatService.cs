using log4net;
using System;
using System.ComponentModel.Composition;
using System.Windows;

namespace AppService.Component
{
    /// <summary>
    /// The crash hook: an unhandled exception is logged and raises HappendBugSplateEvent; no report
    /// leaves the machine.
    /// </summary>
    [Export(typeof(IBugSplat))]
    public class BugSplatService : IBugSplat
    {
        private static readonly ILog logger = LogManager.GetLog4logger("BugSplat");
        private ITSApplication _app;
        private bool _happened;

        public event EventHandler HappendBugSplateEvent;

        public void InitBugSplat(ITSApplication app)
        {
            _app = app;
            Application.Current.DispatcherUnhandledException += (s, e) => OnCrash(e.Exception);
            AppDomain.CurrentDomain.UnhandledException += (s, e) => OnCrash(e.ExceptionObject as Exception);
        }

        /// <summary>
        /// Runs once, for the first crash: the app checks its files, is told, and shows its exit message.
        /// </summary>
        private void OnCrash(Exception ex)
        {
            if (_happened)
                return;
            _happened = true;
            logger.Error("Unhandled exception", ex);
            _app.OnCheckFilesBeModified();
            HappendBugSplateEvent?.Invoke(this, EventArgs.Empty);
            _app.OnExceptionExitMessage(ex);
        }
    }
}
