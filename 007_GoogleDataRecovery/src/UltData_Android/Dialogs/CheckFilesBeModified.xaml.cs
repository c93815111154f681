/*
 * Shows a notice whose two tip lines are language strings formatted with the application name,
 * with link text from GetHomeAddressForAboutShow. JumpLink(KnowLearn) is called once whether the
 * user clicks the link or closes the window another way.
 */
using AppService;
using AppService.Component;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TS.Common;
using TS.UI.Presentations;
using UltData_Android.Helper;
using TSCommon;

namespace UltData_Android.Dialogs
{
    /// <summary>
    /// CheckFilesBeModified.xaml 的交互逻辑
    /// </summary>
    public partial class CheckFilesBeModified
    {
        /// <summary>
        /// Set by the link click so the Closed handler, which runs when link_home_Click calls
        /// Close, does not call JumpLink(KnowLearn) a second time.
        /// </summary>
        private bool isClickLine = false;  
        public CheckFilesBeModified()
        {
            InitializeComponent();
        }

        private void link_home_Click(object sender, RoutedEventArgs e)
        {
            isClickLine = true;
            __nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(ProductLinkType.KnowLearn);
            Close();
        }

        private void Link_home_Loaded(object sender, RoutedEventArgs e)
        {
            var language = AppService.Core.IoC.Get<ILanguageService>();
            // Runs the language-change command with the current language name before the texts
            // below are read from the language service.
            MenuCommands.MenuChangeLanguageCommand.Execute(language.CurrentInfo.Name);
            // Both tips take the application name as format argument {0}; a string without a
            // placeholder is shown unchanged.
            this.txt_tip1.Text = string.Format(language.GetString("crack_title_tip", this), TSApplication.appConfig.Name);
            this.txt_tip2.Text = string.Format(language.GetString("crack_title_pro", this), TSApplication.appConfig.Name);
            this.link_home_text.Text = __nca5b25da1ca0d18ff8ad9751.Instance().GetHomeAddressForAboutShow();
        }

        private void BaseWindow_Closed(object sender, EventArgs e)
        {
            // Only a close that did not come from the link click opens the KnowLearn link here.
            if (!isClickLine)
            {
                __nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(ProductLinkType.KnowLearn);
            }
            this.Close();
        }
    }
}
