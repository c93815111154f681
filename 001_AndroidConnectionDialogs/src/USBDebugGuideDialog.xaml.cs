using AppService.Component;
using TS.UI.Controls;

namespace AndroidConnection.Dialogs
{
    /// <summary>
    /// Interaction logic for USBDebugGuideDialog.xaml
    /// </summary>
    public partial class USBDebugGuideDialog
    {
        public USBDebugGuideDialog()
        {
            InitializeComponent();
            // Registered after InitializeComponent, so the window's layout is already loaded.
            WindowManager.SetWindow(this);
        }
    }
    
}
