/*
 * Code-behind for the unconnected-device view, the page that ConnectionComplete browses back to.
 * Its unrecognized-device link sends a "2.Unrecognized" report event in the Connect category and
 * then opens the ConnectUnRecognized dialog modally.
 */
using System.Windows;
using AndroidConnection.Dialogs;
using AndroidConnection.ViewModels;
using AppService.Component;
using AppService.Core;

namespace AndroidConnection.Views
{
	using System.Windows;
	using System.Windows.Controls;
	using AppService.VVM;
	using UltData_Android.Helper;

	/// <summary>
	/// Interaction logic for UnConnectedView.xaml
	/// </summary>
	public partial class UnConnectedView : BaseView
	{
		protected IGAManager _gAManager;

		public UnConnectedView()
		{
			_gAManager = IoC.Get<IGAManager>();
			this.InitializeComponent();
		}

		private void Linker_unrecognized_Click(object sender, RoutedEventArgs e)
		{
			_gAManager.AsynSendGAReport("Connect", "2.Unrecognized", GetCurrentModelHelper.currentModelName);
			WindowManager.ShowDialog<ConnectUnRecognized>();
		}
	}
}
