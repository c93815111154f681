/*
 * Connects the embedded purchase module to this application. CommonGAImpl turns each analytics
 * call into one WeblogWrapper report. It collects the purchase-module version and computer
 * information once, reads the "Release" flag from the app config on each call, and sends ten
 * custom dimensions with the user's email. CNBuyHelper.Init hands the module its logger, this
 * analytics adapter, a RegisterManager and an HTTP helper, then sets the banner image and the link
 * callbacks. AccountCenterV3Logger sends every AccountCenterV3 log level to log4net, and
 * ExternalAccountInfoProviderV3 supplies stored or given credentials together with the license key
 * that local verification returns.
 */
using AppService.Component;
using AppService.Core;
using CommonRegister.Helpers;
using System;
using System.Windows.Media.Imaging;
using TS.Base;
using TS.Common.Helper;
using TSCommon;
using TSEmbeddedPurchase.Helpers;
using TSEmbeddedPurchase.Services;
using UltData_Android.Manager;

namespace UltData_Android.Helper
{
    /// <summary>
    /// Implements IGABase so the purchase module's analytics calls go to the purchase analytics
    /// channel.
    /// </summary>
    class CommonGAImpl : IGABase
    {
        /// <summary>
        /// Starts as the text "null" and is replaced in the constructor, so each report reuses the
        /// value read once.
        /// </summary>
        protected string _isBuyVersion = "null";
        protected string _isComputerInformation = "null";
        /// <summary>
        /// Opens "UltData_Android.exe.config" by name; ReadConfig reopens the file on each call.
        /// </summary>
        AppConfigHelper _helper = null;
        internal CommonGAImpl()
        {
            _isBuyVersion = TSChinesePurchaseBaseHelper.GetTSEmbeddedPurchaseVersion();
            _isComputerInformation = TSChinesePurchaseBaseHelper.GetComputerInformation();

             _helper = new AppConfigHelper("UltData_Android.exe.config");
        }

        public void SendGAReport(string category, string action, string label, bool isAsync)
        {
        }

        /// <summary>
        /// A pid of 0 is passed on unchanged and is replaced by the product's own PID in
        /// SendGAReportBuy.
        /// </summary>
        public void SendGAReport(int pid, string ga3id, string ga4id, string category, string action, string label = "", bool isAsync = true)
        {
            SendGAReportBuy(pid, ga3id, ga4id, category, action, label);
        }

        /// <summary>
        /// GA统计，上报到购买GA
        /// </summary>
        private void SendGAReportBuy(int pid, string ga3, string ga4, string category, string action, string label = "")
        {
            // A bare catch swallows every exception, so a failed report never reaches the caller.
            try
            {
                string _category = category;
                string _action = action;
                string _label = label;
                string _version = _isBuyVersion;
                string _productName = "Reiboot";
                string _region = "CN";
                // Read on each report, so a change to the config file shows up in the next report;
                // a missing key yields an empty string from ReadConfig.
                string _flag = _helper.ReadConfig("Release");
                string _computerinfo = _isComputerInformation;
                string _system = "Win";
                // Tests the account-center feature and discards the out value, keeping only the
                // Registered/Unregistered result.
                string _register = ComRegisterHelper.CanUseFeatureAccountCenterV3(out _) ? "Registered" : "Unregistered";
                string _plantform = "null";
                string _version1 = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // For example, pid 0 takes the value of CommonHelper.Instance().GetPID(), while
                // pid 5 is sent as 5.
                int _pid = pid == 0 ? CommonHelper.Instance().GetPID() : pid;
                // Format index n fills cd(n+1), so cd9 carries the resolved pid and cd10 the
                // executing assembly's version.
                String parameterResource = String.Format("&cd1={0}&cd2={1}&cd3={2}&cd4={3}&cd5={4}&cd6={5}&cd7={6}&cd8={7}&cd9={8}&cd10={9}",
                    _version, _productName, _region, _flag, _computerinfo, _system, _register, _plantform, _pid, _version1);
                string uid = ComRegisterHelper.GetUserEmail();

                // Reports under the GA4 id, with the registered email as the user id.
                var reportResult = DllWrapper.Weblog.WeblogWrapper.Instance().GAReportAsyn(ga4, _pid, _category, _action, _label, parameterResource, uid);
            }
            catch
            {
                // do nothing
            }
        }

    }


    class CNBuyHelper
    {
        /// <summary>
        /// 注意，这里由于使用的是Publish中一些静态资源的引用，所以初始化只能在extract这步完成后调用
        /// 如果放在Main中初始化会出现图片显示裂缝的问题
        /// </summary>
        public static void Init()
        {
            TSChinesePurchaseInitHelper.InitLogger(new Logger());    //1初始化日志
            var gaimpl = new CommonGAImpl();
            TSChinesePurchaseInitHelper.InitGABase(gaimpl);
            IRegisters register = new RegisterManager();
            TSChinesePurchaseInitHelper.InitRegisters(register);
            // Passes the HttpRequestHelper returned by IoC.GetOrNewSigton(true) as the module's
            // network layer.
            TSChinesePurchaseInitHelper.InitNetworkRequests(TS.Common.Helper.IoC.GetOrNewSigton<HttpRequestHelper>(true));
            TSResourceResetHelper.SetProductMinPid(CommonHelper.Instance().GetMainPID());


            // A relative pack URI for a resource compiled into the UltData_Android assembly.
            var uri = new Uri("/UltData_Android;component/Themes/CNBuy/Left.png", UriKind.Relative);
            BitmapImage image = new BitmapImage(uri);
            if (image != null)
            {
                // UniformToFill fills the banner area and crops the image instead of leaving empty
                // bars.
                System.Windows.Controls.Image result = new System.Windows.Controls.Image();
                result.Source = image;
                result.Stretch = System.Windows.Media.Stretch.UniformToFill;
                result.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                TSResourceResetHelper.SetOrderPriceWinBanner(result);
            }       

            // Each += adds a handler, so calling Init a second time makes each button run its link
            // twice.
            TSChinesePurchaseInitHelper.FeedBackFunc += delegate ()
            {
                CommonHelper.Instance().JumpLink(TSCommon.ProductLinkType.Ins_CQA, null);
            };
            TSChinesePurchaseInitHelper.JumpWebBuyFunc += delegate ()
            {
                CommonHelper.Instance().JumpLink(TSCommon.ProductLinkType.Ins_ProductBuy, null);
                // Records the purchase attempt only after the buy link has been opened.
                DiscountHelper.Instance.RecordBuy();
            };
            TSChinesePurchaseInitHelper.UserAgreementFunc += delegate ()
            {
                CommonHelper.Instance().JumpLink(TSCommon.ProductLinkType.Ins_UserAgreement, null);
            };
            TSChinesePurchaseInitHelper.PrivacyPolicyFunc += delegate ()
            {
                CommonHelper.Instance().JumpLink(TSCommon.ProductLinkType.Ins_PrivacyPolicy, null);
            };
            TSChinesePurchaseInitHelper.UserRegisterSuccesFunc += delegate ()
            {
                CommonHelper.Instance().JumpLink(TSCommon.ProductLinkType.Ins_ForgetPassword, null);
            };
        }
    }


    /// <summary>
    /// Writes all four levels through log4net Info; only the bracketed prefix shows the level.
    /// </summary>
    class AccountCenterV3Logger : AccountCenterV3.Services.Interfaces.ILogger
    {
        private log4net.ILog logger = AppService.Component.LogManager.GetLog4logger("AccountCenterV3Logger");

        public void Debug(string message)
        {
            logger.Info("[AC.Debug] " + message);
        }

        public void Info(string message)
        {
            logger.Info("[AC.Info] " + message);
        }

        public void Warn(string message)
        {
            logger.Info("[AC.Warn] " + message);
        }

        public void Error(string message, Exception ex = null)
        {
            // With no exception, ex?.Message is null and the line ends with a single trailing
            // space.
            logger.Info("[AC.Error] " + message + " " + ex?.Message);
        }
    }

    /// <summary>
    /// Gives AccountCenterV3 the credentials to sign in with and the license key that local
    /// verification returns.
    /// </summary>
    class ExternalAccountInfoProviderV3 : AccountCenterV3.Services.Interfaces.IRequestExternalAccountInfo
    {
        private log4net.ILog logger = AppService.Component.LogManager.GetLog4logger("ExternalAccountInfoProviderV3");

        public AccountCenterV3.Models.ExternalAccountInfo RequestAccountInfo()
        {
            // May return null, in which case the null-conditionals pass a null email and password
            // to verification and to the result.
            var accountInfo = NewRegisterBuyHelper.GetCachedUserInfoFromRegedit();

            string key = string.Empty;
            // The license key comes from the ref argument whatever the returned bool is, so the
            // result keeps whatever key the call leaves there.
            bool isvalid = DllWrapper.Weblog.WeblogWrapper.Instance().VerifyRegisterInfoLocal(accountInfo?.email, accountInfo?.Password, ref key);
            // Only the email is logged, never the password or the key.
            logger.Info($"RequestAccountInfo(): {accountInfo?.email}");
            return new AccountCenterV3.Models.ExternalAccountInfo
            {
                Email = accountInfo?.email,
                PasswordOrRegCode = accountInfo?.Password,
                LicenseKey = key,
            };
        }

        public AccountCenterV3.Models.ExternalAccountInfo RequestLicenseKey(string email, string passwordOrRegCode)
        {
            string key = string.Empty;
            // Same flow as RequestAccountInfo, but it verifies the credentials given by the caller
            // instead of the cached ones.
            bool isvalid = DllWrapper.Weblog.WeblogWrapper.Instance().VerifyRegisterInfoLocal(email, passwordOrRegCode, ref key);
            logger.Info($"RequestLicenseKey(....): {email}");
            return new AccountCenterV3.Models.ExternalAccountInfo
            {
                Email = email,
                PasswordOrRegCode = passwordOrRegCode,
                LicenseKey = key,
            };
        }
    }
}
