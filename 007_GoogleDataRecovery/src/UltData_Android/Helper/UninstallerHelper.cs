using System;
using Microsoft.Win32;

namespace UltData_Android.Helper
{
    /// <summary>
    /// What the uninstaller reads of the user, under HKCU\Software\&lt;program&gt;: the
    /// registration status (2 not registered, 3 registered) and a note.
    /// </summary>
    public static class UninstallerHelper
    {
        internal static readonly string RegistryPath = @"Software\" + typeof(UninstallerHelper).Assembly.GetName().Name;
        private static readonly log4net.ILog logger = AppService.Component.LogManager.GetLog4logger("UninstallerHelper");

        public static void UpdateUserRegistryStatus(int status, string note)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryPath))
                {
                    key.SetValue("UserStatus", status, RegistryValueKind.DWord);
                    key.SetValue("UserNote", note ?? string.Empty);
                }
            }
            catch (Exception ex)
            {
                logger.Error("UpdateUserRegistryStatus", ex);
            }
        }
    }
}
