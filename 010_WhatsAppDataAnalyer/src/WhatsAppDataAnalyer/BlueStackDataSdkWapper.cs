/*
 * Declares the option enums and parameter classes handed to the scanning and packaging wrappers.
 * ScanParam describes one scan job: system, data type, deleted or existing range, and database
 * paths. CTSSqliteSDKWapper.ScanMethod reads only its source and destination paths.
 * DateFilterParam carries the primary and secondary file paths. CTSDataPackageSDKWrapper stores it
 * through DataFilter and later passes only its message paths to the package engine.
 */
namespace WhatsAppDataAnalyer
{
    /// <summary>
    /// 扫描回调函数的类型
    /// </summary>
    public enum WADA_CallbackType : int
    {
        CALLBACK_PROGRESS = 0X0,
    };

    /// <summary>
    /// 系统类型
    /// </summary>
    public enum WADA_SYSTEM_TYPE : int
    {
        SYSTEM_ANDROID      = 0x0,
        SYSTEM_IOS          = 0x1,
        /// <summary>
        /// SYSTEM_MAX equals the number of system values before it (2), not a further system.
        /// </summary>
        SYSTEM_MAX          = 0x2,
        /// <summary>
        /// The WADA_ names are aliases with the same values, so either spelling compares equal.
        /// </summary>
        WADA_SYSTEM_ANDROID      = SYSTEM_ANDROID,
        WADA_SYSTEM_TYPE_IPHONE  = SYSTEM_IOS,
    };
    /// <summary>
    /// 扫描的数据类型
    /// </summary>
    public enum WADA_DATA_TYPE : int
    {
        DATA_TYPE_CONTACT       = 0x0,      // 联系人
        DATA_TYPE_SMS           = 0x1,      // 短信
        DATA_TYPE_CALL_HISTORY  = 0x2,      // 电话记录
        DATA_TYPE_NOTES         = 0x3,      // 便签
        DATA_TYPE_WHATSAPP      = 0x4,      // whatsapp
        DATA_TYPE_SAFARI        = 0x5,      // safari
        DATA_TYPE_SAFARI_HIS    = 0x6,      // safari history
        DATA_TYPE_CALENDAR      = 0x7,      // calendar
        DATA_TYPE_REMINDER      = 0x8,      // 提醒事项
        DATA_TYPE_WECHAT        = 0x9,      // 微信
        /// <summary>
        /// DATA_TYPE_MAX is 10, one past the last real data type (9).
        /// </summary>
        DATA_TYPE_MAX           = 0xA,
        WADA_DATA_WHATSAPP      = DATA_TYPE_WHATSAPP,
        /// <summary>
        /// WADA_DATA_IM is another name for the WeChat value 9, not a separate type.
        /// </summary>
        WADA_DATA_IM            = DATA_TYPE_WECHAT,     // 即时通讯(微信)
    };
    /// <summary>
    /// 扫描的数据结果范围
    /// </summary>
    public enum WADA_SCAN_RANGE : int
    {
        SCAN_RANGE_ALL     = 0x0,       // 所有数据
        SCAN_RANGE_EXIST   = 0x1,       // 未删除数据
        SCAN_RANGE_DELETED = 0x2,       // 已删除数据
        SCAN_RANGE_MAX     = 0x3,
        WADA_SCAN_RANGE_ONLY_EXIST   = SCAN_RANGE_EXIST,
        /// <summary>
        /// WADA_SCAN_RANGE_ONLY_DELETED and WADA_SCAN_RANGE_DELETED both equal 2, so code cannot
        /// tell which name was used.
        /// </summary>
        WADA_SCAN_RANGE_ONLY_DELETED = SCAN_RANGE_DELETED,
        WADA_SCAN_RANGE_DELETED      = SCAN_RANGE_DELETED,
    };


    /// <summary>
    /// 扫描参数
    /// </summary>
    public class ScanParam
    {
        public WADA_SYSTEM_TYPE system_type;
        public WADA_DATA_TYPE data_type;
        public WADA_SCAN_RANGE scan_range;
        public int system_version;

        // 指定输出临时文件路径(请指定到一个空文件夹,避免出错)
        public string temp_folder; 

        // 解析源数据库 "" if none
        public string source_db_path;

        // 解析结果输出的数据库 "" if none
        public string dest_db_path;

        /// <summary>
        /// Copies every field one by one. The fields are enums, an int and immutable strings, so
        /// changing the copy never affects the original.
        /// </summary>
        public ScanParam Clone()
        {
            var cp = new ScanParam();
            cp.system_type = this.system_type;
            cp.data_type = this.data_type;
            cp.scan_range = this.scan_range;
            cp.system_version = this.system_version;
            cp.temp_folder = this.temp_folder;
            cp.source_db_path = this.source_db_path;
            cp.dest_db_path = this.dest_db_path;
            return cp;
        }

        public ScanParam()
        {
            // Paths start as null rather than the "" the field comments give for none, so
            // consumers may meet either form.
            temp_folder = null;
            source_db_path = null;
            dest_db_path = null;
        }
    }

    /// <summary>
    /// date filter param共享数据结构
    /// </summary>
    public class DateFilterParam
    {
        public string primary_msg_file_path;
        public string primary_wa_file_path;
        public System.Collections.Generic.List<string> second_lst_msg_file_path;
        public System.Collections.Generic.List<string> second_lst_wa_file_path;
        public string temp_folder;
        public WADA_TSDataPackageType dataPackageType;
        public string backupPath;
        public DateFilterParam()
        {
            primary_msg_file_path = null;
            primary_wa_file_path = null;
            // The secondary lists stay null until a caller assigns them, and the message list
            // reaches the engine as it is.
            second_lst_msg_file_path = null;
            second_lst_wa_file_path = null;
            temp_folder = null;
            backupPath = null;
        }
    }
}
