/*
 * Code-behind for the main window; it only loads its XAML-defined layout.
 */
using System.Windows;

namespace BusinessDataRecovery
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
