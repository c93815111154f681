namespace WhatsApp.ViewModels
{
    /// <summary>
    /// Why loading a backup failed, with the values its message shows (LoadBackupFailReasionConverter).
    /// </summary>
    public class LoadBackupFail
    {
        public LoadBackupFailReasion LoadBackupFailReasion { get; set; }

        public string[] Data { get; set; }
    }
}
