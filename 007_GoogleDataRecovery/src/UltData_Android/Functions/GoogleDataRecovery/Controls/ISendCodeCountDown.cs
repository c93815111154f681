/*
 * Internal contract pairing a ResendCountdown with a settable send command.
 */
using System.Windows.Input;

namespace UltData_Android.Functions.GoogleDataRecovery.Controls
{
    interface ISendCodeCountDown
    {
        ResendCountdown ResendCountdown { get; set; }
        ICommand SendCommand { get; set; }
    }
}
