/*
 * Export progress window whose closing can be vetoed. While IsCancel is true, every close,
 * including the Cancel button, asks OnClosingClick and goes ahead only if it returns true.
 * UpdateProgress can be called from any thread and shows the value with two decimals, so 12.5
 * shows as 12.50%.
 */
using System;
using System.Windows;
using TSCommon;
using WindowManager = AppService.Component.WindowManager;
using System.ComponentModel;

namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// GoogleDataExportDialog.xaml 的交互逻辑
    /// </summary>
    public partial class GoogleDataExportDialog : TS.UI.Controls.ModernWindow
    {
        public Func<bool> OnClosingClick;

        public bool IsCancel = true;

        public GoogleDataExportDialog()
        {
            InitializeComponent();
        }

        private void Btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (IsCancel)
            {
                // A null delegate yields null, which is not true, so the close is blocked; set
                // IsCancel to false before closing from code.
                if (OnClosingClick?.Invoke() != true)
                {
                    e.Cancel = true;
                }
            }
        }

        public void UpdateProgress(double progress)
        {
            AppService.Core.Execute.OnUIThread(() =>
            {
                progressBar.Value = progress;
                percent.Text = progress.ToString("f2") + "%";
            });
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateProgress(0);
        }
    }
}
