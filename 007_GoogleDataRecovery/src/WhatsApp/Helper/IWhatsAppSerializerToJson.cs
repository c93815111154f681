/*
 * Backup info storage contract whose methods return ints; LoadBackupFileInfos fills the caller's
 * list by ref.
 */
using System.Collections.Generic;
using WhatsApp.Models;

namespace WhatsApp.Helper
{
    public interface IWhatsAppSerializerToJson
    {

        int LoadBackupFileInfos(ref List<BackupFileInfo> infos);

        int WriteBackupFileInfo(BackupFileInfo info);

        int DeleteBackupFileInfo(BackupFileInfo info);

    }
}
