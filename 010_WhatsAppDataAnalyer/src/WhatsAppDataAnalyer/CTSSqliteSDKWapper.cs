using System.Collections.Generic;
using WhatsAppDataAnalyerNative;

namespace WhatsAppDataAnalyer
{
    /// <summary>
    /// 操作数据库
    /// </summary>
    public class CTSSqliteSDKWapper
    {
        /// <summary>
        /// Set by StopScan, cleared by InitSqlite; a set flag skips the scans still to come.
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

        /// <summary>
        /// 初始化SDK(日志目录, 配置目录)
        /// </summary>
        public int InitSqlite(ref string logsPath, ref string configPath)
        {
            this.m_StopScan = false;
            return SqliteEngine.Init(logsPath, configPath);
        }

        /// <summary>
        /// 依次扫描每个数据库, 每个结果经回调通知; 返回最后一次扫描的结果
        /// </summary>
        public int ScanMethod(ref List<ScanParam> scanParams)
        {
            int result = 0;
            foreach (ScanParam param in scanParams)
            {
                if (this.m_StopScan)
                    break;
                result = SqliteEngine.Scan(param.source_db_path);
                if (result == 0)
                    TSSqliteCompleteEvent?.Invoke(this, param.source_db_path, param.dest_db_path);
                else
                    TSSqliteFailedEvent?.Invoke(this, param.source_db_path);
            }
            return result;
        }

        public void UninitSqlite()
        {
            SqliteEngine.Uninit();
        }

        /// <summary>
        /// 停止扫描
        /// </summary>
        public void StopScan()
        {
            this.m_StopScan = true;
        }
    }
}
