/*
 * Gives alternating row backgrounds in a ListView, based on the index of the bound ListViewItem:
 * even rows get a light grey brush and odd rows white.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Controls;

namespace WhatsApp.Converters
{
    /// <summary>
    /// 用于转换ListView行时的背景色
    /// </summary>
    public class ListViewBackgroundConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            // value must be a ListViewItem inside a ListView; any other value makes the cast
            // throw.
            ListViewItem listBoxItem = (ListViewItem)value;
            ListView listBox = ItemsControl.ItemsControlFromItemContainer(listBoxItem) as ListView;
            // IndexFromContainer returns the item's position in the list, so for example rows 0
            // and 2 are grey and row 1 is white.
            int index = listBox.ItemContainerGenerator.IndexFromContainer(listBoxItem);

            if ((index % 2) == 0)
            {
                // A new brush is created on every call.
                return new SolidColorBrush(Color.FromRgb(245, 245, 245));
             
            }
            else
            {
                return new SolidColorBrush(Color.FromRgb(255, 255, 255));
            }


        }

        public object ConvertBack(object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }


}
