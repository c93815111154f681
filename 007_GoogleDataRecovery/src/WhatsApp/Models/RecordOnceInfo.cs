namespace WhatsApp.Models
{
    /// <summary>
    /// What has already been reported once for a device (RecordOnce.json).
    /// </summary>
    public class RecordOnceInfo
    {
        public string SerialKey { get; set; }

        public string SerialNumber { get; set; }

        public bool WhatsAppDataBaseSizeReported { get; set; }

        public bool WhatsAppAttachementsSizeReported { get; set; }
    }
}
