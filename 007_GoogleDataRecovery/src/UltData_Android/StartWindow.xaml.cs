/*
 * Shows a start-up window that fills a progress bar over about two seconds and then closes, while
 * a background task starts listening for Android devices. The constructor resolves the device
 * manager and builds a ConnectionService only outside design mode. The Loaded handler initialises
 * that service with the config, adb and logs folders under the application directory and then
 * starts it. OnActivated drives the bar and closes the window.
 */
using log4net;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;

#region 使用
using AppService.Core;
using AppService;
using AndroidProc;
#endregion

namespace UltData_Android
{
    /// <summary>
    /// StartWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StartWindow : Dialogs.BaseWindow
    {

        private ILog logger = AppService.Component.LogManager.GetLog4logger("StartWindow");

        #region 路径定义
        readonly string configPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config");
        readonly string logsPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
        readonly string resourcePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TS_Android", "adb");
        #endregion

        IDeviceManager _deviceManager;
        ConnectionService _cnnService;

        public StartWindow()
        {
            InitializeComponent();
            if (!Execute.InDesignMode)
            {
                tb_appName.Text = TSApplication.appConfig.Name;
                _deviceManager = IoC.Get<IDeviceManager>();
                _cnnService = new ConnectionService(_deviceManager);
            }
        }

        private void LoadingTime_Loaded(object sender, RoutedEventArgs e)
        {
            Task.Run(() =>
            {
                _cnnService.Init(configPath, resourcePath, logsPath);
                // Only a ListenException from Start is caught: its error code is logged and sent
                // as a ConnectError report, and the window still closes on its own timer.
                try
                {
                    _cnnService.Start(true);
                }
                catch (ListenException lex)
                {
                    logger.Info("StartWindow  ListenException:" + lex.ListenErrorCode + "msg:" + lex.Message);
                    var _gaManager = AppService.Core.IoC.Get<AppService.Component.IGAManager>();
                    _gaManager.AsynSendGAReport("ConnectError", "StartListenAndroidDevice", lex.ListenErrorCode.ToString());
                }
            });
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            Execute.InitializeWithDispatcher();
            Task.Factory.StartNew(() =>
            {
                for (int i = 1; i <= 100; i++)
                {
                    // Invoke runs synchronously on the UI thread, so each assignment reads the
                    // current i; 100 steps of 20 ms take roughly two seconds.
                    var _task = LoadingTime.Dispatcher.Invoke<double>(() => LoadingTime.Value = i);
                    System.Threading.Thread.Sleep(20);
                }
            }).ContinueWith((p) =>
            {
                Execute.OnUIThread(() =>
                {
                    this.Close();
                });
            });
        }
    }

}
