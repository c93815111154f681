/*
 * Enumerates backup analysis categories; None is 0 and the later members count up from 1 in order.
 */
namespace GoogleDataRecovery.Models
{
    public enum BackupAnalysisType
    {
        None =0,
        Contacts,
        Message,
        MessageAttachments,
        Calls,
        Calendars,
        CalendarsAttachments,
        Wifi,
    }
}
