using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AppService.Component;
using AppService.Core;
using GoogleDataRecovery.Auth;
using GoogleDataRecovery.Dialogs;
using TS.UI.Presentations;
using UltData_Android.Functions.GoogleDataRecovery.Controls;
using WhatsApp.ViewModels;
using WhatsappAuthKey;

namespace UltData_Android.Functions.GoogleDataRecovery.Helper
{
    /// <summary>
    /// The phone-number verification that gets the key of an older WhatsApp backup (crypt12 /
    /// crypt14), shown by PhoneVerifyCtrl on the Google Drive download page and on WhatsApp's
    /// own-backup page: country and number, the confirmation, a code by voice call or SMS (then the
    /// resend countdown), the code checked, the key fetched into the owner's key file, and the
    /// owner's decryption with it. A blocked account or a wrong code shows its dialog; every other
    /// status shows its tip (SendCodeViewResultConverter / VerifyCodeViewResultConverter).
    /// </summary>
    public class PhoneVerification : PropertyChangedBase, ISendCodeCountDown
    {
        private readonly Func<string> _keyFile;
        private readonly Func<string, Task> _decrypt;

        public PhoneVerification(string tel, Func<string> keyFile, Func<string, Task> decrypt)
        {
            Tel = tel;
            _keyFile = keyFile;
            _decrypt = decrypt;
            // The confirmation names the number that WhatsApp will call with the code; the code by
            // SMS (parameter "sms") goes without it.
            NextCommand = new RelayCommand(p =>
            {
                if (!string.IsNullOrEmpty(PhoneNumber) && ("sms".Equals(p) || VersifyDialog.ShowVersifyDialog("+" + CountryCode + " " + PhoneNumber)))
                    SendAsync(p as string ?? "voice");
            });
            SendCommand = new RelayCommand(p => SendAsync(p as string));
            VerifyCommand = new RelayCommand(p => VerifyAsync());
            ChangeNumberCommand = new RelayCommand(p => Step = OpreateStep.InputContoryTel);
        }

        /// <summary>
        /// The code goes to the number as it stands now; the code check and the key use that number.
        /// </summary>
        public async Task SendAsync(string method)
        {
            GetCheckpointHelper.CountryCode = CountryCode;
            GetCheckpointHelper.PhoneNumber = PhoneNumber;
            SendResult = new SendCodeViewResult { IsShowTip = true, IsDoing = true };
            int sms = 0, voice = 0;
            int res = await Task.Run(() => WhatsappAuthKeyAPI.SendVerifyCode(GetCheckpointHelper.CountryCode, GetCheckpointHelper.PhoneNumber, method, out sms, out voice));
            // A new countdown enables the send buttons again once it has run out.
            ResendCountdown = new ResendCountdown(voice, sms);
            var status = (SendCodeStatus)res;
            if (status == SendCodeStatus.Blocked)
                AccountBlockDialog.ShowAccountBlockDialog();
            SendResult = new SendCodeViewResult { IsShowTip = status != SendCodeStatus.Blocked, IsDone = true, IsInternalError = res < 0, Result = (SendStatus)status };
            if (status == SendCodeStatus.SendoK)
                Step = OpreateStep.InputVerifyCode;
        }

        public async Task VerifyAsync()
        {
            string countryCode = GetCheckpointHelper.CountryCode, phoneNumber = GetCheckpointHelper.PhoneNumber, code = (VerifyCode ?? "").Trim();
            string keyFile = _keyFile();
            VerifyResult = new VerifyCodeViewResult { IsShowTip = true, IsDoing = true };
            int res = await Task.Run(() => WhatsappAuthKeyAPI.VerifyCode(countryCode, phoneNumber, code));
            if (res == (int)VerifyCodeStatus.Success)
            {
                res = await Task.Run(() => WhatsappAuthKeyAPI.GetBackupKey(countryCode, phoneNumber, keyFile));
                if (res == (int)CheckKeyStatus.OK)
                {
                    VerifyResult = new VerifyCodeViewResult();
                    await _decrypt(keyFile);
                    return;
                }
                res = res < 0 ? res : (int)KeyStatusAsVerifyStatus((CheckKeyStatus)res);
            }
            var status = (VerifyCodeStatus)res;
            if (status == VerifyCodeStatus.Blocked)
                AccountBlockDialog.ShowAccountBlockDialog();
            else if (status == VerifyCodeStatus.Mismatch)
                WindowManager.ShowDialog(new CodeErrorDialog { Owner = System.Windows.Application.Current.MainWindow });
            VerifyResult = new VerifyCodeViewResult { IsShowTip = status != VerifyCodeStatus.Blocked && status != VerifyCodeStatus.Mismatch, IsDone = true, IsInternalError = res < 0, Result = status };
        }

        /// <summary>
        /// A failed key fetch shows as the code-check status of the same name; a code of the wrong
        /// form counts as a mismatch, a request to send the code again as a stale code, the rest as
        /// Other.
        /// </summary>
        public static VerifyCodeStatus KeyStatusAsVerifyStatus(CheckKeyStatus status)
        {
            switch (status)
            {
                case CheckKeyStatus.FormatWrong:
                case CheckKeyStatus.TooLongOrShort:
                    return VerifyCodeStatus.Mismatch;
                case CheckKeyStatus.ReSendVerifyCode:
                    return VerifyCodeStatus.Stale;
            }
            return System.Enum.TryParse(status.ToString(), out VerifyCodeStatus same) ? same : VerifyCodeStatus.Other;
        }

        public RelayCommand NextCommand { get; private set; }

        public ICommand SendCommand { get; set; }

        public RelayCommand VerifyCommand { get; private set; }

        public RelayCommand ChangeNumberCommand { get; private set; }

        /// <summary>
        /// The backup's number (country code first), which the country control splits.
        /// </summary>
        public string Tel { get; private set; }

        public string CountryCode { get; set; }

        public string PhoneNumber { get; set; }

        public string VerifyCode { get; set; }

        private OpreateStep _step = OpreateStep.InputContoryTel;
        public OpreateStep Step
        {
            get { return _step; }
            set
            {
                _step = value;
                NotifyOfPropertyChange("Step");
            }
        }

        private ResendCountdown _resendCountdown;
        public ResendCountdown ResendCountdown
        {
            get { return _resendCountdown; }
            set
            {
                _resendCountdown = value;
                NotifyOfPropertyChange("ResendCountdown");
            }
        }

        private SendCodeViewResult _sendResult;
        public SendCodeViewResult SendResult
        {
            get { return _sendResult; }
            set
            {
                _sendResult = value;
                NotifyOfPropertyChange("SendResult");
            }
        }

        private VerifyCodeViewResult _verifyResult;
        public VerifyCodeViewResult VerifyResult
        {
            get { return _verifyResult; }
            set
            {
                _verifyResult = value;
                NotifyOfPropertyChange("VerifyResult");
            }
        }
    }
}
