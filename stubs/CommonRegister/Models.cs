// Stand-in for the maker's register library CommonRegister: its data types.
namespace CommonRegister.Models
{
    public class ProductInfo
    {
        public string ProductName { get; set; }
    }

    public class AuthInfo
    {
        public int total_devices { get; set; }
        public int total_pcs { get; set; }
    }

    public class UserInfoModel
    {
        public string uid { get; set; }
        public string email { get; set; }
        public string Password { get; set; }
        public AuthInfo auth { get; set; }
    }
}

namespace CommonRegister.Public
{
    public enum EnumBuyType
    {
        kEnumBuyType_2IT_FromMain,
    }

    /// <summary>The program's HTTP channel that the library would send its requests through.</summary>
    public interface IHttpRequestBase
    {
    }
}

namespace CommonRegister.ViewModels
{
    public class RegisterInfoModel
    {
        public string RegisterEmail { get; set; }
    }
}
