/*
 * Exposes a continue command that hands control to the hosting AndroidConnection BaseView's
 * ConnectionComplete. A new RelayCommand with no can-execute predicate is created on every read of
 * the property.
 */
using AppService.Core;
using AppService.VVM;
using TS.UI.Presentations;

namespace AndroidConnection.ViewModels
{
    public class InstallViaViewModel : ViewModelBase
    {
        /// <summary>
        /// 继续连接过程
        /// </summary>
        public RelayCommand ContinueCommand
        {
            get
            {
                return new RelayCommand(
                    (p) => {
                        (_view as AndroidConnection.Views.BaseView).ConnectionComplete();
                    }, null);
            }
        }
    }
}
