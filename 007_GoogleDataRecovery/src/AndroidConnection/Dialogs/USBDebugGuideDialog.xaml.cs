/*
 * Window that loads its XAML content and then registers itself with WindowManager, so registration
 * happens only after InitializeComponent has run.
 */
using AppService.Component;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace AndroidConnection.Dialogs
{
    public partial class USBDebugGuideDialog : TS.UI.Controls.ModernWindow
    {
        public USBDebugGuideDialog()
        {
            this.InitializeComponent();
            AppService.Component.WindowManager.SetWindow(this);
        }
    }
}
