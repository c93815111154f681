/*
 * View model for the discount popup. On creation it takes the current discount code from
 * DiscountHelper and tries to copy it to the clipboard. Buy and Close send analytics; Close also
 * raises a static event with showgift set to true and then closes the window. The static
 * constructor subscribes once to MainWindow's registration event, so that a successful
 * registration is reported while the popup has been shown.
 */
using AppService.Component;
using AppService.Core;
using AppService.VVM;
using System;
using System.Windows;
using TS.UI.Presentations;
using UltData_Android.Dialogs;
using UltData_Android.Helper;
using UltData_Android.Models;
using Clipboard = System.Windows.Forms.Clipboard;

namespace UltData_Android.ViewModels
{
    class DiscountDialogVM : ViewModelBase, IDisposable
    {
        private string _discountCode = string.Empty;
        public string DiscountCode
        {
            get { return _discountCode; }
            set { _discountCode = value; this.NotifyOfPropertyChange("DiscountCode"); }
        }
        /// <summary>
        /// Static and read straight from DiscountHelper, so every dialog instance sees the same
        /// discount.
        /// </summary>
        public static DiscountsInfo CurrentDiscountInfo => DiscountHelper.currentDiscountInfo;
        public string BGImage => DiscountHelper.Instance.ActivityImage;

        private bool _isCopySuccess = false;
        public bool IsCopySuccess
        {
            get { return _isCopySuccess; }
            set {
                this._isCopySuccess = value;
                this.NotifyOfPropertyChange("IsCopySuccess");
            }
        }

        public RelayCommand BuyCommand
        {
            get
            {
                // The getter builds a new RelayCommand each time it is read.
                return new RelayCommand((p) =>
                {
                    // Starts account-center polling before the buy page opens, so a purchase made
                    // there can be picked up.
                    ComRegisterHelper.StartAccountCenterPoll();
                    _gAManager.AsynSendGAReport("DiscountPopup", "BuyNow_DiscountPopup", DiscountDialogVM.CurrentDiscountInfo.Discount);
                    LinkHelper.JumpBuy(p);
                }, null);
            }
        }
        public RelayCommand CloseCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    _gAManager.AsynSendGAReport("DiscountPopup", "Close_DiscountPopup", null);
                    // Set to true before the event is raised; subscribers receive this shared
                    // NotifyData as the argument, with a null sender.
                    showgift.Value = true;
                    ShowDiscountChangedEvent?.Invoke(null, showgift);
                    SystemCommands.CloseWindowCommand.Execute(p, null);
                }, null);
            }
        }
        AppService.Core.NotifyData<bool> showgift = new AppService.Core.NotifyData<bool>(false);

        public static event EventHandler<NotifyData<bool>> ShowDiscountChangedEvent;

        /// <summary>
        /// Static, but assigned only in the instance constructor, so the static event handler
        /// relies on a dialog having been created first.
        /// </summary>
        protected static IGAManager _gAManager;
        /// <summary>
        /// Runs once per application domain, so the handler is attached only once however many
        /// dialogs are opened.
        /// </summary>
        static DiscountDialogVM()
        {
            UltData_Android.MainWindow.RegisterStateChangedEvent += CommonRegisterHelper_RegisterStateChangedEvent;
        }

        private static void CommonRegisterHelper_RegisterStateChangedEvent(object sender, bool e)
        {
            // Reports only when registration succeeded and the discount popup has been shown.
            if (e && UltData_Android.Helper.DiscountHelper.Instance.IsShowed)
            {
                _gAManager.AsynSendGAReport("DiscountPopup", "RegistrationSuc_DiscountPopup", CurrentDiscountInfo.Discount);
            }
        }

        public DiscountDialogVM()
        {
            _gAManager = IoC.Get<IGAManager>();
            DiscountCode = UltData_Android.Helper.DiscountHelper.Instance.DiscountCode;
            try
            {
                // Copies the code and keeps it on the clipboard after exit, trying 3 times 200 ms
                // apart; a failure, such as a clipboard held by another process, is ignored.
                Clipboard.SetDataObject(DiscountCode, true, 3, 200);
            }
            catch { }
        }

        public void Dispose()
        {
        }
    }
}
