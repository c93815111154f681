/*
 * Code-behind for the manual Google login page, which offers three buttons. The local-download
 * button checks for the WebView2 runtime and starts its installer if it is missing. It then polls
 * once a second until the runtime is found, and at that point opens the web login page. The other
 * two buttons stop that polling and go straight to the web login page or the local Drive login
 * page. The one DispatcherTimer field is the state the handlers share. Each handler sends an
 * analytics event before it acts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using AppService.Component;
using AppService.VVM;

using GoogleDataRecovery.Helper;
using AppService.Core;
using AndroidDataNetServer;
using Microsoft.Web.WebView2.Core;
namespace GoogleDataRecovery.Views
{
	/// <summary>
	/// GoogleManualLogin.xaml 的交互逻辑
	/// </summary>
	public partial class GoogleManualLogin
    {
        /// <summary>
        /// Analytics manager resolved from the IoC container in the constructor and used by every
        /// handler for reporting.
        /// </summary>
        private IGAManager _gAManager;
        /// <summary>
        /// Polling timer. It stays null until the local-download button is first clicked, and each
        /// later click replaces it.
        /// </summary>
        DispatcherTimer mDataTimer = null;
        #region 构造函数

        public GoogleManualLogin()
        {
            _gAManager = IoC.Get<IGAManager>();
            InitializeComponent();
        }

        #endregion

        #region 方法
        private void LocalDownloadLogin(object sender, RoutedEventArgs e)
        {
            logger.Info("manual loaddown webView2Helper");
            _gAManager.AsynSendGAReport("LoginGDNewOther","LoginGDNewFail", "ClickManual");
            if (!WebView2Helper.CheckWebView2())
            {
                // The counter is raised before the installer starts, and its new value is sent as
                // the event label.
                TempInfoHelper.DownEdgeCount++;
                WebView2Helper.WebInstallWebView2();
                _gAManager.AsynSendGAReport("LoginGDNew", "DownEdge", TempInfoHelper.DownEdgeCount.ToString());
            }
            // The earlier timer is stopped before it is replaced, so two timers cannot both find
            // the runtime and navigate twice.
            if (mDataTimer != null)
            {
                mDataTimer.Stop();
            }
            // The timer is started even when the runtime is already present. Its first tick, one
            // second later, then finds it and navigates.
            mDataTimer = new DispatcherTimer();
            mDataTimer.Interval = TimeSpan.FromSeconds(1);
            mDataTimer.Tick += TimeCheckCheckWebView2;
            mDataTimer.Start();
        }
        /// <summary>
        /// Runs every second until the runtime check succeeds. The timer is stopped on success, or
        /// when the user leaves through the web or local login button.
        /// </summary>
        private void TimeCheckCheckWebView2(object sender, EventArgs e)
        {
            // The check sits inside a try, so an exception is only logged and the timer tries
            // again on its next tick.
            try
            {

                if (WebView2Helper.CheckWebView2())
                {
                    TempInfoHelper.DownInstallSuccCount++;
                    _gAManager.AsynSendGAReport("LoginGDNew", "InstallSucc",TempInfoHelper.DownInstallSuccCount.ToString());
                    logger.Info("webView2Helper loaddown success");
                    // The timer is stopped before navigating so that later ticks cannot navigate
                    // again.
                    mDataTimer.Stop();
                    NavigationHelper.GoToPage("/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleLoginBeginView.xaml", NavigationHelper.CurrentView.NavigationFrame);
                }
            }
            catch (Exception ex)
            {
                logger.Error("TimeCheckCheckWebView2  Exception:", ex);
            }
        }
        /// <summary>
        /// 跳转去web登录界面!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GotoWebLogin(object sender, RoutedEventArgs e)
        {
            logger.Info("click goto GoogleLoginBeginView");
            _gAManager.AsynSendGAReport("LoginGDNewOther", "LoginGDNewFail", "ClickAutomatic");
            // A null-conditional call is used because the timer exists only after the
            // local-download button has been clicked.
            mDataTimer?.Stop();

            NavigationHelper.GoToPage("/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleLoginBeginView.xaml", NavigationHelper.CurrentView.NavigationFrame);
        }
        /// <summary>
        /// 跳转去本地下载界面!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GotoLocalLogin(object sender, RoutedEventArgs e)
        {
            logger.Info("click goto GoogleDriveLoginView");
           
            _gAManager.AsynSendGAReport("LoginGDNewOther", "UserChoicePlan", "Local");
            mDataTimer?.Stop();
            NavigationHelper.GoToPage("/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleDriveLoginView.xaml", NavigationHelper.CurrentView.NavigationFrame);
        }

        #endregion
	}
}
