/*
 * Hands out one shared RecordOnceSerializerToJson. The static field is filled on the first call,
 * and that same instance is returned on every later call.
 */
using WhatsApp.Protocols;
using WhatsApp.Models;

namespace WhatsApp.Helper.RecordOnceSerializer
{
    public class RecordOnceSerializerServer
    {
        #region 服务器类型RecordOnce序列化

        public RecordOnceSerializerServer()
        {
        }


        static RecordOnceSerializerToJson objWhatsAppSerializerToJson = null;

        public static RecordOnceSerializerToJson GetWhatsAppSerializerToJsonInstance()
        {
            if (objWhatsAppSerializerToJson == null)
            {
                objWhatsAppSerializerToJson = new RecordOnceSerializerToJson();
            }

            return objWhatsAppSerializerToJson;
        }
        #endregion
    }
}
