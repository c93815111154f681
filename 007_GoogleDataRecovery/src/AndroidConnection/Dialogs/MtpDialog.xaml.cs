/*
 * Window whose code-behind only loads its XAML content and closes itself when the OK button's
 * click handler runs; it does not register with WindowManager.
 */
using System.Windows;

using System.Windows.Controls;
using System.Drawing.Imaging;
using System.Windows.Media.Animation;
using AppService;
using AppService.Core;
using AppService.Component;

namespace AndroidConnection.Dialogs
{
    public partial class MtpDialog : TS.UI.Controls.ModernWindow
    {
        public MtpDialog()
        {
            this.InitializeComponent();
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
