/*
 * Masks text for display by replacing characters with asterisks. A string becomes asterisks of the
 * same length, and a List<string> has each non-empty entry masked. Null and other types pass
 * through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace GoogleDataRecovery.Converters
{
    public class StringHideToRegisterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return value;
            }

            object val = value;
            string str = value as string;
            if (str != null)
            {
                int num = str.Length;
                val = new String('*', num);
                if (num == 0)
                {
                    // An empty string still shows ten asterisks, so "" displays as "**********"
                    // and "abc" as "***".
                    val = new String('*', 10);
                }
            }
            else
            {
                if (val is List<string>)
                {
                    // The list is edited in place and returned, so the bound source collection
                    // itself loses its original values; empty entries are left as they are.
                    var list = val as List<string>;
                    for (int i = 0; i < list.Count(); i++)
                    {
                        int num = list[i].ToString().Length;
                        if (num == 0)
                        {
                            continue;
                        }

                        string chars = new String('*', num);
                        list[i] = chars;
                    }

                    val = list;
                    return list;
                }
            }

            return val;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
