/*
 * Dialog shown when no Android device is detected. The main button closes it with DialogResult
 * true. The hyperlink opens the ConnectUnRecognized dialog through WindowManager and then closes
 * this one. Loading reports a GA statistics event, and closing goes through the shared
 * ModernWindowClosing handler.
 */
using System.Windows;
using System.Windows.Controls;
using AndroidProc;
using WhatsApp.Protocols;
using AndroidConnection.Dialogs;
using System.ComponentModel;
using AppService.Component;
using WhatsApp.Helper;

namespace WhatsApp.Dialogs
{
    /// <summary>
    /// AndroidDeviceNotDetectedDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AndroidDeviceNotDetectedDialog : BaseDialogEx
    {
        public AndroidDeviceNotDetectedDialog()
        {
            InitializeComponent();

            OnLanguageChanged(LanguageHelper.CurrentLanguageName);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is set before Close so a caller that used ShowDialog reads true.
            DialogResult = true;
            Close();
            
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The ConnectUnRecognized dialog is opened first, then this dialog closes itself.
            WindowManager.ShowDialog<ConnectUnRecognized>();
            this.Close();
        }

        private void ModernWindow_Closing(object sender, CancelEventArgs e)
        {
            this.ModernWindowClosing(sender, e);
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //GA统计
            WhatsApp.Protocols.Protocols.SendRequestGA("WhatsAppOperationProcess", "ScanningError", "RestartNoDetectedDevice");
        }
    }
}
