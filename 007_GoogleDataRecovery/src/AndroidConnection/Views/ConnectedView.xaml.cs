/*
 * Code-behind for the connected-device view; the constructor loads the XAML, and its Loaded
 * handler does nothing.
 */
using System.Windows;
using AppService.VVM;

namespace AndroidConnection.Views
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for ConnectedView.xaml
	/// </summary>
	public partial class ConnectedView : BaseView
	{
		public ConnectedView()
		{
			this.InitializeComponent();
		}

		private void BaseView_Loaded(object sender, RoutedEventArgs e)
		{
		}
	}
}
