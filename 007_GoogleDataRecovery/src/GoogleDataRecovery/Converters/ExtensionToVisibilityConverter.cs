/*
 * Shows an element only for the values "Photo" and "Video". When the converter parameter is
 * "Inverse", it shows the element only for everything else.
 */
using System;
using System.Windows;
using System.Windows.Data;
using WhatsAppDataAnalyer;

namespace GoogleDataRecovery.Converters
{                                                                        
    public class ExtensionToVisibilityConverter : IValueConverter        
    {                                                                    
        public object Convert(object value, Type targetType,             
            object parameter, System.Globalization.CultureInfo culture)  
        {
            var vis = Visibility.Collapsed;
            if (!string.IsNullOrEmpty(value as string))
            {
                // Comparison is exact and case-sensitive, so "photo" counts as any other value.
                if (value.ToString() == "Photo" || value.ToString() == "Video")
                {
                    vis = Visibility.Visible;

                    // Any parameter other than "Inverse", including null, keeps the normal
                    // mapping.
                    if (parameter != null && parameter.ToString() == "Inverse")
                    {
                        vis = Visibility.Collapsed;
                    }
                }
                else
                {
                    vis = Visibility.Collapsed;
                    if (parameter != null && parameter.ToString() == "Inverse")
                    {
                        vis = Visibility.Visible;
                    }
                }
            }
            else
            {
                // Null, empty or non-string values are treated like any non-media value: Collapsed
                // normally, Visible with "Inverse".
                vis = Visibility.Collapsed;
                if (parameter != null && parameter.ToString() == "Inverse")
                {
                    vis = Visibility.Visible;
                }
            }
            // The result is always Visible or Collapsed, never Hidden.
            return vis;
            
        }

        public object ConvertBack(object value, Type targetType,         
            object parameter, System.Globalization.CultureInfo culture)  
        {                                                                
            throw new NotImplementedException();                         
        }                                                                
    }                                                                    
}
