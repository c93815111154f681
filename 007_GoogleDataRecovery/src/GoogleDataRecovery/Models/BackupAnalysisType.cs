/*
 * Backup analysis categories: None at 0, then Contacts through Wifi.
 */
namespace GoogleDataRecovery.Models
{
    public enum BackupAnalysisType
    {
        None,
        Contacts,
        Message,
        MessageAttachments,
        Calls,
        Calendars,
        CalendarsAttachments,
        Wifi
    }
}
