using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AppService.VVM
{
    /// <summary>
    /// View Interface
    /// </summary>
    public interface IView : IDisposable
    {
        /// <summary>
        /// Navigation container control in View
        /// </summary>
        ContentControl NavigationFrame { get; set; }
        /// <summary>
        /// Associated viewmodel.
        /// If the view is a container, the viewmodel should be inherited from INavigationModel
        /// </summary>
        object ViewModel { get; set; }
        /// <summary>
        /// OnViewLoaded is triggered before constructor
        /// </summary>
        EventHandler ViewLoadEvent { get; set; }
        /// <summary>
        /// Navigated is triggered after Navigation
        /// </summary>
        EventHandler OnNavigated { get; }
        /// <summary>
        /// Closing is triggered before Navigation
        /// </summary>
        EventHandler OnNavigating { get; }
        /// <summary>
        /// Triggered when Navigation failed.
        /// </summary>
        EventHandler OnNavigationFailed { get; }
        /// <summary>
        /// Dynamic get string by current windows reosource dictionary
        /// </summary>
        string GetRDString(string rdKey);
    }
}
