using System;
using AccountCenterV3.Models;
using AccountCenterV3.Services;
using UltData_Android.Helper;
using Xunit;

// The licence stand-in, the IoC container and the GA module name are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Shell
{
    /// <summary>
    /// The licence gate and the device limit, through the account service stand-in (which refuses);
    /// only these tests set entitlements, and they clear them again.
    /// </summary>
    public class LicenceTests : IDisposable
    {
        /// <summary>
        /// Unix seconds, the unit ExpireTime is compared in here; the tests shift it by a minute or
        /// an hour.
        /// </summary>
        private static long Now => (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

        private static void SetPermissions(params UserPermission[] permissions)
        {
            AccountCenterManager.Instance.SetEntitlementsForTests(new UserEntitlements
            {
                UserInfo = new UserInfo { Email = "user@example.com" },
                Permissions = permissions
            });
        }

        /// <summary>
        /// xUnit builds one instance per test, so this runs after every test and no entitlements
        /// reach another test.
        /// </summary>
        public void Dispose()
        {
            AccountCenterManager.Instance.SetEntitlementsForTests(null);
        }

        [Fact]
        public void FeaturesAreRefusedWithoutALiveEntitlement()
        {
            // The login is refused, so there are no entitlements and the reported email is empty.
            AccountCenterManager.Instance.ShowLoginWindow();
            Assert.False(ComRegisterHelper.CanUseFeatureAccountCenterV3(out string email));
            Assert.Equal(string.Empty, email);
            Assert.False(ComRegisterHelper.IsLogin());

            // Expired a minute ago: the user counts as logged in and the email is reported, yet
            // the feature stays refused.
            SetPermissions(new UserPermission { ExpireTime = Now - 60 });
            Assert.False(ComRegisterHelper.CanUseFeatureAccountCenterV3(out email));
            Assert.Equal("user@example.com", email);
            Assert.True(ComRegisterHelper.IsLogin());
        }

        [Fact]
        public void ALiveOrNeverExpiringPermissionGrantsTheFeature()
        {
            // A null entry in the permission list is passed over rather than failing the check.
            SetPermissions(null, new UserPermission { ExpireTime = Now + 3600 });
            Assert.True(ComRegisterHelper.CanUseFeatureAccountCenterV3(out _));

            // ExpireTime 0 counts as never expiring.
            SetPermissions(new UserPermission { ExpireTime = 0 });
            Assert.True(ComRegisterHelper.CanUseFeatureAccountCenterV3(out _));
        }

        [Fact]
        public void DeviceLimitCountsFromTheFirstPermissionAndARefusedDeviceIsOverTheLimit()
        {
            // With no entitlements the limit reads -255; one serial is then accepted without a
            // network error, and an empty list is not.
            Assert.Equal(-255, ComRegisterHelper.GetDeviceLimitNum());
            Assert.True(ComRegisterHelper.CheckDeviceLimit(new[] { "serial-1" }, out bool networkError));
            Assert.False(networkError);
            Assert.False(ComRegisterHelper.CheckDeviceLimit(new string[0], out _));

            // Only the first permission counts: the limit is 2, not 5 or 7.
            SetPermissions(new UserPermission { TotalDevices = 2 }, new UserPermission { TotalDevices = 5 });
            Assert.Equal(2, ComRegisterHelper.GetDeviceLimitNum());
        }
    }
}
