using System.Windows;
using System.Windows.Controls;
using WhatsApp.ViewModels;

namespace WhatsApp.Views.Content
{
	/// <summary>
	/// Interaction logic for NoDataContent.xaml
	/// </summary>
	public partial class NoDataContent : UserControl
	{
		/// <summary>
		/// Empty placeholder view for the no-data state; it has no logic beyond loading its markup.
		/// </summary>
		public NoDataContent()
		{
			InitializeComponent();
		}
	}
}
