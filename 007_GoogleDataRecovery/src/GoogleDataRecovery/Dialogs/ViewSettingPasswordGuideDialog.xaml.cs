/*
 * Guide window like the backup-password one, but with its own seven caption keys and images, plus
 * the Guide item type that both windows bind to their list boxes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TSCommon;

namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// Interaction logic for ViewSettingPasswordGuideDialog.xaml
    /// </summary>
    public partial class ViewSettingPasswordGuideDialog : TS.UI.Controls.ModernWindow
    {
        public ViewSettingPasswordGuideDialog()
        {
            InitializeComponent();
            var guideList = new List<Guide>();
            var path = "/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Images/";
            guideList.Add(new Guide("google_whatsapp_pwd_guide_1", path + "google_whatsapp_pwd_guide_1.png"));
            guideList.Add(new Guide("google_whatsapp_pwd_guide_2", path + "google_whatsapp_pwd_guide_2.png"));
            guideList.Add(new Guide("google_whatsapp_pwd_guide_3", path + "google_whatsapp_pwd_guide_3.png"));
            guideList.Add(new Guide("google_whatsapp_pwd_guide_4", path + "google_whatsapp_pwd_guide_4.png"));
            guideList.Add(new Guide("google_whatsapp_pwd_guide_5", path + "google_whatsapp_pwd_guide_5.png"));
            guideList.Add(new Guide("google_whatsapp_pwd_guide_6", path + "google_whatsapp_pwd_guide_6.png"));
            guideList.Add(new Guide("google_whatsapp_pwd_guide_7", path + "google_whatsapp_pwd_guide_7.png"));

            // Items are bound in the order they were added, steps 1 to 7.
            lbGuideImage.ItemsSource = guideList;
        }

        public static bool ShowSettingPasswordGuideDialog()
        {
            ViewSettingPasswordGuideDialog dialog = new ViewSettingPasswordGuideDialog
            {
                Owner = Application.Current.MainWindow
            };
            AppService.Component.WindowManager.ShowDialog(dialog);
            // True only if the hyperlink closed the window.
            return dialog.IsClickPwdGuide;
        }

        /// <summary>
        /// Defaults to false; only Hyperlink_Click sets it.
        /// </summary>
        public bool IsClickPwdGuide { get; private set; }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            IsClickPwdGuide = true;
            this.Close();
        }
    }


    /// <summary>
    /// Item bound by both guide windows: OperateName holds the translated caption and ImagePath the
    /// image resource path as given.
    /// </summary>
    public class Guide 
    {
        public Guide(string name,string path)
        {
            // Looks up the language service from the IoC container on every construction, so the
            // container must be set up before any guide window is created.
            var _languageService = AppService.Core.IoC.Get<AppService.Component.ILanguageService>();
            OperateName = _languageService.GetString(name);
            ImagePath = path;
        }

        public string OperateName { get; set; }

        public string ImagePath { get; set; }
    }
}
