// Stands in for the native thumbnail/cache decoder (thumbnaildecoder.CacheDecoder: app cache
// thumbnails and FFmpeg video thumbnails). The native engine is not here: every call reports
// Failed and no thumbnail or output file is written.
namespace thumbnaildecoder
{
    /// <summary>The callers name success in several schemes; they share one value.</summary>
    public enum ErrorCode
    {
        Success = 0, OK = 0, TIDER_OK = 0,
        Failed = 1,
    }

    public class CacheDecoder
    {
        public ErrorCode AndroidFilePathInit(string configPath, string logsPath, string dataPath) => ErrorCode.Failed;
        public ErrorCode ExportAndroidFilePath(int type, string outJsonPath) => ErrorCode.Failed;
        public ErrorCode AndroidThumbnailLogInit(string configPath, string logsPath) => ErrorCode.Failed;
        public ErrorCode AndroidThumbnailDecoder(string srcPath, string destDir, string outJsonPath) => ErrorCode.Failed;
        public ErrorCode InitFFmpegThumbnailer(string configPath, string logsPath) => ErrorCode.Failed;
        public ErrorCode FFmpegThumbnailerGenerate(string videoPath, string thumbPath) => ErrorCode.Failed;
        public void StopScan() { }
    }
}
