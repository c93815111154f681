/*
 * Discount popup. It sends analytics events when the user copies the code or closes the app from
 * the popup. Copying puts the code on the clipboard and swaps the copy button for a confirmation
 * image for two seconds before a background task swaps them back on the UI thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AppService.Component;
using AppService.Core;
using log4net;
using UltData_Android.Helper;
using UltData_Android.ViewModels;

namespace UltData_Android.Dialogs
{
    /// <summary>
    /// DiscountDialog.xaml 的交互逻辑
    /// </summary>
    public partial class DiscountDialog : BaseWindow
    {
        /// <summary>
        /// Resolved from IoC in the constructor, so the copy and close handlers can report without
        /// looking it up again.
        /// </summary>
        protected IGAManager _gAManager = null;
        protected ILog logger = null;
        private DiscountDialogVM _vm = null;
        public DiscountDialog()
        {
            _gAManager = IoC.Get<IGAManager>();
            logger = AppService.Component.LogManager.GetLog4logger("DiscountHelper");

            InitializeComponent();
        }

        private void Btn_close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is only allowed on a window opened with ShowDialog; on a window
            // shown any other way it throws.
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// 关闭主窗口，应用同步退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            _gAManager.AsynSendGAReport("DiscountPopup", "CloseApp_DiscountPopup", null);
            // Closes the application's main window, not this popup.
            Application.Current.MainWindow.Close();
        }

        /// <summary>
        /// The window loaded event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model is created on Loaded, so DataContext is null until the window has
            // loaded.
            this._vm = new DiscountDialogVM();
            this.DataContext = this._vm;
            this.btn_copy.Visibility = Visibility.Visible;
            this.img_copyOK.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 复制优惠码，并延迟显示已复制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_copy_Click(object sender, RoutedEventArgs e)
        {
            this._gAManager.AsynSendGAReport("DiscountPopup", "Copy_DiscountPopup", null);//添加优惠码弹窗复制GA
            this.btn_copy.Visibility = Visibility.Collapsed;
            // Swapped before the clipboard call, so the confirmation image appears even if the
            // copy then fails.
            this.img_copyOK.Visibility = Visibility.Visible;

            try
            {
                // Retries up to 3 times, 200 ms apart, and keeps the data on the clipboard after
                // the app exits; if all attempts fail it throws, which is only logged here.
                System.Windows.Forms.Clipboard.SetDataObject(run_code.Text, true, 3, 200);//失败直接抛异常

            }
            catch (Exception)
            {
                logger.Error("Collapsed btn_copy");
            }

            // Waits 2000 ms off the UI thread and then restores the button on the UI thread; each
            // click starts its own timer, so quick repeated clicks can restore the button early.
            Task.Run(() =>
            {
                Thread.Sleep(2000);
                Execute.UIThreadBeginInvoke(() =>
                {
                    logger.Info("DEBUG:Show btn_copy");
                    btn_copy.Visibility = Visibility.Visible;
                    img_copyOK.Visibility = Visibility.Collapsed;
                });
            });

        }

        /// <summary>
        /// 容器拖拽移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove must be called while the left mouse button is down, which holds inside this
            // handler.
            this.DragMove();
        }
    }
}
