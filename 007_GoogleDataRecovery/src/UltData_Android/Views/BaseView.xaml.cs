/*
 * Application-level BaseView that adds nothing to AppService.VVM.BaseView.
 */
using AppService.VVM;

namespace UltData_Android.Views
{
    public class BaseView : AppService.VVM.BaseView
    {
        public BaseView()
        {
        }
    }
}
