/*
 * Supplies the purchase module's IRegisters operations. Register opens a modal RegisterDialog over
 * the main window. The email and code calls are passed to NewRegisterBuyHelper, and any exception
 * from automatic registration is logged and turned into false.
 */
using CommonRegister.Helpers;
using System;
using UltData_Android.Dialogs;
using TSEmbeddedPurchase.Services;
using System.Windows;
using log4net;

namespace UltData_Android.Manager
{
    public class RegisterManager : IRegisters
    {
        public bool IsRegister => throw new NotImplementedException();

        public bool IsEmailRegister => throw new NotImplementedException();

        static RegisterManager _manager;

        static readonly Object _lock = new Object();
        /// <summary>
        /// Double-checked locking: the outer null check skips the lock once an instance exists, and
        /// the inner check stops two threads that pass the first test from both creating one.
        /// </summary>
        public static RegisterManager GetInstance()
        {
            if (_manager == null)
            {
                lock (_lock)
                {
                    if (_manager == null)
                    {
                        _manager = new RegisterManager();
                    }
                }
            }
            return _manager;
        }

        public RegisterDialog registerDialog = null;


        public void Register()
        {
            // Creates a new dialog on each call and keeps it in registerDialog; ShowDialog blocks
            // until the user closes it.
            registerDialog = new RegisterDialog();
            registerDialog.Owner = Application.Current.MainWindow;
            registerDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            registerDialog.ShowDialog();
        }
   
        public void SetEmailAndCodeOnRegisterWin(string email, string code)
        {
            NewRegisterBuyHelper.ShowRegister(email, code);
        }

        public bool IEmailAndCodeRegister(string email, string code)
        {
            bool isRegirt = false;
            try
            {
                // Any exception leaves isRegirt false, so the caller only sees a failed
                // registration.
                isRegirt = NewRegisterBuyHelper.AotoRegisterAccountSystem(email, code);
            }
            catch (Exception e)
            {
                ILog _logger = log4net.LogManager.GetLogger("RegisterManager");
                _logger.Info("IEmailAndCodeRegister " + e.Message);
            }
            return isRegirt;
        }


        public string GetRegisterPhone()
        {
            return string.Empty;
        }

        public bool IPhoneRegister(string phone)
        {
            return false;
        }

        public void SetPhoneOnRegisterWin(string phone)
        {
        }
    }
}
