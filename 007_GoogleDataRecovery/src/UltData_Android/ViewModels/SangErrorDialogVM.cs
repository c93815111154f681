/*
 * Command source for the Samsung secure-folder error dialog: its one command opens the
 * secure-folder help link.
 */
using AppService.Component;
using AppService.VVM;
using TS.UI.Presentations;
using UltData_Android.Helper;

namespace UltData_Android.ViewModels
{
    class SangErrorDialogVM
    {
        public SangErrorDialogVM()
        {
        }

        public RelayCommand OperateCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // Passes "SamsungSecureFolder" as the second argument to JumpLink.
                    TSCommon.CommonHelper.Instance().JumpLink(TSCommon.ProductLinkType.Ins_SecureFolder, "SamsungSecureFolder");
                }, null);
            }
        }
    }
}
