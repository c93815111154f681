using UltData_Android.Helper;
using Xunit;

namespace Tests.DeleteData
{
    public class LicenceTests
    {
        [Fact]
        public void RecoverToPcGateRefusesWithoutALicence()
        {
            Assert.False(ComRegisterHelper.CanUseFeatureAccountCenterV3(out var email));
            Assert.True(string.IsNullOrEmpty(email));
        }
    }
}
