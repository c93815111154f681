namespace WhatsAppDataAnalyer
{
    /// <summary>
    /// 操作数据库
    /// </summary>
    public class CTSSqliteSDKWapper
    {
        /// <summary>
        /// Set to false by the constructor and not changed anywhere in this file.
        /// </summary>
        private bool m_StopScan;

        public CTSSqliteSDKWapper()
        {
            this.m_StopScan = false;
        }
        // event 成功回调
        public event TSSqliteCompleteEventHandler TSSqliteCompleteEvent;

        // event 失败回调
        public event TSSqliteFailedEventHandler TSSqliteFailedEvent;
    }
}
