/*
 * A TabItem with a three-state CheckBoxState dependency property that defaults to false, also
 * accepts null, and is read and written through GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;

namespace GoogleDataRecovery.Controls
{
    /// <summary>
    /// MyTabItem
    /// </summary>
    public class MyTabItem : TabItem
    {
        /// <summary>
        /// CheckBoxStateProperty
        /// </summary>
        public static readonly DependencyProperty CheckBoxStateProperty = System.Windows.DependencyProperty.Register(
            "CheckBoxState",
            typeof(bool?),
            typeof(TabItem),
            new PropertyMetadata(false));

        public bool? CheckBoxState
        {
            get { return (bool?)GetValue(CheckBoxStateProperty); }
            set { SetValue(CheckBoxStateProperty, value); }
        }
    }
}
