/*
 * Code-behind for the module's main view. The constructor takes an IGAManager from the IoC
 * container, loads the XAML, and then resets the global current-function value to None. When the
 * view loads, it sends a "1.Unconnected" event in the Connect category. The navigation overrides
 * only defer to the base view.
 */
using System.Windows;
using UltData_Android.Helper;
using AppService.Component;
using AppService.Core;

namespace AndroidConnection.Views
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using AppService.Component;

	/// <summary>
	/// Interaction logic for MainView.xaml
	/// </summary>
	public partial class MainView : BaseView
	{
		protected IGAManager _gAManager;

		public MainView()
		{
			_gAManager = IoC.Get<IGAManager>();
			this.InitializeComponent();
			UltData_Android.GlobaLvariable.CurrentFunction = WeChatDataRecover.Enum.Enum.CurrentFunction.None;
		}

		protected override void OnViewNavigating(object sender, EventArgs args)
		{
			base.OnViewNavigating(sender, args);
		}

		protected override void OnViewNavigated(object sender, EventArgs args)
		{
			base.OnViewNavigated(sender, args);
		}

		private void BaseView_Loaded(object sender, RoutedEventArgs e)
		{
			_gAManager.AsynSendGAReport("Connect", "1.Unconnected", GetCurrentModelHelper.currentModelName);
		}
	}
}
