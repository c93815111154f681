/*
 * Shared base for this module's views. It adds a RibbonContentProperty dependency property holding
 * a ContentControl, and a ConnectionComplete method that the authorization view model calls once
 * the device is ready. ConnectionComplete moves to the UI thread, browses the navigation frame
 * back to the unconnected view, and then raises ModuleCompleteEvent.
 */
namespace AndroidConnection.Views
{
	using System.Windows;
	using System.Windows.Controls;
	using AppService.Core;
	using AppService.VVM;

	public class BaseView : AppService.VVM.BaseView
	{
		#region RibbonContentProperty

		public static readonly DependencyProperty RibbonContentPropertyProperty = DependencyProperty.Register(
			"RibbonContentProperty", typeof(ContentControl), typeof(BaseView), new PropertyMetadata(null));

		public ContentControl RibbonContentProperty
		{
			get { return (ContentControl)GetValue(RibbonContentPropertyProperty); }
			set { SetValue(RibbonContentPropertyProperty, value); }
		}

		#endregion

		public void ConnectionComplete()
		{
			Execute.OnUIThread(() =>
			{
				NavigationHelper.BrowseBack("/UltData_Android;component/Functions/AndroidConnection/Views/UnConnectedView.xaml", NavigationFrame);
				RaiseEvent(new RoutedEventArgs(ModuleCompleteEvent));
			});
		}
	}
}
