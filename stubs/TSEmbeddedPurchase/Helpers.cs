// Stand-in for the maker's in-app purchase library TSEmbeddedPurchase (CN site). It offers no
// purchase: nothing is bought, so the program's own licence checks keep answering unpaid.
using System;
using System.Windows;
using CommonRegister.Public;
using TS.Base;
using TSEmbeddedPurchase.Services;

namespace TSEmbeddedPurchase.Helpers
{
    public static class TSChinesePurchaseInitHelper
    {
        public static event Action FeedBackFunc;
        public static event Action JumpWebBuyFunc;
        public static event Action UserAgreementFunc;
        public static event Action PrivacyPolicyFunc;
        public static event Action UserRegisterSuccesFunc;

        public static void InitLogger(ILogBase logger)
        {
            logger?.Info("Purchase stand-in: no purchase is offered.");
        }

        public static void InitGABase(IGABase gaBase)
        {
        }

        public static void InitRegisters(IRegisters registers)
        {
        }

        public static void InitNetworkRequests(IHttpRequestBase request)
        {
        }
    }

    public static class TSChinesePurchaseBaseHelper
    {
        public static string GetTSEmbeddedPurchaseVersion() => typeof(TSChinesePurchaseBaseHelper).Assembly.GetName().Version.ToString();

        public static string GetComputerInformation() => Environment.OSVersion.VersionString + (Environment.Is64BitOperatingSystem ? " x64" : " x86");
    }

    public static class TSResourceResetHelper
    {
        public static void SetProductMinPid(int pid)
        {
        }

        public static void SetOrderPriceWinBanner(FrameworkElement banner)
        {
        }
    }
}
