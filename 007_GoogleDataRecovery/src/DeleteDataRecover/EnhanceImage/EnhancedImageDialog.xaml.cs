/*
 * Modal opt-in dialog for image enhancement. The constructor picks one of two localized tip texts
 * from needSpecTip. The checkbox handlers mirror the checkbox state into IsOpenEnhancedImage, and
 * the confirm button closes the dialog by setting DialogResult. The caller reads
 * IsOpenEnhancedImage after the dialog returns. The hyperlink opens a product link through
 * TSMsgAgent and sends a GA event.
 */
using AppService.Component;
using AppService.Core;
using System.Windows;
using System.Windows.Controls;

namespace DeleteDataRecover.EnhanceImage
{
    /// <summary>
    /// EnhancedImageDialog.xaml 的交互逻辑
    /// </summary>
    public partial class EnhancedImageDialog : TS.UI.Controls.ModernWindow
    {
        private log4net.ILog logger;
        private ILanguageService lan;
        /// <summary>
        /// Starts false, so if the dialog closes without the checkbox being ticked, enhancement is
        /// reported as off.
        /// </summary>
        public bool IsOpenEnhancedImage { get; private set; }
        public EnhancedImageDialog( bool needSpecTip)
        {
            this.InitializeComponent();
            logger = LogManager.GetLog4logger(this.GetType());
            lan = IoC.Get<ILanguageService>();
            var key = needSpecTip ? "EnhancedImage_sepc_tip"  : "EnhancedImage_normal_tip";
            tbSpecTip.Text = lan.GetString(key);
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
           
        }

        private void BtnComfirm_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CbIsOpen_Checked(object sender, RoutedEventArgs e)
        {
            IsOpenEnhancedImage = true;
        }

        private void CbIsOpen_Unchecked(object sender, RoutedEventArgs e)
        {
            IsOpenEnhancedImage = false;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            IGAManager ga = IoC.Get<IGAManager>();
            TSCommon.TSMsgAgent.GetInstance().JumpLink(TSCommon.ProductLinkType.E_PHOTOENHANCER, "HitPawPhotoEnhancer");
            ga.AsynSendGAReport("Enlarge", "LinkPhotoEnhancer", "");
        }
    }
}
