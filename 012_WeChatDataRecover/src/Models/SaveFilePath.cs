/*
 * Pairs a local save path with a directory entry from the device.
 */
using AndroidProc;
using WeChatDataRecover.Helper;

namespace WeChatDataRecover.Models
{
    public class SaveFilePath
    {
        public string SavePath { get; set; }
        public AndroidDirectoryInfo SaveFile { get; set; }
    }
}
