using System.Collections.Generic;
using WhatsApp.Models;

namespace WhatsApp.Helper
{
    /// <summary>
    /// 定义json文件序列化和反序列化接口
    /// </summary>
    public interface IWhatsAppSerializerToJson
    {
        /// <summary>
        /// Fills the caller's list through ref; every method returns an int result.
        /// </summary>
        int LoadBackupFileInfos(ref List<BackupFileInfo> infos); //从Json文件取得model
        int WriteBackupFileInfo(BackupFileInfo info); //往 json文件写入 model
        int DeleteBackupFileInfo(BackupFileInfo info); //删除json数据

    }
}
