using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using AppService.Message2;
using AppService.Messenger;
using AppService.VVM;
using GoogleDataRecovery.Dialogs;
using GoogleDataRecovery.Models;
using TS.UI.Presentations;
using UltData_Android.Functions.GoogleDataRecovery.Helper;
using WhatsappAuthKey;

namespace GoogleDataRecovery.ViewModels
{
    /// <summary>
    /// Downloads the WhatsApp backup chosen on the backup page, checks its message database, has
    /// it decrypted (with the stored key of this number and date, the 64-digit key or the backup
    /// password, or for an older backup the key that the number's verification gets), records
    /// it in the download history and opens the data page.
    /// </summary>
    public class WhatsAppDataDownloadViewModel : ViewModelBase
    {
        private BackupWhatsappData _backup;

        public override void OnViewLoaded(IView view)
        {
            base.OnViewLoaded(view);
            _backup = WhatsappHelp.GetNeedRecoveryBackupData();
            Tel = _backup.Tel;
            Verification = new PhoneVerification(Tel, () => DecryptKeyFilesManager.Instance().CreateKeyFilePath(Tel, _backup.BackupDate), async keyFile =>
            {
                if (!await DecryptAsync(keyFile))
                {
                    DecryptKeyFilesManager.Instance().DeleteKeyFile(keyFile);
                    Status = BackupStatus.DecryptFailed;
                }
            });
            DownloadAsync();
        }

        private async void DownloadAsync()
        {
            Status = BackupStatus.DownLoading;
            Messenger.Default.Send(false, CommonMessageType.HomeEnableMessage);
            string dir = WhatsAppDataCacheHelper.DownloadBackupDirectory;
            int res = await Task.Run(() => _googleClass.DownloadWhatsApp(_backup.Data.name, dir));
            Messenger.Default.Send(true, CommonMessageType.HomeEnableMessage);
            string cryptDb = res == 0 ? WhatsAppDataCacheHelper.GetCrptyDbPath() : null;
            // A download is usable only when its message database arrived whole.
            if (string.IsNullOrEmpty(cryptDb) || WhatsAppDataCacheHelper.CheckCrptyDbWhole(cryptDb, _backup.Data.metadata.chatdbSize) != CheckCrptyDbResult.Whole)
            {
                logger.Warn(string.Format("download whatsapp backup return {0}, db {1}", res, cryptDb));
                Status = BackupStatus.DownLoadFailed;
                return;
            }
            string keyFile = SavedKeyFile(cryptDb);
            if (Status == BackupStatus.VerifyWithHistory && !await DecryptAsync(keyFile))
            {
                Status = BackupStatus.DecryptFailed;
            }
        }

        /// <summary>
        /// A key saved for this number and backup date (crypt15 or older) is used at once
        /// (VerifyWithHistory); without one, a crypt15 backup asks for its key or password, an
        /// older one for the number's verification.
        /// </summary>
        private string SavedKeyFile(string cryptDb)
        {
            string keyFile = DecryptKeyFilesManager.Instance().GetDecryptFile(Tel, _backup.BackupDate);
            if (string.IsNullOrEmpty(keyFile))
            {
                Status = cryptDb.EndsWith("crypt15") ? BackupStatus.Decrypt15WithKey : BackupStatus.VerifyWithoutHistory;
            }
            else
            {
                Status = BackupStatus.VerifyWithHistory;
            }
            return keyFile;
        }

        /// <summary>
        /// Decrypts the downloaded database with the key file; on success the backup joins the
        /// download history and the data page opens.
        /// </summary>
        private async Task<bool> DecryptAsync(string keyFile)
        {
            string cryptDb = WhatsAppDataCacheHelper.GetCrptyDbPath() ?? string.Empty;
            string destDb = WhatsAppDataCacheHelper.DecrptyDbPath();
            int res = await Task.Run(() => cryptDb.EndsWith("crypt15") ? WhatsappAuthKeyAPI.DecryptCrypt15ToDb(cryptDb, keyFile, destDb) : WhatsappAuthKeyAPI.Crypt12toDb(cryptDb, keyFile, destDb));
            if (res != (int)DecryptResult.ERR_CRYPT12_NONE || !WhatsAppDataCacheHelper.CheckMsgstoreDbExist())
            {
                logger.Warn("decrypt whatsapp backup return " + res);
                return false;
            }
            HistoryWhatsapp.Instance().GetDownloadHistory();
            HistoryWhatsapp.Instance().Add(Tel, _backup.Data, WhatsAppDataCacheHelper.DownloadBackupDirectory);
            HistoryWhatsapp.Instance().SaveAll();
            Status = BackupStatus.Done;
            NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/WhatsAppDataShowView.xaml", _view.NavigationFrame);
            return true;
        }

        public RelayCommand RetryCommand => new RelayCommand(p => DownloadAsync());

        public RelayCommand BackCommand => new RelayCommand(p =>
            NavigationCommands.BrowseBack.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/WhatsAppBackupView.xaml", _view.NavigationFrame));

        /// <summary>
        /// Switches between the 64-digit key and the backup password (parameter "password").
        /// </summary>
        public RelayCommand DecryptWayCommand => new RelayCommand(p =>
        {
            KeyVerifyState = VerifyState.Normal;
            CheckPasswrod = new CheckPasswrod();
            Status = "password".Equals(p) ? BackupStatus.Decrypt15WithBackupPassword : BackupStatus.Decrypt15WithKey;
        });

        /// <summary>
        /// The key as typed (groups of four hex digits) must hold 64 hex digits.
        /// </summary>
        public RelayCommand DecryptWithKeyCommand => new RelayCommand(async p =>
        {
            string hex = (DecryptKey ?? string.Empty).Replace(" ", "");
            if (!Regex.IsMatch(hex, "^[0-9A-Fa-f]{64}$"))
            {
                KeyVerifyState = VerifyState.VerifyFailed;
                return;
            }
            KeyVerifyState = VerifyState.IsVerify;
            string keyFile = DecryptKeyFilesManager.Instance().CreateKeyFilePathByKey(Tel, _backup.BackupDate, hex);
            if (!await DecryptAsync(keyFile))
            {
                DecryptKeyFilesManager.Instance().DeleteKeyFile(keyFile);
                KeyVerifyState = VerifyState.VerifyFailed;
            }
        });

        /// <summary>
        /// The parameter is the PasswordBox holding the backup password.
        /// </summary>
        public RelayCommand CheckPasswordCommand => new RelayCommand(async p =>
        {
            string password = (p as PasswordBox)?.Password;
            if (string.IsNullOrEmpty(password))
            {
                return;
            }
            CheckPasswrod = new CheckPasswrod { IsDoing = true };
            string keyFile = DecryptKeyFilesManager.Instance().CreateKeyFilePath(Tel, _backup.BackupDate);
            int waitTime = 0;
            int res = await Task.Run(() => WhatsappAuthKeyAPI.GetCrypt15KeyByPassword(Tel, password, keyFile, out waitTime));
            logger.Info("check backup password return " + res);
            var result = new CheckPasswrod { Result = (CheckPasswrodResult)res, WaitTime = waitTime };
            if (result.Result == CheckPasswrodResult.SUCCESS && !await DecryptAsync(keyFile))
            {
                DecryptKeyFilesManager.Instance().DeleteKeyFile(keyFile);
                result.Result = CheckPasswrodResult.DecryptKeyError;
            }
            CheckPasswrod = result;
        });

        /// <summary>
        /// How to set a backup password; its link leads on to how to view the backup password.
        /// </summary>
        public RelayCommand PasswordGuideCommand => new RelayCommand(p =>
        {
            if (ViewSettingPasswordGuideDialog.ShowSettingPasswordGuideDialog())
            {
                ViewBackupPasswordGuideDialog.ShowViewBackupPasswordGuideDialog();
            }
        });

        private string _tel;
        public string Tel
        {
            get { return _tel; }
            set
            {
                _tel = value;
                NotifyOfPropertyChange("Tel");
            }
        }

        private BackupStatus _status;
        public BackupStatus Status
        {
            get { return _status; }
            set
            {
                _status = value;
                NotifyOfPropertyChange("Status");
            }
        }

        /// <summary>
        /// The number's verification that gets the key of an older backup (VerifyWithoutHistory).
        /// </summary>
        private PhoneVerification _verification;
        public PhoneVerification Verification
        {
            get { return _verification; }
            set
            {
                _verification = value;
                NotifyOfPropertyChange("Verification");
            }
        }

        private string _decryptKey;
        public string DecryptKey
        {
            get { return _decryptKey; }
            set
            {
                _decryptKey = value;
                NotifyOfPropertyChange("DecryptKey");
            }
        }

        private VerifyState _keyVerifyState;
        public VerifyState KeyVerifyState
        {
            get { return _keyVerifyState; }
            set
            {
                _keyVerifyState = value;
                NotifyOfPropertyChange("KeyVerifyState");
            }
        }

        private CheckPasswrod _checkPasswrod = new CheckPasswrod();
        public CheckPasswrod CheckPasswrod
        {
            get { return _checkPasswrod; }
            set
            {
                _checkPasswrod = value;
                NotifyOfPropertyChange("CheckPasswrod");
            }
        }
    }
}
