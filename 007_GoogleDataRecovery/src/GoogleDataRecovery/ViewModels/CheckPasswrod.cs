using AppService.Core;

namespace GoogleDataRecovery.ViewModels
{
    /// <summary>
    /// State of a WhatsApp backup password check: running, its result, the wait in seconds that
    /// the server asks for, and where the backup comes from (0: Google Drive).
    /// </summary>
    public class CheckPasswrod : PropertyChangedBase
    {
        public bool IsDoing { get; set; }

        public CheckPasswrodResult Result { get; set; } = CheckPasswrodResult.Undefine;

        public int WaitTime { get; set; }

        public int Soruce { get; set; }
    }
}
