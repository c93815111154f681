/*
 * Shows a message built around a phone number and reports whether the user pressed OK.
 * ShowVersifyDialog creates the dialog, sets the main window as its owner, shows it through
 * WindowManager.ShowDialog and returns IsVerifySuccess. Only the OK button sets that flag to true,
 * so Cancel or any other way of closing leaves it false.
 */
using AppService.Component;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using TSCommon;

namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// VersifyDialog.xaml 的交互逻辑
    /// </summary>
    public partial class VersifyDialog
    {
        /// <summary>
        /// This constructor leaves tbText as the XAML defines it.
        /// </summary>
        public VersifyDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces tbText's content with three runs: localized tip text, the number as given in a
        /// highlight colour, and more localized tip text.
        /// </summary>
        public VersifyDialog(string tel)
        {
            InitializeComponent();
            var lanSer = Components.LanSer;
            var brush = new BrushConverter();
            this.tbText.Inlines.Clear();
            var run1 = new Run() { Text = lanSer.GetString("GgDrive_WhatsAppCallTip1"), Foreground = brush.ConvertFromString("#111111") as SolidColorBrush };
            var run2 = new Run() { Text = tel, Foreground = brush.ConvertFromString("#30BF78") as SolidColorBrush };
            var run3 = new Run() { Text = lanSer.GetString("GgDrive_WhatsAppCallTip2"), Foreground = brush.ConvertFromString("#111111") as SolidColorBrush };
            this.tbText.Inlines.AddRange(new List<Run>() { run1,run2,run3});
        }

        /// <summary>
        /// Starts false; only BtnOk_Click sets it true before closing.
        /// </summary>
        public bool IsVerifySuccess { get; private set; }

        public static bool ShowVersifyDialog(string tel)
        {
            var dlg = new VersifyDialog(tel);
            dlg.Owner = System.Windows.Application.Current.MainWindow; // for adjust to DPI
            WindowManager.ShowDialog(dlg);
            return dlg.IsVerifySuccess;
        }
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            this.IsVerifySuccess = true;
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.IsVerifySuccess = false;
            this.Close();
        }


        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            ProductLinkUitls.Instance().JumpLink(ProductLinkType.PhoneRoomUserGuideLink, "WhatsAppCloseTwo");
        }
    }
}
