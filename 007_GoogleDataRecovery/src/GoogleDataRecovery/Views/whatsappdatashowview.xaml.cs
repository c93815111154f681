/*
 * Code-behind for the WhatsApp data display view. Its constructor only loads the layout declared
 * in the matching XAML.
 */
using GoogleDataRecovery.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace GoogleDataRecovery.Views
{
    /// <summary>
    /// WhatsAppDataShowView.xaml 的交互逻辑
    /// </summary>
    public partial class WhatsAppDataShowView
    {

        #region 构造函数

        /// <summary>
        /// 初始化
        /// </summary>
        public WhatsAppDataShowView()
        {
            InitializeComponent();
        }

        #endregion

        
    }
}
