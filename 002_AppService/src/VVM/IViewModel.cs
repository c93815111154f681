namespace AppService.VVM
{
    /// <summary>
    /// ViewModel Interface
    /// </summary>
    public interface IViewModel
    {
        /// <summary>
        /// Whether this ViewModel can navigation to other ViewModel on main window. is dafault false
        /// </summary>
        bool CanNavigation { get; set; }
        /// <summary>
        /// when view loaded is triggered
        /// </summary>
        void OnViewLoaded(IView view);

        /// <summary>
        /// Called when the view becomes the active one.
        /// </summary>
        void OnActivate();

        /// <summary>
        /// Called when the view stops being the active one.
        /// </summary>
        void OnDeactivate();
        /// <summary>
        /// when view closing is triggered
        /// </summary>
        void OnClosing(ref bool isCancel);
    }
}
