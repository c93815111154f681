// Stands in for the maker's WebP decoder (TS.WebP.WebPDecoder); hands the decoding on to SkiaSharp.
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SkiaSharp;

namespace TS.WebP
{
    public static class WebPDecoder
    {
        /// <summary>Decodes WebP bytes into a frozen BGRA bitmap; null when the bytes cannot be decoded.</summary>
        public static BitmapSource WebPDecode(byte[] data)
        {
            if (data == null || data.Length == 0)
                return null;
            using (var codec = SKCodec.Create(new SKMemoryStream(data)))
            {
                if (codec == null)
                    return null;
                var info = new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Bgra8888, SKAlphaType.Premul);
                using (var bitmap = new SKBitmap(info))
                {
                    var result = codec.GetPixels(info, bitmap.GetPixels());
                    if (result != SKCodecResult.Success && result != SKCodecResult.IncompleteInput)
                        return null;
                    var image = BitmapSource.Create(info.Width, info.Height, 96, 96, PixelFormats.Pbgra32, null,
                        bitmap.GetPixels(), info.BytesSize, info.RowBytes);
                    image.Freeze();
                    return image;
                }
            }
        }
    }
}
