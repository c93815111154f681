// Stand-in for the maker's account service library AccountCenterV3: its data and event types.
using System;
using System.Collections.Generic;

namespace AccountCenterV3.Models
{
    public enum RegisterResultCode
    {
        Success,
        Refused,
    }

    public enum DeviceRegisterStatus
    {
        Success,
        Refused,
        NetworkError,
        DeviceNotFound,
    }

    public enum EntitlementsPollingState
    {
        Stopped,
        Running,
        Paused,
    }

    public class ExternalAccountInfo
    {
        public string Email { get; set; }
        public string PasswordOrRegCode { get; set; }
        public string LicenseKey { get; set; }
    }

    public class UserInfo
    {
        public long Uid { get; set; }
        public string AccountId { get; set; }
        public string Email { get; set; }
        public string ContactEmail { get; set; }
    }

    public class UserPermission
    {
        /// <summary>Seconds since the Unix epoch (UTC); 0 never expires.</summary>
        public long ExpireTime { get; set; }
        public int TotalDevices { get; set; }
        public int TotalPcs { get; set; }
    }

    public class UserEntitlements
    {
        public UserInfo UserInfo { get; set; }
        public UserPermission[] Permissions { get; set; }
    }

    public class LoginStateChangedEventArgs : EventArgs
    {
        public RegisterResultCode ResultCode { get; set; }
        public UserInfo UserInfo { get; set; }
    }

    public class UserEntitlementsChangedEventArgs : EventArgs
    {
        public UserInfo UserInfo { get; set; }
        public UserPermission[] UserPermissions { get; set; }
    }

    public class GaNotifyEventArgs : EventArgs
    {
        public string Category { get; set; }
        public string Action { get; set; }
        public Dictionary<string, string> Labels { get; set; }
    }

    public class ExternalLinkRequestedEventArgs : EventArgs
    {
        public string DccKey { get; set; }
        public string Source { get; set; }
        public string DefaultUrl { get; set; }
        public string TrackingCode { get; set; }
    }
}
