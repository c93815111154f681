/*
 * Turns a MessageModel's chat message into 0 or 1 for a WPF binding, with the converter parameter
 * choosing polarity: "PART_GD" gives 1 for messages from me, "PART_EXPORT" gives 1 for the rest,
 * and any other parameter gives 0.
 */
using GoogleDataRecovery.Models;
using System;
using System.Windows.Data;

namespace GoogleDataRecovery.Converters
{
    public class IsFromMeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value, or one that is not a MessageModel, makes the 'as' cast yield null, so
            // this line throws NullReferenceException.
            var message = (value as MessageModel).ChatMessage;
            var filtrare = parameter as string;
            int num = 0;
            if(filtrare == "PART_GD")
            {
                if (message.Is_from_me)
                {
                    num = 1;
                }
                else
                    num = 0;
            }
            else if(filtrare == "PART_EXPORT")
            {
                if (message.Is_from_me)
                {
                    num = 0;
                }
                else
                    num = 1;
            }
            return num;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
