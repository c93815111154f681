/*
 * Shows export progress. The owner drives it by setting ProgressValue, on a 0–100 scale, and
 * ExportValue, and their change callbacks copy the values into the progress bar and text blocks.
 * Whether the dialog is closed by Cancel or any other way, Window_Closed runs StopCommand unless
 * the bar reached exactly 100.
 */
using System;
using System.Windows;
using System.Windows.Input;
using TS.UI.Controls;

namespace DeleteDataRecover.Dialogs
{
    public partial class DataExportDialog : ModernWindow
    {
        public DataExportDialog()
        {
            InitializeComponent();
        }

        public ICommand StopCommand
        {
            get { return (ICommand)GetValue(StopCommandProperty); }
            set { SetValue(StopCommandProperty, value); }
        }

        public static readonly DependencyProperty StopCommandProperty = DependencyProperty.Register("StopCommand", typeof(ICommand), typeof(DataExportDialog), new PropertyMetadata(null));

        public double ProgressValue
        {
            get { return (double)GetValue(ProgressValueProperty); }
            set { SetValue(ProgressValueProperty, value); }
        }

        /// <summary>
        /// The default is 0.00, so the callback only fires once the owner sets a different value.
        /// </summary>
        public static readonly DependencyProperty ProgressValueProperty = DependencyProperty.Register("ProgressValue", typeof(double), typeof(DataExportDialog), new PropertyMetadata(0.00, OnProgressValueProperty));

        public double ExportValue
        {
            get { return (double)GetValue(ExportValueProperty); }
            set { SetValue(ExportValueProperty, value); }
        }

        public static readonly DependencyProperty ExportValueProperty = DependencyProperty.Register("ExportValue", typeof(double), typeof(DataExportDialog), new PropertyMetadata(0.00, OnExportValueProperty));

        private static void OnExportValueProperty(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var s = sender as DataExportDialog;
            if (s != null)
            {
                double result = (double)args.NewValue;
                // Uses plain ToString, so the shown text follows the current culture and carries
                // no fixed number of decimals.
                s.txt_export.Text = result.ToString();
            }
        }

        private void Btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // In WPF, setting DialogResult requires the window to have been opened with
            // ShowDialog; Close then triggers Window_Closed.
            DialogResult = null;
            Close();
        }

        private static void OnProgressValueProperty(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var s = sender as DataExportDialog;
            if (s != null)
            {
                double result = (double)args.NewValue;
                s.pb_value.Value = result;
                // The value is divided by 100 because the P format multiplies by 100. For example,
                // 45.3 becomes 0.453, which shows as "45.3 %" under en-US.
                s.tb_value.Text = String.Format("{0:P1}", result / 100);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // This is an exact comparison, so any value other than 100, including 99.99, counts as
            // unfinished and runs StopCommand.
            if(pb_value.Value != 100)
            {
                StopCommand?.Execute(null);
            }
        }
    }
}
