/*
 * Shows export progress in a dialog. Callers set ProgressValue (0 to 100) and ExportValue through
 * dependency properties, and change callbacks copy each new value straight into the named progress
 * bar and text blocks. Closing the window by any route, including the cancel button, raises
 * Closed. If the bar has not reached exactly 100 at that point, the bound StopCommand runs so the
 * caller can halt the export.
 */
using System.Windows;
using System.Windows.Input;

namespace WeChatDataRecover.Dialogs
{
    public partial class ImageExportDialog
    {
        public ICommand StopCommand
        {
            get { return (ICommand)GetValue(StopCommandProperty); }
            set { SetValue(StopCommandProperty, value); }
        }

        /// <summary>
        /// Registered without a change callback; it is read only when the window closes.
        /// </summary>
        public static readonly DependencyProperty StopCommandProperty = DependencyProperty.Register("StopCommand",
            typeof(ICommand), typeof(ImageExportDialog),
            new PropertyMetadata(null));
        public ImageExportDialog()
        {
            InitializeComponent();
        }
        public double ProgressValue
        {
            get { return (double)GetValue(ProgressValueProperty); }
            set { SetValue(ProgressValueProperty, value); }
        }

        /// <summary>
        /// The default is 0.0, and every change, from code or from a binding, goes through
        /// OnProgressValueProperty.
        /// </summary>
        public static readonly DependencyProperty ProgressValueProperty = DependencyProperty.Register("ProgressValue",
            typeof(double), typeof(ImageExportDialog),
            new PropertyMetadata(0.0, OnProgressValueProperty));
        public double ExportValue
        {
            get { return (double)GetValue(ExportValueProperty); }
            set { SetValue(ExportValueProperty, value); }
        }

        public static readonly DependencyProperty ExportValueProperty = DependencyProperty.Register("ExportValue",
            typeof(double), typeof(ImageExportDialog),
            new PropertyMetadata(0.0, OnExportValueProperty));

        private static void OnExportValueProperty(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var control = sender as ImageExportDialog;
            if (control == null) return;

            var exportvalue = (double)args.NewValue;
            // Shows the raw double as text, so 12 shows as "12" and 12.5 as "12.5" in the current
            // culture.
            control.txt_export.Text = exportvalue.ToString();
        }

        private void Btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = null;
            this.Close();
        }

        private static void OnProgressValueProperty(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var control = sender as ImageExportDialog;
            if (control == null) return;

            var value = (double)args.NewValue;
            control.pb_value.Value = value;
            // The value is treated as a 0–100 percent and divided back to a fraction for the P1
            // format: 45 becomes 0.45 and shows as 45.0 percent in the current culture's pattern.
            control.tb_value.Text = $"{value / 100:P1}";
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            // The comparison is exact, so 99.9 still counts as unfinished and triggers the stop; a
            // null StopCommand is skipped.
            if (pb_value.Value != 100)
            {
                StopCommand?.Execute(null);
            }
        }
    }
}
