/*
 * Tells the user that the connected device was disconnected and closes when OK is pressed. The
 * device is named as the manufacturer followed by the model in parentheses. DeviceDisconnect
 * raises PropertyChanged, but the constructor writes the message straight into
 * tb_deviceDisconnect.
 */
using AndroidProc;
using System.ComponentModel;
using System.Windows;
using WhatsApp.Helper;

namespace WhatsApp.Dialogs
{
    /// <summary>
    /// NotConnectDialog.xaml 的交互逻辑
    /// </summary>
    public partial class NotConnectDialog : BaseDialogEx, INotifyPropertyChanged
    {
        private string deviceDisconnect = string.Empty;
        public string DeviceDisconnect
        {
            get { return deviceDisconnect; }
            set
            {
                deviceDisconnect = value;
                OnPropertyChanged("DeviceDisconnect");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public NotConnectDialog()
        {
            InitializeComponent();
            OnLanguageChanged(LanguageHelper.CurrentLanguageName);

            // Device info is read once at construction, so the message names whichever device was
            // current when the dialog was created.
            DeviceBaseInfo deviceBaseInfo = WhatsApp.Manager.ConnectManager.GetInstance().GetCurrentInfo();
            string strContentTips = string.Empty;
            strContentTips = GetRDString("android_device_disconnected_text_tips");

            // The localized text is a format string whose first placeholder receives Manufacture
            // and Model joined, for example "Samsung(SM-G960F)".
            strContentTips = string.Format(strContentTips, deviceBaseInfo.Manufacture + "(" + deviceBaseInfo.Model + ")");
            tb_deviceDisconnect.Text = strContentTips;
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            CanClose = true;
            this.Close();
        }

        private void ModernWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void BaseDialog_Loaded(object sender, RoutedEventArgs e)
        {

        }

    }
}
