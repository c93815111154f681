using System.Text;
using AppService.Component;
using UltData_Android.Helper;
using UltData_Android.Manager;
using Xunit;

namespace Tests.Shell
{
    public class ShellRulesTests
    {
        [Fact]
        public void Base64KeyNameHasNoSlashAndDecodesBack()
        {
            // The standard Base64 of this name, "P8K/", contains a slash, so the helper's output
            // must differ from it and still decode back.
            const string name = "?\u00bf";
            Assert.Equal("P8K/", System.Convert.ToBase64String(Encoding.UTF8.GetBytes(name)));

            string encoded = Base64CodeHelper.Base64Encode(name);

            Assert.DoesNotContain("/", encoded);
            Assert.Equal(name, Base64CodeHelper.Base64Decode(encoded));
        }

        [Theory]
        [InlineData("Device", "Device_Android")]
        [InlineData("WhatsApp", "Device_WhatsApp")]
        [InlineData("wab", "Device_WAB")]
        [InlineData("WeChat", "Device_WeChat")]
        [InlineData("GoogleDrive", "GoogleDrive")]
        [InlineData("", "Others")]
        public void CoreFunctionFollowsTheMainModule(string module, string coreFunc)
        {
            // mainModuleName is static; restoring it in finally keeps later tests on the value
            // they started with, even when the assert fails.
            string before = GetCurrentModelHelper.mainModuleName;
            try
            {
                GetCurrentModelHelper.mainModuleName = module;
                Assert.Equal(coreFunc, new GAManager().AutoGetCoreFuncName());
            }
            finally
            {
                GetCurrentModelHelper.mainModuleName = before;
            }
        }
    }
}
