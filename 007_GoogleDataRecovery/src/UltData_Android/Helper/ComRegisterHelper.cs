/*
 * Routes registration and account operations to one of two back ends: the legacy
 * NewRegisterBuyHelper when SiteHelper.IsCNSite is true, or the AccountCenterManager singleton
 * otherwise, with IsUseAccountCenterV3 making that choice inside most public methods. Init has to
 * run first. It loads register.json into the shared resource helper, wires language changes, picks
 * the account domain and builds the logon banner. On the AccountCenterManager path it also builds
 * product and goods mappings from TSConfig files and subscribes handlers that push login and
 * entitlement changes to the main window on the UI thread. The query methods read entitlements on
 * demand and catch exceptions, returning fallbacks such as false, 0, -255 or an empty string. The
 * poll methods start, pause, resume or stop entitlement polling and keep
 * GlobaLvariable.Ac3PollTriggered in step with whether polling was started here.
 */
using AccountCenterV3.Models;
using AccountCenterV3.Services;
using AccountCenterV3.Services.Interfaces;
using AccountCenterV3.Utils.Config;
using AppService;
using AppService.Component;
using AppService.Core;
using CommonRegister.Helpers;
using CommonRegister.Models;
using DllWrapper.Register;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TS.Common.Helper;
using TS.Common.Helper.TSConfig;

namespace UltData_Android.Helper
{
    /// <summary>
    /// Every member is static, so callers never construct it.
    /// </summary>
    public class ComRegisterHelper
    {
        /// <summary>
        /// Logged exceptions in this class are written here at Info level; none of the catch blocks
        /// in the class rethrow.
        /// </summary>
        static ILog logger = AppService.Component.LogManager.GetLog4logger("ComRegisterHelper");
        /// <summary>
        /// Runs its steps in a fixed order: resource logger, product info, language resources,
        /// account domain, banner, and then the account-center setup.
        /// </summary>
        public static void Init()
        {
            ResourceDictionaryHelper.InitLogger(new Logger(), false);
            // register.json is resolved against the application base directory, not the working
            // directory, so the path does not depend on where the process was started.
            var productInfoSettingPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "register.json");
            var productInfo = TS.Common.Helper.ObjSerializer.JsonFileToObject<ProductInfo>(productInfoSettingPath);
            // A non-empty startup-parameter product name overrides the name read from
            // register.json; null or empty keeps the file's value.
            if (!string.IsNullOrEmpty(StartupParameterHelper.ProductName))
            {
                productInfo.ProductName = StartupParameterHelper.ProductName;
            }
            ResourceDictionaryHelper.InitProductInfo(productInfo);
            // IoC can return no language service; then no language resources are loaded here and
            // no change handler is attached.
            var languageService = AppService.Core.IoC.Get<ILanguageService>();
            if (languageService != null)
            {
                ResourceDictionaryHelper.InitLanguageResource(languageService.CurrentInfo.Culture);
                languageService.LanguageChangedEvent += OnLanguageChanged;
            }
            // The CN site gets the domestic account domain and every other site the outside
            // domain. IsUseAccountCenterV3 tests the same flag, so the CN site also stays on the
            // legacy helper everywhere else.
            if (SiteHelper.IsCNSite)
            {
                NewRegisterBuyHelper.AccountDomain = NewRegisterBuyHelper.CnDomain;
            }
            else
            {
                NewRegisterBuyHelper.AccountDomain = NewRegisterBuyHelper.OutsideDomain;
            }
            // InitAccountCenterV3 runs last and catches its own exceptions, so a failure there
            // does not undo the earlier steps.
            InitBanner();
            InitAccountCenterV3();
        }

        /// <summary>
        /// Reloads the language resources for the new culture each time the language service raises
        /// its change event.
        /// </summary>
        protected static void OnLanguageChanged(object sender, LanguageChangedEventArgs args)
        {
            ResourceDictionaryHelper.InitLanguageResource(args.NewValue.Culture);
        }

        /// <summary>
        /// Builds the logon banner: banner.png, scaled uniformly, inside a Border filled with the
        /// ThemeColorBrush resource. If that resource is missing or is not a SolidColorBrush, the
        /// as-cast gives null and the border has no background.
        /// </summary>
        protected static void InitBanner()
        {
            var image = new System.Windows.Controls.Image();
            // Relative pack-style URI into the UltData_Android assembly, so the image is loaded
            // from the assembly's resources rather than from a loose file.
            var bannerUri = new Uri(@"/UltData_Android;component/Themes/Images/banner.png", UriKind.Relative);
            var logoImageSource = new BitmapImage(bannerUri);
            image.Source = logoImageSource;
            image.Stretch = Stretch.Uniform;
            image.VerticalAlignment = VerticalAlignment.Center;

            var border = new System.Windows.Controls.Border();
            border.Background = Application.Current.TryFindResource(@"ThemeColorBrush") as SolidColorBrush;
            border.Child = image;
            ResourceDictionaryHelper.SetLogonBanner(border);
        }
        /// <summary>
        /// Attempts a login without user interaction at startup. The legacy path reports true as
        /// soon as AutoLogon returns, whatever its outcome. The AccountCenterManager path reports
        /// the silent-login result, and any exception is logged and gives false.
        /// </summary>
        public static async Task<bool> AutoLogonAtLaunch()
        {
            try
            {
                if (!IsUseAccountCenterV3())
                {
                    NewRegisterBuyHelper.AutoLogon();
                    return true;
                }
                else
                {
                    logger.Info("AC3 autologin...");
                    bool success = await AccountCenterManager.Instance.TrySilentLoginAsync();
                    return success;
                }
            }
            catch (Exception ex)
            {
                logger.Info("AC3 autologin ex: " + ex.ToString());
            }
            return false;
        }
        /// <summary>
        /// Opens the login or register UI of the active back end. A non-blank label2 first sends a
        /// "Register" show-buy event with that label; the default empty string skips that event.
        /// </summary>
        public static void AccountCenter(string label2 = "")
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(label2))
                {
                    LinkHelper.SendShowBuy("Register", label2);
                }

                if (!IsUseAccountCenterV3())
                {
                    NewRegisterBuyHelper.ShowRegister();
                }
                else
                {
                    logger.Info("AC3 show...");
                    AccountCenterManager.Instance.ShowLoginWindow();
                }
            }
            catch (Exception ex)
            {
                logger.Info("AC3 show ex: " + ex.ToString());
            }
        }
        /// <summary>
        /// Checks one device id against the account's device limit. When CheckDeviceLimit returns
        /// true, it sets needTip and shows the limit message. Exceptions from the dialog are
        /// swallowed, so needTip stays true even if nothing was shown.
        /// </summary>
        public static void DeviceLimit(string Id, FrameworkElement items, out bool needTip)
        {
            bool result;
            // The single id is wrapped in an array because CheckDeviceLimit takes a list of ids.
            if (ComRegisterHelper.CheckDeviceLimit(new string[]
            {
                    Id
            }, out result))
            {
                needTip = true;
                try
                {
                    ComRegisterHelper.ShowDeviceLimitMsg();
                }
                catch
                {
                }
            }
            else
            {
                needTip = false;
            }
        }
        /// <summary>
        /// Configures AccountCenterManager and returns at once on the legacy path. It builds the
        /// product mapping, sets TLS protocols, initializes the manager, subscribes four handlers
        /// and reloads the config. An exception is logged and skips all later steps, so a failure
        /// before Initialize leaves the manager uninitialized.
        /// </summary>
        protected static void InitAccountCenterV3()
        {
            try
            {
                if (!IsUseAccountCenterV3())
                    return;

                // May be null; the analytics handler below uses ?., so reports are dropped when no
                // manager is registered.
                var gaManager = AppService.Core.IoC.Get<IGAManager>();

                // Decides two things: whether the "4ddig" sub-product mapping is built, and
                // whether the product type is Bundle.
                bool hasSubProduct = SubProductHelper.HaveSubProduct();

                // The folder of the entry assembly; it is used for the TSConfig files and the
                // logo, while the account config, login helper image and sub-product config paths
                // use the AppDomain base directory.
                string exePath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                // TSConfig.override.json takes precedence; TSConfig.json is parsed only when
                // parsing the override gives null.
                MainProductGoodsConfig config = MainProductGoodsConfig.ParseJson(Path.Combine(exePath, "TSConfig.override.json"));

                if (config == null)
                    config = MainProductGoodsConfig.ParseJson(Path.Combine(exePath, "TSConfig.json"));

                // Stays null when no config with goods entries was found, and is then passed to
                // Initialize as null.
                ProductInfoMappingConfiguration productInfoMapping = null;

                if (config != null && config.GoodsConfigInfos != null && config.GoodsConfigInfos.Count > 0)
                {
                    // The default language is the first entry's language. The goods-id dictionary
                    // ignores case, so "EN" and "en" are one key.
                    productInfoMapping = new ProductInfoMappingConfiguration
                    {
                        MainProduct = new MainProductInfoMapping
                        {
                            DefaultLanguage = config.GoodsConfigInfos.FirstOrDefault()?.Language,
                            GoodsIdLists = new(StringComparer.OrdinalIgnoreCase)
                        },
                        SubProducts = new()
                    };

                    foreach (var item in config.GoodsConfigInfos)
                    {
                        // For a repeated language the first entry wins. For example, entries en,
                        // EN and fr give two keys, and the en key holds the first en entry's PID,
                        // currency and goods ids.
                        if (!productInfoMapping.MainProduct.GoodsIdLists.ContainsKey(item.Language))
                        {
                            // A null GoodsInfos becomes an empty id list, so that entry is still
                            // added and keeps its PID and currency.
                            productInfoMapping.MainProduct.GoodsIdLists.Add(item.Language, new LanguageGoodsMapping()
                            {
                                Pid = item.PID,
                                Currency = item.Currency,
                                Description = item.Description,
                                GoodsIds = item.GoodsInfos == null ? new List<int>() : new List<int>(item.GoodsInfos.Select(p => p.GoodsId))
                            });
                        }
                    }

                    // Sub-product data for the "4ddig" key is read from TSConfig.json in the base
                    // directory, separately from the main config, and only when a main config with
                    // goods was found.
                    if (hasSubProduct)
                    {
                        string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TSConfig.json");
                        TsConfigSubProductService configService = new();
                        SubProductPidConfig configObj = configService.ReadSubProductConfigByKey(configFile, "4ddig");
                        // Sub-product privilege display hides the device limit, while the main
                        // product's settings below show it; both show expiry date and PC limit.
                        SubProductInfoMapping subproduct4ddigInfo = new()
                        {
                            IconPath = SubProductHelper.GetSubProductIcon(SubProductType.SP_4DDIG),
                            GlobalProductName = configObj.ProductName,
                            DefaultLanguage = configObj.GoodsConfigInfos.FirstOrDefault()?.Language,
                            PrivilegeDisplay = new PrivilegeDisplayConfig()
                            {
                                ShowDeviceLimit = false,
                                ShowExpiryDate = true,
                                ShowPcLimit = true,
                                ShowTimesLimit = false
                            },
                            Languages = new()
                        };
                        foreach (var item in configObj.GoodsConfigInfos)
                        {
                            SubProductInfoMapping.LanguageInfoMapping languageInfo = new()
                            {
                                Pid = item.PID,
                                Currency = item.Currency,
                                ProductName = configObj.ProductName,
                                ProductDescription = item.Description,
                                GoodsInfos = new()
                            };
                            // Every goods entry is copied together with its IsUsed flag as
                            // IsEnabled, whereas the main-product list keeps only the ids.
                            foreach (var goods in item.GoodsInfos)
                            {
                                languageInfo.GoodsInfos.Add(new SubProductInfoMapping.SubProductGoods()
                                {
                                    Id = goods.GoodsId,
                                    IsEnabled = goods.IsUsed
                                });
                            }
                            // Each language's mapping is stored under its language code, with the
                            // sub-product's global name repeated as the product name.
                            subproduct4ddigInfo.Languages.Add(item.Language, languageInfo);
                        }
                        productInfoMapping.SubProducts.Add("4ddig", subproduct4ddigInfo);
                    }
                }

                // Sets the allowed protocols for every ServicePointManager-based connection in the
                // process to TLS 1.0, 1.1 and 1.2, before the manager is initialized.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                // ProductType is Bundle when a sub-product exists and Standalone otherwise.
                // BrandId is 2 when SiteHelper.IsGaltaNixSite is true and 1 otherwise, with a
                // brand name chosen by the same flag.
                var initOpts = new AccountCenterInitializationOptions
                {
                    ConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "account_center_config.json"),
                    Logger = new AccountCenterV3Logger(),
                    RequestExternalAccountInfo = new ExternalAccountInfoProviderV3(),
                    ProductInfoMapping = productInfoMapping,
                    ProductConfigSection = new ProductConfigSection
                    {
                        ProductName = AppService.TSApplication.appConfig.Name,
                        LoginHelperImagePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resource", "AC3LoginHelper.png"),
                        LogoPath = Path.Combine(exePath, "logo.ico"),
                        ProductType = hasSubProduct ? AccountCenterV3.Utils.Config.ProductType.Bundle : ProductType.Standalone,
                        BrandId = SiteHelper.IsGaltaNixSite ? 2 : 1,
                        BrandName = SiteHelper.IsGaltaNixSite ? "GaltaNix" : "Peldabex",
                        PrivilegeDisplay = new PrivilegeDisplayConfig
                        {
                            ShowDeviceLimit = true,
                            ShowExpiryDate = true,
                            ShowPcLimit = true,
                            ShowTimesLimit = false
                        }
                    }
                };

                var instance = AccountCenterManager.Instance;
                // The handlers are attached only after Initialize returns, so they receive only
                // events raised from then on.
                instance.Initialize(initOpts);
                logger.Info("AC3 init1");

                // Updates the main window's pay status on the UI thread. Only Success counts as
                // registered and every other code maps to NoRegist; 0 is the third argument here,
                // where the entitlements handler passes 1.
                instance.OnLoginStateChanged += (s, e) =>
                {
                    logger.Info("AC3 login state change: " + e.ResultCode.ToString() + ", " + e?.UserInfo?.Email + ", " + e?.UserInfo?.ContactEmail);
                    Execute.OnUIThread(() =>
                    {
                        // The pattern match skips the update whenever the current main window is
                        // not a MainWindow.
                        if (System.Windows.Application.Current.MainWindow is MainWindow mainwindow)
                        {
                            mainwindow.NewUpdatePayStatus(e.ResultCode == RegisterResultCode.Success,
                                  e.ResultCode == RegisterResultCode.Success ? RegisterResult.Success : RegisterResult.NoRegist,
                                  0);
                        }
                    });
                };
                // Derives the status from IsLogin, which requires a non-blank account e-mail,
                // rather than from the event's own fields.
                instance.OnUserEntitlementsChanged += (s, e) =>
                {
                    logger.Info("AC3 user entitlements change: " + e?.UserInfo?.Email + ", " + e?.UserPermissions?.Length);
                    Execute.OnUIThread(() =>
                    {
                        if (System.Windows.Application.Current.MainWindow is MainWindow mainwindow)
                        {
                            bool isStatus = IsLogin();
                            mainwindow.NewUpdatePayStatus(isStatus, isStatus ? RegisterResult.Success : RegisterResult.NoRegist, 1);
                        }
                    });
                };
                // Forwards analytics events. Without labels it sends a single report with an empty
                // label; with labels it sends the multi-label report.
                instance.OnGaNotify += (s, e) =>
                {
                    if (e.Labels == null)
                    {
                        gaManager?.AsynSendGAReport(e.Category, e.Action, "");
                    }
                    else
                    {
                        gaManager?.SendMultiLabelGAReportAsyn(e.Category, e.Action, e.Labels);
                    }
                };
                // The "support_link" key runs the feedback menu command; every other key opens a
                // browser link. A CartShop "purchase_link" starts entitlement polling and keeps
                // the event's default URL. Any other key is replaced by a fixed redirect URL
                // carrying the product PID. Key and source are compared case-insensitively.
                instance.OnExternalLinkRequested += (s, e) =>
                {
                    if (e.DccKey.Equals("support_link", StringComparison.CurrentCultureIgnoreCase))
                    {
                        MenuCommands.MenuFeedbackCommand.Execute(null);
                    }
                    else
                    {
                        string finalLink = string.Empty;
                        string curVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
                        if (e.DccKey.Equals("purchase_link", StringComparison.CurrentCultureIgnoreCase) && e.Source.Equals("CartShop", StringComparison.CurrentCultureIgnoreCase))
                        {
                            StartAccountCenterPoll();
                            finalLink = AppendTrackingCode(e.DefaultUrl, e.TrackingCode, curVersion);
                        }
                        else
                        {
                            finalLink = AppendTrackingCode("https://cbs.vendor.example/go?pid=" + TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().GetPID(), e.TrackingCode, curVersion);
                        }
                        WebSiteHelper.OpenWebSite(finalLink);
                    }
                };
                // Runs after initialization and all handler wiring; "init2" in the log shows that
                // the whole sequence completed without an exception.
                AccountCenterV3.Utils.Config.ConfigManager.Reload();
                logger.Info("AC3 init2");
            }
            catch (Exception ex)
            {
                logger.Info("AC3 init ex: " + ex.ToString());
            }
        }
        /// <summary>
        /// Returns the URL unchanged when it or the tracking code is blank, or when it already
        /// contains "a=" anywhere, for example a URL with area=5. Otherwise it appends a= after ?
        /// or &amp; (depending on whether a ? is present), then v= if a version is given. Example:
        /// ".../buy?x=1", "T9", "8.2.1" gives ".../buy?x=1&amp;a=T9&amp;v=8.2.1".
        /// </summary>
        private static string AppendTrackingCode(string url, string trackingCode, string cur_version)
        {
            if (string.IsNullOrWhiteSpace(url))
                return url;
            if (string.IsNullOrWhiteSpace(trackingCode) || url.Contains("a="))
                return url;

            return url + (url.Contains("?") ? "&" : "?") + "a=" + trackingCode + (string.IsNullOrWhiteSpace(cur_version) ? string.Empty : "&v=" + cur_version);
        }

        /// <summary>
        /// On the legacy path, logged in means IsRegisted. On the AccountCenterManager path it
        /// means entitlements exist with a non-blank user e-mail, whether or not any permission is
        /// valid. Any exception gives false.
        /// </summary>
        public static bool IsLogin()
        {
            try
            {
                if (!IsUseAccountCenterV3())
                {
                    return NewRegisterBuyHelper.IsRegisted;
                }
                else
                {
                    var am = AccountCenterManager.Instance;
                    var entitlements = am.GetUserEntitlements();
                    if (entitlements == null || entitlements?.UserInfo == null || string.IsNullOrWhiteSpace(entitlements?.UserInfo?.Email))
                        return false;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// Reports whether paid features may be used and outputs the user's e-mail, which can be
        /// null on the legacy path. On the AccountCenterManager path the e-mail is filled in even
        /// when the result is false. True needs at least one non-null permission whose ExpireTime
        /// is 0 or later than now.
        /// </summary>
        public static bool CanUseFeatureAccountCenterV3(out string userEmail)
        {
            userEmail = string.Empty;
            try
            {
                if (!IsUseAccountCenterV3())
                {
                    userEmail = NewRegisterBuyHelper.UserInfo?.email;
                    return NewRegisterBuyHelper.IsRegisted;
                }
                else
                {
                    var am = AccountCenterManager.Instance;
                    var entitlements = am.GetUserEntitlements();
                    if (!string.IsNullOrWhiteSpace(entitlements?.UserInfo?.Email))
                        userEmail = entitlements?.UserInfo?.Email;
                    if (entitlements == null || entitlements?.Permissions == null || entitlements.Permissions?.Length == 0)
                        return false;
                    // Current Unix time in seconds, taken from UtcNow. A permission whose
                    // ExpireTime equals this value fails the check, because the test is strictly
                    // greater.
                    long nowUnix = (long)(DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
                    return entitlements.Permissions.Any(p => p != null && (p.ExpireTime == 0 || p.ExpireTime > nowUnix));
                }
            }
            catch (Exception ex)
            {
                logger.Info("AC3 canuse ex: " + ex.ToString());
            }
            return false;
        }
        /// <summary>
        /// True means the limit is exceeded or the check failed. Each id is registered in turn as
        /// device type 2 named "Device", and the loop stops at the first non-Success status. For
        /// example, ids [a, b] with a Success and b NetworkError give true with isNetworkError
        /// true. An empty array gives false, and an exception gives true.
        /// </summary>
        public static bool CheckDeviceLimit(string[] deviceids, out bool isNetworkError)
        {
            isNetworkError = false;
            try
            {
                if (!IsUseAccountCenterV3())
                {
                    return NewRegisterBuyHelper.IsExceedDeviceLimit(deviceids);
                }
                else
                {
                    foreach (var id in deviceids)
                    {
                        DeviceRegisterStatus status = RegisterDeviceSync(2, id, "Device");
                        logger.Info($"AC3 check device limit...device count: {deviceids.Length}, result is {status.ToString()}");
                        isNetworkError = status == DeviceRegisterStatus.NetworkError;
                        if (status != DeviceRegisterStatus.Success)
                            return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                logger.Info("AC3 devicelimit ex: " + ex.ToString());
            }
            return true;
        }
        public static void ShowDeviceLimitMsg()
        {
            try
            {
                if (!IsUseAccountCenterV3())
                {
                    NewRegisterBuyHelper.ShowDeviceLimitDialog();
                }
                else
                {
                    logger.Info("AC3 show devicelimit msg...");
                    // DeviceNotFound is passed as the status whatever the preceding check actually
                    // returned.
                    AccountCenterManager.Instance.ShowDeviceLimitExceededDialog(DeviceRegisterStatus.DeviceNotFound);
                }
            }
            catch (Exception ex)
            {
                logger.Info("AC3 show devicelimit msg ex: " + ex.ToString());
            }
        }
        /// <summary>
        /// Blocks until the asynchronous registration finishes. Task.Run starts the call on a
        /// thread-pool thread, so its continuations do not need the caller's synchronization
        /// context, which may be the blocked UI thread.
        /// </summary>
        private static DeviceRegisterStatus RegisterDeviceSync(int deviceType, string deviceUuid, string deviceName)
        {
            return Task.Run(() => AccountCenterManager.Instance.RegisterDeviceAsync(deviceType, deviceUuid, deviceName)).GetAwaiter().GetResult();
        }
        /// <summary>
        /// Returns the number of devices allowed. -255 means the legacy user info is missing or the
        /// account has no permissions; the AccountCenterManager path reads only the first
        /// permission.
        /// </summary>
        public static int GetDeviceLimitNum()
        {
            try
            {
                if (!IsUseAccountCenterV3())
                {
                    if (NewRegisterBuyHelper.UserInfo == null)
                    {
                        logger.Info("CommonRegister.Helpers.NewRegisterBuyHelper.UserInfo is null.....");
                        return -255;
                    }
                    return NewRegisterBuyHelper.UserInfo.auth.total_devices;
                }
                else
                {
                    var am = AccountCenterManager.Instance;
                    var entitlements = am.GetUserEntitlements();
                    if (entitlements == null || entitlements?.Permissions == null || entitlements.Permissions?.Length == 0)
                        return -255;
                    return entitlements.Permissions[0].TotalDevices;
                }
            }
            catch (Exception ex)
            {
                logger.Info("AC3 get devicelimitnum ex: " + ex.ToString());
            }
            return -255;
        }
        /// <summary>
        /// The legacy path returns the uid, which is null when there is no user info. The other
        /// path returns "Uid_AccountId", for example Uid 42 and AccountId 7 give "42_7", or an
        /// empty string without user info.
        /// </summary>
        public static string GetRegUserIdStr()
        {
            try
            {
                if (!IsUseAccountCenterV3())
                {
                    return NewRegisterBuyHelper.UserInfo?.uid;
                }
                else
                {
                    var am = AccountCenterManager.Instance;
                    var entitlements = am.GetUserEntitlements();
                    if (entitlements == null || entitlements?.UserInfo == null)
                        return string.Empty;
                    return entitlements?.UserInfo?.Uid.ToString() + "_" + entitlements?.UserInfo?.AccountId;
                }
            }
            catch (Exception ex)
            {
                logger.Info("AC3 GetRegUserIdStr ex: " + ex.ToString());
            }
            return string.Empty;
        }
        /// <summary>
        /// Only the CN site uses the legacy helper. If reading the site flag throws, the
        /// AccountCenterManager path is chosen.
        /// </summary>
        public static bool IsUseAccountCenterV3()
        {
            try
            {
                if (SiteHelper.IsCNSite)
                    return false;
            }
            catch (Exception ex)
            {
                logger.Info("AC3 IsUseAC3 ex: " + ex.ToString());
            }
            return true;
        }
        /// <summary>
        /// Returns an empty string when not logged in or on error. On the legacy path it can return
        /// null when the stored user info or its e-mail is null.
        /// </summary>
        public static string GetUserEmail()
        {
            try
            {
                if (IsLogin())
                {
                    if (!IsUseAccountCenterV3())
                    {
                        return NewRegisterBuyHelper.UserInfo?.email;
                    }
                    else
                    {
                        var entitlements = AccountCenterManager.Instance.GetUserEntitlements();
                        return entitlements?.UserInfo?.Email;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Info("AC3 GetUserEmail ex: " + ex.ToString());
            }
            return string.Empty;
        }
        /// <summary>
        /// Only the legacy path returns a stored password. The AccountCenterManager path, a
        /// logged-out user and errors all give an empty string.
        /// </summary>
        public static string GetUserPasscode()
        {
            try
            {
                if (IsLogin())
                {
                    if (!IsUseAccountCenterV3())
                    {
                        return NewRegisterBuyHelper.UserInfo?.Password;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Info("AC3 GetUserEmail ex: " + ex.ToString());
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns the number of PCs allowed, or 0 when not logged in, when there are no
        /// permissions, or on error. On the AccountCenterManager path the first non-null permission
        /// supplies TotalPcs.
        /// </summary>
        public static int GetTotalPcNum()
        {
            try
            {
                if (!IsLogin())
                    return 0;
                if (!IsUseAccountCenterV3())
                {
                    return NewRegisterBuyHelper.UserInfo.auth.total_pcs;
                }
                else
                {
                    logger.Info("AC3 get user entitlements of total pcs...");
                    var entitlements = AccountCenterManager.Instance.GetUserEntitlements();
                    if (entitlements == null || entitlements?.Permissions == null || entitlements.Permissions?.Length == 0)
                        return 0;
                    return entitlements.Permissions.FirstOrDefault(x => x != null).TotalPcs;
                }
            }
            catch (Exception ex)
            {
                logger.Info("AC3 GetTotalPcNum ex: " + ex.ToString());
            }
            return 0;
        }
        /// <summary>
        /// Starts polling only for a logged-in user with no usable permission, and only from the
        /// Stopped state, and then sets Ac3PollTriggered. In every other case, such as once a valid
        /// permission exists, a running or paused poll is stopped and the flag cleared. Exceptions
        /// are ignored.
        /// </summary>
        public static void StartAccountCenterPoll()
        {
            try
            {
                if (!IsUseAccountCenterV3())
                    return;
                var pollState = AccountCenterManager.Instance.GetEntitlementsPollingState();
                if (IsLogin() && !CanUseFeatureAccountCenterV3(out _))
                {
                    if (pollState == EntitlementsPollingState.Stopped)
                    {
                        GlobaLvariable.Ac3PollTriggered = true;
                        AccountCenterManager.Instance.StartEntitlementsPolling();
                    }
                }
                else
                {
                    if (pollState != EntitlementsPollingState.Stopped)
                    {
                        GlobaLvariable.Ac3PollTriggered = false;
                        AccountCenterManager.Instance.StopEntitlementsPolling();
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Resumes only a Paused poll, and only if it was started here and the user still has no
        /// usable permission; a Running poll is left alone. Otherwise any non-stopped poll is
        /// stopped and the flag cleared.
        /// </summary>
        public static void ResumeAccountCenterPoll()
        {
            try
            {
                if (!IsUseAccountCenterV3())
                    return;
                var pollState = AccountCenterManager.Instance.GetEntitlementsPollingState();
                if (GlobaLvariable.Ac3PollTriggered && !CanUseFeatureAccountCenterV3(out _))
                {
                    if (pollState == EntitlementsPollingState.Paused)
                    {
                        AccountCenterManager.Instance.ResumeEntitlementsPolling();
                    }
                }
                else
                {
                    if (pollState != EntitlementsPollingState.Stopped)
                    {
                        GlobaLvariable.Ac3PollTriggered = false;
                        AccountCenterManager.Instance.StopEntitlementsPolling();
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Counterpart of ResumeAccountCenterPoll. It pauses a Running poll that was started here
        /// while no permission is usable, since Resume only acts on the Paused state; otherwise it
        /// stops the poll and clears the flag.
        /// </summary>
        public static void PauseAccountCenterPoll()
        {
            try
            {
                if (!IsUseAccountCenterV3())
                    return;
                var pollState = AccountCenterManager.Instance.GetEntitlementsPollingState();
                if (GlobaLvariable.Ac3PollTriggered && !CanUseFeatureAccountCenterV3(out _))
                {
                    if (pollState == EntitlementsPollingState.Running)
                    {
                        AccountCenterManager.Instance.PauseEntitlementsPolling();
                    }
                }
                else
                {
                    if (pollState != EntitlementsPollingState.Stopped)
                    {
                        GlobaLvariable.Ac3PollTriggered = false;
                        AccountCenterManager.Instance.StopEntitlementsPolling();
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Stops polling whether or not this class started it and clears Ac3PollTriggered. When
        /// polling is already stopped, nothing changes, including the flag.
        /// </summary>
        public static void StopAccountCenterPoll()
        {
            try
            {
                if (!IsUseAccountCenterV3())
                    return;
                var pollState = AccountCenterManager.Instance.GetEntitlementsPollingState();
                if (pollState != EntitlementsPollingState.Stopped)
                {
                    GlobaLvariable.Ac3PollTriggered = false;
                    AccountCenterManager.Instance.StopEntitlementsPolling();
                }
            }
            catch
            {
            }
        }
    }
}
