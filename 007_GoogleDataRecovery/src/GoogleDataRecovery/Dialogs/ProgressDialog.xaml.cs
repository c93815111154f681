/*
 * Progress window driven by bindable dependency properties: changing ProgressValue updates the bar
 * and its percentage text, and changing ExportValue updates a count text. When the window closes
 * before the bar reaches 100, StopCommand is executed so the caller can stop the work behind it.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// ProgressDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ProgressDialog : TS.UI.Controls.ModernWindow
    {
        public ProgressDialog()
        {
            InitializeComponent();
        }

        #region Commands & Properties

        public ICommand StopCommand
        {
            get { return (ICommand)GetValue(StopCommandProperty); }
            set { SetValue(StopCommandProperty, value); }
        }

        /// <summary>
        /// Executed with a null parameter when the window closes unfinished.
        /// </summary>
        public static readonly DependencyProperty StopCommandProperty =
          DependencyProperty.Register("StopCommand", typeof(ICommand), typeof(ProgressDialog), new PropertyMetadata(null));

        public double ProgressValue
        {
            get { return (double)GetValue(ProgressValueProperty); }
            set { SetValue(ProgressValueProperty, value); }
        }

        /// <summary>
        /// Expected range is 0 to 100; the change callback divides by 100 for percent formatting.
        /// </summary>
        public static readonly DependencyProperty ProgressValueProperty =
            DependencyProperty.Register("ProgressValue", typeof(double), typeof(ProgressDialog),
            new PropertyMetadata((double)0, new PropertyChangedCallback(OnProgressValueProperty)));

        public double ExportValue
        {
            get { return (double)GetValue(ExportValueProperty); }
            set { SetValue(ExportValueProperty, value); }
        }

        public static readonly DependencyProperty ExportValueProperty =
            DependencyProperty.Register("ExportValue", typeof(double), typeof(ProgressDialog),
            new PropertyMetadata((double)0, new PropertyChangedCallback(OnExportValueProperty)));

        /// <summary>
        /// Shows the raw value with default formatting, so 12 shows as "12", not as a percentage.
        /// </summary>
        private static
        void OnExportValueProperty(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ProgressDialog dialog = sender as ProgressDialog;
            if (dialog != null)
            {
                double newValue = (double)args.NewValue;
                dialog.txt_export.Text = newValue.ToString();
            }
        }

        private void Btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = null;
            this.Close();
        }

        private static
        void OnProgressValueProperty(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ProgressDialog dialog = sender as ProgressDialog;
            if (dialog != null)
            {
                double newValue = (double)args.NewValue;
                dialog.pb_value.Value = newValue;
                // {0:P1} multiplies by 100 again, so 45.5 becomes 0.455 and shows as 45.5% with
                // one decimal, in the current culture's percent format.
                dialog.tb_value.Text = string.Format("{0:P1}", newValue / 100.0);
            }
        }
        private void BaseDialog_Closed(object sender, EventArgs e)
        {
            // Compared exactly against 100, so any lower value, including a close by the cancel
            // button, triggers the stop command; a null command is skipped.
            if (pb_value.Value != 100.0)
            {
                if (StopCommand != null)
                {
                    StopCommand.Execute(null);
                }
            }
        }
        #endregion
    }
}
