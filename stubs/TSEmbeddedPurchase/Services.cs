// Stand-in for the maker's in-app purchase library TSEmbeddedPurchase: the interfaces through
// which it reaches the program (registration state, analytics).
namespace TSEmbeddedPurchase.Services
{
    public interface IRegisters
    {
        bool IsRegister { get; }
        bool IsEmailRegister { get; }
        void SetEmailAndCodeOnRegisterWin(string email, string code);
        bool IEmailAndCodeRegister(string email, string code);
        string GetRegisterPhone();
        bool IPhoneRegister(string phone);
        void SetPhoneOnRegisterWin(string phone);
    }

    public interface IGABase
    {
        void SendGAReport(string category, string action, string label, bool isAsync);
        void SendGAReport(int pid, string ga3id, string ga4id, string category, string action, string label = "", bool isAsync = true);
    }
}
