// Stand-in for the maker's account service library AccountCenterV3. Its server always refuses:
// no silent login, a login attempt is answered with RegisterResultCode.Refused, no user has
// entitlements (GetUserEntitlements is null), and no device is registered. Only a test may set
// entitlements (SetEntitlementsForTests, visible to the Tests assembly).
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AccountCenterV3.Models;
using AccountCenterV3.Services.Interfaces;
using AccountCenterV3.Utils.Config;

[assembly: InternalsVisibleTo("Tests")]

namespace AccountCenterV3.Services.Interfaces
{
    public interface ILogger
    {
        void Debug(string message);
        void Info(string message);
        void Warn(string message);
        void Error(string message, Exception ex = null);
    }

    public interface IRequestExternalAccountInfo
    {
        ExternalAccountInfo RequestAccountInfo();
        ExternalAccountInfo RequestLicenseKey(string email, string passwordOrRegCode);
    }
}

namespace AccountCenterV3.Services
{
    public class AccountCenterInitializationOptions
    {
        public string ConfigPath { get; set; }
        public ILogger Logger { get; set; }
        public IRequestExternalAccountInfo RequestExternalAccountInfo { get; set; }
        public ProductInfoMappingConfiguration ProductInfoMapping { get; set; }
        public ProductConfigSection ProductConfigSection { get; set; }
    }

    public class AccountCenterManager
    {
        public static AccountCenterManager Instance { get; } = new AccountCenterManager();

        ILogger _logger;
        UserEntitlements _entitlements;
        EntitlementsPollingState _pollingState = EntitlementsPollingState.Stopped;

        public event EventHandler<LoginStateChangedEventArgs> OnLoginStateChanged;
        public event EventHandler<UserEntitlementsChangedEventArgs> OnUserEntitlementsChanged;
        public event EventHandler<GaNotifyEventArgs> OnGaNotify;
        public event EventHandler<ExternalLinkRequestedEventArgs> OnExternalLinkRequested;

        public void Initialize(AccountCenterInitializationOptions options)
        {
            _logger = options?.Logger;
            _logger?.Info("Account service stand-in initialized: every request is refused.");
        }

        public Task<bool> TrySilentLoginAsync() => Task.FromResult(false);

        /// <summary>No login window: the server refuses the login at once.</summary>
        public void ShowLoginWindow()
        {
            _logger?.Info("Login refused.");
            OnLoginStateChanged?.Invoke(this, new LoginStateChangedEventArgs { ResultCode = RegisterResultCode.Refused });
        }

        public UserEntitlements GetUserEntitlements() => _entitlements;

        internal void SetEntitlementsForTests(UserEntitlements entitlements)
        {
            _entitlements = entitlements;
        }

        public Task<DeviceRegisterStatus> RegisterDeviceAsync(int deviceType, string deviceUuid, string deviceName)
        {
            _logger?.Info("Device registration refused.");
            return Task.FromResult(DeviceRegisterStatus.Refused);
        }

        public void ShowDeviceLimitExceededDialog(DeviceRegisterStatus status)
        {
        }

        public void SwitchLanguage(CultureInfo culture, int pid)
        {
        }

        public EntitlementsPollingState GetEntitlementsPollingState() => _pollingState;

        public void StartEntitlementsPolling() => _pollingState = EntitlementsPollingState.Running;

        public void PauseEntitlementsPolling()
        {
            if (_pollingState == EntitlementsPollingState.Running)
                _pollingState = EntitlementsPollingState.Paused;
        }

        public void ResumeEntitlementsPolling()
        {
            if (_pollingState == EntitlementsPollingState.Paused)
                _pollingState = EntitlementsPollingState.Running;
        }

        public void StopEntitlementsPolling() => _pollingState = EntitlementsPollingState.Stopped;
    }
}
