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
        /// '*' is dropped before the replace-char check unless it is the replace char, so with
        /// the default '*' masked positions keep the stored character.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string realValue = "";

            if (value != null)
            {
                var hiddenValue = value.ToString();
                var realIndex = 0;
                for (var i = 0; i < hiddenValue.Length; i++)
                {
                    if (hiddenValue.ElementAt(i) != '*' || replaceChar == '*')
                    {
                        // With word "abc" and replace char '#', input "#x##" gives "axbc": masked
                        // positions take the stored characters in order.
                        if (hiddenValue.ElementAt(i) == replaceChar && realIndex < realWord.Length)
                        {
                            realValue += realWord.ElementAt(realIndex++);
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
