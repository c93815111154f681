namespace WhatsApp.ViewModels
{
    public enum OpreateStep
    {
        /// <summary>
        /// Steps run in order from loading the backup through verification to decryption.
        /// </summary>
        None,//无
        LoadingBackup,//正在加载Backup
        LoadBackupFailed,//加载backup失败
        InputContoryTel,//输入国家号码
        InputVerifyCode,//输入验证码
        InputPassword,//输入密码
        InputKey,//输入密钥
        DecryptFail//解密失败
    }
}
