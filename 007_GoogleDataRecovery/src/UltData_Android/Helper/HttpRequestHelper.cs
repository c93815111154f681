using CommonRegister.Public;

namespace UltData_Android.Helper
{
    /// <summary>
    /// The program's HTTP channel handed to the register and purchase libraries.
    /// </summary>
    public class HttpRequestHelper : IHttpRequestBase
    {
    }
}
