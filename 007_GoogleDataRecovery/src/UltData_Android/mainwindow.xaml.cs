/*
 * Runs the app's main window. The home screen holds recovery-module buttons; each button's handler
 * puts that module's view into content_host. The constructor registers messenger handlers for
 * device limits, register limits, unregistering and enabling the home button, wires
 * CommonUrlAction callbacks, and picks a button layout by site. ModernWindow_Loaded then starts
 * auto-logon, update checks and crash hooks. Registration changes go through NewUpdatePayStatus,
 * OnRegisterStateChanged and the callback built in CheckRegisterCodeState, which keep the
 * QuestUninstall marker file, IsRegister/IsLogin and the analytics trial state in step. Going home
 * or closing first asks the current view whether to cancel.
 */
using AndroidProc;
using AppService;
using AppService.Component;
using AppService.Core;
using AppService.Message2;
using AppService.VVM;
using AppService.VVM.Interface;
using BugSplatDotNet;
using BusinessDataRecovery.Manager;
using CommonRegister.Helpers;
using CommonRegister.Public;
using CommonRegister.ViewModels;
using DeleteDataRecover.Manager;
using DllWrapper.Register;
using GoogleDataRecovery.Manager;
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using TS.Base;
using TS.Common.Helper;
using TS.UI.Controls;
using TSCommon;
using UltData_Android.Dialogs;
using UltData_Android.Functions.DeleteDataRecover.Helper;
using UltData_Android.GA;
using UltData_Android.Helper;
using UltData_Android.Manager;
using UltData_Android.Themes.Controls;
using UltData_Android.ViewModels;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Manager;
using WhatsApp.Helper.BackupFileInfoSerializer;
using WhatsApp.Manager;
using WhatsApp.Models;
using WhatsApp.Views;
using IoC = AppService.Core.IoC;

namespace UltData_Android
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : BaseWindow
    {
        #region Fields

        /// <summary>
        /// Analytics reporter, taken from IoC as the first step of the constructor. The new
        /// modifier hides the base class member of the same name, so code in this class reports
        /// through this field.
        /// </summary>
        protected new IGAManager _gAManager = null;
        /// <summary>
        /// Device manager taken from IoC in the constructor. It is passed to the ConnectionService
        /// below, and SendDeivceInfoGa resolves it again to subscribe to device events.
        /// </summary>
        IDeviceManager _deviceManager;
        /// <summary>
        /// Connection service built over _deviceManager in the constructor. It is stopped in
        /// MainWindow_UpdaterInstallWillRelanchHandler before adb is killed.
        /// </summary>
        ConnectionService _cnnService;

        /// <summary>
        /// Read only by GotoWebLogin, which navigates inside this view's NavigationFrame.
        /// </summary>
        protected AppService.VVM.IView _view = null;
        /// <summary>
        /// The module view now shown in content_host. OnContentChanged sets it and Btn_main_Click
        /// disposes it when the user goes back home.
        /// </summary>
        private IView currentView = null;
        private WhatsApp.Manager.ConnectManager _connectManagerInstance = null;
        #endregion

        #region Constructors

        public MainWindow()
        {
            // Only the IoC lookup and InitializeComponent are guarded. An
            // InvalidOperationException there is reported as MainLoadFail and logged, and
            // construction goes on with the rest of the setup.
            try
            {
                _gAManager = IoC.Get<IGAManager>();

                InitializeComponent();
            }
            catch (InvalidOperationException ex)
            {
                _gAManager.AsynSendGAReport("CrashRate", "MainLoadFail", "");
                logger.Info("result====>" + ex.ToString());
            }

            // Resets static WeChat helper state (temporary backup paths, the exit flag, device
            // records) so this window starts without values left from earlier use in the process.
            DiscountHelper.Instance.Init();
            WeChatDataRecover.Helper.DispatcherHelper._tempBackupingSavePathHelper.Clear();
            WeChatDataRecover.Helper.DispatcherHelper.isOlnyExitR_F = false;
            WeChatDataRecover.Helper.DispatcherHelper.currentDeviceRecord.Clear();
            ShowDiscountIcon.Value = false;
            IsShowDrayImage.Value = false;
            // Each handler is removed before it is added, so running this code again for the same
            // instance does not attach the same delegate twice to these static events.
            DiscountDialogVM.ShowDiscountChangedEvent -= new EventHandler<NotifyData<bool>>(DiscountsHelper_ShowDiscountChangedEvent);
            DiscountDialogVM.ShowDiscountChangedEvent += new EventHandler<NotifyData<bool>>(DiscountsHelper_ShowDiscountChangedEvent);
            CloseDiscountChangedEvent -= new EventHandler<NotifyData<bool>>(DiscountsHelper_ShowDiscountChangedEvent);
            CloseDiscountChangedEvent += new EventHandler<NotifyData<bool>>(DiscountsHelper_ShowDiscountChangedEvent);
            DiscountHelper.ShowBgEvent -= DiscountsHelper_ShowBgEvent;
            DiscountHelper.ShowBgEvent += DiscountsHelper_ShowBgEvent;

            // The connection service needs the resolved device manager, so these two lines must
            // stay in this order.
            _deviceManager = IoC.Get<IDeviceManager>();
            _cnnService = new ConnectionService(_deviceManager);


            // The window is its own DataContext, so XAML bindings reach IsRegister, IsLogin,
            // TitleString and the other NotifyData properties directly.
            this.DataContext = this;
            IoC.Get<ILanguageService>().LanguageChangedEvent += MainWindow_LanguageChangedEvent;
            // On unregistering, the three state flags become false and the QuestUninstall marker
            // in the base directory is deleted. The registration paths below create it again when
            // the user is entitled.
            AppService.Messenger.Messenger.Default.Register<bool>(this, "UnregisterMessage", b =>
            {

                this.IsRegister.Value = false;
                this.IsCheckRegister.Value = false;
                this.IsLogin.Value = false;
                string appcation = AppDomain.CurrentDomain.BaseDirectory;
                string questExePath = System.IO.Path.Combine(appcation, "QuestUninstall");
                if (System.IO.File.Exists(questExePath))
                {
                    System.IO.File.Delete(questExePath);
                }
            });

            // btn_home is a WPF control, so the enable flag is applied on the UI thread. A null
            // button, as before the template is ready, is skipped.
            AppService.Messenger.Messenger.Default.Register<bool>(this, CommonMessageType.HomeEnableMessage, b =>
            {
                Execute.OnUIThread(() =>
                {
                    if (btn_home != null)
                    {
                        btn_home.IsEnabled = b;
                    }
                });
            });
            // Two tokens lead to the same dialog: the device-recovery token passes its flag
            // through as the image-tip option, while the plain token always shows it without the
            // tip.
            AppService.Messenger.Messenger.Default.Register<bool>(this, "RegisterLimitMessageForRecoverDevice", b =>
            {
                ShowRegisterLimitDialog(b);
            });
            AppService.Messenger.Messenger.Default.Register<bool>(this, "RegisterLimitMessage", b =>
            {
                ShowRegisterLimitDialog(false);
            });
            // Four module-specific IsLimitMessage types share the "DeviceLimitDialog" token, each
            // with its own handler. The answer goes back by setting IsLimit on the message object.
            // A null Id skips the check and leaves IsLimit untouched.
            AppService.Messenger.Messenger.Default.Register<WeChatDataRecover.Manager.IsLimitMessage>(this, "DeviceLimitDialog", p =>
            {
                WeChatDataRecover.Manager.IsLimitMessage message = p as WeChatDataRecover.Manager.IsLimitMessage;
                string deviceId = message.Id;
                if (deviceId != null)
                {
                    bool isLimit;
                    ComRegisterHelper.DeviceLimit(deviceId, this, out isLimit);

                    message.IsLimit = isLimit;
                }
            });
            AppService.Messenger.Messenger.Default.Register<WhatsApp.Manager.IsLimitMessage>(this, "DeviceLimitDialog", p =>
            {
                WhatsApp.Manager.IsLimitMessage message = p as WhatsApp.Manager.IsLimitMessage;
                string deviceId = message.Id;
                if (deviceId != null)
                {
                    bool isLimit;
                    ComRegisterHelper.DeviceLimit(deviceId, this, out isLimit);

                    message.IsLimit = isLimit;
                }
            });
            AppService.Messenger.Messenger.Default.Register<DeleteDataRecover.Manager.IsLimitMessage>(this, "DeviceLimitDialog", p =>
            {
                DeleteDataRecover.Manager.IsLimitMessage message = p as DeleteDataRecover.Manager.IsLimitMessage;
                string deviceId = message.Id;
                if (deviceId != null)
                {
                    bool isLimit;
                    ComRegisterHelper.DeviceLimit(deviceId, this, out isLimit);

                    message.IsLimit = isLimit;
                }
            });
            AppService.Messenger.Messenger.Default.Register<BusinessDataRecovery.Manager.IsLimitMessage>(this, "DeviceLimitDialog", p =>
            {
                BusinessDataRecovery.Manager.IsLimitMessage message = p as BusinessDataRecovery.Manager.IsLimitMessage;
                string deviceId = message.Id;
                if (deviceId != null)
                {
                    bool isLimit;
                    ComRegisterHelper.DeviceLimit(deviceId, this, out isLimit);

                    message.IsLimit = isLimit;
                }
            });
            // The Google Drive handler does not call ComRegisterHelper.DeviceLimit. It keeps its
            // own per-account device count in the registry under HKLM and shows
            // GoogleDriveLimitDialog itself.
            AppService.Messenger.Messenger.Default.Register<GoogleDataRecovery.Manager.IsLimitMessage>(this, "DeviceLimitDialog", p =>
            {

                GoogleDataRecovery.Manager.IsLimitMessage message = p as GoogleDataRecovery.Manager.IsLimitMessage;
                string deviceId = message.Id;
                if (deviceId != null)
                {
                    bool isLimit = true;
                    int count = ComRegisterHelper.GetDeviceLimitNum();

                    int deviceNum = -1;
                    // The subkey name is the Base64 of the signed-in email, so each account has
                    // its own device list. CreateSubKey opens the key if it already exists and
                    // creates it otherwise.
                    string emailKey = Manager.Base64CodeHelper.Base64Encode(ComRegisterHelper.GetUserEmail());
                    var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey($@"SOFTWARE\Peldabex\UltDataAndroid\GoogleDrive\{emailKey}");
                    if (key != null)
                    {
                        // Value names are device ids and each value is that device's 1-based
                        // ordinal. The match ignores case, but the ordinal is then read with the
                        // caller's spelling of the id.
                        var deviceIds = key.GetValueNames();
                        foreach (string value in deviceIds)
                        {
                            if (value.Equals(deviceId, StringComparison.CurrentCultureIgnoreCase))
                            {
                                deviceNum = (int)key.GetValue(deviceId);
                                break;
                            }
                        }

                        // An unseen device gets the next ordinal. With two devices stored, a new
                        // one gets 3 and is written as a DWord. It is recorded even if the check
                        // below then marks it as over the limit.
                        if (deviceNum == -1)
                        {
                            deviceNum = deviceIds.Length + 1;
                            key.SetValue(deviceId, deviceNum, RegistryValueKind.DWord);
                        }

                        key.Close();
                    }

                    // A count of -1 means no device limit. Otherwise the ordinal is compared with
                    // the count: with count 2, devices 1 and 2 pass and device 3 is limited. If
                    // the key could not be opened, deviceNum stays -1, which no count of 0 or more
                    // exceeds, so the device is not limited.
                    if (count == -1)
                    {
                        isLimit = false;
                    }
                    else
                    {
                        if (deviceNum > count)
                        {
                            isLimit = true;
                        }
                        else
                        {
                            isLimit = false;
                        }
                    }

                    // This handler only ever sets IsLimit to true. When the device is allowed,
                    // IsLimit keeps whatever value the sender gave it. The dialog is modal and
                    // owned by this window.
                    if (isLimit)
                    {
                        message.IsLimit = true;
                        GoogleDriveLimitDialog googleDriveLimit = new GoogleDriveLimitDialog();
                        googleDriveLimit.Owner = this;
                        googleDriveLimit.ShowDialog();
                    }
                }
            });
            // GetFunctionName maps the current TitleString to a module label. As a side effect it
            // also updates GetCurrentModelHelper before the buy click is reported.
            AppService.Messenger.Messenger.Default.Register<bool>(this, "BtnBuyClickMessage", b =>
            {
                _gAManager.AsynSendGAReport("Register", "BuyClicker", GetFunctionName());
                _gAManager.AsynSendGAReport("DeviceRecovery", "BuyClick", NewAuthorHelper.GetClickName(NewAuthorHelper.selectedTag));
            });
            // The register helper is initialised here, before the account-center queries that
            // follow.
            logger.Info("beging ComRegisterHelper Init");
            ComRegisterHelper.Init();
            logger.Info("end ComRegisterHelper Init");
            // The CN buy helper is initialised only on the CN site.
            if (SiteHelper.IsCNSite)
            {
                logger.Info("beging CNBuyHelper Init");
                CNBuyHelper.Init();
                logger.Info("end CNBuyHelper Init");
            }
            string userEmail = ComRegisterHelper.GetUserEmail();
            string uploadEmail;
            // Without an AC3 entitlement, the uninstaller registry status is set to 2. With one,
            // the user email is added to the guard process registry, and the status is not
            // rewritten here.
            bool isAC3Register = ComRegisterHelper.CanUseFeatureAccountCenterV3(out uploadEmail);
            if (isAC3Register == false)
            {
                UninstallerHelper.UpdateUserRegistryStatus(2, "");
            }
            else
            {
                GuardProcessHelper.AddEmailToReg(userEmail);
            }

            // The legacy CommonUrlAction callbacks are wired only when account center V3 is not in
            // use.
            if (ComRegisterHelper.IsUseAccountCenterV3() == false)
            {
                LoadRegisterCommand();
            }

            // Site names are compared in lower case. The "ch" and "sytalor" sites get the
            // two-button layout; all others get the five-button layout.
            if (TSApplication.appConfig.Site.ToLower() == "ch" || TSApplication.appConfig.Site.ToLower() == "sytalor")
            {
                IsChinaSite.Value = System.Windows.Visibility.Collapsed;
                this.gd_mainSelect.Visibility = System.Windows.Visibility.Collapsed;
                gd_mainSelectCH.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                IsChinaSite.Value = System.Windows.Visibility.Visible;
                IsWindowsStoreSite.Value = System.Windows.Visibility.Visible;
                this.gd_mainSelect.Visibility = System.Windows.Visibility.Visible;
                gd_mainSelectCH.Visibility = System.Windows.Visibility.Collapsed;

                // The windows store site keeps the five-button layout but collapses whatever is
                // bound to IsWindowsStoreSite.
                if (TSApplication.appConfig.Site.ToLower() == "windows store")
                {
                    IsWindowsStoreSite.Value = System.Windows.Visibility.Collapsed;
                }
            }
            // Removes leftover WeChat and Tencent backup data at startup, before any module is
            // opened.
            DeleteWeChatBackup();
            DeleteTencentBackup();
            // Builds one log line of OS name, bitness, product version, email, site and app name.
            // Failures are logged and never stop construction.
            try
            {
                string productVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                string uploademail = userEmail;
                string site = TSApplication.appConfig.Site;
                string name = TSApplication.appConfig.Name;
                string pcinfo = $"PCInfo {GetOSVersion()} {GetOSBit()}bit ({System.Environment.OSVersion.VersionString}) ProductVersion:{productVersion} email:{uploademail} site:{site} name:{name}";
                logger.Info(pcinfo);
            }
            catch (Exception ex)
            {
                logger.Error("Get Pc Info Main===>" + ex.ToString());
            }

            // Activated and Deactivated are re-subscribed without duplicates. The account center
            // poll runs only while the application has focus.
            System.Windows.Application.Current.Activated -= OnAppActivated;
            System.Windows.Application.Current.Deactivated -= OnAppDeactivated;
            System.Windows.Application.Current.Activated += OnAppActivated;
            System.Windows.Application.Current.Deactivated += OnAppDeactivated;
        }
        /// <summary>
        /// After a language switch, the window's resource dictionaries are reloaded from this
        /// assembly and the analytics trial state is sent again.
        /// </summary>
        void MainWindow_LanguageChangedEvent(object sender, LanguageChangedEventArgs e)
        {
            var lang = IoC.Get<ILanguageService>();
            WindowManager.SetResourceDictionary(lang.GetDefaultResourceDictionarys(GetType().Assembly));

            this.SetGATrialState();
            this.IsLogin.Value = this.IsLogin.Value;
        }

        /// <summary>
        /// The dialog is owned by Application.Current.MainWindow, which ModernWindow_Loaded sets to
        /// this window. Any exception while showing it is logged and swallowed.
        /// </summary>
        private void ShowRegisterLimitDialog(bool hasEnchageImageTip = false)
        {
            try
            {
                RegisterLimitDialog dialog = new RegisterLimitDialog(hasEnchageImageTip);
                dialog.Owner = System.Windows.Application.Current.MainWindow;
                dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                dialog.ShowDialog();
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("ShowRegisterLimitDialog:{0}", ex));
            }
        }

        /// <summary>
        /// Each handler is removed before it is added, so calling this again does not duplicate it.
        /// RegisterStateChangedAction is only added.
        /// </summary>
        void LoadRegisterCommand()
        {
            CommonUrlAction.BuyProductAction -= new Action<EnumBuyType>(_registerHelper_BuyProductAction);
            CommonUrlAction.ThanksRegisterAction -= new Action(_registerHelper_RegisterSuccessNaviWebUrlAction);
            CommonUrlAction.UnRegisterSuccessAction -= new Action(_registerHelper_UnRegisterSuccessAction);
            CommonUrlAction.SupportAction -= new Action(_registerHelper_SupportAction);
            CommonUrlAction.CustomerCenterAction -= new Action(_registerHelper_CustomerCenterAction);
            CommonUrlAction.RegisterQueryAction -= new Action(_registerHelper_RegisterQuerytAction);
            CommonUrlAction.GACollectAction -= GACollectAction;
            CommonUrlAction.OpenBrowserAction -= OpenBrowser;

            CommonUrlAction.BuyProductAction += new Action<EnumBuyType>(_registerHelper_BuyProductAction);
            CommonUrlAction.ThanksRegisterAction += new Action(_registerHelper_RegisterSuccessNaviWebUrlAction);
            CommonUrlAction.UnRegisterSuccessAction += new Action(_registerHelper_UnRegisterSuccessAction);
            CommonUrlAction.SupportAction += new Action(_registerHelper_SupportAction);
            CommonUrlAction.CustomerCenterAction += new Action(_registerHelper_CustomerCenterAction);
            CommonUrlAction.RegisterQueryAction += new Action(_registerHelper_RegisterQuerytAction);
            CommonUrlAction.GACollectAction += GACollectAction;
            CommonUrlAction.OpenBrowserAction += OpenBrowser;
            CommonUrlAction.RegisterStateChangedAction += OnRegisterStateChanged;

            // Gives CommonUrlAction a fresh HttpRequestHelper singleton (isNewSignton true) as its
            // HTTP transport.
            CommonUrlAction.InitHttpRequest(TS.Common.Helper.IoC.GetOrNewSigton<UltData_Android.Helper.HttpRequestHelper>(isNewSignton: true) as IHttpRequestBase);
        }

        /// <summary>
        /// Shared payload for CloseDiscountChangedEvent. True means the discount icon may be shown,
        /// false hides it.
        /// </summary>
        private NotifyData<bool> showgift = new NotifyData<bool>(false);
        /// <summary>
        /// Static event that the constructor subscribes this window's discount handler to.
        /// NewUpdatePayStatus and the register callbacks raise it with showgift.
        /// </summary>
        public static event EventHandler<NotifyData<bool>> CloseDiscountChangedEvent;

        /// <summary>
        /// Static event raised with true only for RegisterResultValidateOK and with false for every
        /// other result.
        /// </summary>
        public static event EventHandler<bool> RegisterStateChangedEvent;

        ILog logger = AppService.Component.LogManager.GetLog4logger("MainWindow");

        /// <summary>
        /// Account-center status update. It works out entitlement, sets the discount icon and the
        /// QuestUninstall marker to match, raises the register-state callbacks, then updates the
        /// bound flags and the analytics trial state.
        /// </summary>
        public void NewUpdatePayStatus(bool IsLoggedIn, RegisterResult rr, int sourceFrom)
        {
            // For a logged-in update with sourceFrom 0, the account is logged out and its info
            // cleared before entitlement is checked again.
            if (IsLoggedIn && sourceFrom == 0)
            {
                NewRegisterBuyHelper.LogoutAndClearAccountInfo();
            }
            string RegisterEmail;
            var isPay = ComRegisterHelper.CanUseFeatureAccountCenterV3(out RegisterEmail);
            logger.Info("AC3 mainwindow update: isLogin " + IsLoggedIn + ", isPay " + isPay + ", sourceFrom " + sourceFrom);
            // Paying users get no discount icon: isPay true gives showgift false.
            showgift.Value = !isPay;
            CloseDiscountChangedEvent?.Invoke(null, showgift);
            string appPathDir = System.AppDomain.CurrentDomain.BaseDirectory;
            string registerLocalRecord = Path.Combine(appPathDir, "QuestUninstall");

            // The marker file exists exactly when the account is paid. Both branches then call
            // OnRegisterStateChanged with the same arguments.
            if (isPay)
            {
                if (!File.Exists(registerLocalRecord))
                {
                    File.Create(registerLocalRecord).Dispose();
                }
                OnRegisterStateChanged(rr, new RegisterInfoModel { RegisterEmail = RegisterEmail });
            }
            else
            {
                if (File.Exists(registerLocalRecord))
                {
                    File.Delete(registerLocalRecord);
                }
                OnRegisterStateChanged(rr, new RegisterInfoModel { RegisterEmail = RegisterEmail });
            }
            IsRegister.Value = isPay;
            IsLogin.Value = IsLoggedIn;

            SetGATrialState();

            // Polling stops once the user is logged out or has paid. It keeps running only for a
            // logged-in account without an entitlement.
            if (!IsLoggedIn|| isPay)
            {
                ComRegisterHelper.StopAccountCenterPoll();
            }
        }

        /// <summary>
        /// Resumes the account-center poll when the app gains focus and pauses it when the app
        /// loses focus, through the handlers hooked in the constructor.
        /// </summary>
        private void OnAppActivated(object sender, EventArgs e)
        {
            ComRegisterHelper.ResumeAccountCenterPoll();
        }
        private void OnAppDeactivated(object sender, EventArgs e)
        {
            ComRegisterHelper.PauseAccountCenterPoll();
        }

        /// <summary>
        /// Maps AC3 entitlement to uninstaller status 3, and anything else to 2. Only status 3
        /// registers the email with the guard process.
        /// </summary>
        void OnRegisterStateChanged(RegisterResult result, RegisterInfoModel info)
        {
            RegisterStateChangedEvent?.Invoke(null, result == RegisterResult.RegisterResultValidateOK);
            string uploadEmail;
            var isAC3 = ComRegisterHelper.CanUseFeatureAccountCenterV3(out uploadEmail);
            var registerState = isAC3 ? 3 : 2;
            UninstallerHelper.UpdateUserRegistryStatus(registerState, "");
            if (registerState == 3)
            {
                GuardProcessHelper.AddEmailToReg(uploadEmail);
            }
        }

        private void OpenBrowser(string url)
        {
            WebSiteHelper.OpenWebSite(url);
        }

        /// <summary>
        /// Static and resolves the analytics manager on every call, so it does not depend on this
        /// instance's _gAManager.
        /// </summary>
        private static void GACollectAction(string c, string a, string l)
        {
            IGAManager _gService = IoC.Get<IGAManager>();
            _gService.AsynSendGAReport(c, a, l);
        }

        /// <summary>
        /// Support, customer-center and register-query requests each open a product link through
        /// the __nca5b25da1ca0d18ff8ad9751 instance, with their own ProductLinkType.
        /// </summary>
        void _registerHelper_SupportAction()
        {
            __nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(ProductLinkType.kProductLinkType_MacSupport);
        }

        void _registerHelper_CustomerCenterAction()
        {
            __nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(ProductLinkType.kProductLinkType_Custservice);
        }

        void _registerHelper_RegisterQuerytAction()
        {
            __nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(ProductLinkType.kProductLinkType_RegisterQuery);
        }

        /// <summary>
        /// On the CN site the register window is closed before the buy page opens, except for
        /// kEnumBuyType_2IT_FromMain requests.
        /// </summary>
        void _registerHelper_BuyProductAction(EnumBuyType obj)
        {
            if (SiteHelper.IsCNSite && obj != EnumBuyType.kEnumBuyType_2IT_FromMain)
            {
                NewRegisterBuyHelper.CloseRegisterWin();
            }
            LinkHelper.JumpBuy();
        }

        /// <summary>
        /// After a successful registration, the email is logged and written to the guard registry
        /// and the success page is opened. The uninstaller status is then set to 3 or 2 from the
        /// same AC3 check.
        /// </summary>
        void _registerHelper_RegisterSuccessNaviWebUrlAction()
        {
            string uploadEmail;
            var isAC3 = ComRegisterHelper.CanUseFeatureAccountCenterV3(out uploadEmail);
            logger.Info("User email(Register success): " + uploadEmail);
            GuardProcessHelper.AddEmailToReg(uploadEmail);
            __nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(ProductLinkType.kProductLinkType_RegisterSuccessNaviWebUrl, string.Empty);

            // With an AC3 entitlement the discount icon is hidden and the QuestUninstall marker is
            // created if missing.
            if (isAC3)
            {

                showgift.Value = false;
                CloseDiscountChangedEvent?.Invoke(null, showgift);
                string appPathDir = System.AppDomain.CurrentDomain.BaseDirectory;
                string registerLocalRecord = Path.Combine(appPathDir, "QuestUninstall");

                if (!File.Exists(registerLocalRecord))
                {
                    File.Create(registerLocalRecord).Dispose();
                }


            }
            var registerState = isAC3 ? 3 : 2;
            UninstallerHelper.UpdateUserRegistryStatus(registerState, "");
            SetAllDataRegitered(true);
        }

        void SetAllDataRegitered(bool value)
        {
        }

        /// <summary>
        /// The reverse of a registration: the discount icon may show again and the QuestUninstall
        /// marker is removed.
        /// </summary>
        void _registerHelper_UnRegisterSuccessAction()
        {
            SetAllDataRegitered(false);
            showgift.Value = true;
            // The discount handler is re-subscribed without duplicates before the event is raised,
            // so this window is sure to receive showgift = true.
            CloseDiscountChangedEvent -= new EventHandler<NotifyData<bool>>(DiscountsHelper_ShowDiscountChangedEvent);
            CloseDiscountChangedEvent += new EventHandler<NotifyData<bool>>(DiscountsHelper_ShowDiscountChangedEvent);
            CloseDiscountChangedEvent?.Invoke(null, showgift);
            string appPathDir = System.AppDomain.CurrentDomain.BaseDirectory;
            string registerLocalRecord = Path.Combine(appPathDir, "QuestUninstall");

            if (File.Exists(registerLocalRecord))
            {
                File.Delete(registerLocalRecord);
            }


        }

        /// <summary>
        /// A second set of CommonUrlAction handlers written as lambdas. Buying opens the purchase
        /// link and records the buy in DiscountHelper, and the thanks action sets uninstaller
        /// status 3 or 2. Lambdas cannot be removed later because they are not stored.
        /// </summary>
        void InitReigsterEvent()
        {
            CommonUrlAction.BuyProductAction += (EnumBuyType) =>
            {
                __nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(ProductLinkType.kProductLinkType_Purchase, string.Empty);
                DiscountHelper.Instance.RecordBuy();
            };
            CommonUrlAction.CustomerCenterAction += () =>
            {
                __nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(ProductLinkType.kProductLinkType_Custservice, string.Empty);
            };
            CommonUrlAction.SupportAction += () =>
            {
                __nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(ProductLinkType.kProductLinkType_MacSupport);
            };
            CommonUrlAction.RegisterQueryAction += () =>
            {
                __nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(ProductLinkType.kProductLinkType_RegisterQuery);
            };
            CommonUrlAction.ThanksRegisterAction += () =>
            {
                var registerState = ComRegisterHelper.CanUseFeatureAccountCenterV3(out _) ? 3 : 2;
                UninstallerHelper.UpdateUserRegistryStatus(registerState, "");
                __nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(ProductLinkType.kProductLinkType_RegisterSuccessNaviWebUrl, string.Empty);
            };
        }

        /// <summary>
        /// Adjusting the view after the content is changed
        /// </summary>
        private void OnContentChanged(AppService.VVM.IView view)
        {
            // A null view is ignored. Otherwise the view replaces the home grid (gd_entry), and
            // GetFunctionName is called only for its side effect of setting the current module
            // names in GetCurrentModelHelper.
            if (view != null)
            {

                currentView = view;
                this.content_host.Content = view;
                gd_entry.Visibility = System.Windows.Visibility.Collapsed;
                //数据埋点
                GetFunctionName();
            }
        }

        /// <summary>
        /// Before the WhatsApp module opens, stored backup folders are renamed and then deleted, in
        /// that order, so the deletion works on the renamed paths. TitleString is set before
        /// OnContentChanged because GetFunctionName reads it.
        /// </summary>
        private void Btn_Whatsapp_Click(object sender, RoutedEventArgs e)
        {
            logger.Info("Enter recover whatsapp data");
            RenameFolder();
            DeleteBackupedDbFiles();
            IView view = new MainView();
            TitleString.Value = "whatsapp";
            OnContentChanged(view);
            _gAManager.AsynSendGAReport("WhatsAppRecover", "openWAR", "");
            _gAManager.AsynSendGAReport("Main", "WhatsApp", "");
            _gAManager.AsynSendGAReport("Home", "Click_DeviceWhatsApp", "");
        }

        /// <summary>
        /// Like the other module buttons: the TitleString key must match a branch in
        /// GetFunctionName, or the module is reported as Home.
        /// </summary>
        private void Btn_WeChat_Click(object sender, RoutedEventArgs e)
        {
            logger.Info("Enter recover wechat data");
            IView view = new WeChatDataRecover.MainView();
            TitleString.Value = "weChat";
            OnContentChanged(view);
            _gAManager.AsynSendGAReport("WeChatRecovery", "OpenWC", "");
            _gAManager.AsynSendGAReport("Main", "WeChat", "");
            _gAManager.AsynSendGAReport("Home", "Click_DeviceWeChat", "");
        }

        private void Btn_DeleteInfo_Click(object sender, RoutedEventArgs e)
        {
            logger.Info("Enter recover lost data");
            IView view = new DeleteDataRecover.MainView();
            TitleString.Value = "deleteData";
            OnContentChanged(view);
            _gAManager.AsynSendGAReport("DeviceRecovery", "openDR", "");
            _gAManager.AsynSendGAReport("Main", "Device", "");
            _gAManager.AsynSendGAReport("Home", "Click_DeviceAndroid", "");
        }

        private void Btn_BusinessData_Click(object sender, RoutedEventArgs e)
        {
            logger.Info("Enter recover WA business data");
            IView view = new BusinessDataRecovery.MainView();
            TitleString.Value = "businessData";
            OnContentChanged(view);
            _gAManager.AsynSendGAReport("Main", "WAB", "");
            _gAManager.AsynSendGAReport("Home", "Click_DeviceWAB", "");
        }


        #endregion

        #region disocunt icon

        /// <summary>
        /// Bound flag for the discount icon, set by DiscountsHelper_ShowDiscountChangedEvent.
        /// </summary>
        private NotifyData<bool> _showDiscountIcon = new NotifyData<bool>(false);

        public NotifyData<bool> ShowDiscountIcon
        {
            get { return _showDiscountIcon; }
            set { _showDiscountIcon = value; }
        }

        private NotifyData<bool> isShowDrayImage = new NotifyData<bool>(false);
        public NotifyData<bool> IsShowDrayImage
        {
            get
            {
                return isShowDrayImage;
            }

            set
            {
                isShowDrayImage = value;
            }
        }

        /// <summary>
        /// The icon shows only when e is true and a discount was already shown or CheckDiscount
        /// finds one. Because of ||, CheckDiscount is skipped when IsShowed is true. The gray
        /// overlay is always cleared.
        /// </summary>
        private void DiscountsHelper_ShowDiscountChangedEvent(object sender, NotifyData<bool> e)
        {
            ShowDiscountIcon.Value = e.Value ? DiscountHelper.Instance.IsShowed || DiscountHelper.Instance.CheckDiscount() : false;
            IsShowDrayImage.Value = false;
            LookBuyDialogHelper.GetRegiestState(e.Value);
        }
        /// <summary>
        /// Turns the gray overlay image on or off as DiscountHelper asks.
        /// </summary>
        private void DiscountsHelper_ShowBgEvent(object sender, bool e)
        {
            IsShowDrayImage.Value = e;
        }

        private void Btn_GoogleData_Click(object sender, RoutedEventArgs e)
        {
            logger.Info("Enter recover google data");
            IView view = new GoogleDataRecovery.MainView();
            TitleString.Value = "googleData";
            OnContentChanged(view);
            _gAManager.AsynSendGAReport("Main", "Google Drive", "");
            _gAManager.AsynSendGAReport("Home", "Click_GoogleDrive", "");
        }

        #endregion

        #region register

        /// <summary>
        /// Bound registration flag, true after RegisterResultValidateOK or a paid account-center
        /// update.
        /// </summary>
        private NotifyData<bool> isRegister = new NotifyData<bool>(false);
        public NotifyData<bool> IsRegister
        {
            get { return isRegister; }
            set { isRegister = value; }
        }

        private NotifyData<bool> isLogin = new NotifyData<bool>(false);
        public NotifyData<bool> IsLogin
        {
            get { return isLogin; }
            set { isLogin = value; }
        }


        /// <summary>
        /// Set true on a validated registration only when IsChinaSite is Collapsed, which the
        /// constructor does for the "ch" and "sytalor" sites.
        /// </summary>
        private NotifyData<bool> isCheckRegister = new NotifyData<bool>(false);
        public NotifyData<bool> IsCheckRegister
        {
            get { return isCheckRegister; }
            set { isCheckRegister = value; }
        }

        /// <summary>
        /// Despite its name, this is Visible on every site except "ch" and "sytalor", where it is
        /// Collapsed.
        /// </summary>
        private NotifyData<System.Windows.Visibility> isChinaSite = new NotifyData<System.Windows.Visibility>(System.Windows.Visibility.Collapsed);
        public NotifyData<System.Windows.Visibility> IsChinaSite
        {
            get { return isChinaSite; }
            set { isChinaSite = value; }
        }


        private NotifyData<Visibility> _isWindowsStoreSite = new NotifyData<Visibility>(Visibility.Collapsed);
        public NotifyData<Visibility> IsWindowsStoreSite
        {
            get { return _isWindowsStoreSite; }
            set { _isWindowsStoreSite = value; }
        }

        /// <summary>
        /// Holds a module key ("whatsapp", "weChat", "deleteData", "businessData", "googleData"),
        /// or "ultdata" on the home screen. GetFunctionName maps it to report labels.
        /// </summary>
        private NotifyData<string> titleString = new NotifyData<string>("ultdata");
        public NotifyData<string> TitleString
        {
            get { return titleString; }
            set { titleString = value; }
        }

        /// <summary>
        /// On every measure pass while a navigation view is current, the ribbon shows that view's
        /// ribbon content, with the view's ViewModel as its DataContext, if it supplies one, and
        /// collapses otherwise. RibbonZone is shown here and hidden again by Btn_main_Click.
        /// </summary>
        protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
        {
            if (NavigationHelper.CurrentView != null)
            {
                ContentControl ribbonContent = null;
                if (NavigationHelper.CurrentView is IRibbonContent)
                {
                    ribbonContent = (NavigationHelper.CurrentView as IRibbonContent).RibbonContentProperty;
                }
                if (ribbonContent != null)
                {
                    content_ribbon.Visibility = System.Windows.Visibility.Visible;
                    ribbonContent.DataContext = NavigationHelper.CurrentView.ViewModel;
                    content_ribbon.Content = ribbonContent;
                }
                else
                {
                    content_ribbon.Visibility = System.Windows.Visibility.Collapsed;
                }
                RibbonZone.Visibility = System.Windows.Visibility.Visible;
            }
            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// Going home lets the current view veto through IBackToMain.OnBackToMain(ref cancel). A
        /// view that does not implement it cannot stop the return.
        /// </summary>
        private void Btn_main_Click(object sender, RoutedEventArgs e)
        {
            if (NavigationHelper.CurrentView != null)
            {
                if (NavigationHelper.CurrentView is IBackToMain)
                {
                    IBackToMain iBackToMain = NavigationHelper.CurrentView as IBackToMain;
                    bool cancel = false;
                    iBackToMain.OnBackToMain(ref cancel);
                    if (cancel)
                        return;
                }
            }
            // Teardown order: clear the navigation view, hide the ribbon, show the home grid,
            // dispose the module view, then empty the host.
            NavigationHelper.CurrentView = null;
            RibbonZone.Visibility = System.Windows.Visibility.Collapsed;
            gd_entry.Visibility = System.Windows.Visibility.Visible;
            currentView.Dispose();
            this.content_host.Content = null;

            TitleString.Value = "ultdata";
            GoogleDataRecovery.Helper.TempInfoHelper.isOverInitialization = true;
        }

        /// <summary>
        /// Only a current view that implements IWindowClosing can cancel the close, and only in
        /// that case does the cleanup run. With no such view the window closes with no cleanup
        /// here.
        /// </summary>
        private void ModernWindow_Closing(object sender, CancelEventArgs e)
        {
            if (NavigationHelper.CurrentView != null)
            {
                if (NavigationHelper.CurrentView is IWindowClosing)
                {
                    IWindowClosing closing = NavigationHelper.CurrentView as IWindowClosing;
                    bool cancel = false;
                    closing.OnClosing(ref cancel);
                    e.Cancel = cancel;
                    if (!e.Cancel)
                    {
                        logger.Info(string.Format("start Close program {0}", cancel));
                        RenameFolder();
                        DeleteBackupedDbFiles();
                        // The cache deletion runs on a background task that is not awaited, so
                        // closing does not wait for it.
                        Task.Factory.StartNew(() =>
                        {
                            DeleteDataRecover.Helper.TempInfoHelper.DelectCacheFileClose();
                            WeChatDataRecover.Helper.SavePathHelper.DelectCacheFile();
                        });
                        logger.Info("Close program");
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// Runs once the window is loaded: it sets the title and main window, starts registration
        /// checks, crash hooks and device analytics, checks for updates, and clears dump files.
        /// </summary>
        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {

            this.Title = TSApplication.appConfig.Name;

            // Dialogs that use Application.Current.MainWindow as their owner, such as
            // ShowRegisterLimitDialog, attach to this window from here on.
            System.Windows.Application.Current.MainWindow = this;
            ComRegisterHelper.AutoLogonAtLaunch();
            // CheckRegisterCodeState only subscribes a callback, which itself switches to the UI
            // thread, so running it on a pool thread does not touch UI state directly.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                CheckRegisterCodeState();
            });

            IBugSplat bugsplat = IoC.Get<IBugSplat>();
            bugsplat.HappendBugSplateEvent += new EventHandler(BugSplat_HappendBugSplateEvent);

            var lang = IoC.Get<ILanguageService>();
            SendDeivceInfoGa();
            // The windows store site skips the built-in updater.
            if (TSApplication.appConfig.Site.ToLower() != "windows store")
            {
                UpdateCom.Helpers.UpdaterHelper.CheckUpdateWithAutoCheck(lang.CurrentInfo.Culture, MenuCommands.GetCurrentPid(), this);
            }

            // Before an installed update relaunches the app, adb and the driver helper are shut
            // down.
            __nf89144206863bc31c0c0e661.Instance().UpdaterInstallWillRelanchHandler += MainWindow_UpdaterInstallWillRelanchHandler;
            _gAManager.AsynSendGAReport("CrashRate", "StartupSuccess", "");
            SendDumpFiles();
            logger.Info("main window loaded");
        }

        /// <summary>
        /// Any exception from File.Exists, such as a bad path, counts as the file not existing.
        /// </summary>
        private bool FileExists(string path)
        {
            try
            {
                return File.Exists(path);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The crash message is the localized title, then "stopped working" filled in with the app
        /// name, then the log and support lines, separated by blank lines. The Yes/No answer is not
        /// used.
        /// </summary>
        private void BugSplat_HappendBugSplateEvent(object sender, EventArgs e)
        {
            string stoppWorking = string.Format(AppService.Component.Components.LanSer.GetString("error_dialog_stopped_working", this), AppService.TSApplication.appConfig.Name);
            string stoppLog = AppService.Component.Components.LanSer.GetString("error_dialog_stopped_log", this);
            string stoppSupport = AppService.Component.Components.LanSer.GetString("error_dialog_stopped_support", this);
            string stoppTip = AppService.Component.Components.LanSer.GetString("error_dialog_title", this) + stoppWorking + "\n\n" + stoppLog + "\n\n" + stoppSupport;
            Execute.OnUIThread(() =>
            {
                var result = YesNoMessageDialogCustom.ShowMessage(stoppTip, "", AppService.Component.Components.LanSer.GetString("btn_yes", this), AppService.Component.Components.LanSer.GetString("btn_no", this), MessageBoxImage.Warning, System.Windows.Application.Current.MainWindow);
            });
        }

        /// <summary>
        /// All four device events feed the same handler, so every connect, disconnect, status
        /// change or active-device change is reported as "1.ConnectDevice".
        /// </summary>
        private void SendDeivceInfoGa()
        {
            var deviceManager = IoC.Get<IDeviceManager>();
            deviceManager.DeviceConnectedEvent += new DeviceConnectedEventHandler(CollectDeviceData);
            deviceManager.DeviceDisconnectedEvent += new DeviceDisconnectedEventHandler(CollectDeviceData);
            deviceManager.DeviceStatusChangedEvent += new DeviceStatusChangedEventHandler(CollectDeviceData);
            deviceManager.ActiveDeviceChangedEvent += new ActiveDeviceChangedEventHandler(CollectDeviceData);
        }

        private void CollectDeviceData(object sender, DeviceBaseInfoEventArgs args)
        {
            CommonGA.SendDeviceIdentifErrors("1.ConnectDevice", args.Info);
        }

        /// <summary>
        /// Shutdown before relaunch: a synchronous crash-rate report, stopping the connection
        /// service, the adb SDK kill, then taskkill of adb and InstallAndDriver with their child
        /// processes.
        /// </summary>
        private void MainWindow_UpdaterInstallWillRelanchHandler(object sender, EventArgs args)
        {
            try
            {
                _gAManager.SyncSendGAReport("CrashRate", "CloseCR", "");
                logger.Info("send crashrate closecr update");
                _cnnService.Stop();
                logger.Info("pdaterInstall");
                var service = new AdbService(null);
                if (service != null)
                {

                    AdbSdkError res = AdbSdkError.AdbSdkInitFailed;
                    res = service.AdbKillService();
                    logger.Info("result====>" + res.ToString());
                }
                string output = "";
                string error = "";
                var resval = CallCmd("TASKKILL /F /IM adb.exe /T", out output, out error);
                resval = CallCmd("TASKKILL /F /IM InstallAndDriver.exe /T", out output, out error);
            }
            catch (Exception ex)
            {
                logger.Info("Kill ADB====>" + ex.ToString());
            }
            // These by-name kills sit outside the try, so they still run when an earlier step
            // throws.
            KillProcess("adb");
            KillProcess("InstallAndDriver");
        }

        /// <summary>
        /// On a background task, dump files in the base directory are inspected. The names of those
        /// created after a fixed cutoff are reported in one GA event, separated by semicolons, and
        /// then every dump is deleted. Errors for single files, and for the whole scan, are
        /// ignored.
        /// </summary>
        void SendDumpFiles()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                    FileInfo[] files = dir.GetFiles("*.dmp");
                    var checkFiles = files.Where(o => o.CreationTime > new DateTime(2022, 9, 27));
                    if (checkFiles.Any())
                    {
                        _gAManager.AsynSendGAReport("Dev_Check", "AutoDumpFiles", string.Join(";", checkFiles.Select(o => o.Name)));
                    }
                    if (files.Any())
                    {
                        foreach (var file in files)
                        {
                            try
                            {
                                file.Delete();
                            }
                            catch { }
                        }
                    }
                }
                catch (Exception)
                { }
            });
        }

        /// <summary>
        /// Runs the command through cmd /C with no window and reads all of stdout and then stderr
        /// before waiting for exit. It always returns 0.
        /// </summary>
        private int CallCmd(string strCmd, out string strOutput, out string strError)
        {
            strOutput = "";
            strError = "";
            Process p = new Process();
            p.StartInfo.FileName = "cmd.exe";
            p.StartInfo.Arguments = "/C " + strCmd;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.Start();
            strOutput = p.StandardOutput.ReadToEnd();
            strError = p.StandardError.ReadToEnd();
            p.WaitForExit();
            return 0;
        }

        /// <summary>
        /// Matches by process name without the extension and waits for each process to exit. A
        /// Win32Exception is logged, and an InvalidOperationException, as for a process that
        /// already exited, is ignored.
        /// </summary>
        private void KillProcess(string processName)
        {
            Process[] processList = Process.GetProcessesByName(processName);
            foreach (Process pro in processList)
            {
                try
                {
                    pro.Kill();
                    pro.WaitForExit();
                }
                catch (System.ComponentModel.Win32Exception ex)
                {
                    logger.Info("Kill exe====>" + ex.ToString());
                }
                catch (System.InvalidOperationException ex) { }
            }
        }

        /// <summary>
        /// Static and true until the first register-state callback of any result. So the ValidateOK
        /// from auto-logon at launch is not reported as RegisterSuccessfully, while a later
        /// registration in the same session is.
        /// </summary>
        static bool isFirstRegister = true;

        /// <summary>
        /// check the state of register code
        /// </summary>
        private void CheckRegisterCodeState()
        {

            // Builds the register-state callback and subscribes it to
            // CommonUrlAction.RegisterStateChangedAction. All of its work is done on the UI
            // thread.
            string message = string.Empty;


            Action<RegisterResult, RegisterInfoModel> func = (p, q) =>
            {
                Execute.OnUIThread(() =>
                {
                    // An open register dialog is closed if the window was not registered before
                    // this result. IsRegister is read before the switch below can set it.
                    if (UltData_Android.Manager.RegisterManager.GetInstance().registerDialog != null)
                    {
                        if (!IsRegister.Value)
                        {
                            UltData_Android.Manager.RegisterManager.GetInstance().registerDialog.Close();
                            UltData_Android.Manager.RegisterManager.GetInstance().registerDialog = null;
                        }
                    }
                    string uploadEmail;
                    var registerState = ComRegisterHelper.CanUseFeatureAccountCenterV3(out uploadEmail) ? 3 : 2;
                    UninstallerHelper.UpdateUserRegistryStatus(registerState, "");
                    if (registerState == 3)
                    {
                        GuardProcessHelper.AddEmailToReg(uploadEmail);
                    }
                    // Only ValidateOK and AccountDataNull change state. Other results fall through
                    // to clearing the first-time flag and sending the trial state again.
                    switch (p)
                    {
                        case RegisterResult.RegisterResult_Uninit:
                            break;

                        case RegisterResult.RegisterResultValidateOK:
                            IsRegister.Value = true;

                            IsLogin.Value = true;
                            string appcation = AppDomain.CurrentDomain.BaseDirectory;
                            string questExePath = System.IO.Path.Combine(appcation, "QuestUninstall");
                            if (!System.IO.File.Exists(questExePath))
                            {
                                System.IO.File.Create(questExePath).Dispose();
                            }
                            if (IsChinaSite.Value == System.Windows.Visibility.Collapsed)
                            {
                                IsCheckRegister.Value = true;
                            }
                            else
                            {
                                IsCheckRegister.Value = false;
                            }
                            logger.Info("isFirstCheckRegister111:" + isFirstRegister);
                            SetGATrialState();
                            // Example: on launch, auto-logon gives ValidateOK while
                            // isFirstRegister is true, so nothing is reported and the flag becomes
                            // false. A manual registration later gives ValidateOK again and is
                            // reported.
                            if (!isFirstRegister)
                            {
                                _gAManager.AsynSendGAReport("Register", "RegisterSuccessfully", GetFunctionName());
                                logger.Info("Register:RegisterSuccessfully:" + GetFunctionName());
                            }
                            if (GetFunctionName() == "RecoverLostData")
                            {
                                _gAManager.AsynSendGAReport("DeviceRecovery", "RegSucc", NewAuthorHelper.GetClickName(NewAuthorHelper.selectedTag));
                            }
                            isFirstRegister = false;
                            break;

                        case RegisterResult.RegisterResultEmailNoMatch:
                        case RegisterResult.RegisterResultEmailNoExist:
                            break;
                        case RegisterResult.RegisterResultEmailInputErr:
                            break;
                        case RegisterResult.RegisterResultEmailNotBinded:
                            break;
                        case RegisterResult.RegisterResultEmailBanned:
                            message = AppService.Component.Components.LanSer.GetString("register_dialog_black_list", this);
                            break;
                        case RegisterResult.RegisterResultEmailBuyNothing:
                            message = AppService.Component.Components.LanSer.GetString("register_dialog_no_buy_item", this);
                            break;
                        // Returns early after doing the same flag clear and trial update as the
                        // common tail below.
                        case RegisterResult.RegisterResultAccountDataNull:
                            isFirstRegister = false;
                            SetGATrialState();
                            return;
                        case RegisterResult.RegisterResultSocketTimeOut:
                            break;
                        case RegisterResult.RegisterResultNetWorkError:
                            break;

                        default:
                            break;
                    }
                    isFirstRegister = false;
                    SetGATrialState();

                });
            };
            // The callback is added without a prior removal. ModernWindow_Loaded is the only
            // caller here.
            CommonUrlAction.RegisterStateChangedAction += new Action<RegisterResult, RegisterInfoModel>(func);
        }

        /// <summary>
        /// set value of Trial
        /// </summary>
        private void SetGATrialState()
        {

            // Sends the AC3 entitlement, the email and the PID from __nca5b25da1ca0d18ff8ad9751 to
            // the analytics manager as the trial state.
            string uploadEmail;
            var isAC3 = ComRegisterHelper.CanUseFeatureAccountCenterV3(out uploadEmail);

            _gAManager.SetGATrialState(isAC3, uploadEmail, __nca5b25da1ca0d18ff8ad9751.Instance().GetPID());
        }

        /// <summary>
        /// Starts cmd and writes rmdir /S /Q and exit to its input without waiting for it to
        /// finish. The removal may still be running when this returns, which is why the caller
        /// sleeps and checks again.
        /// </summary>
        public static void DeleteFolder(string path)
        {
            using (Process process = new Process())
            {
                process.StartInfo.FileName = "cmd.exe";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.CreateNoWindow = true;
                process.Start();          //启动程序
                //向cmd窗口发送输入信息
                process.StandardInput.WriteLine("rmdir \"" + path + "\" /S /Q");
                process.StandardInput.WriteLine("exit");
                process.StandardInput.Flush();
            }
        }

        /// <summary>
        /// Deletes the backup database files.
        /// </summary>
        private bool DeleteBackupedDbFiles()
        {
            // For each stored WhatsApp backup record: a missing folder only drops the record,
            // while an existing folder gets up to two rmdir attempts and its record is dropped
            // once the folder is gone. The result is always true.
            bool success = true;
            string path = string.Empty;

            var whatsAppSerializerServer = BackupFileInfoSerializerServer.GetWhatsAppSerializerToJsonInstance();
            List<BackupFileInfo> backupFileInfos = new List<BackupFileInfo>();
            whatsAppSerializerServer.LoadBackupFileInfos(ref backupFileInfos);
            foreach (BackupFileInfo info in backupFileInfos)
            {
                path = info.Path;
                // A record whose folder no longer exists is removed without any delete attempt.
                if (!System.IO.Directory.Exists(path))
                {
                    whatsAppSerializerServer.DeleteBackupFileInfo(info);
                    continue;
                }
                try
                {

                    // With retryCount 2: delete, sleep 300 ms, count 1; if the folder still
                    // exists, delete again, sleep, count 0, and stop whether or not the folder is
                    // gone.
                    int retryCount = 2;
                    do
                    {
                        DeleteFolder(path);
                        Thread.Sleep(300);
                        retryCount--;
                    } while (System.IO.Directory.Exists(path) && retryCount > 0);
                }
                catch (Exception ex)
                {
                    string str = ex.Message;
                }
                finally
                {
                    // The record is kept when the folder survives, so a later call tries it again.
                    if (!System.IO.Directory.Exists(path))
                    {
                        whatsAppSerializerServer.DeleteBackupFileInfo(info);
                    }
                }
            }
            try
            {
                // path holds the last record's path, or is empty when there were none, and
                // Directory.Exists("") is false. A last folder that survived the cmd attempts gets
                // one managed recursive delete.
                if (path != null)
                {
                    if (System.IO.Directory.Exists(path))
                    {
                        System.IO.Directory.Delete(path, true);
                    }
                }
            }
            catch
            {

            }

            return success;
        }

        #region deletecachefolder
        private void DeleteTencentBackup()
        {
            FileHelper.DeleteTencentBackup();
        }
        /// <summary>
        /// The WeChat working folder sits on the drive with the most free space. A managed
        /// recursive delete is tried first, then up to two cmd rmdir fallbacks while the folder
        /// still exists. If an exception is thrown, one more cmd removal is tried.
        /// </summary>
        private void DeleteWeChatBackup()
        {
            string path = System.IO.Path.Combine(WeChatDataRecover.Helper.DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_WeChat");
            try
            {
                //深度清理生成的微信数据
                if (System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.Delete(path, true);
                }
                // There is no wait between the two checks, so the second attempt may start while
                // the first rmdir is still running.
                for (int i = 0; i < 2; i++)
                {
                    if (System.IO.Directory.Exists(path))
                    {
                        logger.Error("DelectCacheFile===>1Delect");
                        CmdDelDir(path);

                    }
                }
            }
            catch (Exception ex)
            {
                CmdDelDir(path);
                logger.Info("Exception wechat TempSavePath====>" + path);
                logger.Error("wechat DelectCacheFile===>:" + ex.ToString());
            }
        }
        /// <summary>
        /// Quotes the path so spaces work and runs rmdir /s/q through RunCmd. Errors are logged.
        /// </summary>
        public void CmdDelDir(string fullPath)
        {
            try
            {
                string cmd = "rmdir /s/q " + "\"" + fullPath + "\"";
                RunCmd(cmd, out _);
            }
            catch (Exception ex)
            {
                logger.Error("CmdDelDir:" + ex.ToString());
            }
        }
        /// <summary>
        /// Runs one command line in a hidden cmd and returns everything it wrote to stdout.
        /// </summary>
        public static void RunCmd(string cmd, out string output)
        {
            //定义输出字符串
            output = string.Empty;
            //设置Cmd命令的输入格式
            cmd = cmd.Trim().TrimEnd('&') + "&exit";
            //定义进程
            using (Process p = new Process())
            {
                var sys32Path = Environment.GetFolderPath(Environment.SpecialFolder.System);
                var cmdPath = System.IO.Path.Combine(sys32Path, "cmd.exe");
                //配置进程启动参数
                p.StartInfo.FileName = "cmd.exe";
                // The outer cmd /c starts the system cmd.exe by full path, and that inner shell
                // reads the command from redirected stdin. Before this, trailing ampersands are
                // trimmed and "&exit" is appended, so a command ending in & becomes one ending in
                // &exit and the shell closes once it is done.
                p.StartInfo.Arguments = "/c " + cmdPath;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.Verb = @"RunAs";
                //启动进程
                p.Start();
                // stderr is read asynchronously so it does not block while stdout is read to the
                // end on this thread.
                p.BeginErrorReadLine();
                //输入Cmd命令
                p.StandardInput.WriteLine(cmd);
                p.StandardInput.AutoFlush = true;
                //获取输出信息
                output = p.StandardOutput.ReadToEnd();
                //等待进程直至进程退出
                p.WaitForExit();
                //关闭进程
                p.Close();
            }
        }
        #endregion

        /// <summary>
        /// Rename folder
        /// </summary>
        private void RenameFolder()
        {
            // Moves each stored WhatsApp backup folder to a sibling named temp.com.whatsapp and
            // rewrites its record with the new path. Failures for one record are logged and the
            // loop goes on.
            try
            {
                var whatsAppSerializerServer = BackupFileInfoSerializerServer.GetWhatsAppSerializerToJsonInstance();
                List<BackupFileInfo> backupFileInfos = new List<BackupFileInfo>();
                BackupFileInfo info = null;
                whatsAppSerializerServer.LoadBackupFileInfos(ref backupFileInfos);
                foreach (var backupfile in backupFileInfos)
                {
                    try
                    {
                        info = backupfile;
                        string path = info.Path;
                        // Example: C:\x\com.whatsapp gives the parent C:\x\ and the target
                        // C:\x\temp.com.whatsapp. A path with no backslash gives an empty parent,
                        // so the target is the relative name alone. A target that already exists
                        // makes Directory.Move throw, and that record keeps its old path.
                        int endIndex = path.LastIndexOf('\\');
                        string temppath = path.Substring(0, endIndex + 1);
                        temppath = System.IO.Path.Combine(temppath, "temp.com.whatsapp");
                        System.IO.Directory.Move(path, temppath);
                        whatsAppSerializerServer.DeleteBackupFileInfo(backupfile);
                        info.Path = temppath;
                        whatsAppSerializerServer.WriteBackupFileInfo(info);
                    }
                    catch (Exception ex)
                    {
                        logger.Error("MainWindow.RenameFolder Exception===>" + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("MainWindow.RenameFolder forst try Exception===>" + ex.Message);
            }
        }

        /// <summary>
        /// The Run element's text is set to the configured app name when it loads.
        /// </summary>
        private void AppName_Loaded(object sender, RoutedEventArgs e)
        {
            var run = sender as Run;

            run.Text = AppService.TSApplication.appConfig.Name;
        }

        /// <summary>
        /// Maps the TitleString key to a report label and sets
        /// GetCurrentModelHelper.currentModelName to match. "Home" leaves currentModelName as it
        /// was, but still copies it into mainModuleName.
        /// </summary>
        private string GetFunctionName()
        {
            string message = string.Empty;

            if (TitleString.Value == "whatsapp")
            {
                message = "WhatsAppRecover";
                GetCurrentModelHelper.currentModelName = "WhatsApp";
            }
            else if (TitleString.Value == "weChat")
            {
                message = "WeChat";
                GetCurrentModelHelper.currentModelName = "WeChat";
            }
            else if (TitleString.Value == "deleteData")
            {
                message = "RecoverLostData";
                GetCurrentModelHelper.currentModelName = "Device";
            }
            else if (TitleString.Value == "businessData")
            {
                message = "WAB";
                GetCurrentModelHelper.currentModelName = "WAB";
            }
            else if (TitleString.Value == "googleData")
            {
                message = "Google";
                GetCurrentModelHelper.currentModelName = "GoogleDrive";
            }
            else
            {
                message = "Home";
            }
            GetCurrentModelHelper.mainModuleName = GetCurrentModelHelper.currentModelName;
            return message;
        }
        /// <summary>
        /// Reads the OS caption through WMI. It returns "Unknown" when there is no result or the
        /// query throws.
        /// </summary>
        public string GetOSVersion()
        {
            string osVersion;
            //获取Win版本
            try
            {
                ManagementObjectSearcher objMOS = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
                var os = objMOS.Get().Cast<ManagementObject>().Select(x => x.GetPropertyValue("Caption")).FirstOrDefault();
                osVersion = os == null ? "Unknown" : os.ToString();
            }
            catch (Exception ex)
            {
                logger.Info("Get_OSVersion Exception===>" + ex.ToString());
                osVersion = "Unknown";
            }
            return osVersion;

        }
        /// <summary>
        /// Asks WMI for the processor AddressWidth.
        /// </summary>
        public static int GetOSBit()
        {
            try
            {
                string addressWidth = string.Empty;
                ConnectionOptions options = new ConnectionOptions();
                ManagementScope scope = new ManagementScope("\\\\localhost", options);
                ObjectQuery sq = new ObjectQuery("select AddressWidth from Win32_Processor");
                ManagementObjectSearcher sercher = new ManagementObjectSearcher(scope, sq);
                ManagementObjectCollection collection = sercher.Get();
                // With several processors, the last one's value is kept.
                foreach (ManagementObject m in collection)
                {
                    addressWidth = m["AddressWidth"].ToString();
                }
                // With no processor rows the string stays empty and int.Parse throws, so this
                // case, like any other failure, returns 32.
                return int.Parse(addressWidth);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return 32;
            }
        }
        #region Jump Web
        /// <summary>
        /// Navigates inside _view's NavigationFrame to the Google login start page.
        /// </summary>
        private void GotoWebLogin(object sender, RoutedEventArgs e)
        {
            NavigationHelper.GoToPage("/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleLoginBeginView.xaml", _view.NavigationFrame);
        }

        #endregion
    }
}
