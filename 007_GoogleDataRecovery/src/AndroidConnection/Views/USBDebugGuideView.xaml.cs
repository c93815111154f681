/*
 * Code-behind for the USB-debugging guide view. Clicking the MTP guide link sends a
 * "4.USBDebugAuthorization" report event and opens MtpDialog modally. The universal-guide,
 * more-guide and brand links forward to the USBDebugGuideViewModel behind the view.
 */
namespace AndroidConnection.Views
{
	using System.Windows;
	using System.Windows.Controls;
    using AndroidConnection.Dialogs;
    using UltData_Android.Helper;
    using AppService.Component;

    /// <summary>
    /// Interaction logic for USBDebugGuideView.xaml
    /// </summary>
    public partial class USBDebugGuideView: BaseView
	{
		protected IGAManager _gAManager;

		public USBDebugGuideView()
		{
			_gAManager = AppService.Core.IoC.Get<IGAManager>();
			this.InitializeComponent();
		}

		private void Link_mtp_guid_Click(object sender,RoutedEventArgs e)
		{
			_gAManager.AsynSendGAReport("Connect", "4.USBDebugAuthorization", GetCurrentModelHelper.currentModelName);
			WindowManager.ShowDialog<MtpDialog>();
		}

		private void Link_universal_guid_Click(object sender, RoutedEventArgs e)
		{
			(ViewModel as ViewModels.USBDebugGuideViewModel).OnUniversalGuidClick();
		}

		private void Link_more_guid_Click(object sender, RoutedEventArgs e)
		{
			(ViewModel as ViewModels.USBDebugGuideViewModel).OnMoreGuidClick();
		}

		/// <summary>
		/// The sender must be a FrameworkElement; its Tag is cast to string and passed as the brand
		/// key, so a non-string Tag makes the cast throw.
		/// </summary>
		private void Brand_Click(object sender, RoutedEventArgs e)
		{
			(ViewModel as ViewModels.USBDebugGuideViewModel).OnBrandClick((string)((FrameworkElement)sender).Tag);
		}
	}
}
