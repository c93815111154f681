/*
 * Base for these view models: activation fetches the analytics manager from IoC and clears vp,
 * deactivation sets vp again, and subclasses may override the empty OnBackToMain hook.
 */
using AppService.Core;
using AppService.VVM;
using AppService.VVM.Interface;

namespace GoogleDataRecovery.ViewModels {
    public class ViewModelBase : AppService.VVM.ViewModelBase, IBackToMain {
        protected AppService.Component.IGAManager _gAManager;
        /// <summary>
        /// Static, so one instance is shared by every view model derived from this class.
        /// </summary>
        protected static GoogleDriveCLR.AndroidGoogleDataClass _googleClass;
        protected bool vp = true; //viewpage

        public override void OnActivate() {
            _gAManager = IoC.Get<AppService.Component.IGAManager>();
            vp = false;
            base.OnActivate();
        }

        public override void OnViewLoaded(IView view) {
            base.OnViewLoaded(view);
        }

        public override void OnDeactivate() {
            vp = true;
            base.OnDeactivate();
        }

        public virtual void OnBackToMain(ref bool isCancel) {
        }
    }
}
