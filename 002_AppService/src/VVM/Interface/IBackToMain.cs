namespace AppService.VVM.Interface
{
    /// <summary>
    /// Viewmodel 有实现该接口则显示返回主页面按钮
    /// </summary>
    public interface IBackToMain
    {
        /// <summary>
        /// Set isCancel to true to stay on the current page.
        /// </summary>
        void OnBackToMain(ref bool isCancel);
    }
}
