/*
 * Simple window that loads its markup, registers itself with WindowManager and closes itself when
 * the OK button's click handler runs.
 */
using AppService;
using AppService.Component;
using System.Windows;
using System.Windows.Controls;

namespace AndroidConnection.Dialogs
{
    public partial class ConnectUnRecognized : TS.UI.Controls.ModernWindow
    {
        public ConnectUnRecognized()
        {
            // An InvalidOperationException while loading the markup is swallowed, so the window is
            // still registered with WindowManager even if its content failed to load.
            try
            {
                this.InitializeComponent();
            }
            catch (System.InvalidOperationException)
            { }
            AppService.Component.WindowManager.SetWindow(this);
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
