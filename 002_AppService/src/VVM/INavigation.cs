using AppService.VVM.Interface;
using System;

namespace AppService.VVM
{
    /// <summary>
    /// ViewModel First Navigation Rule
    /// </summary>
    public interface INavigation
    {
        /// <summary>
        /// Navigated callback function
        /// </summary>
        void OnNavigated(IView view);
        /// <summary>
        /// Close callback function
        /// </summary>
        /// <returns>return false to cancel leave current view</returns>
        bool OnNavigating(IView view);
        /// <summary>
        /// NavigationFailed callback function
        /// </summary>
        void OnNavigationFailed(Exception Error);
        /// <summary>
        /// Get View associate ViewModel
        /// </summary>
        IViewModel GetViewModel(IView view);
        /// <summary>
        /// Change association rules of View with ViewModel
        /// </summary>
        void SetVVMAssociationRule(string viewSuffix, string viewModelSuffix);
    }
}
