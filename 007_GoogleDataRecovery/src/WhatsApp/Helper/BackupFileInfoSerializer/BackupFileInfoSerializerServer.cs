/*
 * Provides one shared JSON serializer for backup file info. The first call creates a
 * WhatsAppSerializerToJson and caches it in a static field; later calls return that same object,
 * typed as IWhatsAppSerializerToJson.
 */
using WhatsApp.Protocols;
using WhatsApp.Models;

namespace WhatsApp.Helper.BackupFileInfoSerializer
{
    /// <summary>
    /// 备份文件信息序列化处理执行类
    /// </summary>
    public class BackupFileInfoSerializerServer
    {
        private static IWhatsAppSerializerToJson objWhatsAppSerializerToJson = null;

        public static IWhatsAppSerializerToJson GetWhatsAppSerializerToJsonInstance()
        {
            if (objWhatsAppSerializerToJson == null)
            {
                objWhatsAppSerializerToJson = new WhatsAppSerializerToJson();
            }

            return objWhatsAppSerializerToJson;
        }
    }
}
