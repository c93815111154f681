/*
 * Download history contract: list SaveData entries, add or delete them by tel, and persist through
 * SaveAll.
 */
using System.Collections.Generic;

namespace GoogleDataRecovery.Models
{
    public interface IHistoryWhatsapp
    {
        List<SaveData> GetDownloadHistory();

        void Add(string tel, WhatsAppData whatsAppData, string localCahe);

        void Delete(string tel);

        void SaveAll();
    }
}
