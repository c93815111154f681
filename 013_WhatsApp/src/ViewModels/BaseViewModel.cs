/*
 * Gives view models a common base: navigation starts enabled, softwareName is read from the
 * application config, and the GA manager is resolved from the IoC container so subclasses can send
 * reports.
 */
using System.Windows;
using System.Windows.Interop;

using TS.UI.Presentations;

using AppService.VVM;
using AppService.VVM.Interface;
using AppService.Core;
using AppService.Component;
using AppService;
namespace WhatsApp.ViewModels
{
    using AppService.Component;
    using AppService.Core;
    using AppService.VVM;

    public class BaseViewModel : ViewModelBase, IBackToMain
    {

        public bool CanNavigate { get; set; }
        protected string softwareName = string.Empty;
        protected IGAManager _gAManager;

        public BaseViewModel()
            : base()
        {           
            this.CanNavigate = true;
            this.softwareName = TSApplication.appConfig.Name;
            this._gAManager = IoC.Get<IGAManager>();
           
        }

        /// <summary>
        /// Empty hook for IBackToMain; subclasses override it and may set isCancel.
        /// </summary>
        public virtual void OnBackToMain(ref bool isCancel)
        {
        
        }
    }
}
