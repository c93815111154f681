/*
 * Dialog states are normal, busy and error; the last member's value, 3, equals that count.
 */
using System.Windows;
using System.Windows.Controls;
using WhatsApp.Helper;

namespace WhatsApp.Dialogs
{
    public enum PasswordAuthentificationStatus
    {
        Normal,
        Busy,
        Error,
        MaxPasswordAuthentificationStatus
    }
}
