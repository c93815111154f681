// Stand-in for the maker's native wrapper DllWrapper: the registration result codes.
namespace DllWrapper.Register
{
    public enum RegisterResult
    {
        Success = 0,
        NoRegist,
        RegisterResult_Uninit,
        RegisterResultValidateOK,
        RegisterResultEmailNoMatch,
        RegisterResultEmailNoExist,
        RegisterResultEmailInputErr,
        RegisterResultEmailNotBinded,
        RegisterResultEmailBanned,
        RegisterResultEmailBuyNothing,
        RegisterResultAccountDataNull,
        RegisterResultSocketTimeOut,
        RegisterResultNetWorkError,
    }
}
