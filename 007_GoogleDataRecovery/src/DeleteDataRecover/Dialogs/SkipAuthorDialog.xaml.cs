/*
 * Three-choice dialog that reports the user's pick through NewAuthorHelper._eventHandler as
 * SkipStatus Cancel, Skip or StopScan. Each handler closes the window before raising the event.
 * The event is skipped silently when no handler is attached.
 */
using AppService.Component;
using AppService.Core;
using System.Windows;
using TS.UI.Controls;
using UltData_Android.Functions.DeleteDataRecover.Helper;
using UltData_Android.Themes.Controls;

namespace DeleteDataRecover.Dialogs
{
    /// <summary>
    /// Interaction logic for SkipAuthorDialog.xaml
    /// </summary>
    public partial class SkipAuthorDialog : ModernWindow
    {
        public SkipAuthorDialog()
        {
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            NewAuthorHelper._eventHandler?.Invoke(this, SkipStatus.Cancel);
        }

        private void BtnSkip_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            NewAuthorHelper._eventHandler?.Invoke(this, SkipStatus.Skip);
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // The hyperlink reports StopScan rather than Skip or Cancel.
            NewAuthorHelper._eventHandler?.Invoke(this, SkipStatus.StopScan);
        }
    }
}
