using System.Windows;
using System.Windows.Controls;
using WhatsApp.ViewModels;

namespace WhatsApp.Views.Content
{
	/// <summary>
	/// Interaction logic for WaitDataContent.xaml
	/// </summary>
	public partial class WaitDataContent : UserControl
	{
        /// <summary>
        /// Empty placeholder view for the waiting state; it has no logic beyond loading its markup.
        /// </summary>
        public WaitDataContent()
		{
			InitializeComponent();
		}
     }
}
