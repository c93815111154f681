/*
 * Step-by-step guide window listing seven localized captions with matching images in a list box.
 * The caller gets back whether the user left through the hyperlink rather than the OK button.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TSCommon;

namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// Interaction logic for ViewBackupPasswordGuideDialog.xaml
    /// </summary>
    public partial class ViewBackupPasswordGuideDialog : TS.UI.Controls.ModernWindow
    {
        public ViewBackupPasswordGuideDialog()
        {
            InitializeComponent();
            // Relative WPF resource path into another assembly's component folder; each image file
            // name repeats its caption key with a .png suffix.
            var path = "/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Images/";

            var guideList = new List<Guide>();
            // Each Guide resolves its caption key through the language service as it is built, so
            // the list holds translated text.
            guideList.Add(new Guide("google_whatsapp_view_backup_pwd_guide_1", path + "google_whatsapp_view_backup_pwd_guide_1.png"));
            guideList.Add(new Guide("google_whatsapp_view_backup_pwd_guide_2", path + "google_whatsapp_view_backup_pwd_guide_2.png"));
            guideList.Add(new Guide("google_whatsapp_view_backup_pwd_guide_3", path + "google_whatsapp_view_backup_pwd_guide_3.png"));
            guideList.Add(new Guide("google_whatsapp_view_backup_pwd_guide_4", path + "google_whatsapp_view_backup_pwd_guide_4.png"));
            guideList.Add(new Guide("google_whatsapp_view_backup_pwd_guide_5", path + "google_whatsapp_view_backup_pwd_guide_5.png"));
            guideList.Add(new Guide("google_whatsapp_view_backup_pwd_guide_6", path + "google_whatsapp_view_backup_pwd_guide_6.png"));
            guideList.Add(new Guide("google_whatsapp_view_backup_pwd_guide_7", path + "google_whatsapp_view_backup_pwd_guide_7.png"));

            lbGuideImage.ItemsSource = guideList;
            
        }

        public static bool ShowViewBackupPasswordGuideDialog()
        {
            ViewBackupPasswordGuideDialog dialog = new ViewBackupPasswordGuideDialog
            {
                Owner = Application.Current.MainWindow
            };
            AppService.Component.WindowManager.ShowDialog(dialog);
            // Read after WindowManager.ShowDialog returns; stays false for the OK button or any
            // other close.
            return dialog.IsClickPwdGuide;
        }

        public bool IsClickPwdGuide { get; private set; }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Set before Close so the flag is already in place when the static helper reads it.
            IsClickPwdGuide = true;
            this.Close();
        }
    }
}
