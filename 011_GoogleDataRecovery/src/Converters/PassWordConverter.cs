using System;
using System.Linq;
using System.Windows.Data;

namespace GoogleDataRecovery.Converters
{
    public class PassWordConverter : IValueConverter
    {
        /// <summary>
        /// Both fields belong to the converter instance and keep their values between calls.
        /// </summary>
        string realWord = "";
        char replaceChar = '*';
        /// <summary>
        /// A null value keeps the previously stored word in place.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter != null)
            {
                string strReplaceChar = parameter.ToString();
                if (!string.IsNullOrEmpty(strReplaceChar))
                {
                    // Only the last character of the parameter is used, e.g. "ab" gives 'b'.
                    replaceChar = strReplaceChar.LastOrDefault();
                }
            }

            if (value != null)
            {
                realWord = value.ToString();
            }

            string hiddenWord = "";

            for (var i = 0; i < realWord.Length; i++)
            {
                hiddenWord += replaceChar;
            }

            return hiddenWord;
        }

        /// <summary>
        /// '*' is always dropped before the replace-char check, so with the default '*' every
        /// masked position is removed.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string realValue = "";

            if (value != null)
            {
                var hiddenValue = value.ToString();
                for (var i = 0; i < hiddenValue.Length; i++)
                {
                    if (hiddenValue.ElementAt(i) != '*')
                    {
                        // With word "abc" and replace char '#', input "#x#" gives "axc": masked
                        // positions take the stored character at the same index.
                        if (hiddenValue.ElementAt(i) == replaceChar)
                        {
                            realValue += realWord.ElementAt(i);
                        }
                        else
                        {
                            realValue += hiddenValue.ElementAt(i);
                        }
                    }
                }
            }


            return realValue;
        }
    }
}
