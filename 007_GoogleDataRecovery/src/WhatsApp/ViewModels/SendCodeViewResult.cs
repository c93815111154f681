using GoogleDataRecovery.Auth;

namespace WhatsApp.ViewModels
{
    /// <summary>
    /// State of a verification-code request, shown as a tip by SendCodeViewResultConverter.
    /// </summary>
    public class SendCodeViewResult
    {
        public bool IsShowTip { get; set; }

        public bool IsDoing { get; set; }

        public bool IsDone { get; set; }

        public bool IsInternalError { get; set; }

        public SendStatus Result { get; set; }
    }
}
