/*
 * Code-behind for a ModernWindow whose constructor only loads the XAML-defined content through
 * InitializeComponent and does no other setup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Drawing.Imaging;
using System.Windows.Media.Animation;
using AppService;
using AppService.Core;
using AppService.Component;
using AppService.VVM;

namespace AndroidConnection.Dialogs
{
    public partial class AuthorizeAndroidDeviceInstallApkDlg : TS.UI.Controls.ModernWindow
    {
        public AuthorizeAndroidDeviceInstallApkDlg()
        {
            this.InitializeComponent();
        }

    }
}
