/*
 * Code-behind for a ModernWindow whose constructor only calls InitializeComponent to load its XAML
 * content, with no handlers or registration.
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
    /// <summary>
    /// InstallViaDialog.xaml 的交互逻辑
    /// </summary>
    public partial class InstallViaDialog : TS.UI.Controls.ModernWindow
    {
        public InstallViaDialog()
        {
            this.InitializeComponent();
        }
    }
}
