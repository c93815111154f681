namespace WhatsApp.Models.BackupWhatsApp
{
    /// <summary>
    /// Picks how the chat database is obtained. Samsung phones on Android 12 and later cannot take
    /// the downgrade backup (as in the WeChat module), so they use WhatsApp's own backup; every
    /// other phone takes the downgrade backup.
    /// </summary>
    class BackupSchemeManager : IBackupScheme
    {
        public IBackupWay GetBackupWay(string man, string os)
        {
            if (string.Equals(man, "samsung", System.StringComparison.OrdinalIgnoreCase) && MajorVersion(os) >= 12)
                return new WhatsappBackupWay();
            return new DrowdownBackupWay();
        }

        /// <summary>
        /// "12.1" gives 12; an unreadable version gives 0.
        /// </summary>
        private static int MajorVersion(string os)
        {
            int major;
            int.TryParse((os ?? string.Empty).Split('.')[0], out major);
            return major;
        }
    }
}
