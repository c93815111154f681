/*
 * Upgrade prompt whose background panels depend on the current recovery module and the site. The
 * constructor hides all nine panels, shows the ones for the current model, then hides the Google
 * and WhatsApp panels on the "ch" and "sytalor" sites. That order is needed, because each step
 * overrides the one before it. On Loaded the title, tip text and register button are filled in
 * from the scan count, the UI language and the login state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AppService;
using AppService.Component;
using AppService.Core;
using UltData_Android.Helper;
using DeleteDataRecover.Helper;
using DllWrapper;

namespace UltData_Android.Dialogs
{
    /// <summary>
    /// RegisterLimitDialog.xaml 的交互逻辑
    /// </summary>
    public partial class RegisterLimitDialog : BaseWindow
    {
        /// <summary>
        /// Resolved in the constructor and read on Loaded to choose hard-coded Chinese tip text.
        /// </summary>
        private AppService.Component.ILanguageService lanService;
        /// <summary>
        /// Set by the constructor argument, default false.
        /// </summary>
        private bool enhancedImageTip;

        public RegisterLimitDialog(bool enhancedImageTip = false)
        {
            // Must come first, because the helper calls below set properties on named XAML
            // elements.
            InitializeComponent();
            lanService = AppService.Core.IoC.Get<AppService.Component.ILanguageService>();
            this.Title = TSApplication.appConfig.Name;
            this.enhancedImageTip = enhancedImageTip;

            BackGroundEnhenceClear();
            HasenhancedImageTip();
            HasGoogleFunc();
        }

        /// <summary>
        /// 马上注册
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Register_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is closed before the account center opens.
            this.Close();
            ComRegisterHelper.AccountCenter("Register_Upgrade");
        }

        private void Btn_Buy_Click(object sender, RoutedEventArgs e)
        {
            // Polling is started before the buy command runs.
            ComRegisterHelper.StartAccountCenterPoll();

            MenuCommands.MenuBuyCommand.Execute(null);
        }

        /// <summary>
        /// Shows the panels for DeleteDataRecover's current model name; an unknown name leaves all
        /// of them collapsed after the reset.
        /// </summary>
        private void HasenhancedImageTip()
        {
            Visibility visibility = this.enhancedImageTip ? Visibility.Visible : Visibility.Collapsed;
            string name = DeleteDataRecover.Helper.GetCurrentModelHelper.currentModelName;
            // For example "WeChatModel" shows only freeBackground and androidBackground5.
            switch (name)
            {
                case "DeviceModel":
                    androidBackground1.Visibility = Visibility.Visible;
                    androidBackground2.Visibility = Visibility.Visible;
                    androidBackground3.Visibility = Visibility.Visible;
                    googleBackground1.Visibility = Visibility.Visible;
                    photoBackground.Visibility = Visibility.Visible;
                    freeBackground.Visibility = Visibility.Visible;
                    break;
                case "WhatsAppModel":
                    androidBackground4.Visibility = Visibility.Visible;
                    googleBackground2.Visibility = Visibility.Visible;
                    freeBackground.Visibility = Visibility.Visible;
                    break;
                case "WeChatModel":
                    freeBackground.Visibility = Visibility.Visible;
                    androidBackground5.Visibility = Visibility.Visible;
                    break;
                case "GoogleDriveModel":
                    googleBackground1.Visibility = Visibility.Visible;
                    googleBackground2.Visibility = Visibility.Visible;
                    freeBackground.Visibility = Visibility.Visible;
                    break;
                case "BusinessModel":
                    freeBackground.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Collapses all nine panels so the model switch starts from a known state whatever the
        /// XAML declares.
        /// </summary>
        void BackGroundEnhenceClear()
        {
            androidBackground1.Visibility = Visibility.Collapsed;
            androidBackground2.Visibility = Visibility.Collapsed;
            androidBackground3.Visibility = Visibility.Collapsed;
            androidBackground4.Visibility = Visibility.Collapsed;
            androidBackground5.Visibility = Visibility.Collapsed;
            googleBackground1.Visibility = Visibility.Collapsed;
            googleBackground2.Visibility = Visibility.Collapsed;
            photoBackground.Visibility = Visibility.Collapsed;
            freeBackground.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 国行无 GoogleDrive 模块
        /// </summary>
        void HasGoogleFunc()
        {
            // For the "ch" and "sytalor" sites the Google Drive and WhatsApp panels are hidden
            // whatever the model chose, because the constructor runs this after
            // HasenhancedImageTip.
            if (TSApplication.appConfig.Site.ToLower() == "ch" || TSApplication.appConfig.Site.ToLower() == "sytalor")
            {
                //文字差异
                tb_LimitGoogleTip.Visibility = Visibility.Collapsed;

                //背景图差异几处
                androidBackground4.Visibility = Visibility.Collapsed;
                // The whatsApp and google items in this branch are not touched by the other
                // helpers, so they keep their XAML visibility on every other site.
                whatsApp1.Visibility = Visibility.Collapsed;
                whatsApp2.Visibility = Visibility.Collapsed;
                whatsApp3.Visibility = Visibility.Collapsed;

                androidBackground1.Visibility = Visibility.Collapsed;
                androidBackground2.Visibility = Visibility.Collapsed;
                androidBackground3.Visibility = Visibility.Collapsed;

                googleBackground1.Visibility = Visibility.Collapsed;
                googleBackground2.Visibility = Visibility.Collapsed;
                google1.Visibility = Visibility.Collapsed;
                google2.Visibility = Visibility.Collapsed;
                google3.Visibility = Visibility.Collapsed;
                google4.Visibility = Visibility.Collapsed;
                google5.Visibility = Visibility.Collapsed;
                google6.Visibility = Visibility.Collapsed;
                separator1.Visibility = Visibility.Collapsed;
            }
        }

        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the device model gets a title, made by formatting pullCounts into the localized
            // scan-complete string.
            if (DeleteDataRecover.Helper.GetCurrentModelHelper.currentModelName == "DeviceModel")
                txt_title.Text = string.Format(Components.LanSer.GetString("register_limit_title_ScanComplete", this), DeleteDataRecover.Helper.GetCurrentModelHelper.pullCounts);

            if (TSApplication.appConfig.Site.ToLower() == "ch" || TSApplication.appConfig.Site.ToLower() == "sytalor")
            {
                // Only "zhcn" and "zhtw" get the hard-coded WeChat tip; other languages keep the
                // tip from XAML.
                if (lanService.CurrentInfo.Name == "zhcn")
                {
                    tb_LimitTip.Text = "恢复微信丢失数据，且无需Root权限";
                }
                else if (lanService.CurrentInfo.Name == "zhtw")
                {
                    tb_LimitTip.Text = "恢復微信丟失數據，且無需Root權限";
                }
            }

            bool isUseV3 = ComRegisterHelper.IsUseAccountCenterV3();
            bool isLogin = ComRegisterHelper.IsLogin();
            // Hidden rather than Collapsed, so the button keeps its space in the layout when the
            // user is logged in.
            btn_Register.Visibility = isLogin ? Visibility.Hidden : Visibility.Visible;
            // The label text follows the account-center version, "TextV6831_LoginNow" on V3 and
            // "menu_register" otherwise.
            btn_Register.Content = Components.LanSer.GetString(isUseV3 ? "TextV6831_LoginNow" : "menu_register");
        }
    }
}
