/*
 * Names six function areas, UserInfo at 0 through Wifi at 5.
 */
namespace GoogleDataRecovery.Models
{
    public enum FunType
    {
        UserInfo,
        Contacts,
        Messages,
        Call,
        Calendars,
        Wifi
    }
}
