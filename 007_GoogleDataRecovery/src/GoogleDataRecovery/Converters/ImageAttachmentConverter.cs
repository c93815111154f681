/*
 * Loads an attachment image from a file path for preview, decoding it at a reduced width and
 * returning a frozen BitmapImage. A null value or a path with no file yields a placeholder picture
 * from the application's resources. A file that exists but is too large, has an unlisted extension
 * or cannot be decoded yields null, so the image shows nothing.
 */
using System;
using System.Windows.Data;
using System.IO;
using System.Windows.Media.Imaging;
using GoogleDataRecovery.Helper;
using LogHelper = WhatsApp.Helper.LogHelper;

namespace GoogleDataRecovery.Converters
{                                                                                      
     public class ImageAttachmentConverter : IValueConverter                           
     {                                                                                 
         public object Convert(object value, Type targetType,                          
             object parameter, System.Globalization.CultureInfo culture)               
         {                                                                      
             if (value != null && File.Exists(value.ToString()))                   
             {                                                                 
                 var fi = new FileInfo(value.ToString());                          
                 // Files over 10 MB (10 * 1024 * 1024 = 10,485,760 bytes) are skipped before any
                 // decoding work.
                 if(fi.Length > 10 * 1024 * 1024)                                  
                     return null;                                                  
                 // The extension is lowercased so ".JPG" passes. A name with no extension returns
                 // null at once.
                 var extension = Path.GetExtension(value.ToString()).ToLower();    
                 if (string.IsNullOrEmpty(extension))                              
                     return null;                                                  
                 // The decoder reads the file content, not the name. So .enc and .thumb files
                 // succeed only when their bytes are in an image format it knows; otherwise
                 // decoding fails and null comes back.
                 if (extension == ".jpg" ||                                        
                     extension == ".jpeg" ||                                       
                     extension == ".bmp" ||                                        
                     extension == ".gif" ||                                        
                     extension == ".webp" ||                                       
                     extension == ".png" ||                                        
                     extension == ".ico" ||                                        
                     extension == ".enc" ||                                        
                     extension == ".thumb")                                        
                 {                                                                 
                     try                                                           
                     {                                                             
                         // The parameter, when given, must be an integer string. A value such as
                         // "abc" makes int.Parse throw, which is logged and returns null.
                         var decodePixelWidth = 120;                               
                         if (parameter != null)                                    
                         {                                                         
                             decodePixelWidth = int.Parse(parameter.ToString());   
                         }                                                         
                         var bmpImage = new BitmapImage();                         
                         using (var stream = new FileStream(value.ToString(), FileMode.Open))   
                         {                                                         
                             bmpImage.BeginInit();                                 
                             // OnLoad makes EndInit read the whole stream while it is still open.
                             // That keeps the image valid after the using block disposes the
                             // FileStream.
                             bmpImage.CacheOption = BitmapCacheOption.OnLoad;      
                             // Only the width is set, so the height scales to keep the aspect
                             // ratio. For example, a 1200x800 photo decodes to 120x80 by default.
                             bmpImage.DecodePixelWidth = decodePixelWidth;         
                             bmpImage.StreamSource = stream;
                             stream.Flush(); // 清空缓冲区
                            bmpImage.EndInit();                                   
                             // Freezing makes the bitmap read-only and usable from threads other
                             // than the one that created it.
                             bmpImage.Freeze();                                    
                         }                                                         
                         return bmpImage;                                          
                     }
                     catch (NotSupportedException) { }
                     catch (Exception ex)                                          
                     {                                                             
                         // Any other failure, such as a locked file or a bad parameter, is logged
                         // and falls through to return null. A NotSupportedException is dropped
                         // without a log.
                         LogHelper.WriteLog("", "ImageAttachmentConverter===>Decode image failed." + ex);
                     }                                                             
                 }                                                                 
             }
             else
             {
                 // Reached only for a null value or a path with no file. Unlike the failure cases
                 // above, this returns a placeholder image.
                 var uri = new Uri("/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Images/nav_Profile pic02@2x.png", UriKind.RelativeOrAbsolute);
                 BitmapImage imageSource = new BitmapImage(uri);
                 return imageSource;
             }
             return null;                                                          
         }                                                                       
         public object ConvertBack(object value, Type targetType,                
             object parameter, System.Globalization.CultureInfo culture)         
         {                                                                       
             throw new NotImplementedException();                                
         }                                                                       
     }                                                                           
}
