/*
 * Code-behind for the application's main window; the constructor only loads the layout defined in
 * XAML.
 */
namespace AndroidConnection
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            this.InitializeComponent();
        }
    }
}
