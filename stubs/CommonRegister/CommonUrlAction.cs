// Stand-in for the maker's register library CommonRegister: the hooks through which the library
// reports to the program (register state, links to open, analytics).
using System;
using CommonRegister.Public;
using CommonRegister.ViewModels;
using DllWrapper.Register;

namespace CommonRegister.Helpers
{
    public static class CommonUrlAction
    {
        public static event Action<RegisterResult, RegisterInfoModel> RegisterStateChangedAction;
        public static event Action<EnumBuyType> BuyProductAction;
        public static event Action ThanksRegisterAction;
        public static event Action UnRegisterSuccessAction;
        public static event Action SupportAction;
        public static event Action CustomerCenterAction;
        public static event Action RegisterQueryAction;
        public static event Action OrderFAQAction;
        public static event Action<string, string, string> GACollectAction;
        public static event Action<string> OpenBrowserAction;

        /// <summary>The stand-in sends no requests, so the channel is not kept.</summary>
        public static void InitHttpRequest(IHttpRequestBase request)
        {
        }

        internal static void RaiseRegisterStateChanged(RegisterResult result)
        {
            RegisterStateChangedAction?.Invoke(result, new RegisterInfoModel());
        }
    }
}
