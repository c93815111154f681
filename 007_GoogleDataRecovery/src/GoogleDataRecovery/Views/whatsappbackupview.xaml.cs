/*
 * Code-behind for the WhatsApp backup view. Its constructor builds the layout declared in the
 * matching XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AppService.Core;
using AppService.VVM;
using GoogleDataRecovery.ViewModels;

namespace GoogleDataRecovery.Views
{
    /// <summary>
    /// WhatsAppBackupView.xaml 的交互逻辑
    /// </summary>
    public partial class WhatsAppBackupView
    {
        #region 构造函数
        public WhatsAppBackupView()
        {
            InitializeComponent();
        }


        #endregion

        private void DataGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
