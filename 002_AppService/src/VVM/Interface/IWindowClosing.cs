namespace AppService.VVM.Interface
{
    /// <summary>
    /// Viewmodel closing before view,use for check modiffs
    /// </summary>
    public interface IWindowClosing
    {
        /// <summary>
        /// Set isCancel to true to keep the window open.
        /// </summary>
        void OnClosing(ref bool isCancel);
    }
}
