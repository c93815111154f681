using AppService.Core;
using log4net;

namespace AppService.VVM
{
    /// <summary>
    /// Base of the view models. NavigationHelper calls OnActivate when the view is shown,
    /// OnViewLoaded once it has loaded, and OnDeactivate when it is left.
    /// </summary>
    public class ViewModelBase : PropertyChangedBase, IViewModel
    {
        protected ILog logger;

        /// <summary>
        /// The view shown for this view model; set by NavigationHelper.
        /// </summary>
        protected internal IView _view;

        public ViewModelBase()
        {
            logger = Component.LogManager.GetLog4logger(GetType());
        }

        public bool CanNavigation { get; set; }

        public virtual void OnActivate()
        {
        }

        public virtual void OnDeactivate()
        {
        }

        public virtual void OnViewLoaded(IView view)
        {
            _view = view;
        }

        public virtual void OnClosing(ref bool isCancel)
        {
        }
    }
}
