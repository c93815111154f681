/*
 * Top-level window shell whose constructor only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using TS.UI.Controls;
using TS.UI.Navigations;

namespace DeleteDataRecover
{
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
