using System.Windows.Controls;

namespace UltData_Android.Functions.GoogleDataRecovery.Controls
{
    /// <summary>
    /// The phone-number verification of an older WhatsApp backup (DataContext: PhoneVerification).
    /// </summary>
    public partial class PhoneVerifyCtrl : UserControl
    {
        public PhoneVerifyCtrl()
        {
            InitializeComponent();
        }
    }
}
