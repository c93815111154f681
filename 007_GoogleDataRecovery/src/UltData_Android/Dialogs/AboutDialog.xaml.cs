/*
 * Fills the about dialog's text blocks from Loaded handlers, each reading its value when its
 * element loads, and opens the homepage link when it is clicked. The footer text and whether
 * txt_peldabex shows depend on the configured site name, matched without regard to case.
 */
using AppService;
using AppService.Component;
using AppService.Core;
using System.IO;
using System.Reflection;
using System.Windows;
using UltData_Android.Properties;
using TSCommon;

namespace UltData_Android.Dialogs
{
    public partial class AboutDialog
    {
        public AboutDialog()
        {
            InitializeComponent();
        }

        private void Tb_version_Loaded(object sender, RoutedEventArgs e)
        {
            this.tb_version.Text = Assembly.GetEntryAssembly().GetName().Version.ToString(3);
        }

        private void Tb_date_Loaded(object sender, RoutedEventArgs e)
        {
            // The date is the last write time of the file that holds this dialog's type, shown in
            // the current culture's short date format.
            tb_date.Text = File.GetLastWriteTime(base.GetType().Assembly.Location).ToShortDateString();
        }

        private void Link_home_Loaded(object sender, RoutedEventArgs e)
        {
            ILanguageService _language = IoC.Get<ILanguageService>();
            this.web_txt.Text =TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().GetHomeAddressForAboutShow();

            // Site is lowered before each comparison, so "Any" and "ANY" both take this branch;
            // any site matching none of the four names falls to the last branch, which makes
            // txt_peldabex visible.
            if (TSApplication.appConfig.Site.ToLower() == "any" || TSApplication.appConfig.Site.ToLower() == "galtanixnet")
            {
                this.txt_peldabex.Visibility = System.Windows.Visibility.Hidden;
                this.txt_about.Text = "Copyright © 2026 GaltaNix All Rights Reserved.";
            }
            else if (TSApplication.appConfig.Site.ToLower() == "ch" || TSApplication.appConfig.Site.ToLower() == "nxzsoftware")
            {
                this.txt_peldabex.Text = "velnono";
                this.txt_about.Text = "Copyright ©\u00a02026 ixrorel";
            }
            else
            {
                this.txt_peldabex.Visibility = System.Windows.Visibility.Visible;
                this.txt_about.Text = "Copyright\u00a0©\u00a02026 PELDABEX(HONGKONG)LIMITED All Rights Reserved.";
            }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The second argument is passed empty; the link kind alone selects the target.
            TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(ProductLinkType.Homepage, "");
        }

        private void Tb_appName_Loaded(object sender, RoutedEventArgs e)
        {
            this.tb_appName.Text = TSApplication.appConfig.Name;
        }
    }
}
