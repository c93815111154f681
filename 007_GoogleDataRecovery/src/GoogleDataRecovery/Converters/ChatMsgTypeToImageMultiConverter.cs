/*
 * Chooses the action button image for a chat message row from two bound values: whether the row is
 * selected (slot 0) and the MessageModel it shows (slot 1). Text messages get a copy icon and
 * every other message type gets an export icon, each with a separate file for the selected state.
 * Each call builds a new BitmapImage from an absolute pack URI, so the picture loads from the
 * application's resources rather than from disk.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows;
using WhatsAppDataAnalyer;
using System.Windows.Media.Effects;
using GoogleDataRecovery.Models;

namespace GoogleDataRecovery.Converters
{                                                                        
     internal class ChatMsgTypeToImageMultiConverter : IMultiValueConverter                    
     {                                                                                  
         public object Convert(object[] values, Type targetType, object parameter,      
             System.Globalization.CultureInfo culture)                                  
         {                                                                              
             // Either binding may not have resolved yet. UnsetValue in slot 0 or 1 yields no image
             // instead of reaching the bool cast below.
             if (values[0] == DependencyProperty.UnsetValue               
                 || values[1] == DependencyProperty.UnsetValue) return null;            
             var isSelect = (bool)values[0];
             // A slot 1 value that is not a MessageModel, including null, also gives no image.
             if (!(values[1] is MessageModel)) return null;
             var message = (values[1] as MessageModel).ChatMessage;
             var param = parameter as string;                                           
             BitmapImage image = null;                                                  
             // Only ChatMsgType.Text takes the copy branch. Images, calls, documents and every
             // other type fall to the export branch.
             if (message.Type == ChatMsgType.Text)                           
             {
                 // The files ending in _hp are the ones used while the row is selected.
                 if (isSelect)
                     image = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Icon/copy_hp.png"));
                 else
                     image = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Icon/copy.png"));
             }                                                                          
             else                                                                       
             {                                                                          
                 if (isSelect)                                                          
                     image = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WhatsApp/Themes/Icons/daochu_hp.png"));
                 else                                                                   
                     image = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WhatsApp/Themes/Icons/daochu.png"));
             }                                                                          
             return image;
         }                                                                              
         public object[] ConvertBack(                                                   
             object value, Type[] targetTypes, object parameter,                        
             System.Globalization.CultureInfo culture)                                    
         {                                                                              
             throw new NotImplementedException();
         }                                                                              
     }                                                                                  
}
