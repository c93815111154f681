using System.ComponentModel;

namespace AppService.Core
{
	/// <summary>
	/// Interface for services that can notify of a property change.
	/// </summary>
	public interface INotifyPropertyChangedEx : INotifyPropertyChanged
	{
		/// <summary>
		/// Gets or sets a value indicating whether property change notifications are suppressed.
		/// </summary>
		bool IsNotifying { get; set; }

		/// <summary>
		/// Notifies subscribers of the property change.
		/// </summary>
		void NotifyOfPropertyChange(string propertyName);

		/// <summary>
		/// If <see cref="IsNotifying"/> is set to false, this method can be used to update the UI of the view's bound properties when you're finished.
		/// </summary>
		void Refresh();
	}
}
