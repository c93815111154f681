using GoogleDataRecovery.Auth;

namespace WhatsApp.ViewModels
{
    /// <summary>
    /// State of a verification-code check, shown as a tip by VerifyCodeViewResultConverter.
    /// </summary>
    public class VerifyCodeViewResult
    {
        public bool IsShowTip { get; set; }

        public bool IsDoing { get; set; }

        public bool IsDone { get; set; }

        public bool IsInternalError { get; set; }

        public VerifyCodeStatus Result { get; set; }
    }
}
