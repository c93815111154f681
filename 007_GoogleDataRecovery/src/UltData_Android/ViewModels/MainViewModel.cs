/*
 * Main window view model that keeps the base activation behaviour.
 */
using AppService.VVM;

namespace UltData_Android.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        public override void OnActivate()
        {
            base.OnActivate();
        }
    }
}
