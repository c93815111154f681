/*
 * Start page whose button navigates the view's NavigationFrame to the backup view.
 */
using System.Windows.Input;

namespace WeChatDataRecover.Views
{
    /// <summary>
    /// WeChatStartView.xaml 的交互逻辑
    /// </summary>
    public partial class WeChatStartView : BaseView
    {
        public WeChatStartView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The target is a pack URI for a XAML page in a separate component assembly.
            NavigationCommands.GoToPage.Execute(@"/UltData_Android;component/Functions/WeChatDataRecover/Views/WeChatBackupView.xaml", NavigationFrame);
        }

        private void BaseView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }
    }
}
