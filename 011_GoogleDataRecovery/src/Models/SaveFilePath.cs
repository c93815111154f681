/*
 * Wraps a single save-path string so it can be passed as one object.
 */
namespace GoogleDataRecovery.Models
{
    public class SaveFilePath
    {
        public string SavePath { get; set; }
    }
}
