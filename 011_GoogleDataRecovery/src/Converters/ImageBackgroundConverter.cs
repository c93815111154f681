/*
 * Picks a background colour name for an image thumbnail from its file path. Missing files and
 * files over 10 MB get "Transparent", .png and .gif files get "White", and every other existing
 * file gets "Transparent". The result is a colour name string, not a Brush.
 */
using System;
using System.IO;
using System.Windows.Data;

namespace GoogleDataRecovery.Converters
{
    /// <summary>
    /// 根据图片后缀类型显示不同的背景
    /// 避免白色的图片看不见
    /// </summary>
    public class ImageBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && File.Exists(value.ToString()))
            {
                var imageFile = new FileInfo(value.ToString());

                //太大的图片显示透明的背景，否则图片会卡死
                if (imageFile.Length > 10 * 1024 * 1024)
                {
                    return "Transparent";
                }

                // Lowercasing makes ".PNG" match too; a path with no extension yields an empty
                // string and falls through.
                string extension = Path.GetExtension(value.ToString()).ToLower();

                //遇到某些格式直接返回白色，减少资源加载，防止拖动卡顿
                if (extension == ".png" || extension == ".gif")
                {
                    return "White";
                }

                try
                {
                    return "Transparent";
                }
                catch (Exception)
                {
                    return "Transparent";
                }
            }
            else
            {
                return "Transparent";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
