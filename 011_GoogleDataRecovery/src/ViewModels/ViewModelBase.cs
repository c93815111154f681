/*
 * Base view model for this module. It resolves _gAManager from IoC on every activation and gives
 * each subclass one static AndroidGoogleDataClass and an empty back-to-main hook.
 */
using AndroidGoogleDataBackup;
using AppService.Component;
using AppService.Core;
using AppService.VVM.Interface;

namespace GoogleDataRecovery.ViewModels
{
    public class ViewModelBase : AppService.VVM.ViewModelBase,IBackToMain
    {
        protected IGAManager _gAManager;
        /// <summary>
        /// Static, so one instance is shared by all view models. The login view model replaces it,
        /// and GoogleDataShowViewModel disposes it.
        /// </summary>
        protected static AndroidGoogleDataClass _googleClass;
        public override void OnActivate()
        {
            _gAManager = IoC.Get<IGAManager>();
            base.OnActivate();
        }

        public override void OnViewLoaded(AppService.VVM.IView view)
        {
            base.OnViewLoaded(view);
        }


        public override void OnDeactivate()
        {
            base.OnDeactivate();
        }


        public virtual void OnBackToMain(ref bool isCancel)
        {

        }
    }
}
