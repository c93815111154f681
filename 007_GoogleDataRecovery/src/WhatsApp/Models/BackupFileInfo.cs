namespace WhatsApp.Models
{
    /// <summary>
    /// A backup record kept by WhatsAppSerializerToJson, keyed by its Date.
    /// </summary>
    public class BackupFileInfo
    {
        public string Path { get; set; }

        public string Date { get; set; }
    }
}
