/*
 * Progress dialog whose close can be vetoed: while IsCancel is true, closing asks the
 * OnClosingClick callback and stays open unless it returns true. Progress updates are marshalled
 * to the UI thread and start at 0 on load.
 */
using AppService.Core;
using Microsoft.Win32;
using System;
using System.Windows;
using TS.UI.Controls;

namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// GoogleDataExportDialog.xaml 的交互逻辑
    /// </summary>
    public partial class GoogleDataExportDialog : ModernWindow
    {
        public Func<bool> OnClosingClick;
        public bool IsCancel = true;

        public GoogleDataExportDialog()
        {
            InitializeComponent();
        }

        private void Btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Owners set IsCancel to false to close without consulting the callback; with no
            // callback attached, a close while IsCancel is true is always refused.
            if (IsCancel)
            {
                if (!(this.OnClosingClick?.Invoke() ?? false))
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// 更新进度
        /// </summary>
        public void UpdateProgress(double progress)
        {
            Execute.OnUIThread(() =>
            {
                this.progressBar.Value = progress;
                // Shown with two decimals, e.g. 37.5 becomes "37.50%".
                this.percent.Text = progress.ToString("f2") + "%";
            });
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.UpdateProgress(0);
        }
    }
}
