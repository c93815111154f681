/*
 * Keeps at most one export window open at a time through a static field. Showing a new one first
 * closes the previous one, and CloseDialog lets other code close it from outside.
 */
using AppService;
using AppService.Component;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// ExportDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ExportDialog : TS.UI.Controls.ModernWindow
    {
        public ExportDialog()
        {
            InitializeComponent();
        }

        public ExportDialog(object dataContext)
            :this()
        {
            this.DataContext = dataContext;
        }       

        /// <summary>
        /// Holds the last window shown until ShowExportDialog replaces it or CloseDialog clears it;
        /// it is not cleared when the user closes the window.
        /// </summary>
        private static ExportDialog dialog = null;
        public static void ShowExportDialog(object data)
        {
            if (dialog != null)
            {
                dialog.Close();
                dialog = null;
            }
            dialog = new ExportDialog(data);
            dialog.Owner = Application.Current.MainWindow;
            WindowManager.ShowDialog(dialog);
        }

        public static void CloseDialog()
        {
            if (dialog != null)
            {
                dialog.Close();
                dialog = null;
            }
        }


    }
}
