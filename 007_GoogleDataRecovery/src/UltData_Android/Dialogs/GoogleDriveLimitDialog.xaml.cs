/*
 * Dialog with three actions: one closes it and opens the account center through ComRegisterHelper
 * with an empty argument, one calls JumpLink with ProductServices, and one runs the shared buy
 * command. The last two leave the dialog open.
 */
using AppService;
using AppService.Component;
using System.Windows;
using System.Windows.Controls;
using TS.Common;
using TS.UI.Presentations;
using UltData_Android.Helper;
using TSCommon;

namespace UltData_Android.Dialogs
{
    /// <summary>
    /// GoogleDriveLimitDialog.xaml 的交互逻辑
    /// </summary>
    public partial class GoogleDriveLimitDialog : BaseWindow
    {
        public GoogleDriveLimitDialog()
        {
            InitializeComponent();
        }

        private void BtnchangeAccount_Click(object sender, RoutedEventArgs e)
        {
            // Close runs first, so the dialog is already closing when AccountCenter is called.
            Close();
            var lanService = AppService.Core.IoC.Get<ILanguageService>();
            ComRegisterHelper.AccountCenter("");
        }

        private void BtnContactUs_Click(object sender, RoutedEventArgs e)
        {
            __nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(ProductLinkType.ProductServices);
        }

        private void BtnBuy_Click(object sender, RoutedEventArgs e)
        {
            MenuCommands.MenuBuyCommand.Execute(null);
        }
    }
}
