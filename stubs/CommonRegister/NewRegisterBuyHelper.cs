// Stand-in for the maker's register library CommonRegister: the account and registration service
// of the CN site. Its server always refuses: nobody is logged in or registered, no account is
// cached, the device limit counts as exceeded, and refusals are reported through
// CommonUrlAction.RegisterStateChangedAction.
using CommonRegister.Models;
using DllWrapper.Register;

namespace CommonRegister.Helpers
{
    public static class NewRegisterBuyHelper
    {
        public const string CnDomain = "http://localhost/cn/";
        public const string OutsideDomain = "http://localhost/";

        public static string AccountDomain { get; set; }

        public static bool IsRegisted => false;

        public static UserInfoModel UserInfo { get; private set; }

        public static UserInfoModel GetCachedUserInfoFromRegedit() => null;

        public static void AutoLogon()
        {
            Refuse(RegisterResult.RegisterResultAccountDataNull);
        }

        public static void ShowRegister(string email = null, string code = null)
        {
            Refuse(RegisterResult.NoRegist);
        }

        public static bool AotoRegisterAccountSystem(string email, string code) => false;

        public static bool IsExceedDeviceLimit(string[] deviceIds) => true;

        public static void ShowDeviceLimitDialog()
        {
        }

        public static void CloseRegisterWin()
        {
        }

        public static void LogoutAndClearAccountInfo()
        {
            UserInfo = null;
        }

        static void Refuse(RegisterResult result)
        {
            ResourceDictionaryHelper.Logger?.Info("Register service stand-in refused: " + result);
            CommonUrlAction.RaiseRegisterStateChanged(result);
        }
    }
}
