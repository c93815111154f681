namespace WeChatDataRecover.Dialogs
{
    public enum PasswordAuthentificationStatus
    {
        /// <summary>
        /// Max is a count marker, not a real status.
        /// </summary>
        Normal,//正常
        Busy,//忙
        Error,//错误
        MaxPasswordAuthentificationStatus//最大
    }
}
