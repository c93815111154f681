/*
 * Pairs a save path string with an AndroidDirectoryInfo object.
 */
using AndroidProc;

namespace DeleteDataRecover.Models
{
    public class CachePathFileInfo
    {
        public string SavePath { get; set; }

        public AndroidDirectoryInfo SaveFile { get; set; }
    }
}
